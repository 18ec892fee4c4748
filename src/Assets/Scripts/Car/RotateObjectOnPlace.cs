 
/*
 * Spins its own transform about world Y at SpeedRotate degrees per second, using scaled or
 * unscaled TimeManager time. The yaw accumulates from the starting rotation; SaveRotate keeps the
 * current X and Z angles, otherwise they are zeroed.
 */
using UnityEngine;

public class RotateObjectOnPlace : MonoBehaviour
{
	public float SpeedRotate;
	public bool Unscale;
	public bool SaveRotate;
    [HideInInspector]
	public Transform TF;
    
	private float y;
	// Use this for initialization
	private void Awake ()
	{
		TF = transform;
        y = TF.eulerAngles.y;
	}


	
	// Update is called once per frame
	void Update ()
	{
        // At SpeedRotate 90 and a 0.02 s frame the yaw grows by 1.8 degrees.
        y += SpeedRotate * (Unscale ? TimeManager.UnscaledDeltaTime : TimeManager.TimeDeltaTime);
		Vector3 v = new Vector3();
        v.y = y;
        
        if (SaveRotate)
		{
			var b = TF.rotation.eulerAngles;
			v.x = b.x;
			v.z = b.z;
		}
		else
		{
			v.x = v.z = 0f;
		}
		
		TF.rotation = Quaternion.Euler(v);
	}

}
