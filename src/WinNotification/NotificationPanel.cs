/*
 * Runs a banner animation as a state machine in Update. The centre slides down, the two edges
 * spread apart to widen it, and the message shows; non-mission panels then wait, squeeze shut, and
 * slide back up to WAIT. StartPanel starts the sequence only from WAIT, RestartPanel reopens it
 * from the widening step, and hasMission triggers one start. Distances scale with screen width
 * against a 1280 reference.
 */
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

    Text messageText = null;

    /*For Calculations*/
    private float opening;
    private float flDelt;
    private float edgeWidth;
    private float wayLeft;
    private float panelHeight;
    private float scaledWay;

    [Header("Handle:")]
    public bool isMissionPanel;
    public bool hasMission;

    /*Object State*/
    private PanelState state = PanelState.WAIT;

    /*Initial Value*/
    Vector3 leftIniPos;
    Vector3 rightIniPos;

    public float wayY = 160f;

    float speed = 200.0f;
    float viewTimer = 10.0f;
    float maxOpening = 150f;
    #endregion

    #region Unity Methods
    void Awake()
    {
        messageText = AchievmentMessageRect.GetComponent<Text>();
        messageText.enabled = false;

        panelHeight = CenterRect.sizeDelta.y;
        edgeWidth = RightEdgeRect.sizeDelta.x;

        leftIniPos = LeftEdgeRect.localPosition;
        rightIniPos = RightEdgeRect.localPosition;

        // Screen.width / 6 is integer division before the conversion to float: a width of 1920
        // gives 320.
        maxOpening = Screen.width / 6;

        // With wayY 160 at width 1920, scaledWay is 160 * 1.5 = 240.
        scaledWay = wayY * (Screen.width / MAX_SCREEN_WIDTH);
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
        // The flag is cleared after one use, so setting hasMission again starts the panel again;
        // StartPanel ignores the call unless the state is WAIT.
        if (hasMission)
        { StartPanel(); hasMission = false; }


        if (state != PanelState.WAIT)
        {
            switch (state)
            {
                case PanelState.MOVE_APPEREANCE:
                    flDelt = (-1.0f * speed) * Time.deltaTime;
                    // Clamps the last step so the total downward travel equals wayLeft exactly.
                    if (Mathf.Abs(flDelt) > wayLeft) flDelt = -wayLeft;
                    wayLeft += flDelt;
                    CenterRect.Translate(0.0f, flDelt, 0.0f);
                    if (wayLeft <= 0.0f) state = PanelState.WIDENING;
                    break;

                case PanelState.SQUEEZE:
                    flDelt = (speed) * Time.deltaTime;
                    ChangeSize(flDelt, false);
                    if (opening <= 0.0f)
                    {
                        CenterRect.sizeDelta = Vector2.zero;
                        // Reuses scaledWay, the distance used for the downward slide, so the panel
                        // goes back up by the same amount.
                        wayLeft = scaledWay;
                        messageText.enabled = false;

                        state = PanelState.MOVE_HIDING;
                    }
                    break;

                case PanelState.WIDENING:
                    flDelt = (speed) * Time.deltaTime;
                    ChangeSize(flDelt, true);
                    if (opening >= maxOpening)
                    {
                        messageText.enabled = true;
                        // Mission panels stop in WAIT and stay open; other panels stay visible for
                        // 5 seconds before squeezing.
                        if (!isMissionPanel)
                        {
                            viewTimer = 5.0f; state = PanelState.VIEWED;
                        }
                        else
                        {
                            state = PanelState.WAIT;
                        }
                    }
                    break;

                case PanelState.VIEWED:
                    viewTimer -= Time.deltaTime;
                    if (viewTimer <= 0.0f)
                    {
                        messageText.enabled = false;
                        state = PanelState.SQUEEZE;
                    }
                    break;

                case PanelState.MOVE_HIDING:
                    flDelt = (1.0f * speed) * Time.deltaTime;
                    if (flDelt > wayLeft) flDelt = wayLeft;
                    wayLeft -= flDelt;
                    CenterRect.Translate(0.0f, flDelt, 0.0f);
                    if (wayLeft <= 0.0f) state = PanelState.WAIT;
                    break;

                default:
                    state = PanelState.WAIT;
                    break;
            }
        }
    }

    /// <summary>
    /// Each call moves the right edge by dt and the left edge by -dt, reversed when squeezing, so
    /// opening tracks one edge's travel. The centre width is the gap between the edges minus one
    /// edge width, and the message box takes 80% of it, shifted by half of dt. Squeezing clamps dt
    /// to what is left of opening, so opening stops at zero.
    /// </summary>
    void ChangeSize(float dt, bool isWidening)
    {
        if (!isWidening && dt > opening) dt = opening;

        opening += (!isWidening) ? -dt : dt;

        RightEdgeRect.Translate(((!isWidening) ? -dt : dt), 0.0f, 0.0f);
        LeftEdgeRect.Translate(((!isWidening) ? dt : -dt), 0.0f, 0.0f);

        CenterRect.sizeDelta = new Vector2((RightEdgeRect.localPosition.x - LeftEdgeRect.localPosition.x) - edgeWidth, panelHeight);

        AchievmentMessageRect.sizeDelta = new Vector2(CenterRect.sizeDelta.x * 0.8f, panelHeight * 0.8f);
        AchievmentMessageRect.Translate(((!isWidening) ? -dt : dt) / 2.0f, 0.0f, 0.0f);
    }
    #endregion

    public void SetPanelState(PanelState __state)
    {
        state = __state;
    }

    public void SetPanelText(string text)
    {
        messageText.text = text;
    }

    public void StartPanel()
    {
        if (state == PanelState.WAIT)
        {
            state = PanelState.MOVE_APPEREANCE;
            if (ParentPanelRect != null)
            {
                // Adds 80% of the vertical gap to the parent: a gap of 100 with wayY 160 at width
                // 1920 gives (160 + 80) * 1.5 = 360.
                float waytoP = ParentPanelRect.localPosition.y - CenterRect.localPosition.y;
                if (waytoP < 0) waytoP = -waytoP;
                scaledWay = (wayY + waytoP * 0.8f) * (Screen.width / MAX_SCREEN_WIDTH);
            }
            wayLeft = scaledWay;
        }


    }

    public void RestartPanel()
    {
        RightEdgeRect.localPosition = rightIniPos;
        LeftEdgeRect.localPosition = leftIniPos;
        // Skips the slide down and reopens from the edges' starting positions; the centre rect's
        // position is not reset here.
        state = PanelState.WIDENING;
        opening = 0;
    }
}
