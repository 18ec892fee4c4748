/*
 * Shared game-wide types: enums for character, camera, mission, shop and ad states, small data
 * structs, a delegate, and interfaces that other scripts implement. Several enums end with LAST,
 * whose value equals the number of members before it; for example, CarsKinds.LAST is 18,
 * CategoryCar.LAST is 5 and ClothKinds.LAST is 4.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ActionState
{
    SHOOTING,
    STICK_OUT,
    RELOAD_GUN,
    HIDE
}

public enum AdType
{
    BANNER,                
    BANNER_BOTTOM,         
    BANNER_TOP,            
    VIDEO,                 
    REWARDED_VIDEO,        
    INTERSTITIAL           
}

/// <summary>
/// Plain value holder; a default instance has every float and Type at zero.
/// </summary>
public struct AudioData
{
    public float Volume;
    public float Pitch;
    public float MinDist;
    public float MaxDist;
    public float LifeTime;
    public float Blend3DSound;
    public int Type;
}

public enum BanditState
{
    Idle,
    Moving,
    Attack,
    Runaway,
    WalkingHome,
    FightingPause,
    MovingAway,
    FallBack,
    Walking,
}

/// <summary>
/// Serializable lets Unity show and save arrays of this struct in the inspector, each pairing a
/// GiftType with its sprite.
/// </summary>
[Serializable]
public struct BonusImages
{
    public GiftType Type;
    public Sprite GiftSprite;
}

public enum BonusType
{
    ByTime,
    InMoment
}

/// <summary>
/// Implementers supply the InputCar for a car each time GetInput is called.
/// </summary>
public interface BrainCar
{
    InputCar GetInput();
}

/// <summary>
/// NONE is 0, so an unset CameraMode field reads as NONE.
/// </summary>
public enum CameraMode
{
    NONE, 
    THIRD_PERSON,
    FIRST_PERSON,
    CAR_MODE
}

public enum CameraState
{
    NONE,
    LOCK,
    AUTO,
    AUTO_CAR,
    HANDLE,
    FixedDirection,
    FixedDirection_HANDLE
}

[Serializable]
public struct CarShopCoordinates
{
    public MapInteractiveObject EnterToShop;
    public Transform CarGeneratePoint;
}

/// <summary>
/// Only the first two values are explicit; the rest count on from 1, so MelonS is 2, Police2 is 17
/// and LAST is 18. Inserting a member mid-list shifts every later value, including any that are
/// stored as integers.
/// </summary>
public enum CarsKinds
{
    AlfaTown = 0,
    GreenSun = 1,
    MelonS,
    FamilyPart,
    BigJim,
    AlfaTownSport,
    Solo,
    Dominator,
    MotorX,
    EmptyName,
    Discharge,
    AmbulanceCar,
    StormRider,
    Blues,
    BankCar,
    LittleCargo,
    Police1,
    Police2,
    LAST
}

public enum CategoryCar
{
    CUSTOM = 0,
    SPORTCARS = 1,
    SPECIAL = 2,
    UNIQUE = 3,
    MILITARY = 4,
    LAST
}

public struct CategoryData
{
    public string CategoryName;
    public bool Locked;
    public int ID;

}

public enum CategoryType
{
    VEHICLES,
    WEAPONS,
    CLOTHES,
    GEMS,
    LAST
}

public enum CategoryVehicle
{
    CAR,
    MOTORCYCLE,
    LAST
}

public enum CheckPointType
{
    BEGIN,
    CHECK,
    END
}
/// <summary>
/// The hex literals are just 0 to 4.
/// </summary>
public enum ClothKinds
{
    JasonD = 0x0,
    WildTiger = 0x1,
    Grin = 0x2,
    Panda = 0x3,
    LAST = 0x4,
}

public enum ClothesSlotType
{
    HEAD,
    BODY,
    ARMS,
    LEGS,
    LAST
}

public enum ClothesSubTypes
{
    CUSTOM,
    MASKS,
    SPECIAL,
    LAST
}
public enum ConditionType
{
    MONEY,
    VALUE,
    MISSION_COMPLETE,
    GUN_AVAILABLE,
    HAS_GUN_AND_AMMO,
    CURRENT_NUMBER_MISSION_COMPLETE,
    ALL_MISSIONS_COMPLETE,
    ZERO_MISSIONS_COMPLETE
}

/// <summary>
/// Const strings are copied into each caller at compile time, so callers in other assemblies must
/// be rebuilt to see a change.
/// </summary>
public static class ConstGoogleService
{
    public const string achievement_mission_complete = "YOUR_ACHIEVEMENT_ID_MISSION_COMPLETE";

    public const string achievement_they_came_to_the_wrong_neighborhood = "YOUR_ACHIEVEMENT_ID_WRONG_NEIGHBORHOOD";

    public const string achievement_dead_as_a_doornail = "YOUR_ACHIEVEMENT_ID_DEAD_AS_A_DOORNAIL";

    public const string achievement_armed_and_dangerous = "YOUR_ACHIEVEMENT_ID_ARMED_AND_DANGEROUS";

    public const string achievement_blood_on_your_hands = "YOUR_ACHIEVEMENT_ID_BLOOD_ON_YOUR_HANDS";
}
public enum CoverType
{
    NONE,
    TALL_L,
    TALL_R,
    TALL_B,
    LOW,
}

public enum CurrencyType
{
    MONEY,
    GEMS
}

/// <summary>
/// Being a struct, it is copied on assignment, but Categories is a reference, so all copies share
/// and edit one dictionary.
/// </summary>
public struct DataContainer
{
    public bool HasTabs;
    public bool IsBuyPanel;
    public ObjectType Type;
    public int ItemsCount;

    public Dictionary<int,CategoryData> Categories;
}

public delegate void EmptyEvent();

public enum EnemyHallwayState
{
    PREPARE,
    ACTIVE,
    DEAD
}

public enum EstateState
{
    MOOT,
    AVAILABLE,
    UNAVAILABLE
}

/// <summary>
/// The only member is 1, so default(EventAnimatorType), which is 0, matches no named value.
/// </summary>
public enum EventAnimatorType
{
    GetUp = 1
}
public enum GiftType
{
    HEALTH,
    ARMOR,
    AMMO,
    COP_STARS,
    UNIQUE_CAR,
    UNIQUE_GUN,
    HULK_GLOVES
}

public enum HallwayMissionState
{
    UNAVAILABLE,
    AVAILABLE,
    PROCESS,
    COMPLETE
}

public enum HouseElementType
{
    Weapons,
    Clothes,
    Cars,
    LAST
}

public interface IBuildingInteractive
{
    string WelcomeMessage { get; }

    Sprite Icon { get; }

    void ActiveByID(int ID);
}

public interface ICameraManageable
{
    void TurnOff();

    void TurnOn();
}

public interface IContactEnter
{
    event Action Enter;

    void Active(bool state);
}

public interface IController
{
    Dictionary<int, CategoryData> GetCategoriesInfo();

    int GetItemsCount();

    void Disable();

    void Init();

    void NextItem();

    void PrevItem();

    void SetCategory(int categoryID);
}

public interface IControllerMission
{
    event Action MissionEnd;

    event Action MissionStart;

    void Active(bool state);

    void BreakMission();

    bool StartMission();
}

/// <summary>
/// The bool reports whether an element was made; C# requires elem to be assigned on every return
/// path, even when the method returns false.
/// </summary>
public interface IFactoryElement<T>
{
    bool CreateElement(out T elem);
}
