using UnityEngine;

public abstract class VehicleInfo : MonoBehaviour
{
    public enum VehicleKind { Traffic }

    public VehicleKind VehicleType;
    public IdentifierClass ID = new IdentifierClass();

    GameObject go;
    Transform tf;
    Rigidbody rb;

    /// <summary>
    /// These are fetched once on first access and cached afterwards.
    /// </summary>
    public GameObject GO { get { if (go == null) go = gameObject; return go; } }
    public Transform TF { get { if (tf == null) tf = transform; return tf; } }
    /// <summary>
    /// Stays null without a Rigidbody, and GetComponent is called again on each access.
    /// </summary>
    public Rigidbody RB { get { if (rb == null) rb = GetComponent<Rigidbody>(); return rb; } }

    public abstract VehicleDetails DetailsVehicle { get; }
    public abstract VehicleLife LifeControlVehicle { get; }
}
