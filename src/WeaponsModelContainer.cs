/*
 * XmlWeaponInfo maps XML elements of the same names onto its fields, and a missing element leaves
 * the field at its initial value. ModelsContainer is an empty component.
 */
using UnityEngine;

/// <summary>
/// Also marked Serializable, so Unity can show and save it in the Inspector.
/// </summary>
[System.Serializable]
public class XmlWeaponInfo
{
    //обойма
    [System.Xml.Serialization.XmlElement("MaxCountAmmoInCage")]
    public int MaxCountAmmoInCage;
    //макс. количество боезапаса
    [System.Xml.Serialization.XmlElement("MaxCountAmmo")]
    public int MaxCountAmmo;
    //урон по другим
    [System.Xml.Serialization.XmlElement("DamageInOther")]
    public int DamageInOther = 1;
    //урон по телу
    [System.Xml.Serialization.XmlElement("DamageInBody")]
    public int DamageInBody = 3;
   //время перезарядки 
   [System.Xml.Serialization.XmlElement("ReloadTime")]
    public float ReloadTime = 3.0f;
   //между выстрелами
   [System.Xml.Serialization.XmlElement("BetweenShots")]
    public float BetweenShots = 1.0f;
    //имя оружия
    [System.Xml.Serialization.XmlElement("WeaponName")]
    public string WeaponName = string.Empty;
}

public class ModelsContainer : MonoBehaviour
{

}
