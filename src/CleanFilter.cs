/*
 * Camera image effect that copies every rendered frame into a kept RenderTexture while passing the
 * frame through unchanged. GetTexture reads that copy back into a new RGB24 texture. Turn switches
 * the copying on or off.
 */
using UnityEngine;

public class CleanFilter : MonoBehaviour
{
    public bool load = false;
    
    private RenderTexture _rt;

    public void Turn(bool v) {
        load = v;
        this.enabled = v;
    }

    public Texture2D GetTexture() {
        return RTtoTexture2D(_rt);
    }

    private Texture2D RTtoTexture2D(RenderTexture rTex) {
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        
        // ReadPixels reads from the active render texture, so the stored copy is made active
        // first.
        RenderTexture.active = rTex;

        tex.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);

        tex.Apply();

        return tex;
    }

    private void OnRenderImage(RenderTexture sourceTexture, RenderTexture destTexture) {
        // The source is a temporary texture, released after this call, so the frame is copied.
        if (_rt == null) {
            // The copy is created once, at the size of the first frame it receives.
            _rt = new RenderTexture(sourceTexture.width, sourceTexture.height, 0);
        }
        Graphics.Blit(sourceTexture, _rt);
        Graphics.Blit(sourceTexture, destTexture);
    }
}
