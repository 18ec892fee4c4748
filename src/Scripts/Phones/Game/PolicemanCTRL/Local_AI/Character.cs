using UnityEngine;

// Локальный класс, который подгружается только для игрока или другого актера.
public class Character : MonoBehaviour
{
    private CharAbout character;
    private int defaultLiveLayer;   // Для стандартного сброса на исходный слой, если актер стал снова жив.
    // Слой для деадюнита, который будет испльзован после смерти.
    private int DeadUnitLayer = 13;

    private void Awake()
    {
        character = GetComponent<CharAbout>();
        defaultLiveLayer = character.GO.layer;
    }

    private void Start()
    {
        // Subscribed in Start, after Awake has cached CharAbout.
        character.LifeControl.OnDeath += ChangeLayerAfterDeath;
    }

    /// <summary>
    /// The current player keeps its state when re-enabled, and every other actor is reset to alive.
    /// </summary>
    void OnEnable()
    {
        // Для игрока сброс при включении не выполняется.
        if (CurrentPlayer.Info.GO != character.GO)
            SetDefault(true);
    }

    public void SetDefault(bool isLife = true)
    {
        character.GO.layer = defaultLiveLayer;
        character.CLD.enabled = true;
        character.RB.isKinematic = false;
        character.MoveControl.SetDefault();
        if (isLife)
        {
            character.LifeControl.Set_Health_Armor(-1, -1);
        }
        if (character.GetCarControl != null)
            character.GetCarControl.GetOutOfVehicle();
    }

    public void SetDefault(Vector3 pos, Quaternion rot, bool isLife = true)
    {
        // The pose is applied after the reset.
        SetDefault(isLife);
        character.TF.position = pos;
        character.TF.rotation = rot;
    }

    // Используется для актеров, какое то взаимодействие, когда актер врезается в другой объект.
    void OnCollisionEnter(Collision coll)
    {
        CollisionManager.CollisionEnterCharacter(character, coll);
    }

    // Используется для Z, когда его отбрасывают
    public void FallBack()
    {
        // Cancels a pending GetUp from FallBackAndGetUp, so a fallen or dead actor does not stand
        // up afterwards.
        CancelInvoke();
        character.MoveControl.FallBack(true);
    }

    public void FallBackAndGetUp()
    {
        character.MoveControl.FallBack(true);
        // GetUp is invoked by name, so renaming it breaks this call.
        Invoke("GetUp", 1f);
    }

    private void GetUp()
    {
        character.MoveControl.FallBack(false);
    }

    // Для мертвого актера: высаживаем из машины, переводим на слой мертвых и отключаем физику.
    private void ChangeLayerAfterDeath(GameObject sender)
    {
        // The actor leaves the vehicle first, then the layer switches and physics and collider are
        // turned off before the fall.
        if (character.GetCarControl != null)
            character.GetCarControl.GetOutOfVehicle();
        sender.layer = DeadUnitLayer;
        character.RB.isKinematic = true;
        character.CLD.enabled = false;
        FallBack();
    }

    void OnDisable()
    {
        // Stops a pending GetUp from firing on a disabled object.
        CancelInvoke();
    }
}
