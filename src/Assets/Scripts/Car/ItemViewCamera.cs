using UnityEngine;

public class ItemViewCamera : MonoBehaviour
{
	public static ItemViewCamera I;
	private Transform camTFn;
	private Transform camRootN;
	private Transform CamPivotN;
    public Camera Cam;

	public Transform PlaceModel;
	public RotateObjectOnPlace RotateScript;
	private Transform targTFn;

	private GameObject targSelectGOn;
	private RenderTexture rendtN;
	
	private int layerN;
	public float TESTFLOAT = 2;
	public float TESTFLOAT2 = 2;

	private void Awake()
	{
		I = this;
		layerN = LayerMask.NameToLayer("GunsCamera");
		camTFn = Cam.transform;
		CamPivotN = Cam.transform.parent;
		camRootN = CamPivotN.parent;
	}
	
	public void Set(GameObject model)
	{
		if (model == null) return;

		targSelectGOn = model;
		targTFn = model.transform;
		if (!targSelectGOn.activeSelf) targSelectGOn.SetActive(true);
		SetCamera();
		Active(true);

	}

	public void SetRenderTexture(int w,int h)
	{
		rendtN = new RenderTexture(w, h, 24, RenderTextureFormat.Default,
			RenderTextureReadWrite.Default);
		Cam.targetTexture = rendtN;


	}

	public void SetRenderTexture(RenderTexture newRT)
	{
		if (newRT == rendtN || newRT == null) return;
		
		Cam.targetTexture = rendtN = newRT;
	}

	public void RemoveRenderTexture()
	{
		Cam.targetTexture = rendtN = null;
	}
	public RenderTexture GetRenderTexture()
	{
		return rendtN;
	}

	public void Active(bool state)
	{
		RotateScript.enabled = state;
		Cam.enabled = state;
		if (!state)
		{
			targTFn = null;
			targSelectGOn = null;
		}
	}

	private void SetCamera()
	{
		targTFn.SetParent(PlaceModel, true);
		targTFn.localPosition = TransEx.V3Zero;
		targTFn.localRotation = TransEx.RotZero;

		var renderers = targSelectGOn.GetComponentsInChildren<MeshRenderer>(false);

		Bounds bounds = renderers[0].bounds;
		renderers[0].gameObject.layer = layerN;

		Vector3 pivot = bounds.center;
		Bounds b;
		for (int i = 1; i < renderers.Length; i++)
		{
			renderers[i].gameObject.layer = layerN;
			b = renderers[i].bounds;
			bounds.Encapsulate(b);
			pivot += b.center;
		}
        pivot /= renderers.Length;
		Vector3 size = bounds.size;
		float max;
		max = size.x > size.y? 
				(size.x > size.z)? size.x: size.z: 
				(size.y > size.z)? size.y:size.z;
		
		float dd = (size.z + size.y + size.x) / 3.0f;
        float far = max * 0.5f / Mathf.Tan(Cam.fieldOfView * 0.5f * Mathf.Deg2Rad);

		Vector3 v;
		v.x = v.y = 0;
		v.z = -(far + dd*0.5f);
		
		camTFn.localPosition = v;
		camRootN.position = pivot; // наводка на модель
	}



}
