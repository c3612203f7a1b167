// Stand-in for Unity's asset types. The game's art is missing and nothing is drawn, so a
// texture holds its size, a sprite its texture and rect, a material its textures, a mesh its
// vertices; a text asset holds its file's text.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }

        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>A texture of the size that a PNG or JPEG file gives (0x0 for anything else).</summary>
        internal static Texture2D FromImageBytes(byte[] data)
        {
            int w = 0, h = 0;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = BigEndian(data, 16, 4);
                h = BigEndian(data, 20, 4);
            }
            else if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                // Walk the JPEG segments up to the frame header (SOF0..SOF15 but DHT, JPG, DAC).
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    int marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = BigEndian(data, i + 5, 2);
                        w = BigEndian(data, i + 7, 2);
                        break;
                    }
                    i += 2 + BigEndian(data, i + 2, 2);
                }
            }
            return new Texture2D(w, h);
        }

        private static int BigEndian(byte[] data, int start, int count)
        {
            int value = 0;
            for (int i = start; i < start + count; i++)
            {
                value = (value << 8) | data[i];
            }
            return value;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }

        /// <summary>The size in world units, at Unity's default of 100 pixels a unit.</summary>
        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0)); }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
        }
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(_bytes); }
        }

        public byte[] bytes
        {
            get { return _bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class Shader : Object
    {
        /// <summary>Shaders are art: every name finds a blank shader of that name.</summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        public void SetTexture(string name, Texture value)
        {
            _textures[name] = value;
        }
    }

    public class Mesh : Object
    {
        internal int[] m_Indices = new int[0];

        public Vector3[] vertices { get; set; }

        public Vector2[] uv { get; set; }

        public int vertexCount
        {
            get { return vertices != null ? vertices.Length : 0; }
        }

        /// <summary>The triangle indices; there is one submesh.</summary>
        public int[] GetIndices(int submesh)
        {
            return (int[])m_Indices.Clone();
        }
    }
}
