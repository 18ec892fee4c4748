/*
 * Fills one mission's UI from a MissionTaskInfo: icon, texts, reward lines, a progress bar with a
 * percent, and an optional timer. TasksPanelUI calls Init once with itself and then Show or Hide,
 * and Skip hands control back to it. After Init and each Show, known English labels under the
 * TasksPanelUI hierarchy are replaced with Chinese text.
 */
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
        TranslateButtonTexts();
    }

    void TranslateButtonTexts()
    {
        // GetComponentsInChildren without arguments skips inactive objects, which is why Show runs
        // this again after turning the reward and timer texts on.
        Text[] texts = panel.GetComponentsInChildren<Text>();
        for (int i = 0; i < texts.Length; i++)
        {
            if (texts[i] != null)
            {
                if (texts[i].text.Contains("PROGRESS"))
                {
                    texts[i].text = "进度";
                }
                if (texts[i].text.Contains("GIFTS"))
                {
                    texts[i].text = "奖励";
                }
                if (texts[i].text.Contains("RELOAD"))
                {
                    texts[i].text = "重新开始";
                }
                if (texts[i].text.Contains("SKIP"))
                {
                    texts[i].text = "跳过";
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

        int rewardCount = Info.Reward.Length;
        int rewardIndex = 0;

        // Each RewardText slot shows the reward at the same index. With 2 rewards and 3 slots,
        // slots 0 and 1 show "+" and the reward, and slot 2 is hidden.
        foreach (Text text in RewardText)
        {
            if (rewardIndex < rewardCount)
            {
                if (!text.IsActive())
                {
                    text.gameObject.SetActive(true);
                }
                text.text = "+" + Info.Reward[rewardIndex];
            }
            else
            {
                if (text.IsActive())
                {
                    text.gameObject.SetActive(false);
                }
            }
            ++rewardIndex;
        }

        ProgressCount.value = Info.Progress;
        // Reads the value back from the slider, so the percent uses its clamped value and is
        // truncated: 0.456 shows "45%".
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
        TranslateButtonTexts();
    }

    public void Skip()
    {
        panel.ClickSkipButton();
    }
}
