using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one saved card and saves it to the camera roll or shares it.
/// </summary>
public class ShareCardScreen : MonoBehaviour {
    public RawImage image;

    private string _id;
    private Texture2D _texture;

    /// <summary>
    /// id is the gallery slot key.
    /// </summary>
    public void Load(string id) {
        _id = id;
        _texture = ImageManager.Instance.GetTexture(id);
        image.texture = _texture;
    }

    public void Save() {
        ImageManager.Instance.SaveToCameraRoll(_id, _texture);
    }

    public void Share() {
        Device.DeviceServices.Share(ImageManager.Instance.TempPath(_id));
    }

    public void Close() {
        Destroy(_texture);
        Destroy(gameObject);
    }
}
