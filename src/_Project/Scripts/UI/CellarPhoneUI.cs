/*
 * Shows the incoming-call panel whenever CellarPhoneController raises ViewPanel, rings while it is
 * open and turns button releases into answer or reject. SetPanel fills in the name, opens the
 * panel and starts a coroutine that replays the ring clip every 10 seconds while the panel stays
 * active and sound is enabled. Both buttons go through DisablePanel, which stops the coroutine and
 * the audio and hides the panel, before notifying CellarPhoneController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CellarPhoneUI : MonoBehaviour
{
    public GameObject MobilePhonePanel;
    public Text CallerNameText;
    public UIPointerDownUpElements Buttons;

    AudioSource PhoneAudioSource;
    string defaultName = "-";
    YieldInstruction ringInterval = new WaitForSeconds(10f);
    Coroutine ringingCoroutine;

    void Awake()
    {
        PhoneAudioSource = GetComponent<AudioSource>();
        if (PhoneAudioSource != null)
        {
            AudioController.RegisterSource(PhoneAudioSource, false);
        }

        MobilePhonePanel.SetActive(false);
    }

    void Start()
    {
        Buttons.Callback += OnClickButtons;
    }

    /// <summary>
    /// The subscription follows the enabled state, so a disabled phone UI shows no calls.
    /// </summary>
    void OnEnable()
    {
        CellarPhoneController.ViewPanel += SetPanel;
    }

    void OnDisable()
    {
        CellarPhoneController.ViewPanel -= SetPanel;
    }
    
    #region Actions
    void OnClickButtons(int id, bool state)
    {
        // Acts only when state is false; a true state returns at once.
        if (state) return;

        switch (id)
        {
            case 0:
                Answer();
                break;

            case 1:
                Reject();
                break;
        }
    }
    #endregion

    void SetPanel(string name)
    {
        // An empty name shows the placeholder "-".
        CallerNameText.text = name.Length > 0 ? name : defaultName;
        MobilePhonePanel.SetActive(true);
        ringingCoroutine = StartCoroutine(PhoneRingingCoroutine());
    }

    IEnumerator PhoneRingingCoroutine()
    {
        while (MobilePhonePanel.activeSelf)
        {
            if (StaticData.PD.Sound == 1) Ringing(true);
            yield return ringInterval;
        }
    }

    void Ringing(bool isCall)
    {
        // Without an AudioSource or a clip, ringing is skipped silently.
        if (PhoneAudioSource && PhoneAudioSource.clip != null)
        {
            if (isCall)
                PhoneAudioSource.Play();
            else
                PhoneAudioSource.Stop();
        }
    }


    #region BUTTON_ACTIONS
    public void Reject()
    {
        DisablePanel();
        CellarPhoneController.RejectCall();
    }
    public void Answer()
    {
        // While a story mission is running, answering behaves exactly like rejecting.
        if (StoryQuestController.I.haveMission)
        {
            Reject();
            return;
        }
        DisablePanel();
        CellarPhoneController.AnswerToCall();
    }
    #endregion

    void DisablePanel()
    {
        if (ringingCoroutine != null)
        {
            StopCoroutine(ringingCoroutine);
            ringingCoroutine = null;
        }
        Ringing(false);
        if (MobilePhonePanel != null)
        {
            if (MobilePhonePanel.activeSelf)
                MobilePhonePanel.SetActive(false);
        }
    }
}
