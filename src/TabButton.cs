/*
 * A tab button that shows its panel and on-sprite when clicked and hides them when closed. It
 * tells ButtonPressed listeners so that a group can close the other tabs. Awake and each opening
 * click also rewrite English UI labels across the scene into Chinese text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;

public class TabButton : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Raised after this tab opens, with this button as the argument.
    /// </summary>
    public System.Action<TabButton> ButtonPressed;

    private Image buttonImage;
    public GameObject Panel;
    public Sprite SpriteON;
    public Sprite SpriteOff;

    private bool isOn;
    private bool initialized = false;

    void Awake()
    {
        Init();
        TranslateLabels();
    }



    /// <summary>
    /// Scans every Text returned by FindObjectsOfType, which skips inactive objects, so labels on
    /// hidden panels only change on a later call, such as the one made after a tab opens.
    /// </summary>
    void TranslateLabels()
    {
        Text[] t = FindObjectsOfType<Text>();

        // Each label passes through every check in order, and a later check sees text that an
        // earlier check has already replaced.
        for (int i = 0; i < t.Length; i++)
        {
            // Checks use Contains, so the whole label is replaced when the key appears anywhere in
            // it; only the "Z" check needs an exact match.
            if (t[i].text.Contains("MUSIC"))
            {

                t[i].text = "声音";
            }

            if (t[i].text.Contains("SOUND"))
            {

                t[i].text = "音效";
            }



            if (t[i].text.Contains("RELOAD"))
            {
                t[i].text = "重新开始";
            }
            if (t[i].text.Contains("SKIP"))
            {
                t[i].text = "跳过";
            }

            if (t[i].text.Contains("NO ACTIVE TASKS"))
            {
                t[i].text = "没有任务";
            }

            if (t[i].text.Contains("MAP"))
            {

                t[i].text = "地图";
            }

            if (t[i].text.Contains("TASKS"))
            {
                t[i].text = "任务";
            }
            if (t[i].text.Contains("SETTINGS"))
            {

                t[i].text = "设置";
            }
            if (t[i].text.Contains("PLAYER"))
            {

                t[i].text = "玩家";
            }
            if (t[i].text.Contains("CHECKPOINT"))
            {
                t[i].text = "检查点";
            }
            if (t[i].text.Contains("HOSPITAL"))
            {
                t[i].text = "医院";
            }

            if (t[i].text.Contains("House"))
            {
                t[i].text = "安全屋";
            }
            if (t[i].text.Contains("WEAPONRY"))
            {
                t[i].text = "武器商店";
            }


            if (t[i].text.Contains("PAY & SPRAY"))
            {
                t[i].text = "零件商店";
            }

            if (t[i].text == "Z")
            {

                t[i].text = "设置";
            }

            if (t[i].text.Contains("DO YOU WANT TO RESTART THE GAME?"))
            {
                t[i].text = "是否要重置游戏?";
            }

            if (t[i].text.Contains("YES"))
            {

                t[i].text = "是";
            }

            if (t[i].text.Contains("NO"))
            {

                t[i].text = "否";
            }

            if (t[i].text.Contains("GIFTS"))
            {

                t[i].text = "奖励";
            }

            if (t[i].text.Contains("NO ACTIVE TASKS"))
            {

                t[i].text = "没有领取的任务";
            }

            if (t[i].text.Contains("RELOAD"))
            {

                t[i].text = "重置进度";
            }

            if (t[i].text.Contains("SKIP"))
            {

                t[i].text = "跳过任务";
            }

            if (t[i].text.Contains("Pause game"))
            {

                t[i].text = "暂停游戏";
            }

            if (t[i].text.Contains("Continue"))
            {

                t[i].text = "继续游戏";
            }
            if (t[i].text.Contains("CLOSE"))
            {
                t[i].text = "关闭";
            }
        }
    }

    /// <summary>
    /// The initialized flag lets both Awake and the click handlers call this, and only the first
    /// call fetches the Image and hides the panel.
    /// </summary>
    public void Init()
    {
        if (!initialized)
        {
            initialized = true;
            buttonImage = GetComponent<Image>();
            buttonImage.sprite = isOn ? SpriteON : SpriteOff;
            if (Panel != null)
            {
                Panel.SetActive(false);
            }
        }
    }

    public void OnClick()
    {
        // Clicking a tab that is already open does nothing, so listeners are not told again.
        if (isOn)
        {
            return;
        }
        if (!initialized)
        {
            Init();
        }
        isOn = true;
        if (Panel != null)
        {
            Panel.SetActive(true);
        }
        // Listeners run before the sprite swap; a group listener closes the other tabs here.
        if (ButtonPressed != null)
        {
            ButtonPressed(this);
        }
        buttonImage.sprite = isOn ? SpriteON : SpriteOff;

        // Runs after the panel is active so that its labels are found.
        TranslateLabels();
    }

    public void ClosePanel()
    {

        // Closing a tab that is already closed does nothing.
        if (!isOn)
        {
            return;
        }
        if (!initialized)
        {
            Init();
        }

        isOn = false;

        if (Panel != null)
        {
            Panel.SetActive(false);
        }
        buttonImage.sprite = isOn ? SpriteON : SpriteOff;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick();
    }

}
