// Stand-in for Unity's asset types: blank placeholders (Resources.Load makes one named after the
// path); other stand-in files add the members the game reads.
namespace UnityEngine
{
    public partial class Sprite : Object
    {
    }

    public partial class Texture : Object
    {
    }

    public partial class Texture2D : Texture
    {
    }

    public partial class Material : Object
    {
    }

    public partial class Shader : Object
    {
    }

    public partial class AudioClip : Object
    {
    }

    public partial class Mesh : Object
    {
    }

    public partial class Font : Object
    {
    }

    public partial class RuntimeAnimatorController : Object
    {
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this(new byte[0])
        {
        }

        public TextAsset(byte[] data)
        {
            this.data = data;
        }

        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text))
        {
        }

        public byte[] bytes
        {
            get { return data; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(data); }
        }
    }
}
