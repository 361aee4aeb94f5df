using UnityEngine;

public class ShotCamera : MonoBehaviour {
    /// <summary>
    /// The picture for the camera roll: a copy of the captured screen.
    /// </summary>
    public Texture2D Image(Texture2D src) {
        var texture = new Texture2D(src.width, src.height);
        texture.SetPixels32(src.GetPixels32());
        texture.Apply();
        return texture;
    }
}
