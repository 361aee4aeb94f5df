/*
 * Caps the frame rate at 60 when the scene starts.
 */
using UnityEngine;

public class InitController : MonoBehaviour
{
    private bool _loading;

    void Start() {
        Application.targetFrameRate = 60;
    }
}
