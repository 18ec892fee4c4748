/// <summary>
/// Weapon modes: CUSTOM is the default value 0, and HALLWAY is 1.
/// </summary>
public enum WeaponMode
{
    CUSTOM,
    HALLWAY
}
