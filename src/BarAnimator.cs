/*
 * Slides this UI bar horizontally over 0.75 seconds. Show moves the bar off to one side and
 * animates it back to where it was placed; Hide animates it off and then destroys it. _moving
 * holds the state (1 showing, -1 hiding, 0 idle), and Update advances a 0-to-1 progress only while
 * it is non-zero.
 */
using UnityEngine;

public class BarAnimator : MonoBehaviour
{
    private Vector3 _fromPos;
    private Vector3 _toPos;
    private int _moving;
    private float _t;
    private float _duration = 0.75f;

    public bool Moving
    {
        get { return _moving != 0; }
    }

    private void Update()
    {
        if (_moving != 0)
        {
            _t += Time.deltaTime / _duration;
            if (_t > 1f)
            {
                // Clamping makes the exact comparison with 1 below succeed, so the completion step
                // always runs.
                _t = 1f;
            }

            transform.position = Vector3.Lerp(_fromPos, _toPos, _t);
            if (_t == 1f)
            {
                if (_moving == -1)
                {
                    Destroy(gameObject);
                }

                if (_moving == 1)
                {
                    // The end of Show turns GameController's blocker off.
                    GameController.Instance.TurnBlocker(false);
                }

                _moving = 0;
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        _toPos = transform.position;
        // rect.x is the rect's left edge relative to its pivot. A 400-wide rect with a centred
        // pivot has rect.x -200, so the bar starts 400 units to the right.
        var pos1 = new Vector3(-2 * GetComponent<RectTransform>().rect.x, 0, 0);
        transform.position += pos1;
        _fromPos = transform.position;
        _moving = 1;
        _t = 0;
        SoundController.Instance.Play("Slider");
    }

    public void Hide()
    {
        _t = 0;
        _moving = -1;
        var pos1 = new Vector3(-2 * GetComponent<RectTransform>().rect.x, 0, 0);
        _fromPos = transform.position;
        // Hide starts from the current position and moves back by the same width-based offset.
        _toPos = transform.position - pos1;
    }
}
