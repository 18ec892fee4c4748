/*
 * One task row: SetModel fills the text and completion mark from a TasksModel, and the SetPosition
 * overloads move the row inside its parent by anchored position.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskInfoView : MonoBehaviour
{
    public Text DescriptionText;
    public Image CompleteImage;
    public Image TaskIcon;
    private RectTransform rectTF;

    public TasksModel model;

    public void Awake()
    {
        rectTF = GetComponent<RectTransform>();
    }

    public void SetModel(TasksModel __model)
    {
        model = __model;
        CompleteImage.gameObject.SetActive(model.isComplete);
        DescriptionText.text = model.Description;
        // Complete tasks show the mark and grey text; others stay black.
        DescriptionText.color = !model.isComplete ? Color.black : Color.gray;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public void SetPosition(Vector2 pos)
    {
        // The RectTransform is fetched here too in case this runs before Awake.
        if (rectTF == null) rectTF = GetComponent<RectTransform>();
        rectTF.anchoredPosition = pos;
    }

    public void SetPosition(float pos)
    {
        if (rectTF == null) rectTF = GetComponent<RectTransform>();
        // Only x changes; y keeps its current value.
        rectTF.anchoredPosition = new Vector2(pos, rectTF.anchoredPosition.y);
    }
}
