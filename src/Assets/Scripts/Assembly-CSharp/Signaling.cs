/*
 * Spins child spotlights like a beacon. Awake sets every child Light's cone and range once. Update
 * turns the first two lights about Y and switches each off while its angle is above LimitAngleY.
 */
using UnityEngine;

public class Signaling : MonoBehaviour {

 Light[] lights;

 int countLights;

 Vector3 temp;

 public float Speed = 200;

 public float AngleX = 25;

 public float AngleSpotLight = 60;

 public float LimitAngleY = 150;

 public float Range = 10;

 private void Awake()
 {
  lights = GetComponentsInChildren<Light>();

  if (lights == null || lights.Length < 1)
  {
   Destroy(gameObject);
  }

  countLights = lights.Length;

  for (int i = 0; i < countLights; i++)
  {
   lights[i].spotAngle = AngleSpotLight;
   lights[i].range = Range;
  }
 }

 void Update()
 {
  lights[0].transform.Rotate(0, Speed * Time.deltaTime, 0);
  temp = lights [0].transform.localRotation.eulerAngles;
  // eulerAngles.y runs from 0 to 360, so with the defaults each light is dark from 150 to 360
  // degrees, and a turn at 200 degrees a second takes 1.8 seconds.
  if (temp.y > LimitAngleY) {
   lights [0].enabled = false;
  }else if (temp.y <= LimitAngleY) {
   lights [0].enabled = true;
  }
  lights[1].transform.Rotate(0, Speed * Time.deltaTime, 0);
  temp = lights [1].transform.localRotation.eulerAngles;
  if (temp.y > LimitAngleY) {
   lights [1].enabled = false;
  }else if (temp.y <= LimitAngleY) {
   lights [1].enabled = true;
  }
 }
}
