// Stand-in for Unity's rendering types: textures with real pixels, sprites, renderers, property blocks, gradients, particle systems and Resources; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public enum TextureWrapMode { Repeat, Clamp }

    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        public int width;
        public int height;
        public TextureWrapMode wrapMode;
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            if (width < 1 || height < 1) throw new ArgumentException("a texture needs a width and height of at least 1");
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        // Row by row from the bottom left, as Unity orders them.
        public Color[] GetPixels() => (Color[])pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < pixels.Length)
                throw new ArgumentException("SetPixels needs width * height colours");
            Array.Copy(colors, pixels, pixels.Length);
        }

        // Uploading to the graphics card: there is none, the pixels above are the texture.
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public void SetColor(string name, Color value) => colors[name] = value;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public void AddTexture(string name, Texture value) => textures[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default(Color);
        public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;
        public bool isEmpty => colors.Count == 0 && textures.Count == 0;

        public void Clear()
        {
            colors.Clear();
            textures.Clear();
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        // The values of the last property block set, copied so later edits of the block do not show
        // until it is set again.
        Dictionary<string, Color> blockColors = new Dictionary<string, Color>();
        Dictionary<string, Texture> blockTextures = new Dictionary<string, Texture>();

        public void SetPropertyBlock(MaterialPropertyBlock block)
        {
            blockColors = block == null ? new Dictionary<string, Color>() : new Dictionary<string, Color>(block.colors);
            blockTextures = block == null ? new Dictionary<string, Texture>() : new Dictionary<string, Texture>(block.textures);
        }

        public void GetPropertyBlock(MaterialPropertyBlock block)
        {
            block.colors = new Dictionary<string, Color>(blockColors);
            block.textures = new Dictionary<string, Texture>(blockTextures);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color color, float time)
        {
            this.color = color;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public class Gradient
    {
        GradientColorKey[] _colorKeys = new GradientColorKey[0];
        GradientAlphaKey[] _alphaKeys = new GradientAlphaKey[0];

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])_colorKeys.Clone();
            set => _colorKeys = Sorted(value, k => k.time);
        }

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])_alphaKeys.Clone();
            set => _alphaKeys = Sorted(value, k => k.time);
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            float r = 1f, g = 1f, b = 1f, a = 1f;
            if (_colorKeys.Length > 0)
            {
                int i = Segment(_colorKeys.Length, k => _colorKeys[k].time, time, out float f);
                Color c0 = _colorKeys[i].color, c1 = _colorKeys[Math.Min(i + 1, _colorKeys.Length - 1)].color;
                r = c0.r + (c1.r - c0.r) * f;
                g = c0.g + (c1.g - c0.g) * f;
                b = c0.b + (c1.b - c0.b) * f;
            }
            if (_alphaKeys.Length > 0)
            {
                int i = Segment(_alphaKeys.Length, k => _alphaKeys[k].time, time, out float f);
                float a0 = _alphaKeys[i].alpha, a1 = _alphaKeys[Math.Min(i + 1, _alphaKeys.Length - 1)].alpha;
                a = a0 + (a1 - a0) * f;
            }
            return new Color(r, g, b, a);
        }

        // The key at or before t and the fraction of the way to the next one; clamped at both ends.
        static int Segment(int count, Func<int, float> timeOf, float t, out float fraction)
        {
            fraction = 0f;
            if (t <= timeOf(0)) return 0;
            for (int i = 0; i < count - 1; i++)
            {
                float t0 = timeOf(i), t1 = timeOf(i + 1);
                if (t < t1)
                {
                    fraction = t1 > t0 ? (t - t0) / (t1 - t0) : 1f;
                    return i;
                }
            }
            return count - 1;
        }

        static T[] Sorted<T>(T[] keys, Func<T, float> timeOf)
        {
            return keys == null ? new T[0] : keys.OrderBy(timeOf).ToArray();
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        bool playing;

        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }

    public static class Resources
    {
        // There are no asset folders: every path holds nothing.
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
    }
}
