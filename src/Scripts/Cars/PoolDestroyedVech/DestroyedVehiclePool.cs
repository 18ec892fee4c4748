/*
 * Keeps a pool of wreck objects for each car ID. PutWreckAtPos places a wreck, either by reusing a
 * hidden entry of that ID or by instantiating the wreck prefab, and copies the source mesh, colour
 * and velocity onto it. Update ages every wreck each frame. It hides active wrecks that outlive
 * timeToHideWrecks or lie beyond sqrDistOff from the player, and destroys hidden wrecks older than
 * timeToDeleteWrecks. The pool dictionary is built in Start from StaticCarData's ID array, so
 * placement needs Start to have run first.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class DestroyedVehiclePool : MonoBehaviour {

	public static DestroyedVehiclePool I;
	private Dictionary<int, List<WreckedCar>> CarPools;
	private int carCount;

	public float timeToHideWrecks = 30f;
	public float timeToDeleteWrecks = 60f;
	/// <summary>
	/// Compared against squared distance, so 3000 means about 54.8 units from the player.
	/// </summary>
	public float sqrDistOff = 3000f;

	void Awake() {
		I = this;
	}

	void Start() {
		carCount = StaticCarData.CountCars;

		CarPools = new Dictionary<int, List<WreckedCar>>();
		// Creates one empty list per car ID from StaticCarData; PutWreckAtPos rejects any ID
		// outside this set.
		for (int i = StaticCarData.ArrayIndexAccessCars.Length - 1; i >= 0; i--) {
			CarPools.Add(StaticCarData.ArrayIndexAccessCars[i], new List<WreckedCar>());
		}
	}

	void Update() {
		Vector3 playPos = CurrentPlayer.CurrentObjectPlayerControl.position;

		foreach (var wreckCars in CarPools.Values) {
			// Iterating backwards lets RemoveAt drop an entry without skipping the one after it.
			for (int i = wreckCars.Count - 1; i >= 0; i--) {
				WreckedCar item = wreckCars[i];
				// The timer is not reset when a wreck is hidden, so with the defaults an untouched
				// wreck hides 30 s after placement and is destroyed at 60 s.
				item.lifeTimer += TimeManager.TimeDeltaTime;

				if (item.isActive) {
					var wreckPosition = item.thisTrans.position;
					if (item.lifeTimer > timeToHideWrecks || 
						((wreckPosition.x - playPos.x) * (wreckPosition.x - playPos.x) +
						(wreckPosition.y - playPos.y) * (wreckPosition.y - playPos.y) +
						(wreckPosition.z - playPos.z) * (wreckPosition.z - playPos.z)) > sqrDistOff) {
						item.hull.SetActive(false);
						item.isActive = false;
						continue;
					}
				} else if (item.lifeTimer > timeToDeleteWrecks)
				{
					Destroy(item.hull);
					wreckCars.RemoveAt(i);
				}

			}
		}
	}

	/// <summary>
	/// Hides active wrecks but keeps them pooled; their timers keep running in Update, so each is
	/// later reused or destroyed.
	/// </summary>
	public void Clear() {
		foreach (var wreckCars in CarPools.Values) {
			for (int i = wreckCars.Count - 1; i >= 0; i--) {
				WreckedCar item = wreckCars[i];

				if (item.isActive) {
					item.hull.SetActive(false);
					item.isActive = false;
				}
			}
		}
	}

	public void PutWreckAtPos
	(Transform posTransform, 
		MeshFilter meshFilter, 
		[Optional, DefaultParameterValue(0)]int type, 
		[Optional]Vector3 velocity) {

		if (!CarPools.ContainsKey(type)) {
			Debug.Log($"{type} {carCount}");
			EditorDebugError.AnyError(GetType(), "Type wreck car not exist",false);
			return;
		}

		WreckedCar wreckCar = null;
		List<WreckedCar> allData = CarPools[type];

		bool foundFree = false;
		// Any hidden entry of the requested ID is reused, searching from the newest entry.
		for (int j = allData.Count-1; j >= 0; j--) {
			if (!allData[j].isActive) {
				wreckCar = allData[j];
				foundFree = true;
				break;
			}
		}

		if (!foundFree)
		{
			wreckCar = new WreckedCar();
			wreckCar.hull = Instantiate(StaticCarData.GetPrefabWreckedCar(type));
			if (wreckCar.hull == null)
			{
				EditorDebugError.AnyError(GetType(), "Wreck car is not Instantiate",false);
				return;
			}
			wreckCar.thisTrans = wreckCar.hull.transform;
			wreckCar.lifeTimer = 0f;
			allData.Add(wreckCar);
		}

		wreckCar.thisTrans.position = posTransform.position;
		wreckCar.thisTrans.rotation = posTransform.rotation;
		var wreckMeshFilter = wreckCar.hull.GetComponentInChildren<MeshFilter>();
		wreckMeshFilter.mesh = meshFilter.mesh;

		// Colour is copied only for IDs that have a colour palette in StaticCarData.
		if (StaticCarData.CheckColorCarByID(type) > 0)
		{
			wreckMeshFilter.GetComponent<MeshRenderer>().material.color = meshFilter.GetComponent<MeshRenderer>().material.color;
		}

		wreckCar.hull.GetComponent<Rigidbody>().velocity = velocity;

		wreckCar.hull.SetActive(true);
		wreckCar.isActive = true;
		// Reset here as well so that a reused entry restarts its hide and delete countdown.
		wreckCar.lifeTimer = 0f;
	}

	class WreckedCar {
		public GameObject hull;
		public Transform thisTrans;
		public float lifeTimer;
		public bool isActive;
	}
}
