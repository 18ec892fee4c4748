/*
 * Spawns cars into configured zones. Awake lifts each zone onto the terrain and places one trigger
 * per zone. CreateCarInZone clears the matching zone and then instantiates a car there.
 */
using UnityEngine;
using System.Collections.Generic;

public class InteractiveCarsStore : MonoBehaviour
{
    public InteractiveCreateZone[] InteractiveZones;
    public GameObject TriggerPrefab;

    Collider[] overlapBuffer;

    void Awake()
    {
        // Fixed five-slot buffer, so each zone check sees at most five overlapping colliders.
        overlapBuffer = new Collider[5];
        CreateTriggerZones();
    }

    void CreateTriggerZones()
    {
        if (TriggerPrefab == null)
        {
            return;
        }

        for (int i = 0; i < InteractiveZones.Length; i++)
        {
            // Snaps the spawn point to terrain height plus 0.1, so the car starts just above the
            // ground.
            InteractiveZones[i].Position.y = ControllerTerrain.GetHeight(ref InteractiveZones[i].Position) + 0.1f;
            Instantiate(TriggerPrefab, InteractiveZones[i].PositionTriggerZone, TransEx.RotZero);
        }

        // With the prefab cleared, any later call returns at the guard above.
        TriggerPrefab = null;
    }

    public GameObject CreateCarInZone(int zoneID, CarsKinds typeCar)
    {
        for (int i = 0; i < InteractiveZones.Length; i++)
        {
            if (InteractiveZones[i].ID == zoneID)
            {
                CheckZone(InteractiveZones[i]);
                // Only the first zone with a matching ID is used; with no match, nothing is
                // cleared and null is returned.
                return CreateCar(InteractiveZones[i], typeCar);
            }
        }

        return null;
    }

    GameObject CreateCar(InteractiveCreateZone icz, CarsKinds typeCar)
    {
        GameObject car = Instantiate(StaticDataObjects.Cars.GetPrefab((int)typeCar, 2));
        Transform carTransform = car.transform;
        carTransform.position = icz.Position;
        carTransform.rotation = icz.Qua;
        return car;
    }

    void CheckZone(InteractiveCreateZone icz)
    {
        // Mask -1 tests every layer, and trigger colliders are ignored.
        int count = Physics.OverlapBoxNonAlloc(icz.Center, icz.HalfSize, overlapBuffer, icz.Qua, -1, QueryTriggerInteraction.Ignore);
        if (count == 0)
        {
            return;
        }

        AboutCar car;
        GameObject go;
        CharAbout character;
        // One car or character can own several colliders, so handled objects are recorded and
        // acted on only once.
        List<GameObject> processed = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            go = overlapBuffer[i].gameObject;
            if (processed.Contains(go))
            {
                continue;
            }

            car = go.GetComponent<AboutCar>();
            if (car != null)
            {
                // Cars with an enabled AI stay; the rest are destroyed.
                if (!car.AI.enabled)
                {
                    Destroy(car.GO);
                }
                processed.Add(car.GO);
            }
            else
            {
                character = go.GetComponent<CharAbout>();
                if (character != null)
                {
                    // Characters in the zone are moved three units up rather than removed.
                    character.TF.position += TransEx.V3Up * 3f;
                    processed.Add(character.GO);
                }
            }
        }
    }
}
