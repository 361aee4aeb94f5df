using UnityEngine;

/// <summary>
/// Shows one lit lamp for each free accessory unlocked.
/// </summary>
public class RewardPanel : MonoBehaviour {
    /// <summary>
    /// The lit images, one for each of the FREE_ACC_MAX_NUMBER free accessories.
    /// </summary>
    public GameObject[] lamps;

    public void Show() {
        gameObject.SetActive(true);
        for (int i = 0; i < lamps.Length; i++) {
            lamps[i].SetActive(i < AccessoryDataController.Instance.FreeAccNumber);
        }
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
