/*
 * Sends its stored caption text to the shared caption controller for a given duration.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CaptionItem : MonoBehaviour {
    public string text;

    public void Show(float duration) {
        CaptionController.Instance.Show(text, duration);
    }
}
