/*
 * While the object's z rotation is between 150 and 210 degrees, frame time accumulates, and each
 * time it reaches one second the CarLifeControl on the same object takes 5 damage.
 */
using UnityEngine;

public class FlippedCarDamage : MonoBehaviour {

	public Transform tf;
	public CarLifeControl car;
	public float z;
	private float dmgTimer = 1;
	private float currTime;

	void Start()
	{
		tf = GetComponent<Transform> ();
		car = GetComponent<CarLifeControl> ();
	}

	void Update()
	{
		z = tf.rotation.eulerAngles.z;
		if (z > 150 && z < 210) 
		{
			currTime += Time.deltaTime;
			if (currTime >= dmgTimer)
			{
				SetDMG ();
			}
		}
	}

	void SetDMG()
	{
		currTime = 0;
		if (car != null)
		{
			car.SetDamage (5);
		}
	}
}
