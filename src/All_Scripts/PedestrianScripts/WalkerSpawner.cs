using UnityEngine;

/// <summary>
/// Single scene instance; Awake overwrites I, so the last WalkerSpawner to wake is the one others
/// reach.
/// </summary>
public sealed class WalkerSpawner : MonoBehaviour {
    public static WalkerSpawner I;

    // size of a spawn quad of the city
    public float MaxRadiusSpawn = 100f;
    // spawning of the city around the player by distance
    public bool IsSpawningOnDistance = true;

    void Awake() {
        I = this;
    }

    // A walker that died (as a copy of a living one) or went far from the player comes back, reset, on the lane
    // point nearest a random spot of the spawn quad nearest the player, within reach and out of his sight;
    // a dead one only while a living walker is there to copy.
    void Update() {
        SidewalkLanes lanes = SidewalkLanes.I;
        Camera cam = Camera.main;
        if (!IsSpawningOnDistance || lanes == null || lanes.CountSpawnQuads == 0 || cam == null) return;
        Vector3 player = CurrentPlayer.CurrentObjectPlayerControl.position;
        // Corner of the square of side MaxRadiusSpawn centred on the player; with 100 it sits 50
        // back on x and 50 back on z.
        Vector3 corner = player - new Vector3(MaxRadiusSpawn, 0f, MaxRadiusSpawn) * 0.5f;
        float reach = MaxRadiusSpawn * MaxRadiusSpawn;
        PedestrianNPC[] walkers = FindObjectsOfType<PedestrianNPC>();
        foreach (PedestrianNPC walker in walkers) {
            bool dead = !walker.GetComponent<HealthController>().isLived;
            if (!walker.enabled || !dead && (walker.transform.position - player).sqrMagnitude <= reach) continue;
            int quad = 0;
            for (int i = 1; i < lanes.CountSpawnQuads; i++)
                if ((lanes.SpawnQuads[i] - corner).sqrMagnitude < (lanes.SpawnQuads[quad] - corner).sqrMagnitude) quad = i;
            LaneController lane;
            // The random spot lies inside a MaxRadiusSpawn square laid from the chosen quad's
            // position towards +x and +z.
            int point = lanes.GetClosestPoint(lanes.SpawnQuads[quad] + new Vector3(Random.value, 0f, Random.value) * MaxRadiusSpawn, out lane);
            Vector3 at = lane.points[point], seen = cam.WorldToScreenPoint(at);
            // z > 0 means the point is in front of the camera, so only points both within reach
            // and off screen are used.
            if ((at - player).sqrMagnitude > reach || seen.z > 0f && seen.x > 0f && seen.x < Screen.width && seen.y > 0f && seen.y < Screen.height) continue;
            PedestrianNPC alive = System.Array.Find(walkers, w => w.enabled && w.GetComponent<HealthController>().isLived);
            if (dead && alive == null) continue;
            PedestrianNPC back = dead ? Instantiate(alive) : walker;
            // A dead walker is disabled so later passes skip it, and its live copy takes its
            // place.
            walker.enabled = !dead;
            // Deactivating before the move and reactivating after makes the walker's disable and
            // enable handlers run at the new spot.
            back.gameObject.SetActive(false);
            back.transform.position = at;
            back.Info.lane = null;
            back.gameObject.SetActive(true);
        }
    }
}
