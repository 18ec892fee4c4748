/*
 * Groups tab buttons so that only one is open: each button's press closes the others, enabling the
 * group opens the first tab, and Back is shown only while a tab other than the first is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabButtonsControl : PanelElementUI
{
    [Header("Buttons")]
    public TabButton[] TabButtons;

    private TabButton tmpBtn;

    public Image Back;

    private int count;

    void Awake()
    {
        Subscribe();
    }

    void OnEnable()
    {
        // count is set in Awake; with zero buttons there is nothing to open.
        if (count == 0)
        {
            return;
        }

        TabButtons[0].OnClick();
        Back.enabled = false;

    }

    private void Subscribe()
    {
        count = TabButtons.Length;

        for (int i = 0; i < count; i++)
        {
            TabButtons[i].ButtonPressed += CheckPanels;
        }
    }

    public void OnClickButtonReload()
    {
        GameController.Instance.RESTART();
    }

    private void CheckPanels(TabButton sender)
    {
        for (int i = 0; i < count; i++)
        {
            tmpBtn = TabButtons[i];

            if (sender != tmpBtn)
            {
                tmpBtn.ClosePanel();
            }
            else
            {
                // Back is hidden for index 0 and shown for any other tab.
                Back.enabled = i != 0;
            }
        }

    }
}
