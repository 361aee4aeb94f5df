/*
 * Slides the button's x from 300 units right of screen center to screen center over _duration
 * seconds after MoveOut, keeping an optional arrow 258 units to its left.
 */
using UnityEngine;
using UnityEngine.UI;

public class AccessoryButton : MonoBehaviour
{
    public GameObject arrow;

    private float _t;
    private float _from;
    private float _to;
    private bool _moving;

    private float _duration = 0.5f;

    public void MoveOut()
    {
        _from = GameController.ScreenWidth / 2f + 300;
        _to = GameController.ScreenWidth / 2f;
        _moving = true;
    }
    void Update()
    {
        if (_moving)
        {
            _t += Time.deltaTime / _duration;

            if (_t > 1)
            {
                _t = 1f;
            }

            transform.localPosition = new Vector3(Mathf.Lerp(_from, _to, _t), transform.localPosition.y, 0);

            if (arrow != null) arrow.transform.localPosition = new Vector3(transform.localPosition.x - 258, arrow.transform.localPosition.y);

            // The clamp above makes this exact comparison reliable, and resetting _t lets the next
            // MoveOut replay the slide from the start.
            if (_t == 1)
            {
                _t = 0;
                _moving = false;
            }
        }
    }
}
