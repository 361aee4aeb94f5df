/*
 * One gallery row whose aspect ratio is set to three times the camera aspect. Each frame it loads
 * its items while they are near the visible screen band and unloads them once they scroll away.
 */
using System.Collections.Generic;
using NatCamU.Core;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class GalleryHolder : MonoBehaviour {
    public List<GalleryItem> items;
    
    private float _height;
    
    private void Awake() {
        GetComponent<AspectRatioFitter>().aspectRatio = 3 * Camera.main.aspect;
        _height = GetComponent<RectTransform>().sizeDelta.y;
    }

    public void Unload() {
        foreach (var i in items) {
            i.Unload();
        }
    }

    private void Update() {
        foreach (var i in items) {
            // An item counts as visible when |y| minus half the row height is under 960, which is
            // half of the 1920 screen height.
            bool load = Mathf.Abs(i.transform.position.y) - _height / 2 < GameController.ScreenHeight / 2;
            i.Turn(load);
        }
    }
}
