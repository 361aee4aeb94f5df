using UnityEngine;

/// <summary>
/// The share popup of the finish screen, a scene object shown and hidden.
/// </summary>
public class SharePopup : MonoBehaviour {
    public void Open() {
        gameObject.SetActive(true);
    }

    public void Close() {
        gameObject.SetActive(false);
    }
}
