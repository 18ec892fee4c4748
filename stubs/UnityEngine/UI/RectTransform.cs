// Stand-in for Unity's RectTransform and Canvas: a rectangle kept on the transform (anchors, pivot, size), nothing laid out or drawn; written from this project's callers.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        [SerializeField]
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField]
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField]
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField]
        Vector2 m_SizeDelta = new Vector2(100f, 100f);

        public RectTransform()
        {
        }

        public Vector2 pivot
        {
            get { return m_Pivot; }
            set { Vector2 p = anchoredPosition; m_Pivot = value; anchoredPosition = p; }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        // The pivot's position relative to the anchor reference point, in the parent's rectangle; kept
        // as localPosition so moving the transform moves the rectangle.
        public Vector2 anchoredPosition
        {
            get { Vector2 r = AnchorReference(); return new Vector2(localPosition.x - r.x, localPosition.y - r.y); }
            set { Vector2 r = AnchorReference(); localPosition = new Vector3(r.x + value.x, r.y + value.y, localPosition.z); }
        }

        public Rect rect
        {
            get
            {
                Vector2 s = Size();
                return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y);
            }
        }

        Vector2 Size()
        {
            // A root canvas that is not in world space covers the screen.
            if (ReferenceEquals(parent, null) && gameObject != null)
            {
                Canvas c = gameObject.GetComponent<Canvas>();
                if (c != null && c.renderMode != RenderMode.WorldSpace)
                    return new Vector2(Screen.width, Screen.height);
            }
            Rect pr = ParentRect();
            return new Vector2(pr.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x, pr.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
        }

        Rect ParentRect()
        {
            RectTransform p = parent as RectTransform;
            return p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
        }

        Vector2 AnchorReference()
        {
            Rect pr = ParentRect();
            float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public int sortingOrder;
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        MiddleCenter = 4
    }

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }
}
