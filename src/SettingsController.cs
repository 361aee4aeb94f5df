using UnityEngine;

/// <summary>
/// The settings popup. Its toggles send their message (a method name here) when they change.
/// </summary>
public class SettingsController : MonoBehaviour {
    public static SettingsController Instance;

    public ToggleBehaviour[] toggles;

    void Awake() {
        Instance = this;
    }

    void Start() {
        foreach (var t in toggles) t.Setup();
    }

    public void UpdateSound() {
        SoundController.Instance.UpdateSound();
    }

    public void UpdateCaptions() {
        CaptionController.Instance.UpdateState();
    }

    /// <summary>
    /// Sets every toggle to its default.
    /// </summary>
    public void ResetToDefault() {
        foreach (var t in toggles) t.SetToDefault();
    }

    public void Close() {
        Destroy(gameObject);
    }
}
