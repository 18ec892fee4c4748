using UnityEngine;
using UnityEngine.UI;

public class MissionTaskPanel : MonoBehaviour
{
    public Text Name;
    public Text Description;
    public Text Timer;
    public Text PercentProgress;
    public Text Giver;
    public Image MissionIcon;

    public Text[] RewardText;
    public Slider ProgressCount;

    TasksPanelUI panel;

    public void Init(TasksPanelUI Panel)
    {
        panel = Panel;
        SetBtnText3();
    }

    void SetBtnText3()
    {
        Text[] Text1 = panel.GetComponentsInChildren<Text>();
        for (int i = 0; i < Text1.Length; i++)
        {
            if (Text1[i] != null)
            {
                if (Text1[i].text.Contains("PROGRESS"))
                {
                    Text1[i].text = "进度";
                }
                if (Text1[i].text.Contains("GIFTS"))
                {
                    Text1[i].text = "奖励";
                }
                if (Text1[i].text.Contains("RELOAD"))
                {
                    Text1[i].text = "重新开始";
                }
                if (Text1[i].text.Contains("SKIP"))
                {
                    Text1[i].text = "跳过";
                }
            }
        }
    }

    void Active(bool state)
    {
        gameObject.SetActive(state);
    }

    public void Hide()
    {
        Active(false);
    }

    public void Show(MissionTaskInfo Info)
    {
        Active(true);

        MissionIcon.sprite = IconsData.GetSpriteIconFormID(Info.icon);

        Name.text = Info.Name;
        Giver.text = Info.Giver;
        Description.text = Info.Description;

        int RewCont = Info.Reward.Length;
        int RewIterator = 0;

        foreach (Text text in RewardText)
        {
            if (RewIterator < RewCont)
            {
                if (!text.IsActive())
                {
                    text.gameObject.SetActive(true);
                }
                text.text = "+" + Info.Reward[RewIterator];
            }
            else
            {
                if (text.IsActive())
                {
                    text.gameObject.SetActive(false);
                }
            }
            ++RewIterator;
        }

        ProgressCount.value = Info.Progress;
        PercentProgress.text = ((int)(ProgressCount.value * 100)).ToString() + "%";

        if (Info.Timed)
        {
            if (!Timer.IsActive())
            {
                Timer.gameObject.SetActive(true);
            }
            Timer.text = Info.Timer;
        }
        else
        {
            if (Timer.IsActive())
            {
                Timer.gameObject.SetActive(false);
            }
        }
        SetBtnText3();
    }

    public void Skip()
    {
        panel.ClickSkipButton();
    }
}
