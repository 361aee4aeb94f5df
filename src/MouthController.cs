using UnityEngine;

/// <summary>
/// Opens and closes the bear's mouth for the voice lines; it stays closed while the bear is paused.
/// </summary>
public class MouthController : MonoBehaviour {
    public FaceBehaviour face;

    private bool _open;

    /// <summary>
    /// fps is the line's frame rate; the face has only an open and a closed mouth, so it is unused.
    /// </summary>
    public void Turn(bool open, uint fps) {
        _open = open;
        var animation = BearBehaviour.Instance.Animation;
        if (animation == null || !animation.Paused) Show(open);
    }

    public void Pause() {
        Show(false);
    }

    public void Play() {
        Show(_open);
    }

    void Show(bool open) {
        // A pause can come before the face is added (focus lost during the intro).
        if (face != null) face.TurnMouth(open);
    }
}
