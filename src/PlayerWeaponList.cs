/*
 * Keeps every weapon object and the subset the player has chosen, and finds a chosen weapon by
 * kind. A separate static class maps weapon, car and clothing subcategories to English or Russian
 * display names. Init hides every weapon object, and lookups scan the chosen dictionary by integer
 * key.
 */
using UnityEngine;
using System.Collections.Generic;

//==========================================================
public class PlayerWeaponList : MonoBehaviour
{
    [Header("Properties weapons: ")]
	public PropertiesWeapon[] PW; //все весапоны общий список(АК, пистолеты, гранатометы и тд)

    /// <summary>
    /// The loops treat the keys as the indexes 0 to Count-1. A gap in the keys makes indexing throw
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<int, PropertiesWeapon> PlayerWeapons = new Dictionary<int, PropertiesWeapon>(); //выбранные весапоны игроком(АК, пистолеты, гранатометы)

    public void Init()
    {
        // Every PW entry must be assigned, since each one's GameObject is deactivated.
        for (int a = 0; a < PW.Length; a++)
            PW[a].gameObject.SetActive(false);
    }

    public void BuyWeapon(WeaponsKinds weaponKind)
    {
        for (int a = 0; a < PlayerWeapons.Count; a++)
        {
            if(PlayerWeapons[a].Type == weaponKind)
            {
            }
        }
    }

    /// <summary>
    /// Scans keys in order and returns the first chosen weapon of that kind. It returns null when
    /// none matches or the dictionary is empty.
    /// </summary>
    public PropertiesWeapon GetWeaponByKind(WeaponsKinds weaponKind)
    {
        for (int i = 0; i < PlayerWeapons.Count; i++)
            if (PlayerWeapons[i].Type == weaponKind)
                return PlayerWeapons[i];
        return null;
    }
}

public class SubCategoriesNames
{
    /// <summary>
    /// When isRussian is false, the English label is returned. A subtype with no case returns an
    /// empty string.
    /// </summary>
    public static string GetWeaponSubCategoryName(WeaponsSubTypes subType, bool isRussian)
    {
        switch (subType)
        {
            case WeaponsSubTypes.PISTOLS:
                return (!isRussian) ? "PISTOLS" : "ПИСТОЛЕТЫ";
            case WeaponsSubTypes.SHOTGUNS:
                return (!isRussian) ? "SHOTGUNS" : "ДРОБОВИКИ";
            case WeaponsSubTypes.RIFLES:
                return (!isRussian) ? "RIFLES" : "ВИНТОВКИ";
            case WeaponsSubTypes.SNIPER_RIFLES:
                return (!isRussian) ? "SNIPER RIFLES" : "СНАЙПЕРКИ";
            case WeaponsSubTypes.GRENADES:
                return (!isRussian) ? "GRENADES" : "ВЗРЫВ.УСТР-ВА";
        }
        return string.Empty;
    }

    public static string GetCarsSubCategoryName(CategoryCar subType, bool isRussian)
    {
        switch (subType)
        {
            case CategoryCar.CUSTOM:
                // CUSTOM is shown as DEFAULT in English.
                return (!isRussian) ? "DEFAULT" : "ОБЫЧНЫЕ";
            case CategoryCar.SPORTCARS:
                return (!isRussian) ? "SPORTCARS" : "СПОРТКАРЫ";
            case CategoryCar.UNIQUE:
                return (!isRussian) ? "UNIQUE" : "УНИКАЛЬНЫЕ";
            case CategoryCar.MILITARY:
                return (!isRussian) ? "MILITARY" : "ВОЕННЫЕ";
            case CategoryCar.SPECIAL:
                return (!isRussian) ? "SPECIALS" : "СПЕЦ.ТРАНСПОРТ";
        }
        return string.Empty;
    }
    //одежда
    public static string GetClothesSubCategoryName(ClothesSubTypes subType, bool isRussian)
    {
        switch (subType)
        {
            case ClothesSubTypes.MASKS:
                return (!isRussian) ? "MASKS" : "МАСКИ";
            case ClothesSubTypes.CUSTOM:
                return (!isRussian) ? "DEFAULT" : "ОБЫЧНЫЕ";
            case ClothesSubTypes.SPECIAL:
                return (!isRussian) ? "SPECIAL" : "СПЕЦ.ОДЕЖДА";
        }
        return string.Empty;
    }
}
