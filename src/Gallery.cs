using System.Collections.Generic;
using NatCamU.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Gallery : MonoBehaviour {
    public List<GalleryHolder> holders;

    public void Load() {
        AnalyticsController.Instance.PageOpened(GamePage.Gallery);
        
        gameObject.SetActive(true);
        // Three shots per row, e.g. 7 shots give 3 rows. At least one row shows when empty.
        // holders needs at least 7 entries for 21 shots.
        int num = Mathf.CeilToInt(ImageManager.Instance.ScreenshotCount / 3f);
        if (num == 0) {
            num = 1;
        }
        
        for (int i = 0; i < holders.Count; i++) {
            holders[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < num; i++) {
            holders[i].gameObject.SetActive(true);
        }
    }

    public void Close() {
        // Textures are unloaded before the popup is destroyed so the loaded shots are freed; the
        // popup is hidden first so its rows do not load them again before the destroy.
        gameObject.SetActive(false);
        foreach (var h in holders) {
            h.Unload();
        }
        AnalyticsController.Instance.Send(AnalyticsEventType.GalleryClose);
        Destroy(gameObject);
    }
}
