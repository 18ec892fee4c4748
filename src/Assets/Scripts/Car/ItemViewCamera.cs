/*
 * Frames one model for an offscreen preview camera. Set moves the model under PlaceModel and puts
 * each active MeshRenderer's object on the GunsCamera layer. It then places the camera so the
 * model's largest side fits the field of view, moves the rig root onto the model, and enables the
 * camera and RotateScript. The camera draws into the last RenderTexture it was given;
 * Active(false) stops drawing and forgets the target without destroying it.
 */
using UnityEngine;

public class ItemViewCamera : MonoBehaviour
{
	/// <summary>
	/// Static handle assigned in Awake; the last instance to wake replaces it, and the shop panel
	/// reaches the camera only through it.
	/// </summary>
	public static ItemViewCamera I;
	private Transform camTransform;
	private Transform camRoot;
	private Transform camPivot;
    public Camera Cam;

	public Transform PlaceModel;
	public RotateObjectOnPlace RotateScript;
	private Transform targetTransform;

	private GameObject targetObject;
	private RenderTexture renderTexture;
	
	private int modelLayer;
	public float TESTFLOAT = 2;
	public float TESTFLOAT2 = 2;

	private void Awake()
	{
		I = this;
		modelLayer = LayerMask.NameToLayer("GunsCamera");
		camTransform = Cam.transform;
		camPivot = Cam.transform.parent;
		// The camera must sit under a pivot that has its own parent: SetCamera moves that outer
		// root and offsets the camera locally.
		camRoot = camPivot.parent;
	}
	
	public void Set(GameObject model)
	{
		if (model == null) return;

		targetObject = model;
		targetTransform = model.transform;
		if (!targetObject.activeSelf) targetObject.SetActive(true);
		SetCamera();
		Active(true);

	}

	public void SetRenderTexture(int width,int height)
	{
		renderTexture = new RenderTexture(width, height, 24, RenderTextureFormat.Default,
			RenderTextureReadWrite.Default);
		Cam.targetTexture = renderTexture;


	}

	public void SetRenderTexture(RenderTexture newRT)
	{
		if (newRT == renderTexture || newRT == null) return;
		
		Cam.targetTexture = renderTexture = newRT;
	}

	public void RemoveRenderTexture()
	{
		Cam.targetTexture = renderTexture = null;
	}
	public RenderTexture GetRenderTexture()
	{
		return renderTexture;
	}

	public void Active(bool state)
	{
		RotateScript.enabled = state;
		Cam.enabled = state;
		if (!state)
		{
			targetTransform = null;
			targetObject = null;
		}
	}

	private void SetCamera()
	{
		// Reparenting and zeroing the local pose come before reading bounds, because renderer
		// bounds are world-space and must reflect the final placement.
		targetTransform.SetParent(PlaceModel, true);
		targetTransform.localPosition = TransEx.V3Zero;
		targetTransform.localRotation = TransEx.RotZero;

		var renderers = targetObject.GetComponentsInChildren<MeshRenderer>(false);

		// The first active renderer seeds the bounds, so the model needs at least one active
		// MeshRenderer.
		Bounds bounds = renderers[0].bounds;
		renderers[0].gameObject.layer = modelLayer;

		Vector3 pivot = bounds.center;
		Bounds b;
		for (int i = 1; i < renderers.Length; i++)
		{
			renderers[i].gameObject.layer = modelLayer;
			b = renderers[i].bounds;
			bounds.Encapsulate(b);
			pivot += b.center;
		}
        // pivot is the mean of the renderer centres, not the centre of the combined bounds: parts
        // centred at x=0, 4 and 10 give x≈4.67.
        pivot /= renderers.Length;
		Vector3 size = bounds.size;
		float max;
		max = size.x > size.y? 
				(size.x > size.z)? size.x: size.z: 
				(size.y > size.z)? size.y:size.z;
		
		float dd = (size.z + size.y + size.x) / 3.0f;
        // Distance at which the largest side fills the vertical field of view; max 2 with a 60
        // degree FOV gives 1 / tan 30 ≈ 1.73.
        float far = max * 0.5f / Mathf.Tan(Cam.fieldOfView * 0.5f * Mathf.Deg2Rad);

		Vector3 v;
		v.x = v.y = 0;
		// Half the average side is added to clear the near face; sizes 2, 1, 1 add 0.67, putting
		// the camera at z ≈ -2.40 behind the pivot.
		v.z = -(far + dd*0.5f);
		
		camTransform.localPosition = v;
		camRoot.position = pivot; // наводка на модель
	}



}
