/*
 * Steers a SimpleCarController along the ordered Points array, one segment at a time. Start picks
 * the point nearest the car and builds the segment Prev→Cur from it. Each Update moves that
 * segment forward or back by comparing squared distances, then writes the steer and gas inputs
 * into the car. Points needs at least two entries, because the segment always spans two
 * consecutive indexes.
 */
using UnityEngine;

//	Prev *---* Cur <- Next

public class CarWaypointFollower : MonoBehaviour 
{
	public Transform[] Points;
	public Transform Prev;
	public Transform Cur;
	public Transform Next;
	int currentPos= 0;
	int prevPos = 0;
	int nextPos = 0;

	SimpleCarController car;

	void Start () 
	{
		car = GetComponent<SimpleCarController>();
		//find cur target
		float minVal = float.MaxValue;
		// Finds the nearest point by squared distance. Because the comparison is strict, a tie
		// keeps the lower index.
		int actualPoint = 0;
		for (int i = 0 ; i < Points.Length ; i++)
		{
			Vector3 v = Points[i].position - transform.position;
			if( v.sqrMagnitude < minVal ) 
			{
				minVal = (Points[i].position - transform.position).sqrMagnitude;
				actualPoint = i;
			}
		}
		// If the nearest point is the last one, the segment is shifted back by one. With 5 points
		// and index 4 nearest, prev becomes 3 and current becomes 4.
		if(actualPoint + 1 == Points.Length )actualPoint -= 1;
		prevPos = actualPoint;
		currentPos = actualPoint + 1;

		Cur = Points[currentPos];
		Prev = Points[prevPos];
	}

	float GetSteer()
	{
		// Steering is computed from Prev, not Cur. The vector from Prev to the car is turned into
		// the car's local space and normalised, and its x component, between -1 and 1, is
		// returned.
		Transform res = Prev;
		Vector3 relativePoint;
		relativePoint.x = transform.position.x - res.position.x;
		relativePoint.y = transform.position.y - res.position.y;
		relativePoint.z = transform.position.z - res.position.z;
		float distance = Mathf.Sqrt(relativePoint.x  * relativePoint.x + relativePoint.y *relativePoint.y + relativePoint.z *relativePoint.z) ;
		// Within 0.001 of Prev there is no usable direction, so the car gets zero steering.
		if ((distance == 0f) || (distance < 0.001f))
		{
			return 0f;
		}
		// The reciprocal is taken once so that the three components below are scaled by
		// multiplication.
		distance = 1f / distance;       // mul scalar use
		relativePoint = transform.InverseTransformDirection(relativePoint);
		Debug.DrawLine (transform.position, transform.position+ relativePoint * 10, Color.cyan);
		relativePoint.x *= distance;
		relativePoint.y *= distance;
		relativePoint.z *= distance;
		return relativePoint.x;
	}

	void Update () 
	{
		Debug.DrawLine (Prev.position, Cur.position, Color.blue);
		Debug.DrawLine (transform.position, Cur.position, Color.red);

		float d1 , d2 , d3;
		d1 = (Prev.position - Cur.position).sqrMagnitude;
		d2 = (transform.position - Cur.position).sqrMagnitude;
		d3 = (transform.position - Prev.position).sqrMagnitude;

		// The segment advances when the car is farther from Prev than the segment is long and
		// within 2 units of Cur (squared distance 4). For a segment of length 10, d1 is 100, so d3
		// must exceed 100 and d2 must stay under 4.
		if( d3 > d1 && d2 < 4)
		{				
			// At the last segment there is no wrap-around; the car keeps steering on the final
			// pair.
			if(currentPos + 1 != Points.Length )
			{
				prevPos = currentPos;
				currentPos ++;
				Cur = Points[currentPos] ;
				Prev = Points[prevPos] ;
			}
		}
		else
		if( d3 < d1 && d2 > d1 )
		{
			// The segment moves back when the car is nearer Prev than the segment is long but
			// farther from Cur than that length. At the first segment it stays put.
			if(prevPos-1 != -1 )
			{
				currentPos = prevPos ;
				prevPos -- ;
				Cur = Points[currentPos] ;
				Prev = Points[prevPos] ;
			}
		}
		car.steerInput = GetSteer();


		// Clamps steering to the range -1 to 1 before it feeds the gas formula.
		if (car.steerInput < -1f) {car.steerInput = -1f; }
		else if (car.steerInput > 1f) {car.steerInput =  1f; }
		// Gas drops by a quarter of the steering amount: straight ahead gives 1.0, and a full turn
		// either way gives 0.75.
		car.gasInput = 1f - 0.25f*((car.steerInput < 0f) ? - car.steerInput : car.steerInput);
	}
}
