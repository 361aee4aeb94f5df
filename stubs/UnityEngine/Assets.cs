// Stand-in for the engine's assets and media components: textures with pixels (PNG through the
// BigGustave package), sprites, materials, renderers, sound, animators and Resources.
using System;
using System.Collections.Generic;
using BigGustave;

namespace UnityEngine
{
    public enum TextureFormat { RGB24, RGBA32, ARGB32 }

    public class Texture : Object
    {
        internal Color32[] pixels;
        public int width { get; protected set; }
        public int height { get; protected set; }

        protected void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color32[w * h];
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { Resize(width, height); }
        /// <summary>
        /// Format and mipChain are ignored: every texture here holds Color32 pixels, while Unity
        /// creates the texture in the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        /// <summary>
        /// Copies only as many colours as both arrays hold and leaves the other pixels as they
        /// were, whereas Unity rejects an array too short for the texture.
        /// </summary>
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        /// <summary>
        /// In Unity, Apply uploads the pixels to the GPU; here every read and write uses the same
        /// array, so there is nothing to do.
        /// </summary>
        public void Apply() { }

        /// <summary>Copies a block of RenderTexture.active into this texture at (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            var src = RenderTexture.active;
            for (int y = 0; y < (int)source.height && y + destY < height; y++)
                for (int x = 0; x < (int)source.width && x + destX < width; x++)
                    pixels[(y + destY) * width + x + destX] = src.pixels[(y + (int)source.y) * src.width + x + (int)source.x];
        }

        public byte[] EncodeToPNG()
        {
            var png = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[(height - 1 - y) * width + x];
                    png.SetPixel(new Pixel(c.r, c.g, c.b, c.a, false), x, y);
                }
            return png.Save();
        }

        /// <summary>Takes the PNG's size and pixels; false when the data is no PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            Png png;
            try { png = Png.Open(data); } catch (Exception) { return false; }
            Resize(png.Width, png.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var p = png.GetPixel(x, y);
                    pixels[(height - 1 - y) * width + x] = new Color32(p.R, p.G, p.B, p.A);
                }
            return true;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { Resize(width, height); }
    }

    public static class Graphics
    {
        /// <summary>Copies source into dest; a null dest is the screen.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            // Unlike Unity, a null dest draws nothing, and nothing is scaled: pixels are copied in
            // array order up to the shorter length, so a source of another size is not fitted to
            // dest.
            if (dest != null) Array.Copy(source.pixels, dest.pixels, Math.Min(source.pixels.Length, dest.pixels.Length));
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored, so the sprite always covers the whole texture, unlike
        /// Unity, which cuts the sprite from the rect.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var p in source._properties) _properties[p.Key] = p.Value;
        }

        public void SetColor(string property, Color value) { _properties[property] = value; }
        public void SetFloat(string property, float value) { _properties[property] = value; }
        public void SetTexture(string property, Texture value) { _properties[property] = value; }
        public Color GetColor(string property) { return _properties.TryGetValue(property, out var v) ? (Color)v : Color.clear; }
        public float GetFloat(string property) { return _properties.TryGetValue(property, out var v) ? (float)v : 0f; }
        public Texture GetTexture(string property) { return _properties.TryGetValue(property, out var v) ? (Texture)v : null; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public int sortingOrder;
        [NonSerialized] private bool _ownMaterial;

        /// <summary>This renderer's own copy of the shared material, made on first use; from then on
        /// it is also the renderer's shared material.</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial) sharedMaterial = new Material(sharedMaterial);
                _ownMaterial = true;
                return sharedMaterial;
            }
        }
    }

    public class ParticleSystem : Component { }

    public class Animator : Behaviour
    {
        /// <summary>The state last played.</summary>
        public string State;
        public void Play(string stateName) { State = stateName; }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    /// <summary>Plays nothing: a played, unmuted source logs its clip and counts as playing for
    /// the clip's length of unscaled time.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        private float _end, _left;
        private bool _paused;

        public bool isPlaying { get { return !_paused && Time.unscaledTime < _end; } }
        public float time { get { return clip == null ? 0 : clip.length - (_paused ? _left : _end - Time.unscaledTime); } }

        public void Play()
        {
            _paused = false;
            _end = Time.unscaledTime + (clip == null ? 0 : clip.length);
            Log(clip);
        }

        public void PlayOneShot(AudioClip oneShot) { Log(oneShot); }
        public void Stop() { _end = 0; _paused = false; }

        public void Pause()
        {
            if (!isPlaying) return;
            _left = _end - Time.unscaledTime;
            _paused = true;
        }

        public void UnPause()
        {
            if (!_paused) return;
            _paused = false;
            _end = Time.unscaledTime + _left;
        }

        private void Log(AudioClip c)
        {
            if (c != null && !mute) Debug.Log("Sound: " + c.name);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Registers the asset at a path (the host's placeholder art and prefabs).</summary>
        public static void Register(string path, Object asset) { assets[path] = asset; }

        /// <summary>The asset at that path, or null; a sprite's texture serves a texture load.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!assets.TryGetValue(path, out var a)) return null;
            if (a is T t) return t;
            return a is Sprite s ? s.texture as T : null;
        }

        /// <summary>
        /// Does nothing, while Unity frees the assets that nothing refers to.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }
}
