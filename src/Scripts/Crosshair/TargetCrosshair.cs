/*
 * Shows a four-corner crosshair over the locked target. Awake records each corner's starting
 * anchored position and hides the crosshair. SetTarget shows it and resets or spreads the corners,
 * while Update and LateUpdate keep it facing the camera and one unit above the target.
 */
using UnityEngine;

public class TargetCrosshair : MonoBehaviour
{
    public GameObject ParentForTargets;

    private Transform MotionCameraTransform;
    private Transform ParentForTargetsTransform;
    private Transform targetTransform;
    private RectTransform[] crosshairCorners;
    private Vector2[] cornersStartPos;

    private Vector3 upVector = Vector3.up;

    void Awake()
    {
        ParentForTargetsTransform = ParentForTargets.transform;
        // GetComponentsInChildren also returns ParentForTargets' own RectTransform if it has one,
        // so that one is stored and moved too.
        crosshairCorners = ParentForTargets.GetComponentsInChildren<RectTransform>();
        cornersStartPos = new Vector2[crosshairCorners.Length];
        for (int i = 0; i < crosshairCorners.Length; i++) { cornersStartPos[i] = crosshairCorners[i].anchoredPosition; }
        ParentForTargets.SetActive(false);
    }

    void Start() { MotionCameraTransform = FreeLookCam.I.camTrans; }

    void Update() { if (ParentForTargetsTransform != null) { ParentForTargetsTransform.forward = -MotionCameraTransform.forward; } }

    void LateUpdate()
    {
        // Runs in LateUpdate so it follows the target after the target has moved this frame.
        if (targetTransform != null && ParentForTargetsTransform != null){ ParentForTargetsTransform.position = targetTransform.position + upVector; }
    }
    
    public void SetTarget(Transform tform)
    {
        if (tform != null)
        {
            targetTransform = tform;
            ParentForTargets.SetActive(true);
            ParentForTargetsTransform.position = targetTransform.position + upVector;
            bool isAI = tform.gameObject.CompareTag("AI");
            for (int i = 0; i < crosshairCorners.Length; i++)
            {
                crosshairCorners[i].anchoredPosition = cornersStartPos[i];
                // Targets not tagged AI get their corners pushed outward: 500 sideways, and 50
                // down or 150 up.
                if (!isAI) { crosshairCorners[i].anchoredPosition += new Vector2(cornersStartPos[i].x < 0 ? -500f : 500f, cornersStartPos[i].y < 0 ? -50f : 150f); }
            }
        }
    }

    public void ClearTarget()
    {
        targetTransform = null;
        DeactivateCrosshair();
    }

    public void DeactivateCrosshair() { if (ParentForTargets != null) { ParentForTargets.SetActive(false); } }
}
