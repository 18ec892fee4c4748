/*
 * Frames a target on screen with corner marker images. Update pins this RectTransform to the
 * target's screen point. Once it finds a CapsuleCollider above the target, it sizes the frame from
 * the capsule, and SetCornerPositions projects four world points and squares them into a screen
 * rectangle. Clearing target resets the cached size and collider and hides the markers.
 */
using UnityEngine;

public class HallwayTargetMarker : MonoBehaviour
{
    public Camera combatCam;
    public GameObject target;
    public RectTransform[] ImageMarkers;
    private RectTransform rect;
    public bool highlighted = false;
    public ColorBlink[] ImageAnimation = new ColorBlink[4];
    /// <summary>
    /// Zero means the capsule has not been measured yet, so Update keeps retrying each frame until
    /// it finds a collider.
    /// </summary>
    private float offset_w, offset_h;

    private CapsuleCollider col;

    private void Awake()
    {
        rect = GetComponent<RectTransform>();
    }
    void Start()
    {
        offset_h = offset_w = 0;
        for (int i = 0; i < ImageMarkers.Length; i++)
        {
            ImageMarkers[i].gameObject.SetActive(false);
            ImageAnimation[i] = ImageMarkers[i].GetComponent<ColorBlink>();
            if (ImageAnimation[i]) ImageAnimation[i].enabled = false;
        }
    }

    void Update()
    {
        if (target != null)
        {
            rect.position = combatCam.WorldToScreenPoint(target.transform.position);

            if (offset_h == 0 || offset_w == 0)
            {
                if (!col) col = target.GetComponentInParent<CapsuleCollider>();
                if (col)
                {
                    // The 5% margin keeps the frame just outside the body; a radius of 0.5 gives
                    // 0.525.
                    offset_w = col.radius * 1.05f;
                    offset_h = col.height * 1.05f;

                    for (int i = 0; i < ImageMarkers.Length; i++)
                    {
                        ImageMarkers[i].gameObject.SetActive(true);
                        if (ImageAnimation[i]) ImageAnimation[i].enabled = highlighted;
                    }
                }
            }

            SetCornerPositions();
        }
        else if (offset_h != 0 || offset_w != 0)
        {
            offset_h = offset_w = 0;
            col = null;
            SetImageAnimation(false);
        }
    }

    public void SetImageAnimation(bool isActive)
    {
        for (int i = 0; i < ImageMarkers.Length; i++)
        {
            if (isActive == false)
            {
                if (ImageAnimation[i]) ImageAnimation[i].enabled = false;
                ImageMarkers[i].gameObject.SetActive(false);
            }
            else
            {
                ImageMarkers[i].gameObject.SetActive(true);
                if (ImageAnimation[i]) ImageAnimation[i].enabled = isActive;
            }
        }
    }

    void SetCornerPositions()
    {
        Transform targetTransform = target.transform;
        Vector3 worldUp = Vector3.up;
        // A horizontal vector at right angles to the camera-to-target line, so the frame's width
        // stays level whatever the view angle.
        Vector3 sideVector = Vector3.Cross(targetTransform.position - combatCam.transform.position, worldUp).normalized;

        Vector3[] corners = new Vector3[4];
        // The top corners sit 0.3 of the scaled height above the target position and the bottom
        // corners 0.4 below it. A height of 2 gives 2.1 after the margin, so 0.63 up and 0.84
        // down.
        corners[0] = combatCam.WorldToScreenPoint(targetTransform.position - sideVector * offset_w + worldUp * offset_h * 0.3f);
        corners[1] = combatCam.WorldToScreenPoint(targetTransform.position + sideVector * offset_w + worldUp * offset_h * 0.3f);
        corners[2] = combatCam.WorldToScreenPoint(targetTransform.position - sideVector * offset_w - worldUp * offset_h * 0.4f);
        corners[3] = combatCam.WorldToScreenPoint(targetTransform.position + sideVector * offset_w - worldUp * offset_h * 0.4f);

        // Each pair snaps to one value: corners 0 and 2 share the larger x, 1 and 3 the smaller x,
        // 0 and 1 the larger y, and 2 and 3 the smaller y, which gives an axis-aligned rectangle.
        if (corners[0].x < corners[2].x)
            corners[0].x = corners[2].x;
        else
            corners[2].x = corners[0].x;

        if (corners[1].x > corners[3].x)
            corners[1].x = corners[3].x;
        else
            corners[3].x = corners[1].x;

        if (corners[0].y < corners[1].y)
            corners[0].y = corners[1].y;
        else
            corners[1].y = corners[0].y;

        if (corners[2].y < corners[3].y)
            corners[3].y = corners[2].y;
        else
            corners[2].y = corners[3].y;

        for (int i = 0; i < ImageMarkers.Length; i++)
        {
            // Marker i takes corner i, so ImageMarkers must be ordered to match that corner
            // layout.
            ImageMarkers[i].position = corners[i];
        }
    }

}
