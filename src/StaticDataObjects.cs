/// <summary>
/// A static constructor builds the three tables once, and each table's constructor runs its own
/// Init.
/// </summary>
public class StaticDataObjects
{
    public static ClothStaticData Clothes;
    public static WeaponStaticData Weapons;
    public static CarStaticData Cars;

    static StaticDataObjects()
    {
        Clothes = new ClothStaticData();
        Weapons = new WeaponStaticData();
        Cars = new CarStaticData();
    }
}
