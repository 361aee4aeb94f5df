/*
 * Shows or hides the face's mouth object on request.
 */
using UnityEngine;

public class FaceBehaviour : MonoBehaviour
{
    public GameObject mouth;

    public void TurnMouth(bool v) {
        mouth.SetActive(v);
    }
}
