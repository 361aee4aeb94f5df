using UnityEngine;

public class NotificationController : MonoBehaviour {
    public static NotificationController Instance;

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Asks the device for permission to send notifications.
    /// </summary>
    public void Ask() {
        Device.DeviceServices.AskNotificationPermission();
    }
}
