using UnityEngine;

public enum Popup { Permission, Reward, Shop, Share, Settings, Gallery, Age, Privacy, Terms }

public class PopupController : MonoBehaviour {
    public static PopupController Instance;

    /// <summary>
    /// The UI object the popups open in.
    /// </summary>
    public Transform parent;

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Opens a copy of the popup's prefab (Resources "Popups/" + name) and returns it.
    /// </summary>
    public GameObject Open(Popup popup) {
        return Instantiate(Resources.Load<GameObject>("Popups/" + popup), parent);
    }
}
