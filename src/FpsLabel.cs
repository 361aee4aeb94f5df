/*
 * Shows frame time and frame rate, smoothed by moving the average 10% of the way toward each
 * unscaled frame delta.
 */
using UnityEngine;
using UnityEngine.UI;

public class FpsLabel : MonoBehaviour
{
    public Text label;

    float deltaTime = 0.0f;

    void Update()
    {
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        label.text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
    }
}
