using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers a rewarded video for a free accessory.
/// </summary>
public class RewardPopup : MonoBehaviour {
    private const string NO_VIDEO = "No video is ready. Please try again later.";

    public GameObject watchButton;
    public Text message;

    void Update() {
        // The watch button shows only while a video is loaded; otherwise the popup says none is.
        bool ready = AdsController.Instance.RewardedAvailable();
        watchButton.SetActive(ready);
        message.text = ready ? string.Empty : NO_VIDEO;
    }

    /// <summary>
    /// Success closes the popup (the reward comes from the ad's OnAdRewarded); failure says that no
    /// video is ready.
    /// </summary>
    public void Watch() {
        AdsController.Instance.ShowRewarded(Close, () => message.text = NO_VIDEO);
    }

    public void Close() {
        Destroy(gameObject);
    }
}
