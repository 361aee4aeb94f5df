/*
 * Animates the bear between two poses over half a second: full size at the origin, and 70% size
 * lowered to y = -200. Each Switch call picks the pose opposite to the current one and restarts
 * the interpolation from t = 0. Calls made while an animation is running are ignored. Update
 * writes the lerped scale and position to the shared bear instance every frame until t reaches 1.
 */
using UnityEngine;

public class BearSwitcher : MonoBehaviour
{
    private float _duration = .5f;
    private float _scaleCoef = .7f;

    private Vector3 _fromScale;
    private Vector3 _toScale;
    
    private Vector3 _fromPos;
    private Vector3 _toPos;

    private Vector3 _bottomPos = new Vector3(0, -200);

    private float _t;
    
    private bool _state;
    private bool _moving;

    private Vector3 _initScale;

    // Start is called before the first frame update
    void Start() {
        // The bear's scale is read here, so Start must run before the first Switch; until then
        // both poses use a zero scale.
        _initScale = BearBehaviour.Instance.transform.localScale;
    }

    public void Switch() {
        if (_moving) {
            return;
        }

        // _state starts false, so the first Switch moves the bear down and shrinks it.
        if (_state) {
            _fromPos = _bottomPos;
            _toPos = Vector3.zero;
            _fromScale = _initScale * _scaleCoef;
            _toScale = _initScale;
        } else {
            _fromPos = Vector3.zero;
            _toPos = _bottomPos;
            _fromScale = _initScale;
            _toScale = _initScale * _scaleCoef;
        }
        _state = !_state;
        _t = 0;
        _moving = true;
    }

    void Update() {
        if (_moving) {
            _t += Time.deltaTime / _duration;
            // Clamping to exactly 1 lets the equality test below end the animation. For example,
            // after 0.25 s, t = 0.5, so the scale is 0.85 of the initial scale and y is -100.
            if (_t > 1) {
                _t = 1;
            }
            BearBehaviour.Instance.transform.localScale = Vector3.Lerp(_fromScale, _toScale, _t);
            BearBehaviour.Instance.transform.position = Vector3.Lerp(_fromPos, _toPos, _t);
            if (_t == 1) {
                _moving = false;
            }
        }
    }
}
