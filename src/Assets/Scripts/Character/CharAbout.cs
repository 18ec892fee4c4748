/*
 * Gathers references to a character's components in one place, so other scripts can reach its
 * body, physics, animation, AI, health, weapon, damage, car and IK parts through a single
 * component.
 */
using UnityEngine;

// Ссылки на все части персонажа (игрок, NPC, актеры миссий).
public class CharAbout : MonoBehaviour
{
    [HideInInspector] public Transform TF;
    [HideInInspector] public GameObject GO;
    [HideInInspector] public Rigidbody RB;
    [HideInInspector] public CapsuleCollider CLD;
    [HideInInspector] public Animator Anim;

    [HideInInspector] public ImprovedAICharacterControl AI;
    [HideInInspector] public ThirdPersonCharacter MoveControl;
    [HideInInspector] public HealthController LifeControl;
    [HideInInspector] public WeaponController WeaponControl;
    [HideInInspector] public Damager DamagerControl;
    [HideInInspector] public Character Character;
    [HideInInspector] public CharCarControl GetCarControl; // null, если персонаж не садится в машины
    [HideInInspector] public CharIKControl IK;

    void Awake()
    {
        // RB serves as an initialized flag: if another script called Init before this Awake, the
        // lookups are not repeated. On an object with no Rigidbody, Init runs again here.
        if (RB == null)
            Init();
    }

    /// <summary>
    /// Any component missing from this object leaves its field null.
    /// </summary>
    public void Init()
    {
        TF = transform;
        GO = gameObject;
        RB = GetComponent<Rigidbody>();
        CLD = GetComponent<CapsuleCollider>();
        Anim = GetComponent<Animator>();
        AI = GetComponent<ImprovedAICharacterControl>();
        MoveControl = GetComponent<ThirdPersonCharacter>();
        LifeControl = GetComponent<HealthController>();
        WeaponControl = GetComponent<WeaponController>();
        DamagerControl = GetComponent<Damager>();
        Character = GetComponent<Character>();
        GetCarControl = GetComponent<CharCarControl>();
        IK = GetComponent<CharIKControl>();
    }
}
