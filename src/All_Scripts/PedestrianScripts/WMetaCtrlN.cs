using UnityEngine;

public sealed class WMetaCtrlN : MonoBehaviour {
    public static WMetaCtrlN I;

    // size of a spawn quad of the city
    public float MaxRadiusSpawn = 100f;
    // spawning of the city around the player by distance
    public bool IsSpawningOnDistance = true;

    void Awake() {
        I = this;
    }
}
