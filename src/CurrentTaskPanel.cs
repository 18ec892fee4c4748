/*
 * Holds references to the current task and gift UI widgets; its only behaviour is marking the
 * quest as started the first time the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentTaskPanel : MonoBehaviour
{
    [Header("UI:")]
    public Text NameNPCText;
    public Text MissionText;
    public Text DescriptionText;
    public Image MissionIcon;

    public Slider MissionProgressSlider;

    public Text MissionProgressText;
    public Text MissionTimeText;

    [Header("Gifts panel:")]
    public Text MoneyGiftText;
    public Text AmmoGiftText;
    public Image WeaponGiftImage;

    [Header("Sprites:")]
    public Sprite[] MissionSprites;


    private bool questStarted;

    void Awake()
    {
        
    }


    void OnEnable()
    {
        
        // questStarted stays true for the object's lifetime, so later enables skip this block.
        if (!questStarted)
        {
            questStarted = true;

        }

    }

}
