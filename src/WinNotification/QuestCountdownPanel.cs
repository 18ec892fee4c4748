/*
 * Runs a countdown for a quest with a target count, updating the time and progress sliders and
 * texts every tenth of a second in a coroutine. Start begins a 20-second quest with a target of
 * 20. The run ends with the panel still shown when progress reaches the target, or hides the panel
 * when time runs out. Disabling stops the coroutine, and enabling resumes it from the time left.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class QuestCountdownPanel : MonoBehaviour
{
    public GameObject QuestPanel;

    public Slider MissionProgressSlider;
    public Slider MissionTimeSlider;

    public Text MissionTimeText;
    public Text MissionProgressText;

    public Image MissionIcon;
    public Image MiniMissionIcon;

    [Header("Sprites:")]
    public Sprite[] MissionSprites;

    float totalTime;
    float timeLeft;
    float progress;

    float targetProgress;

    bool isQuestBegin;

    Coroutine taskRoutine;

    void Start()
    {
        SetMissionPanel(20.0f, 20.0f);
    }

    void OnEnable()
    {
        if (isQuestBegin)
            taskRoutine = StartCoroutine(RunTask());
    }

    void OnDisable()
    {
        if (isQuestBegin && taskRoutine != null)
            StopCoroutine(taskRoutine);
    }

    public void SetMissionPanel(float time, float val)
    {
        MissionTimeSlider.value = 1f;

        totalTime = time;
        timeLeft = time;

        targetProgress = val;
        progress = 0;

        MissionProgressSlider.value = progress / targetProgress;
        MissionProgressText.text = progress.ToString("0") + "/" + targetProgress.ToString("#0");

        QuestPanel.SetActive(true);

        isQuestBegin = true;
        taskRoutine = StartCoroutine(RunTask());
    }

    IEnumerator RunTask()
    {
        int minutes;
        int seconds;

        while (timeLeft > 0f)
        {
            // Time left falls by a fixed 0.1 per tick rather than by measured time, so longer
            // waits between ticks stretch the countdown.
            yield return new WaitForSeconds(0.1f);

            timeLeft -= 0.1f;

            // The cast applies before the division and modulo: 75.3 seconds becomes 75, giving 1
            // and 15, shown as "01:15".
            minutes = (int)timeLeft / 60;
            seconds = (int)timeLeft % 60;

            MissionTimeSlider.value = timeLeft / totalTime;
            MissionTimeText.text =
                ((minutes < 10) ? "0" + minutes.ToString("0") : minutes.ToString("00"))
                +
                ":"
                +
                ((seconds < 10) ? "0" + seconds.ToString("0") : seconds.ToString("00"));

            MissionProgressSlider.value = progress / targetProgress;
            MissionProgressText.text = progress.ToString("0") + "/" + targetProgress.ToString("#0");

            if (progress >= targetProgress)
            {
                Debug.LogError("Congratulations!");
                isQuestBegin = false;
                break;
            }

            if (timeLeft <= 0.0f)
            {
                Debug.LogError("Fail, fuckin bastard!");
                isQuestBegin = false;
                QuestPanel.SetActive(false);
                break;
            }

        }
    }
}
