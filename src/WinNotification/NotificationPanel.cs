using UnityEngine;
using UnityEngine.UI;

public class NotificationPanel : MonoBehaviour
{
    #region oldver
    private const float MAX_SCREEN_WIDTH = 1280.0f;

    [Header("Objects:")]
    public RectTransform RightEdgeRect;
    public RectTransform LeftEdgeRect;
    public RectTransform CenterRect;
    public RectTransform AchievmentMessageRect;
    public RectTransform ParentPanelRect;

    Text achTXT_MSG = null;

    /*For Calculations*/
    private float flX;
    private float flDelt;
    private float flLenx;
    private float fdY;
    private float fdeltY;
    private float initWn;

    [Header("Handle:")]
    public bool isMissionPanel;
    public bool hasMission;

    /*Object State*/
    private PanelState state = PanelState.WAIT;

    /*Initial Value*/
    Vector3 leftIniPos;
    Vector3 rightIniPos;

    public float wayY = 160f;

    float itSpeedMaxN = 200.0f;
    float itTimerN = 10.0f;
    float countN = 150f;
    #endregion

    #region Unity Methods
    void Awake()
    {
        achTXT_MSG = AchievmentMessageRect.GetComponent<Text>();
        achTXT_MSG.enabled = false;

        fdeltY = CenterRect.sizeDelta.y;
        flLenx = RightEdgeRect.sizeDelta.x;

        leftIniPos = LeftEdgeRect.localPosition;
        rightIniPos = RightEdgeRect.localPosition;

        countN = Screen.width / 6;

        initWn = wayY * (Screen.width / MAX_SCREEN_WIDTH);
    }

    void Start()
    {
        if (hasMission)
        {
            StartPanel();
        }
    }

    void Update()
    {
        if (hasMission)
        { StartPanel(); hasMission = false; }


        if (state != PanelState.WAIT)
        {
            switch (state)
            {
                case PanelState.MOVE_APPEREANCE:
                    flDelt = (-1.0f * itSpeedMaxN) * Time.deltaTime;
                    if (Mathf.Abs(flDelt) > fdY) flDelt = -fdY;
                    fdY += flDelt;
                    CenterRect.Translate(0.0f, flDelt, 0.0f);
                    if (fdY <= 0.0f) state = PanelState.WIDENING;
                    break;

                case PanelState.SQUEEZE:
                    flDelt = (itSpeedMaxN) * Time.deltaTime;
                    ChangeSize(flDelt, false);
                    if (flX <= 0.0f)
                    {
                        CenterRect.sizeDelta = Vector2.zero;
                        fdY = initWn;
                        achTXT_MSG.enabled = false;

                        state = PanelState.MOVE_HIDING;
                    }
                    break;

                case PanelState.WIDENING:
                    flDelt = (itSpeedMaxN) * Time.deltaTime;
                    ChangeSize(flDelt, true);
                    if (flX >= countN)
                    {
                        achTXT_MSG.enabled = true;
                        if (!isMissionPanel)
                        {
                            itTimerN = 5.0f; state = PanelState.VIEWED;
                        }
                        else
                        {
                            state = PanelState.WAIT;
                        }
                    }
                    break;

                case PanelState.VIEWED:
                    itTimerN -= Time.deltaTime;
                    if (itTimerN <= 0.0f)
                    {
                        achTXT_MSG.enabled = false;
                        state = PanelState.SQUEEZE;
                    }
                    break;

                case PanelState.MOVE_HIDING:
                    flDelt = (1.0f * itSpeedMaxN) * Time.deltaTime;
                    if (flDelt > fdY) flDelt = fdY;
                    fdY -= flDelt;
                    CenterRect.Translate(0.0f, flDelt, 0.0f);
                    if (fdY <= 0.0f) state = PanelState.WAIT;
                    break;

                default:
                    state = PanelState.WAIT;
                    break;
            }
        }
    }

    void ChangeSize(float dt, bool isWidening)
    {
        if (!isWidening && dt > flX) dt = flX;

        flX += (!isWidening) ? -dt : dt;

        RightEdgeRect.Translate(((!isWidening) ? -dt : dt), 0.0f, 0.0f);
        LeftEdgeRect.Translate(((!isWidening) ? dt : -dt), 0.0f, 0.0f);

        CenterRect.sizeDelta = new Vector2((RightEdgeRect.localPosition.x - LeftEdgeRect.localPosition.x) - flLenx, fdeltY);

        AchievmentMessageRect.sizeDelta = new Vector2(CenterRect.sizeDelta.x * 0.8f, fdeltY * 0.8f);
        AchievmentMessageRect.Translate(((!isWidening) ? -dt : dt) / 2.0f, 0.0f, 0.0f);
    }
    #endregion

    public void SetPanelState(PanelState __state)
    {
        state = __state;
    }

    public void SetPanelText(string text)
    {
        achTXT_MSG.text = text;
    }

    public void StartPanel()
    {
        if (state == PanelState.WAIT)
        {
            state = PanelState.MOVE_APPEREANCE;
            if (ParentPanelRect != null)
            {
                float waytoP = ParentPanelRect.localPosition.y - CenterRect.localPosition.y;
                if (waytoP < 0) waytoP = -waytoP;
                initWn = (wayY + waytoP * 0.8f) * (Screen.width / MAX_SCREEN_WIDTH);
            }
            fdY = initWn;
        }


    }

    public void RestartPanel()
    {
        RightEdgeRect.localPosition = rightIniPos;
        LeftEdgeRect.localPosition = leftIniPos;
        state = PanelState.WIDENING;
        flX = 0;
    }
}
