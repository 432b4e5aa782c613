// Stand-in for Unity rendering data: renderers with per-renderer material copies, materials, shaders, textures, sprites.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        /// <summary>
        /// Reading gives this renderer its own copy of the shared material (made once, then kept as
        /// the shared one); a clone made by Instantiate makes its own copy again on first read.
        /// </summary>
        public Material material
        {
            get
            {
                if (sharedMaterial == null || !ReferenceEquals(sharedMaterial.owner, this))
                {
                    sharedMaterial = sharedMaterial == null
                        ? new Material(Shader.Find("Standard")) { name = "Default-Material (Instance)" }
                        : new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" };
                    sharedMaterial.owner = this;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        static readonly int ColorId = Shader.PropertyToID("_Color");
        internal Renderer owner;
        public Shader shader;
        readonly Dictionary<int, float> floats;
        readonly Dictionary<int, Color> colors;

        public Material(Shader shader)
        {
            this.shader = shader;
            floats = new Dictionary<int, float>();
            colors = new Dictionary<int, Color>();
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            floats = new Dictionary<int, float>(source.floats);
            colors = new Dictionary<int, Color>(source.colors);
        }

        public Color color
        {
            get { return GetColor(ColorId); }
            set { SetColor(ColorId, value); }
        }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return floats.TryGetValue(nameID, out float v) ? v : 0f; }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { colors[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }

        /// <summary>Unset "_Color" reads white, as a fresh material shows; other unset colours read clear.</summary>
        public Color GetColor(int nameID)
        {
            if (colors.TryGetValue(nameID, out Color c))
                return c;
            return nameID == ColorId ? Color.white : default(Color);
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>One shader object per name; every name is found (there is no shader code here).</summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader shader))
                shaders[name] = shader = new Shader { name = name };
            return shader;
        }

        /// <summary>The same id for the same name for the whole run.</summary>
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id))
                    ids[name] = id = ids.Count + 1;
                return id;
            }
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>The encoded image last loaded by LoadImage.</summary>
        public byte[] imageBytes { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes a PNG or JPEG file: keeps the bytes and takes the image's size. False for other data.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || !ReadSize(data, out int w, out int h))
                return false;
            imageBytes = data;
            width = w;
            height = h;
            return true;
        }

        static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
                h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
                return true;
            }
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
                return false;
            // JPEG: walk the segments to the first start-of-frame marker, which holds the size.
            int i = 2;
            while (i + 9 < d.Length && d[i] == 0xFF)
            {
                int marker = d[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = d[i + 5] << 8 | d[i + 6];
                    w = d[i + 7] << 8 | d[i + 8];
                    return true;
                }
                i += 2 + (d[i + 2] << 8 | d[i + 3]);
            }
            return false;
        }
    }

    public class Sprite : Object
    {
        /// <summary>A blank placeholder sprite with a name (the art is missing here).</summary>
        public static Sprite Create(string name)
        {
            return new Sprite { name = name };
        }
    }
}
