using UnityEngine;

public class SpriteData : MonoBehaviour
{
    public static SpriteData I;
    public Sprite AdVideoWatch;
    public Sprite Restart;
    public Sprite BonusCar;
    public Sprite Health;
    public Sprite Armor;
    public Sprite Money;
    public Sprite Gems;
    public Sprite House;

    public Sprite[] Shops;

    private void Awake()
    {
        I = this;
    }
}
