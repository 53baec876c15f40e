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
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        // Row by row from the bottom left, as Unity orders them.
        public Color[] GetPixels() => (Color[])pixels.Clone();

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, pixels, pixels.Length);
        }

        // Uploading to the graphics card: there is none, the pixels above are the texture.
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        /// <summary>
        /// The pivot argument is ignored and not kept in this stub, unlike Unity, whose sprite
        /// keeps it as its pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public void SetColor(string name, Color value) => colors[name] = value;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public void AddTexture(string name, Texture value) => textures[name] = value;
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
        GradientColorKey[] colorKeys = new GradientColorKey[0];
        GradientAlphaKey[] alphaKeys = new GradientAlphaKey[0];

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys.OrderBy(k => k.time).ToArray();
            this.alphaKeys = alphaKeys.OrderBy(k => k.time).ToArray();
        }

        /// <summary>Linear between the colour keys and between the alpha keys, clamped at both ends; white with no keys.</summary>
        public Color Evaluate(float time)
        {
            Color c = colorKeys.Length == 0 ? Color.white
                : Between(colorKeys.Length, i => colorKeys[i].time, i => colorKeys[i].color, time);
            if (alphaKeys.Length > 0)
                c.a = Between(alphaKeys.Length, i => alphaKeys[i].time, i => new Color(0, 0, 0, alphaKeys[i].alpha), time).a;
            return c;
        }

        static Color Between(int count, Func<int, float> timeOf, Func<int, Color> valueOf, float t)
        {
            if (t <= timeOf(0)) return valueOf(0);
            for (int i = 0; i < count - 1; i++)
                if (t < timeOf(i + 1))
                    return Color.Lerp(valueOf(i), valueOf(i + 1), (t - timeOf(i)) / (timeOf(i + 1) - timeOf(i)));
            return valueOf(count - 1);
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying;

        /// <summary>
        /// Play only sets isPlaying in this stub and emits no particles, unlike Unity, where
        /// playing starts emission.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public static class Resources
    {
        // There are no asset folders: every path holds nothing.
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
    }
}
