using UnityEngine;
using UnityEngine.UI;

public class LegendPanelControl : MonoBehaviour
{
    Vector3[] vecPos = new Vector3[] { new Vector3(131f, -80f, 0f), new Vector3(-131f, -80f, 0f) };
    private Button wrpBTN;

    int curPanSt;

    public Sprite[] LegendButtonSprites;
    public RectTransform currentRect;

    bool nowMoving = false;

    float currSpeed = 20.0f;

    void Awake()
    {
        wrpBTN = GetComponent<Button>();

        if (wrpBTN != null)
        {
            wrpBTN.onClick.AddListener(SetPanel);
        }
        else
        {
            currentRect.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        DisablePanel();
    }

    void OnDisable()
    {
    }

    void Update()
    {
        if (nowMoving)
        {
            if (curPanSt == 0)
            {
                currentRect.Translate(currSpeed, 0f, 0f);

                if (currentRect.anchoredPosition.x >= vecPos[curPanSt].x)
                {
                    currentRect.anchoredPosition = vecPos[curPanSt];
                    nowMoving = false;
                }
            }
            else {
                currentRect.Translate(-currSpeed, 0f, 0f);

                if (currentRect.anchoredPosition.x <= vecPos[curPanSt].x)
                {
                    currentRect.anchoredPosition = vecPos[curPanSt];
                    nowMoving = false;
                }
            }
        }
    }

    public void SetPanel()
    {
        curPanSt = (curPanSt != 0) ? 0 : 1;
        wrpBTN.image.sprite = LegendButtonSprites[curPanSt];
        nowMoving = true;
    }

    public void DisablePanel()
    {
        currentRect.anchoredPosition = vecPos[0];
        curPanSt = 0;
        if (wrpBTN != null)
            wrpBTN.image.sprite = LegendButtonSprites[curPanSt];
        nowMoving = false;
    }
}
