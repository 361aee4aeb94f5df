/*
 * Resizes a RectTransform over duration seconds. Move takes the start size from width and height
 * and the end size from the mask arguments, then resets progress to 0. Progress starts at 1, so
 * Update stays idle until the first Move.
 */
using UnityEngine;

/// <summary>
/// Shrinks the captured shot's mask from the full shot size into the card frame.
/// </summary>
public class ScreenshotAnimation : MonoBehaviour {
    public float duration = 0.5f;

    private float _fromW, _fromH, _toW, _toH;
    private float _t = 1f;

    public void Move(float maskWidth, float maskHeight, float width, float height) {
        _fromW = width;
        _fromH = height;
        _toW = maskWidth;
        _toH = maskHeight;
        _t = 0f;
        SetSize();
    }

    void Update() {
        if (_t >= 1f) return;
        // With duration 0.5 and 0.1 s frames, progress gains 0.2 per frame and ends after five;
        // Clamp01 stops it at exactly 1.
        _t = Mathf.Clamp01(_t + Time.deltaTime / duration);
        SetSize();
    }

    void SetSize() {
        var rt = GetComponent<RectTransform>();
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Lerp(_fromW, _toW, _t));
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Lerp(_fromH, _toH, _t));
    }
}
