/*
 * Places a UI arrow each LateUpdate to show where a tracked world point is. When the point is on
 * screen, the arrow sits just above it and is flipped to point down. Otherwise it turns toward the
 * target and sits 500 pixels from screen centre, clamped inside the edges. It stays hidden while
 * there is no target or the camera is inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUICheckPointFinder:MonoBehaviour {
	public Image arrowImage;
	public Camera viewCam;
	public Transform trackPoint;
	RectTransform arrowTransform;

	void Start ()
	{
		arrowTransform = arrowImage.GetComponent<RectTransform>();//arrow gameObject rectTransform
		if (trackPoint == null)
		{
			arrowImage.enabled = false;
		}
	}

	void LateUpdate ()
	{
		if (viewCam.isActiveAndEnabled && trackPoint != null)
		{
			ArrowPositioning();
		}
		else if (arrowImage.enabled)
		{
			arrowImage.enabled = false;
		}
	}

	void ArrowPositioning ()
	{
		Vector3 viewPos = viewCam.WorldToScreenPoint(trackPoint.position);
		// The z > 0 check rejects points behind the camera, which can still project inside the
		// screen bounds.
		if (viewPos.x < Screen.width && viewPos.x > 0
			&& viewPos.y < Screen.height && viewPos.y > 0
			&& viewPos.z> 0)
		{
			//arrow is in screen frame
			arrowTransform.position = new Vector2(Mathf.Clamp(viewPos.x,25,Screen.width-25), viewPos.y + (arrowTransform.sizeDelta.y/2));
			arrowTransform.rotation = Quaternion.Euler(0,0,180);
		}
		else
		{
			//arrow is off screen
			Vector3 targetInViewerSpace = trackPoint.position - viewCam.transform.position;
			targetInViewerSpace = viewCam.transform.InverseTransformDirection(targetInViewerSpace);
			// This uses the arrow's current up vector before the next line rotates it, so the
			// offset follows last frame's direction.
			Vector3 offscreenPos = new Vector3(Screen.width/2, Screen.height/2, 0) + arrowTransform.up*500;
			arrowTransform.rotation = Quaternion.LookRotation(Vector3.forward, targetInViewerSpace);
			arrowTransform.position = new Vector2(Mathf.Clamp(offscreenPos.x,50,Screen.width-50),Mathf.Clamp(offscreenPos.y,50,Screen.height-50));
		}

		if (!arrowImage.enabled) arrowImage.enabled = true;
	}

	public void SetTarget(Transform target)
	{
		trackPoint = target;
	}
}
