/*
 * Scales a 576×1024 background once at start so it covers a view 1920 units tall and 1920×aspect
 * wide, then moves it so the excess is split evenly on both sides.
 */
using UnityEngine;

public class BackgroundBehaviour : MonoBehaviour
{
    private void Start()
    {
        const float w = 576f;
        const float h = 1024f;
        var aspect = Camera.main.aspect;
        const float baseHeight = 1920f;
        // Example: aspect 0.5 gives curW 960; with a starting x scale of 1, curW1 is 576 and the
        // factor is about 1.667.
        var curW = baseHeight * aspect;
        var curW1 = w * transform.localScale.x;
        var scaleFactor = curW / curW1;
        transform.localScale *= scaleFactor;
        // In that example the height becomes about 1707, which is under 1920, so the scale grows
        // by 1.125 more. The width becomes 1080 and xShift is (1080-960)/2 = 60. At aspect 0.5625
        // the height is exactly 1920 and the else branch shifts by 0.
        if (h * transform.localScale.y < baseHeight)
        {
            var curH = h * transform.localScale.y;
            var scaleFactor1 = baseHeight / curH;
            transform.localScale *= scaleFactor1;
            var xShift = (w * transform.localScale.x - curW) / 2f;
            transform.position -= new Vector3(xShift, 0);
        }
        else
        {
            var yShift = h * transform.localScale.y - baseHeight;
            transform.position -= new Vector3(0, yShift / 2f);
        }
    }
}
