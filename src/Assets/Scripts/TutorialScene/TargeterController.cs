/*
 * Keeps this screen-space UI element over a 3D target and frames the target with four corner
 * marker images. Each Update matches the highlight object to the highlighted flag, projects the
 * target through combatCam, and places the corners from the capsule collider found on the target
 * or its parents. Zero offsets mean the capsule has not been measured yet, so losing the target
 * resets them and hides the markers. Start caches the marker animation components that the later
 * toggles use.
 */
using UnityEngine;

public class TargeterController : MonoBehaviour
{
	public Camera combatCam;
	public GameObject target;
	public GameObject highlight;

	private RectTransform rect;

	public bool highlighted;

	/// <summary>
	/// Capsule radius and height, each scaled by 1.05. They stay zero until a capsule is found.
	/// </summary>
	private float offset_w, offset_h;
	private CapsuleCollider capsule;

	/// <summary>
	/// The order matters to SetCornerPositions: 0 and 1 form the upper row, 2 and 3 the lower row,
	/// and 0/2 and 1/3 are the two columns.
	/// </summary>
	public RectTransform[] ImageMarkers = new RectTransform[4];
	[HideInInspector]
	public AnimationsInCanvas[] ImageAnimation = new AnimationsInCanvas[4];

	void Awake()
	{
		rect = GetComponent<RectTransform>();
	}

	// Use this for initialization
	void Start()
	{
		if (highlight != null)
		{
			highlight.SetActive(highlighted);
		}
		offset_h = 0f;
		offset_w = 0f;
		for (int i = 0; i < ImageMarkers.Length; i++)
		{
			ImageMarkers[i].gameObject.SetActive(false);
			ImageAnimation[i] = ImageMarkers[i].GetComponent<AnimationsInCanvas>();
			if (ImageAnimation[i])
			{
				ImageAnimation[i].enabled = false;
			}
		}
	}

	void Update()
	{
		if (highlight != null)
		{
			if (!highlighted && highlight.activeSelf)
			{
				highlight.SetActive(false);
			}
			else if (highlighted && !highlight.activeSelf)
			{
				highlight.SetActive(true);
			}
		}

		if (target != null)
		{
			rect.position = combatCam.WorldToScreenPoint(target.transform.position);
			// The capsule is measured once per target. For example, radius 0.5 and height 2 give
			// offset_w 0.525 and offset_h 2.1. Without a capsule the offsets stay zero and the
			// corners collapse onto the target point.
			if (offset_h == 0f || offset_w == 0f)
			{
				if (capsule == null)
				{
					capsule = target.GetComponentInParent<CapsuleCollider>();
				}
				if (capsule != null)
				{
					offset_w = capsule.radius * 1.05f;
					offset_h = capsule.height * 1.05f;
					for (int i = 0; i < ImageMarkers.Length; i++)
					{
						ImageMarkers[i].gameObject.SetActive(true);
						if (ImageAnimation[i])
						{
							ImageAnimation[i].enabled = highlighted;
						}
					}
				}
			}
			SetCornerPositions();
		}
		else
		{
			// The reset runs only once after the target is lost, because the offsets are zero
			// afterwards.
			if (offset_h != 0f || offset_w != 0f)
			{
				offset_h = 0f;
				offset_w = 0f;
				capsule = null;
				SetImageAnimation(false);
			}
		}
	}

	/// <summary>
	/// When turning off, the animation is disabled before its marker is hidden. When turning on,
	/// the marker is shown before its animation is enabled.
	/// </summary>
	public void SetImageAnimation(bool isActive)
	{
		for (int i = 0; i < ImageMarkers.Length; i++)
		{
			if (!isActive)
			{
				if (ImageAnimation[i])
				{
					ImageAnimation[i].enabled = isActive;
				}
				ImageMarkers[i].gameObject.SetActive(false);
			}
			else
			{
				ImageMarkers[i].gameObject.SetActive(true);
				if (ImageAnimation[i])
				{
					ImageAnimation[i].enabled = isActive;
				}
			}
		}
	}

	/// <summary>
	/// Остановить все анимации.
	/// </summary>
	public void StopColorAnimation()
	{
		// Markers stay visible; only their animations stop.
		for (int i = 0; i < ImageMarkers.Length; ++i)
		{
			if (ImageAnimation[i])
			{
				ImageAnimation[i].StopAnim();
				ImageAnimation[i].enabled = false;
			}
		}
	}

	private void SetCornerPositions()
	{
		var targetCapsule = target.transform;
		Vector3 targetUp = Vector3.up;
		// This axis is perpendicular to both the camera-to-target line and world up, so the
		// corners spread sideways as seen from the camera, whatever the target's rotation.
		Vector3 targetRight = Vector3.Cross(targetCapsule.position - combatCam.transform.position, targetUp).normalized;

		Vector3[] points = new Vector3[4];
		// The upper row sits 0.33 of the height above the pivot and the lower row 0.66 below it.
		// With offset_h 2.1 that is 0.693 up and 1.386 down.
		points[0] = combatCam.WorldToScreenPoint(targetCapsule.position - targetRight * offset_w + targetUp * offset_h * 0.33f);
		points[1] = combatCam.WorldToScreenPoint(targetCapsule.position + targetRight * offset_w + targetUp * offset_h * 0.33f);
		points[2] = combatCam.WorldToScreenPoint(targetCapsule.position - targetRight * offset_w - targetUp * offset_h * 0.66f);
		points[3] = combatCam.WorldToScreenPoint(targetCapsule.position + targetRight * offset_w - targetUp * offset_h * 0.66f);

		// Perspective makes the projected points uneven, so they are snapped into an axis-aligned
		// rectangle. Column 0/2 takes the larger x, column 1/3 the smaller x, row 0/1 the larger y
		// and row 2/3 the smaller y.
		if (points[0].x < points[2].x)
		{
			points[0].x = points[2].x;
		}
		else
		{
			points[2].x = points[0].x;
		}
		if (points[1].x > points[3].x)
		{
			points[1].x = points[3].x;
		}
		else
		{
			points[3].x = points[1].x;
		}
		if (points[0].y < points[1].y)
		{
			points[0].y = points[1].y;
		}
		else
		{
			points[1].y = points[0].y;
		}
		if (points[2].y < points[3].y)
		{
			points[3].y = points[2].y;
		}
		else
		{
			points[2].y = points[3].y;
		}

		ImageMarkers[0].position = points[0];
		ImageMarkers[1].position = points[1];
		ImageMarkers[2].position = points[2];
		ImageMarkers[3].position = points[3];
	}
}
