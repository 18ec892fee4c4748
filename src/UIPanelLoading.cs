/*
 * Drives a loading screen from an AsyncOperation. StartLoading resets the panel and arms it. Each
 * Update then copies the operation's progress into a slider and a percentage label, appends a
 * cycling run of dots, and swaps in a random line of text every few seconds. The timers use
 * unscaled time, so they keep running when Time.timeScale is zero. Disabling the panel resets
 * everything, so a new load needs another StartLoading call.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class UIPanelLoading : MonoBehaviour 
{

    /// <summary>
    /// Seven characters hold the longest label, "99%..." (six characters), since the displayed
    /// value never reaches 100.
    /// </summary>
    private const int Capacity = 7;
    private const int CountDots = 3;

    public Text LoadPercent;
    public Text LoadText;
    public Slider LoadSlider;

    private AsyncOperation Async;
    private StringBuilder str = new StringBuilder(Capacity);
    private float percentTimer;
    private float textsTimer;
    private int dotsCounter;
    /// <summary>
    /// active is -1 while idle and 1 while a load is being tracked; Update does nothing unless it
    /// is 1.
    /// </summary>
    private int active = -1;
    private float prevProgress;


    public float DotsTimer = 0.5f;      // это время будем добавлять или вычитать из тика загрузки 
    public float TextsTimer = 5f;

    public bool IsDots = true;
    public bool IsTexts = true;

    private void OnDisable()
    {
        ResetData();
    }
    /// <summary>
    /// сбросим данные старой загрузки
    /// </summary>
    private void ResetData() 
    {
        Async = null;
        // The builder is cleared in place, so its capacity is reused instead of a new string being
        // allocated.
        str.Remove(0, str.Length);
        percentTimer = DotsTimer;
        textsTimer = TextsTimer;
        prevProgress = 0;
        dotsCounter = 0;
        LoadPercent.text = string.Empty;
        LoadText.enabled = false;
        LoadText.text = string.Empty;
        LoadSlider.value = prevProgress;
        active = -1;
    }
    /// <summary>
    /// новая загрузка
    /// </summary>
    /// <param name="asyOp"></param>
    /// <param name="isDots"></param>
    /// <param name="isTexts"></param>
    public void StartLoading(AsyncOperation asyOp, bool isDots = true, bool isTexts = true)
    {
        // A null operation is ignored, and any load already in progress keeps running.
        if(asyOp == null) { return; }
        ResetData();
        Async = asyOp;
        IsDots = isDots;
        IsTexts = isTexts;
        LoadText.enabled = isTexts;
        if (isTexts) { LoadText.text = GetTextForLoadBar(); }
        active = 1;
    }

    private void Update()
    {
        if (active != 1) { return; }
        if (Async == null) { active = -1; return; }
        float delta = Time.unscaledDeltaTime;
        float progress = Async.progress;     //прогресс статики

        // The displayed value only ever increases, so a lower progress reading cannot move the bar
        // backwards.
        if(prevProgress < progress) //логическая защита
        {
            // Any progress above 0.899 is shown as 0.99; for example, 0.9 is displayed as 99%, so
            // the bar never shows full.
            prevProgress = progress > 0.899f ? 0.99f : progress;
        }

        LoadSlider.value = prevProgress;
        // The cast truncates, so a value of 0.456 is shown as 45%.
        str.Remove(0, str.Length).Append((int)(prevProgress * 100)).Append('%');

        if (percentTimer <= 0f) //добавим тики, чтобы кубики не стояли
        {
            percentTimer = DotsTimer;
            // With CountDots equal to 3, the counter cycles 0, 1, 2, 3, 0 and advances once each
            // time percentTimer runs out; with the default DotsTimer that is about every half
            // second.
            if(IsDots) { dotsCounter = (dotsCounter + 1) % (CountDots + 1); }
        }
        else  //иначе будем ждать первых 0,5 сек
        {
            percentTimer -= delta;
        }
        //а тут мы в % будем добавлять кубики
        //эти кубики будут добавлятся в строку по циклу от 0 до 3х(от числа добавлятся)
        //это должно получится: 0%, 0%., 0%.., 0%...
        for (int i = 0; IsDots && i < dotsCounter; ++i) { str.Append("."); }
        LoadPercent.text = str.ToString(0, str.Length);//истребуем строку

        if (IsTexts)//доп окно, которое добавляет разные вот эти слова ^^ из функции 
        {
            // With the default TextsTimer, the line is replaced about every five seconds; the
            // first line was already set in StartLoading.
            if (textsTimer <= 0f)
            {
                textsTimer = TextsTimer;
                LoadText.text = GetTextForLoadBar();
            }
            else
            {
                textsTimer -= delta;
            }
        }
    }

    private string GetTextForLoadBar()
    {
        string newText = string.Empty;
        // StaticData.RUL selects the Russian list; otherwise the English list is used.
        if (StaticData.RUL)
        {
            // Integer Random.Range excludes 11, so the roll is 0 to 10; a roll with no matching
            // case returns the initial empty string.
            switch (Random.Range(0,  11 ))
            {
                case 0: newText = "Загрузка геометрии..."; break;
                case 1: newText = "Чешем за ухом..."; break;
                case 2: newText = "Загрузка текстур счастья..."; break;
                case 3: newText = "Выборы президента России."; break;
                case 5: newText = "Тяжело...фух...но я справлюсь!"; break;
                case 6: newText = "Ой, всё..."; break;
                case 7: newText = "Делаем ставки, господа..."; break;
                case 8: newText = "Полегче, полегче, не так быстро..."; break;
                case 9: newText = "Стоп, стоп...Упс, не то загружал..."; break;
                case 10:newText= "Много терпения говоришь? Ха!"; break;

                default: break;
            }
        }
        else
        {
            switch (Random.Range(0,  11))
            {
                case 0: newText = "Loading geometry..."; break;
                case 1: newText = "Loading textures..."; break;
                case 2: newText = "Lollipop, lollipop..."; break;
                case 3: newText = "Loading CIA databases..."; break;
                case 5: newText = "The sity was here yesterday..."; break;
                case 6: newText = "Setting up police ambushes..."; break;
                case 7: newText = "All bets are off..."; break;
                case 8: newText = "Establishing lawlesness..."; break;
                case 9: newText = "Oops,that was the wrong texture..."; break;
                case 10: newText= "Patience is the highest virtue..."; break;

                default: break;
            }
        }

        return newText;
    }

}
