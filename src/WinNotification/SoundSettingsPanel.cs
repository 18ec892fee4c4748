/*
 * Shows an On or Off button for sound and for music according to the AudioController volumes, and
 * toggles each volume between 0 and 1. The check runs on enable and in every Update, so changes
 * made elsewhere show within a frame. Each of those calls also runs the same scene-wide
 * English-to-Chinese label scan that TasksPanelUI uses.
 */
using UnityEngine;
using UnityEngine.UI;
using SOLTAZO;

public class SoundSettingsPanel : MonoBehaviour
{
    
    public GameObject SoundOnButton;
    public GameObject SoundOffButton;
    public GameObject MusicOnButton;
    public GameObject MusicOffButton;

    void OnEnable()
    {
        CheckUI();
		TranslateLabels();
    }

    /// <summary>
    /// CheckUI already ends with a label scan, so each frame scans all active Text objects twice.
    /// </summary>
    void Update()
    {
        CheckUI();
		TranslateLabels();
    }

    /// <summary>
    /// This is a separate copy of the key list in TasksPanelUI, so editing one leaves the other
    /// unchanged. Keys are tested in order on the current text, so the first match decides the
    /// label.
    /// </summary>
    void TranslateLabels()
	{
		// FindObjectsOfType returns only active objects, so a hidden label is converted only on a
		// later call made while it is active.
		Text[] Text1 = Object.FindObjectsOfType<Text>();
		bool state;
		for (int i = 0; i < Text1.Length; i++)
		{
			if (Text1[i] != null)
			{
				state = Text1[i].text.Contains("MUSIC");
				if (state == true)
				{
					Text1[i].text = "声音";
				}
				state = Text1[i].text.Contains("SOUND");
				if (state == true)
				{
					Text1[i].text = "音效";
				}
				state = Text1[i].text.Contains("RELOAD");
				if (state == true)
				{
					Text1[i].text = "重新开始";
				}
				state = Text1[i].text.Contains("SKIP");
				if (state == true)
				{
					Text1[i].text = "跳过";
				}

				state = Text1[i].text.Contains("NO ACTIVE TASKS");
				if (state == true)
				{
					Text1[i].text = "没有任务";
				}

				state = Text1[i].text.Contains("MAP");
				if (state == true)
				{
					Text1[i].text = "地图";
				}

				state = Text1[i].text.Contains("TASKS");
				if (state == true)
				{
					Text1[i].text = "任务";
				}

				state = Text1[i].text.Contains("SETTINGS");
				if (state == true)
				{
					Text1[i].text = "设置";
				}

				state = Text1[i].text.Contains("PLAYER");
				if (state == true)
				{
					Text1[i].text = "玩家";
				}

				state = Text1[i].text.Contains("CHECKPOINT");
				if (state == true)
				{
					Text1[i].text = "检查点";
				}

				state = Text1[i].text.Contains("HOSPITAL");
				if (state == true)
				{
					Text1[i].text = "医院";
				}

				state = Text1[i].text.Contains("House");
				if (state == true)
				{
					Text1[i].text = "安全屋";
				}

				state = Text1[i].text.Contains("WEAPONRY");
				if (state == true)
				{
					Text1[i].text = "武器商店";
				}

				state = Text1[i].text.Contains("PAY & SPRAY");
				if (state == true)
				{
					Text1[i].text = "零件商店";
				}

				state = Text1[i].text == "Z";
				if (state == true)
				{
					Text1[i].text = "设置";
				}

				state = Text1[i].text.Contains("DO YOU WANT TO RESTART THE GAME?");
				if (state == true)
				{
					Text1[i].text = "是否要重置游戏?";
				}

				state = Text1[i].text.Contains("YES");
				if (state == true)
				{
					Text1[i].text = "是";
				}

				state = Text1[i].text.Contains("NO");
				if (state == true)
				{
					Text1[i].text = "否";
				}

				state = Text1[i].text.Contains("GIFTS");
				if (state == true)
				{
					Text1[i].text = "奖励";
				}

				state = Text1[i].text.Contains("NO ACTIVE TASKS");
				if (state == true)
				{
					Text1[i].text = "没有领取的任务";
				}

				state = Text1[i].text.Contains("RELOAD");
				if (state == true)
				{
					Text1[i].text = "重置进度";
				}

				state = Text1[i].text.Contains("SKIP");
				if (state == true)
				{
					Text1[i].text = "跳过任务";
				}
			}
		}
	}

    void CheckUI()
    {
        float soundVal = AudioController.SoundVolume;
        // A volume above zero shows On and exactly zero shows Off, so a negative volume would
        // leave both buttons hidden.
        SoundOnButton.SetActive(soundVal > 0);
        SoundOffButton.SetActive(soundVal == 0);

        float musicVal = AudioController.MusicVolume;
        MusicOnButton.SetActive(musicVal > 0);
        MusicOffButton.SetActive(musicVal == 0);
        TranslateLabels();
    }

    public void SwitchSound()
    {
        // Any positive volume switches to 0 and zero switches to 1, so a volume of 0.4 comes back
        // as 1, not 0.4.
        AudioController.SoundVolume = AudioController.SoundVolume > 0 ? 0 : 1;
        CheckUI();
    }

    public void SwitchMusic()
    {
        AudioController.MusicVolume = AudioController.MusicVolume > 0 ? 0 : 1;
        CheckUI();
    }
}
