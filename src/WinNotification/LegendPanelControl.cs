/*
 * Slides a legend panel between two anchored x positions, 131 and -131, when its button is
 * clicked, and swaps the button sprite to match the state. Each enable snaps the panel back to
 * state 0 at x 131.
 */
using UnityEngine;
using UnityEngine.UI;

public class LegendPanelControl : MonoBehaviour
{
    Vector3[] positions = new Vector3[] { new Vector3(131f, -80f, 0f), new Vector3(-131f, -80f, 0f) };
    private Button button;

    int panelState;

    public Sprite[] LegendButtonSprites;
    public RectTransform currentRect;

    bool nowMoving = false;

    float currSpeed = 20.0f;

    void Awake()
    {
        button = GetComponent<Button>();

        if (button != null)
        {
            button.onClick.AddListener(SetPanel);
        }
        else
        {
            // Without a Button on this object, the panel is hidden and never wired to a click.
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
            if (panelState == 0)
            {
                // Moves 20 units per frame, not per second, then snaps exactly to the target once
                // it reaches or passes it.
                currentRect.Translate(currSpeed, 0f, 0f);

                if (currentRect.anchoredPosition.x >= positions[panelState].x)
                {
                    currentRect.anchoredPosition = positions[panelState];
                    nowMoving = false;
                }
            }
            else {
                currentRect.Translate(-currSpeed, 0f, 0f);

                if (currentRect.anchoredPosition.x <= positions[panelState].x)
                {
                    currentRect.anchoredPosition = positions[panelState];
                    nowMoving = false;
                }
            }
        }
    }

    public void SetPanel()
    {
        // Toggles between 0 and 1. The state indexes both the target position and the sprite, so
        // LegendButtonSprites needs at least two entries.
        panelState = (panelState != 0) ? 0 : 1;
        button.image.sprite = LegendButtonSprites[panelState];
        nowMoving = true;
    }

    public void DisablePanel()
    {
        currentRect.anchoredPosition = positions[0];
        panelState = 0;
        if (button != null)
            button.image.sprite = LegendButtonSprites[panelState];
        nowMoving = false;
    }
}
