using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Gallery cell showing the screenshot whose key is the object's name. Load marks the cell wanted
/// and retries Setup every frame until the file exists. Unload destroys the texture and hides the
/// cell. _state makes repeated Load or Unload calls return early, so the row's per-frame Turn does
/// no repeated work.
/// </summary>
public class GalleryItem : MonoBehaviour {
    public RawImage image;
    public Image logo;
    public GameObject item;
    
    private bool _posLoaded;

    private bool _load;
    private int _state = -1;

    public void Turn(bool v) {
        if (v) {
            Load();
        } else {
            Unload();
        }
    }

    private void Update() {
        if (_load) {
            Setup();
        }
    }

    private void Setup() {
        if (ImageManager.Instance.ScreenshotExists(name)) {
            // Clearing _load stops the per-frame retries once the file is found.
            _load = false;
            image.texture = ImageManager.Instance.GetTexture(name);
            item.SetActive(true);
            
            if (!_posLoaded) {
                _posLoaded = true;
                // The logo is sized once to 60% of the image width, then shifted right and down by
                // 20% of its own size. For example, an image width of 300 gives a 180 square moved
                // 36 right and 36 down.
                float h = image.rectTransform.rect.width * .6f;
                
                logo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, h);
                logo.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, h);

                float w = logo.rectTransform.rect.width;
                float he = logo.rectTransform.rect.height;

                logo.transform.localPosition += new Vector3(w * .2f, -he * .2f);
            }
        }
    }

    public void Load() {
        if (_state == 1) {
            return;
        }
        _state = 1;
        _load = true;
        Setup();
    }

    public void Unload() {
        if (_state == -1) {
            return;
        }
        _state = -1;
        _load = false;
        Destroy(image.texture);
        image.texture = null;
        item.SetActive(false);
    }

    public void OnClick() {
        GameController.Instance.OpenShareScreen(name);
    }
}
