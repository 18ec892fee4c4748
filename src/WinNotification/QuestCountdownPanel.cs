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

    float iniSlidTim;
    float crntTime;
    float crntPrgss;

    float needUpdN;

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

        iniSlidTim = time;
        crntTime = time;

        needUpdN = val;
        crntPrgss = 0;

        MissionProgressSlider.value = crntPrgss / needUpdN;
        MissionProgressText.text = crntPrgss.ToString("0") + "/" + needUpdN.ToString("#0");

        QuestPanel.SetActive(true);

        isQuestBegin = true;
        taskRoutine = StartCoroutine(RunTask());
    }

    IEnumerator RunTask()
    {
        int minutes;
        int seconds;

        while (crntTime > 0f)
        {
            yield return new WaitForSeconds(0.1f);

            crntTime -= 0.1f;

            minutes = (int)crntTime / 60;
            seconds = (int)crntTime % 60;

            MissionTimeSlider.value = crntTime / iniSlidTim;
            MissionTimeText.text =
                ((minutes < 10) ? "0" + minutes.ToString("0") : minutes.ToString("00"))
                +
                ":"
                +
                ((seconds < 10) ? "0" + seconds.ToString("0") : seconds.ToString("00"));

            MissionProgressSlider.value = crntPrgss / needUpdN;
            MissionProgressText.text = crntPrgss.ToString("0") + "/" + needUpdN.ToString("#0");

            if (crntPrgss >= needUpdN)
            {
                Debug.LogError("Congratulations!");
                isQuestBegin = false;
                break;
            }

            if (crntTime <= 0.0f)
            {
                Debug.LogError("Fail, fuckin bastard!");
                isQuestBegin = false;
                QuestPanel.SetActive(false);
                break;
            }

        }
    }
}
