using UnityEngine;

//Paint of a vehicle model: saved color or random one
public class RandomVehicleColor : MonoBehaviour
{
    public void Set(bool useColor, Color32 color)
    {
        // Renderer.material gives this renderer its own material copy, so each vehicle keeps its
        // own paint.
        GetComponent<Renderer>().material.color = useColor ? (Color)color : new Color(Random.value, Random.value, Random.value);
    }
}
