// Stand-in for Unity's render assets (Material, Shader, textures, RenderTexture, Sprite, Mesh), Graphics and SystemInfo: keep values, draw nothing; written from this project's callers.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader
    {
        public static Shader Find(string name)
        {
            // Any name gives a new Shader here; Unity's Shader.Find returns null for a shader it
            // cannot find.
            return new Shader { name = name };
        }
    }

    public partial class Material
    {
        Shader shaderRef;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public int renderQueue = -1;

        public Material()
        {
        }

        public Material(Shader shader)
        {
            shaderRef = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            name = source.name;
            shaderRef = source.shaderRef;
            renderQueue = source.renderQueue;
            foreach (var p in source.colors)
                colors[p.Key] = p.Value;
            foreach (var p in source.floats)
                floats[p.Key] = p.Value;
            foreach (var p in source.vectors)
                vectors[p.Key] = p.Value;
            foreach (var p in source.textures)
                textures[p.Key] = p.Value;
        }

        public Shader shader
        {
            get { return shaderRef; }
            set { shaderRef = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            return colors.TryGetValue(name, out Color c) ? c : name == "_Color" ? Color.white : default;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.TryGetValue(name, out float f) ? f : 0f;
        }

        public void SetInt(string name, int value)
        {
            floats[name] = value;
        }

        public int GetInt(string name)
        {
            return (int)GetFloat(name);
        }

        public void SetVector(string name, Vector4 value)
        {
            vectors[name] = value;
        }
    }

    public partial class Texture
    {
        internal int textureWidth;
        internal int textureHeight;

        public virtual int width
        {
            get { return textureWidth; }
            set { textureWidth = value; }
        }

        public virtual int height
        {
            get { return textureHeight; }
            set { textureHeight = value; }
        }
    }

    public partial class Texture2D
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            textureWidth = width;
            textureHeight = height;
        }
    }

    public enum RenderTextureFormat
    {
        Default = 7
    }

    public enum RenderTextureReadWrite
    {
        Default,
        Linear
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTextureFormat format;
        public RenderTextureReadWrite readWrite;
        bool created;

        public RenderTexture(int width, int height, int depth)
            : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
            : this(width, height, depth, format, RenderTextureReadWrite.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            textureWidth = width;
            textureHeight = height;
            this.depth = depth;
            this.format = format;
            this.readWrite = readWrite;
        }

        public bool Create()
        {
            created = true;
            return true;
        }

        public void Release()
        {
            created = false;
        }
    }

    public partial class Sprite
    {
        public Texture2D texture;
        public Rect rect = new Rect(0f, 0f, 100f, 100f);
        public Vector2 pivot = new Vector2(50f, 50f);
        public float pixelsPerUnit = 100f;

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }
    }

    public partial class Mesh
    {
        Vector3[] vertexArray = new Vector3[0];
        Vector3[] normalArray = new Vector3[0];
        Vector4[] tangentArray = new Vector4[0];
        Vector2[] uvArray = new Vector2[0];
        Color[] colorArray = new Color[0];
        int[] triangleArray = new int[0];
        Bounds meshBounds;

        internal static Mesh Copy(Mesh source)
        {
            var m = new Mesh { name = source.name + " Instance" };
            m.vertexArray = (Vector3[])source.vertexArray.Clone();
            m.normalArray = (Vector3[])source.normalArray.Clone();
            m.tangentArray = (Vector4[])source.tangentArray.Clone();
            m.uvArray = (Vector2[])source.uvArray.Clone();
            m.colorArray = (Color[])source.colorArray.Clone();
            m.triangleArray = (int[])source.triangleArray.Clone();
            m.meshBounds = source.meshBounds;
            return m;
        }

        static T[] Copy<T>(T[] a)
        {
            return a == null ? new T[0] : (T[])a.Clone();
        }

        public int vertexCount
        {
            get { return vertexArray.Length; }
        }

        public Vector3[] vertices
        {
            get { return Copy(vertexArray); }
            set
            {
                vertexArray = Copy(value);
                RecalculateBounds();
            }
        }

        public Vector3[] normals
        {
            get { return Copy(normalArray); }
            // Normals, tangents, uv and colors accept arrays of any length here; Unity rejects
            // them with an error unless the length matches the vertex count.
            set { normalArray = Copy(value); }
        }

        public Vector4[] tangents
        {
            get { return Copy(tangentArray); }
            set { tangentArray = Copy(value); }
        }

        public Vector2[] uv
        {
            get { return Copy(uvArray); }
            set { uvArray = Copy(value); }
        }

        public Color[] colors
        {
            get { return Copy(colorArray); }
            set { colorArray = Copy(value); }
        }

        public int[] triangles
        {
            get { return Copy(triangleArray); }
            // Indices are not checked against vertexCount here; Unity refuses with an error a
            // triangle array that points past the vertices.
            set { triangleArray = Copy(value); }
        }

        public Bounds bounds
        {
            get { return meshBounds; }
            set { meshBounds = value; }
        }

        public void Clear()
        {
            vertexArray = new Vector3[0];
            normalArray = new Vector3[0];
            tangentArray = new Vector4[0];
            uvArray = new Vector2[0];
            colorArray = new Color[0];
            triangleArray = new int[0];
            meshBounds = default;
        }

        public void RecalculateBounds()
        {
            if (vertexArray.Length == 0)
            {
                meshBounds = default;
                return;
            }
            var b = new Bounds(vertexArray[0], Vector3.zero);
            foreach (Vector3 v in vertexArray)
                b.Encapsulate(v);
            meshBounds = b;
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Both overloads do nothing here, so dest keeps its old contents; Unity copies source into
        /// dest, through the material's shader in the second overload.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
        }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects
        {
            get { return true; }
        }
    }
}
