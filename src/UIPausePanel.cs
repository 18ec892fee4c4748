/*
 * Runs the pause screen. Init gathers the PanelElementUI children, numbers them by index and
 * subscribes ShowPausePanel to their OnActive events. When an element is shown, the previously
 * shown one is hidden. Only the first show or last hide toggles this GameObject, pauses or resumes
 * through GameController and raises Activity. TranslateLabels rewrites UI Text labels to fixed
 * Chinese strings every frame and after each panel change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIPausePanel : MonoBehaviour
{
    public static UIPausePanel I;
    PanelElementUI[] Elements;
    bool isActive;
    bool isInit;
    bool IsEnable;
    /// <summary>
    /// Index of the shown element, or -1 when none is shown.
    /// </summary>
    int activeElement = -1;
    /// <summary>
    /// Raised with the element id and the new state only when the panel as a whole turns on or off.
    /// </summary>
    public event Action<int, bool> Activity;

    public int GetActiveElement
    {
        get { return activeElement; }
    }
    
    void Awake()
    {
        // Skips Init if it was already called before Awake.
        if (!isInit)
        {
            Init();
        }
    }

    void Update()
    {
        TranslateLabels();
    }

    void ShowPausePanel(int id, bool state)
    {
        // Hides the previous element only when a different one is being shown; a hide request
        // leaves it alone.
        if (activeElement != id && activeElement > -1)
        {
            if (state && activeElement < Elements.Length)
            {
                Elements[activeElement].Active(false);
            }
        }

        activeElement = !state ? -1 : id;
        // Switching elements while already paused ends here. Example: with element 2 shown,
        // showing element 0 hides 2, sets activeElement to 0 and returns without pausing again or
        // raising Activity.
        if(IsEnable == state)
        {
            return; 
        }
        IsEnable = state;
        if (gameObject.activeSelf != state)
        {
            gameObject.SetActive(state);
        }
        GameController.Pause(state);
        if(Activity!=null)
        {
            Activity(id,IsEnable);
        }

        TranslateLabels();
    }

    void TranslateLabels()
    {
        // Only active Text objects are found, so labels that become active later are handled by a
        // later call.
        Text[] textlist = FindObjectsOfType<Text>();
         
        for (int j = 0; j < textlist.Length; j++)
        {
            // Checks are case-sensitive substring matches run in order on the current text, so
            // once a label is replaced, later keys no longer match it. For example, NO ACTIVE
            // TASKS is caught here before the TASKS and NO checks.
            if (textlist[j].text.Contains("MUSIC"))
            {
                textlist[j].text = "声音";
            }

            if (textlist[j].text.Contains("SOUND"))
            {
                textlist[j].text = "音效";
            }

            if (textlist[j].text.Contains("RELOAD"))
            {
                textlist[j].text = "重新开始";
            }

            if (textlist[j].text.Contains("SKIP"))
            {
                textlist[j].text = "跳过";
            }

            if (textlist[j].text.Contains("NO ACTIVE TASKS"))
            {
                textlist[j].text = "没有任务";
            }

            if (textlist[j].text.Contains("MAP"))
            {
                textlist[j].text = "地图";
            }

            if (textlist[j].text.Contains("TASKS"))
            {
                textlist[j].text = "任务";
            }

            if (textlist[j].text.Contains("SETTINGS"))
            {
                textlist[j].text = "设置";
            }

            if (textlist[j].text.Contains("PLAYER"))
            {
                textlist[j].text = "玩家";
            }

            if (textlist[j].text.Contains("CHECKPOINT"))
            {
                textlist[j].text = "检查点";
            }

            if (textlist[j].text.Contains("HOSPITAL"))
            {
                textlist[j].text = "医院";
            }

            if (textlist[j].text.Contains("House"))
            {
                textlist[j].text = "安全屋";
            }

            if (textlist[j].text.Contains("WEAPONRY"))
            {
                textlist[j].text = "武器商店";
            }

            if (textlist[j].text.Contains("PAY & SPRAY"))
            {
                textlist[j].text = "零件商店";
            }

            // Exact match, unlike the substring checks.
            if (textlist[j].text == "Z")
            {
                textlist[j].text = "设置";
            }

            if (textlist[j].text.Contains("DO YOU WANT TO RESTART THE GAME?"))
            {
                textlist[j].text = "是否要重置游戏?";
            }

            if (textlist[j].text.Contains("YES"))
            {
                textlist[j].text = "是";
            }

            if (textlist[j].text.Contains("NO"))
            {
                textlist[j].text = "否";
            }

            if (textlist[j].text.Contains("GIFTS"))
            {
                textlist[j].text = "奖励";
            }

            if (textlist[j].text.Contains("NO ACTIVE TASKS"))
            {
                textlist[j].text = "没有领取的任务";
            }

            if (textlist[j].text.Contains("RELOAD"))
            {
                textlist[j].text = "重置进度";
            }

            if (textlist[j].text.Contains("SKIP"))
            {
                textlist[j].text = "跳过任务";
            }

            if (textlist[j].text.Contains("Pause game"))
            {
                textlist[j].text = "暂停游戏";
            }

            if (textlist[j].text.Contains("Continue"))
            { 
                textlist[j].text = "继续游戏";
            }

            if(textlist[j].text.Contains("CLOSE"))
            {
                textlist[j].text = "关闭";
            }

            if (textlist[j].text.Contains("CANCEL"))
            {
                textlist[j].text = "否";
            }

            if (textlist[j].text.Contains("OK"))
            {
                textlist[j].text = "进入";
            }

            if (textlist[j].text.Contains("MISSION FAILED"))
            {
                textlist[j].text = "任务失败";
            }

            if (textlist[j].text.Contains("MISSION COMPLETE"))
            {
                textlist[j].text = "任务成功";
            }

            if (textlist[j].text.Contains("Mission not available"))
            {
                textlist[j].text = "任务准备中";
            }

            // A label with exactly this text has its parent moved to world position (3000, 3000,
            // 3000).
            if (textlist[j].text == "是1111")
            {
                textlist[j].transform.parent.position = new Vector3(3000, 3000, 3000);
            }
            // Same move, but only for this exact text under a parent named Accept.
            if (textlist[j].text == "YES11111" && textlist[j].transform.parent.name == "Accept")
            {
                textlist[j].transform.parent.position = new Vector3(3000, 3000, 3000);
            }
        }

    }
    public void ActivePanelByID(int id, bool status)
    {
        // -1 and ids at or past the element count are ignored; labels are retranslated either way.
        if (id != -1 && id < Elements.Length)
        {
            Elements[id].Active(status);
        }

        TranslateLabels();
    }

    void Active(bool state)
    {
        // Keeps ShowPausePanel from being subscribed twice to the same events.
        if(isActive == state)
        {
            return;
        }

        isActive = state;

        if(isActive)
        {
            for(int i = 0;i<Elements.Length;i++)
            {
                Elements[i].OnActive += ShowPausePanel;
            }
        }
        else
        {
            for (int i = 0; i < Elements.Length; i++)
            {
                Elements[i].OnActive -= ShowPausePanel;
            }
        }
    }

    public void Init()
    {
        // Set first, so the Awake triggered by the activation below does not re-enter Init.
        isInit = true;
        I = this;
        // Activating once lets Awake run on this object and its children before the panel is
        // hidden again.
        gameObject.SetActive(true);
        gameObject.SetActive(false);
        // Includes inactive children; each element's ID is its index in this array.
        Elements = GetComponentsInChildren<PanelElementUI>(true);
        for(int i = 0;i<Elements.Length;i++)
        {
            Elements[i].ID = i;
            Elements[i].Active(false);
        }
        // Subscribes only after every element is hidden, so any OnActive raised while hiding them
        // does not reach ShowPausePanel.
        Active(true);
        TranslateLabels();
    }
}
