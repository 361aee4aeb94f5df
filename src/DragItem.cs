/*
 * Drag-and-drop for palette items that follow the pointer. A drop more than 300 units from the
 * start is reported to BearBuilder. Food, accessory and card items then return home and get a new
 * sprite on their child, replaying the Show animation. Any other item just hides its child, and
 * shorter drags snap back. Cards enlarge their child to 300 while held and shrink it back to 210
 * on release.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragItem : MonoBehaviour
{
    private Vector3 _offset;
    private Vector3 _initPos = Vector3.zero;
    
    // distance the item has to be dragged to take effect
    private int minDragDistance = 300;

    void OnMouseDown() {
        // The home position is recorded on the first press only; a zero vector marks it as not yet
        // set.
        if (_initPos == Vector3.zero) {
            _initPos = transform.position;
        }
        if (name == "Card") {
            transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = 300 * Vector2.one;
        }
    }

    void OnMouseDrag() {
        Vector3 newPos = MouseBehaviour.Instance.transform.position;
        newPos.z = 0;
        transform.position = newPos;
    }

    void OnMouseUp() {
        if (name == "Card") {
            transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = 210 * Vector2.one;
        }

        float dist = Vector3.Distance(_initPos, transform.position);
        if (dist > minDragDistance) {
            // The child's name identifies the dropped item, so each swap below renames the child
            // to match its new sprite.
            BearBuilder.Instance.ItemDragged(name, transform.GetChild(0).name, transform.position);
            if (name == "Food") {
                transform.position = _initPos;

                string id = BearBuilder.Instance.GetNewFood();
                Sprite food = Resources.Load<Sprite>("Food/" + id);

                transform.GetChild(0).GetComponent<Image>().sprite = food;
                transform.GetChild(0).gameObject.name = food.name;
                
                GetComponent<Animator>().Play("Show");
            } else if (name == "Acc") {
                transform.position = _initPos;

                // The first character of the child's name selects the accessory category.
                Sprite acc = AccessoryDataController.Instance.GetNewAcc(transform.GetChild(0).name[0].ToString());
                transform.GetChild(0).GetComponent<Image>().sprite = acc;
                transform.GetChild(0).gameObject.name = acc.name;
                
                GetComponent<Animator>().Play("Show");
            } else if (name == "Card") {
                transform.position = _initPos;

                string id = BearBuilder.Instance.GetNewCard(transform.GetChild(0).name[0].ToString());
                // The card sprite is loaded from CardsBar/<first character of the child's
                // name>/<new id>.
                Sprite card = Resources.Load<Sprite>("CardsBar/" + transform.GetChild(0).name[0] + "/" + id);
                
                transform.GetChild(0).GetComponent<Image>().sprite = card;
                transform.GetChild(0).gameObject.name = card.name;
                
                GetComponent<Animator>().Play("Show");
            } else {
                transform.GetChild(0).gameObject.SetActive(false);
            }
        } else {
            transform.position = _initPos;
        }
    }

    /// <summary>
    /// Replaces the accessory as after a drop, but without any drag.
    /// </summary>
    public void UpdateState() {
        Sprite acc = AccessoryDataController.Instance.GetNewAcc(transform.GetChild(0).name[0].ToString());
        transform.GetChild(0).GetComponent<Image>().sprite = acc;
        transform.GetChild(0).gameObject.name = acc.name;
        
        GetComponent<Animator>().Play("Show");
    }
}
