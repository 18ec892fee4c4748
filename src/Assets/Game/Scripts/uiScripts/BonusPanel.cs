/*
 * Drives one bonus slot in the UI. SetPanel fills the text and image and resets the slider. When
 * given a callback, it also wires the button to show an ad that runs that callback. UIBonusesPanel
 * subscribes SetTimeSlider and SetStartCondition to a BonusContainer's time events.
 * CheckIfAdNoLoaded enables the button only while an ad is loaded. TimeText and TimeSlider are
 * used without null checks, so they must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BonusPanel : MonoBehaviour
{
    //Панель
    public GameObject MainContainer;
    //Кнопка
    public Button TakeBonusButton;
    //Название бонуса
    public Text NameText;
    //Количество бонусов
    public Text NumberText;
    //Картинка бонуса
    public Image BonusImage;
    //Шкала времени
    public Slider TimeSlider;

    public Text TimeText;

    //Delegate & sprites
    private Action _callback;
    public Sprite ButtonOn;
    public Sprite ButtonOff;
    public Image FillImage;
    Color clrStart = Color.white, clrWithAlpha = new Color(0.396f, 0.793f, 0.89f, 0.5f);

    public void Active(bool isActive)
    {
        // With no MainContainer assigned, the panel's own GameObject is shown or hidden instead.
        if (!MainContainer)
        {
            MainContainer = gameObject;
        }

        MainContainer.SetActive(isActive);
    }

    public void SetPanel(string name, int number, Sprite imageSprite, int timeInSeconds, Action callback)
    {
        if (NameText)
        {
            NameText.text = name;
        }

        if (NumberText)
        {
            NumberText.text = (number == 0) ? string.Empty : number.ToString();
        }

        if (BonusImage)
        {
            BonusImage.sprite = imageSprite;
        }

        TimeText.text = string.Empty;

        _callback = callback;

        if (TakeBonusButton)
        {
            // Listeners are cleared on every call, so a reused slot keeps at most one click
            // handler.
            TakeBonusButton.onClick.RemoveAllListeners();

            if (callback != null)
            {
                TakeBonusButton.onClick.AddListener(DeactiveButtonOnAD);
            }
        }

        TimeSlider.value = 1F;
    }

    public void SetStartCondition(BonusType type)
    {
        if (FillImage) FillImage.color = clrStart;

        if (TimeSlider)
        {
            TimeSlider.value = 1F; //100%
        }

        ActivateButton();
    }

    #region bottom panel functions

    public void SetTimeSlider(int curTime, int intervalTime)
    {
        // Example: 30 of 120 seconds gives 0.25 and shows 01:30 remaining. A zero interval or a
        // fraction below 0.12 is raised to 0.12, so the bar stays visible.
        float time = (intervalTime != 0F) ? curTime / (float)intervalTime : 0F;
        TimeSlider.value = (time >= 0.12F) ? time : 0.12F;

        SetTimeText(intervalTime - curTime);
    }

    void SetTimeText(int seconds)
    {
        string str;
        // Minutes are not wrapped at 60, so 3700 seconds shows 61:40; zero or fewer seconds shows
        // nothing.
        if (seconds > 0)
        {
            int min = seconds / 60;
            int sec = seconds % 60;
            str = ((min <= 9) ? "0" + min : min.ToString()) + ":" + ((sec <= 9) ? "0" + sec : sec.ToString());
        }
        else
            str = string.Empty;
        TimeText.text = str;
    }

    #endregion

    #region GUI functions

    void DeactiveButtonOnAD()
    {
        // The interstitial is tried only when the rewarded video call returns false, and the
        // button is disabled when either call returns true.
        if (Advertising.AdCernel.ShowRewardVideoWithCallback(_callback)
                ||
                Advertising.AdCernel.ShowInterstitialWithCallback(_callback))
        {
            DeactivateButton();
        }
    }

    public void CheckIfAdNoLoaded()
    {
        if (Advertising.AdCernel.IsLoadedRewardedVideoOrInterstitial()) ActivateButton();
        else DeactivateButton();
    }

    public void DeactivateButton()
    {
        if (TakeBonusButton)
        {
            TakeBonusButton.enabled = false;
            if (ButtonOff != null)
                TakeBonusButton.image.sprite = ButtonOff;
            else
                TakeBonusButton.image.color = Color.gray;
        }

        // The fill turns translucent while the button is off; ActivateButton turns it white again.
        if (FillImage) FillImage.color = clrWithAlpha;
    }

    public void ActivateButton()
    {
        if (TakeBonusButton)
        {
            TakeBonusButton.enabled = true;
            if (ButtonOn != null)
                TakeBonusButton.image.sprite = ButtonOn;
            else
                TakeBonusButton.image.color = Color.white;
        }

        if (FillImage) FillImage.color = clrStart;
    }

    #endregion
}
