/*
 * Draggable card placed on the bear. While held, it is moved to the top slot and follows the
 * pointer. When released, it returns to the normal slot and is destroyed if it lies near a screen
 * edge. Otherwise it is clamped below the blue bar and within horizontal limits.
 */
using UnityEngine;

public class CardAcc : MonoBehaviour
{

    public static bool OutOfScreen(Vector3 pos) {
        int offset = 100;
        // The result is true when |x| or |y| lies within 100 units of its half-screen size, on
        // either side. For example, with height 1920, y = -900 gives dy = 60, so the result is
        // true.
        float dx = Mathf.Abs(Mathf.Abs(pos.x) - GameController.ScreenWidth / 2f);
        float dy = Mathf.Abs(Mathf.Abs(pos.y) - GameController.ScreenHeight / 2f);
        return dx < offset || dy < offset;
    }

    void OnMouseDown() {
        transform.parent = BearBuilder.Instance.cardsSlotTop;
    }

    void OnMouseDrag() {
        Vector3 newPos = MouseBehaviour.Instance.transform.position;
        newPos.z = 0;
        transform.position = newPos;
    }

    void OnMouseUp() {
        transform.parent = BearBuilder.Instance.cardsSlot;
        if (OutOfScreen(transform.position)) {
            Destroy(gameObject);
        } else {
            Vector3 pos = transform.position;
            float barHeight = BearBuilder.Instance.blueBar.transform.position.y - 110;
            // The card's top (y + 150) must stay under the bar's y minus 110.
            if (pos.y + 150 > barHeight) {
                pos.y = barHeight - 150;
            }
            
            float maxDist = GameController.ScreenWidth / 2f - 150;
            // Cards placed above y = -400 may go closer to the sides. For example, at width 1080,
            // maxDist is 490 there and 390 lower down.
            if (pos.y > -400) {
                maxDist = GameController.ScreenWidth / 2f - 50;
            }
            

            float w = GetComponent<RectTransform>().sizeDelta.x;
            float left = pos.x - w / 2f;
            float right = pos.x + w / 2f;
            // Example: a 200-wide card at x = 450 with maxDist 490 has right = 550, so it shifts
            // left by 60 to x = 390.
            if (left < -maxDist) {
                pos += new Vector3(-maxDist - left, 0);
            }
            if (right > maxDist) {
                pos -= new Vector3(right - maxDist, 0);
            }

            transform.position = pos;
        }
    }
}
