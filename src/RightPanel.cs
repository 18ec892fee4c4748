/*
 * Drives a side panel whose tab buttons switch between content panels and a map view, highlighting
 * the chosen tab. Its settings panel relabels UI text in Chinese when opened or closed. Index -1
 * means the map: every panel is hidden and only the map button is highlighted.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RightPanel : MonoBehaviour
{
    public GameObject[] Panels;
    public Image[] PanelButtons;
    public Image MapButton;
    public GameObject SettingsPanel;

    Color clrActive = new Color(0, 0, 0, 0.5f);
    Color clrInactive = new Color(0, 0, 0, 0f);

    void Awake()
    {
    }

    void OnEnable()
    {
        // Each time the panel is enabled, it starts on the map view.
        SetPanel(-1);
    }

    void OnDisable()
    {

    }

    public void SetPanel(int type)
    {
        // PanelButtons must be at least as long as Panels. A null button is skipped, but a shorter
        // array throws.
        for (int i = 0; i < Panels.Length; i++)
        {
            Panels[i].SetActive(i == type);

            if(PanelButtons[i] != null)
                PanelButtons[i].color = (i != type) ? clrInactive : clrActive;
        }

        MapButton.color = (type != -1) ? clrInactive : clrActive;
    }

	public void OpenOrCloseSettings(bool active)
	{
		SettingsPanel.SetActive (active);
		// Relabelling runs both when the settings panel opens and when it closes.
		TranslateLabels ();
	}

	private void TranslateLabels()
    {
        // Only active Text objects are found, so labels on inactive objects keep their English
        // text.
        Text[] temp = FindObjectsOfType<Text>();
        for (int i = 0; i < temp.Length; i++)
        {
            // A match replaces the whole label, and the checks run in order against the updated
            // text. Once a label is Chinese, the later English checks no longer match, so "NO
            // ACTIVE TASKS" becomes 没有任务 and the TASKS check leaves it alone.
            if (temp[i].text.Contains("MUSIC"))
                temp[i].text = "声音";
            if (temp[i].text.Contains("SOUND"))
                temp[i].text = "音效";
            if (temp[i].text.Contains("RELOAD"))
                temp[i].text = "重新开始";
            if (temp[i].text.Contains("SKIP"))
                temp[i].text = "跳过";
            if (temp[i].text.Contains("NO ACTIVE TASKS"))
                temp[i].text = "没有任务";
            if (temp[i].text.Contains("MAP"))
                temp[i].text = "地图";
            if (temp[i].text.Contains("TASKS"))
                temp[i].text = "任务";
            if (temp[i].text.Contains("SETTINGS"))
                temp[i].text = "设置";
            if (temp[i].text.Contains("PLAYER"))
                temp[i].text = "玩家";
            if (temp[i].text.Contains("CHECKPOINT"))
                temp[i].text = "检查点";
            if (temp[i].text.Contains("HOSPITAL"))
                temp[i].text = "医院";
            if (temp[i].text.Contains("House"))
                temp[i].text = "安全屋";
            if (temp[i].text.Contains("WEAPONRY"))
                temp[i].text = "武器商店";
            if (temp[i].text.Contains("PAY & SPRAY"))
                temp[i].text = "零件商店";
            if (temp[i].text == "Z")
                temp[i].text = "未知";
        }
    }
}
