/*
 * Spawns pickups on the ground. Each method lifts the given position to terrain height plus half a
 * unit and writes it back into the caller's vector through ref. It then instantiates a prefab
 * there, gives it a 15 to 20 second lifetime and calls Burn(true).
 */
using UnityEngine;

public class DropObjects
{
    public static void DropGun(WeaponsKinds type, int ammo, ref Vector3 pos)
    {
        pos.y = ControllerTerrain.GetHeightByRaycast(ref pos) + 0.5f;
        WeaponCash wC = (Object.Instantiate(PrefabsData.Get("PistolCash"), pos, Quaternion.identity) 
            as GameObject).GetComponent<WeaponCash>();
        if (wC != null)
        {
            wC.LifeTime = Random.Range(15f, 20f);
            wC.TypeWeapon = type;
            // A negative amount keeps the prefab's own ammo, while zero or more replaces it;
            // DropMoney treats count the same way.
            wC.ammo = ammo >= 0 ? ammo : wC.ammo;
            wC.Burn(status: true);
        }
    }

    public static void DropMoney(int count, ref Vector3 pos)
    {
        pos.y = ControllerTerrain.GetHeightByRaycast(ref pos) + 0.5f;
        MoneyCash mC = (Object.Instantiate(PrefabsData.Get("Money"), pos, Quaternion.identity)
            as GameObject).GetComponent<MoneyCash>();
        if (mC != null)
        {
            mC.LifeTime = Random.Range(15f, 20f);
            mC.CountMoney = count >= 0 ? count : mC.CountMoney;
            mC.Burn(status:true);
        }        
    }
}
