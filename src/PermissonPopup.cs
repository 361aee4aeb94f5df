using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player that the camera may not be used.
/// </summary>
public class PermissonPopup : MonoBehaviour {
    private static PermissonPopup _open;

    public Text text;

    void Awake() {
        _open = this;
    }

    /// <summary>
    /// true: the camera permission is missing.
    /// </summary>
    public void UpdateText(bool missing) {
        text.text = missing ? "The camera is off. Allow camera access in the settings to take a photo with your bear." : string.Empty;
    }

    /// <summary>
    /// Destroys the open popup, if any.
    /// </summary>
    public static void Remove() {
        if (_open != null) Destroy(_open.gameObject);
    }

    public void Close() {
        Destroy(gameObject);
    }
}
