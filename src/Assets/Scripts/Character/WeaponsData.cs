/*
 * Holds a character's weapon list, initializes each entry on Awake, and answers lookups by subtype
 * or by kind with a linear scan.
 */
using System.Collections.Generic;
using UnityEngine;

// Weapons of a character and the audio source they shoot with
public class WeaponsData : MonoBehaviour
{
    public List<PropertiesWeapon> CurrentWeapons = new List<PropertiesWeapon>();
    public AudioSource AS;

    void Awake()
    {
        for (int i = 0; i < CurrentWeapons.Count; i++)
            CurrentWeapons[i].Init();
    }

    /// <summary>
    /// Writes the first weapon whose SubType matches into pw. With no match, pw keeps its prior
    /// value and the result is false.
    /// </summary>
    public bool CheckAvailableWeapon(WeaponsSubTypes subType, ref PropertiesWeapon pw)
    {
        for (int i = 0; i < CurrentWeapons.Count; i++)
        {
            if (CurrentWeapons[i].SubType == subType)
            {
                pw = CurrentWeapons[i];
                return true;
            }
        }
        return false;
    }

    public bool CheckAvaialbleWeaponByKinds(WeaponsKinds kind)
    {
        for (int i = 0; i < CurrentWeapons.Count; i++)
        {
            if (CurrentWeapons[i].Type == kind)
                return true;
        }
        return false;
    }
}
