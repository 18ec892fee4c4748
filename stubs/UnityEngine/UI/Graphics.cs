// Stand-in for Unity's uGUI graphics (UnityEngine.UI Graphic, Text, Image, RawImage): keeps values, draws nothing; written from this project's callers.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        protected Color m_Color = Color.white;
        [SerializeField]
        protected Material m_Material;
        [SerializeField]
        bool m_RaycastTarget = true;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>
        /// With no material set, this returns null, unlike Unity, which falls back to the graphic's
        /// default material.
        /// </summary>
        public virtual Material material
        {
            get { return m_Material; }
            set { m_Material = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_Text = "";
        [SerializeField]
        Font m_Font;
        [SerializeField]
        int m_FontSize = 14;
        [SerializeField]
        TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField]
        HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return m_HorizontalOverflow; }
            set { m_HorizontalOverflow = value; }
        }
    }

    public class Image : MaskableGraphic
    {
        /// <summary>
        /// These are only the first two of Unity's image types, with Unity's numbers; Tiled and
        /// Filled are absent.
        /// </summary>
        public enum Type
        {
            Simple = 0,
            Sliced = 1
        }

        [SerializeField]
        Sprite m_Sprite;
        [SerializeField]
        Type m_Type = Type.Simple;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField]
        Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }
    }
}
