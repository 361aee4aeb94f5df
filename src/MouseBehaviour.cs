using UnityEngine;

/// <summary>
/// Follows the pointer; dragged items read its position.
/// </summary>
public class MouseBehaviour : MonoBehaviour {
    public static MouseBehaviour Instance;

    void Awake() {
        Instance = this;
    }

    void Update() {
        Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        p.z = 0;
        transform.position = p;
    }
}
