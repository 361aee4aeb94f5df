using UnityEngine;

/// <summary>
/// Opens and closes the bear's mouth for the voice lines; a pause holds it closed.
/// </summary>
public class MouthController : MonoBehaviour {
    public FaceBehaviour face;

    private bool _open;
    private bool _paused;

    /// <summary>
    /// fps is the line's frame rate; the face has only an open and a closed mouth, so it is unused.
    /// </summary>
    public void Turn(bool open, uint fps) {
        _open = open;
        if (!_paused) Show(open);
    }

    public void Pause() {
        _paused = true;
        Show(false);
    }

    public void Play() {
        _paused = false;
        Show(_open);
    }

    void Show(bool open) {
        // A pause can come before the face is added (focus lost during the intro).
        if (face != null) face.TurnMouth(open);
    }
}
