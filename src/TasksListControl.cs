/*
 * Builds a horizontal task list from generated sample data and lets the player cycle a filter
 * (active, complete, all) and flip the ID order. Awake creates the views, sets the mode button to
 * the next mode's name and shows the current mode. Each view change hides or shows rows, sets the
 * count text and the content width, and lays out the visible rows left to right in list order.
 * Label text comes from English or Russian arrays, chosen by StaticData.RUL and indexed by enum
 * value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class TasksListControl : MonoBehaviour
{
    //UI
    [Header("UI:")]
    public Text ChangeModeButtonText;
    public Text TasksNumberText;
    public Text TasksModeText;
    public Text ButtonOrderText;
    public RectTransform ButtonOrderTransform;

    /// <summary>
    /// Indexes match SortMode's order, and the order arrays match OrderMode, so an enum cast to int
    /// picks its label.
    /// </summary>
    private string[] englishModeNames = new string[] { "ACTIVE", "COMPLETE", "ALL"};
    private string[] russianModeNames = new string[] { "АКТИВНЫЕ", "ЗАВЕРШЕННЫЕ", "ВСЕ" };

    private string[] englishOrderNames = new string[] { "ASCENDING", "DESCENDING"};
    private string[] russianOrderNames = new string[] { "ПО ВОЗРАСТАНИЮ", "ПО УБЫВАНИЮ" };

    //Sort:
    private enum SortMode { ACTIVE, COMPLETE, ALL }
    private SortMode Mode;
    private enum OrderMode { ASC, DESC }
    private OrderMode Order;
    /// <summary>
    /// modeIndex starts at 0, the ACTIVE mode, and ChangeSortMode keeps Mode equal to it.
    /// </summary>
    private int modeIndex;
    private int modeCount;
    //Constants
    private float viewWidth = 320;

    public List<TaskInfoView> taskViews;
    public List<TasksModel> taskModels;

    //Test
    [Header("Test:")]
    public RectTransform ContentTransform;
    public GameObject ViewPrefab;
    //Icons
    public Sprite[] QuestIcons;
    public Sprite DefaultQuestIcon;
    private enum QuestType { KILLER, HIJACK, MADNESS, BOMBER }

    public Dropdown CategoriesDropdown;
    void Awake()
    {
        modeCount = System.Enum.GetValues(typeof(SortMode)).Length;
        
        GenerateData();
		
        CheckNextMode();
        ViewCurrentMode();
    }

    private void OnEnable()
    {
        SetCurrentModeText();
        SetOrderText();
    }

    private void OnDisable()
    {
      
    }

    public void ChangeSortMode()
    {
        // Cycles 0, 1, 2, 0 over the three modes.
        modeIndex++;
        if (modeIndex >= modeCount)
        {
            modeIndex = 0;
        }
        Mode = (SortMode)modeIndex;
        ViewCurrentMode();

        SetCurrentModeText();
        // The button shows the mode the next press will pick, not the current one.
        CheckNextMode();
    }

    private void SetCurrentModeText()
    {
        TasksModeText.text = !StaticData.RUL ? englishModeNames[modeIndex] : russianModeNames[modeIndex];
    }

    private void ViewCurrentMode()
    {
        switch (Mode)
        {
            case SortMode.ACTIVE:
                ViewActiveQuests();
                break;
            case SortMode.ALL:
                ViewAllQuests();
                break;
            case SortMode.COMPLETE:
                ViewCompletedQuests();
                break;
        }
        // Layout runs after visibility is set, because it only places active rows.
        ViewCurrentOrder();
    }

    private void CheckNextMode()
    {
        int nextMode = modeIndex + 1;
        if (nextMode >= modeCount)
        {
            nextMode = 0;
        }
        ChangeModeButtonText.text = !StaticData.RUL ? englishModeNames[nextMode] : russianModeNames[nextMode];
    }

    

    private void ViewActiveQuests()
    {
        int questCount = 0;
        foreach (TaskInfoView kv in taskViews)
        {
            if (!kv.model.isComplete)
            {
                questCount++;
            }
            
            kv.SetActive(!kv.model.isComplete);
        }
        SetContentHeight(questCount);
        TasksNumberText.text = questCount.ToString();
    }

    private void ViewCompletedQuests()
    {
        int questCount = 0;
        foreach (TaskInfoView kv in taskViews)
        {
            if (kv.model.isComplete)
            {
                questCount++;
            }
            kv.SetActive(kv.model.isComplete);
        }
        SetContentHeight(questCount);
        TasksNumberText.text = questCount.ToString();
    }

    private void ViewAllQuests()
    {
        foreach (TaskInfoView kv in taskViews)
        {
            kv.SetActive(true);
        }
        int questCount = taskViews.Count;
        SetContentHeight(questCount);
        TasksNumberText.text = questCount.ToString();
    }



    public void ChangeOrderMode()
    {
        Order = (Order == OrderMode.ASC) ? (OrderMode.DESC) : (OrderMode.ASC);
        // The order button's graphic turns 180 degrees on each toggle.
        ButtonOrderTransform.Rotate(0f, 0f, 180f);
        SetOrderText();

        // Sorting replaces taskViews with a new list ordered by model ID; rows are not reparented,
        // only repositioned.
        ChangeOrder();
        ViewCurrentOrder();
    }

    private void ChangeOrder()
    {
        if (Order == OrderMode.ASC)
        {
            taskViews = taskViews.OrderBy(x => x.model.ID).ToList();
        }
        else if (Order == OrderMode.DESC)
        {
            taskViews = taskViews.OrderByDescending(x => x.model.ID).ToList();
        }

    }

    private void ViewCurrentOrder()
    {
        int hoverPosition = 0;
        foreach (TaskInfoView tView in taskViews)
        {
            // Hidden rows keep their old position and take no slot; the third visible row goes to
            // (2 + 0.5) * 320 + 10 = 810.
            if (tView.gameObject.activeSelf)
            {
                tView.SetPosition((hoverPosition + 0.5f) * viewWidth + 10f);
                hoverPosition++;
            }
        }
    }

    private void SetOrderText()
    {
        ButtonOrderText.text = !StaticData.RUL ? englishOrderNames[(int)Order] : russianOrderNames[(int)Order];
    }

    private void SetContentHeight(int nums)
    {
        // The content width is the view width times the row count, so 6 rows give 1920; the height
        // keeps its value.
        ContentTransform.sizeDelta = new Vector2(viewWidth * nums, ContentTransform.sizeDelta.y);
    }

    private void GenerateData()
    {
        taskViews = new List<TaskInfoView>();
        taskModels = new List<TasksModel>();

        GameObject tmpView;
        TaskInfoView view;
        TasksModel model;

        // Int Random.Range excludes the top, so 5 to 9 tasks are made.
        int counts = Random.Range(5, 10);
        int completecount = 0;
        SetContentHeight(counts);
        for (int i = 0; i < counts; i++)
        {
            tmpView = GameObject.Instantiate(ViewPrefab);
            view = tmpView.GetComponent<TaskInfoView>();

            model = new TasksModel();
            model.ID = i + 1;
            model.Description = "Task " + model.ID;
            // An even pick from 0 to 99 marks about half the tasks complete.
            model.isComplete = Random.Range(0, 100) % 2 == 0;

            // Completion is kept while completecount is at most counts / 2; with 7 tasks that
            // limit is 3, so up to 4 tasks end complete and later ones are forced active.
            if (model.isComplete && completecount <= counts / 2)
            {
                completecount++;
            }
            else
            {
                model.isComplete = false;
            }
            model.Reward = Random.Range(100, 500);
            // Type is 0 to 4; types beyond the icon array use DefaultQuestIcon.
            model.Type = Random.Range(0, 5);

            taskModels.Add(model);
            view.SetModel(model);



            if (model.Type < QuestIcons.Length)
            {
                view.TaskIcon.sprite = QuestIcons[model.Type];
            }
            else
            {
                view.TaskIcon.sprite = DefaultQuestIcon;
            }

            view.transform.SetParent(ContentTransform);
            // Rows start one per slot in creation order, placed vertically at half the content
            // height plus 10.
            view.SetPosition(new Vector2((i + 0.5f) * viewWidth + 10f, ContentTransform.sizeDelta.y * 0.5f + 10f));
            
            // Scale is reset to one after SetParent.
            view.transform.localScale = Vector3.one;
            view.gameObject.SetActive(true);
            taskViews.Add(view);
        }

    }

}
