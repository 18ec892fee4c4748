using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// менеджер на сцене Игры
/// </summary>
public class GameMenu : MonoBehaviour 
{
    public static GameMenu Instance;

    public static Camera UICamera;
    /// <summary>
    /// панель информации на экране
    /// </summary>
    public UIGamePanel GamePanel;
    /// <summary>
    // панель паузы
    /// </summary>
    public UIPausePanel PausePanel;
    /// <summary>
    /// корен канваса
    /// </summary>
    [HideInInspector]
    public RectTransform CanvasRoot;
    [HideInInspector]
    public Canvas Canvas;
    /// <summary>
    /// корен, куда будут проецироваться взятые деньги
    /// </summary>
    public RectTransform ParentTakenMoneyView;

    public void SetParentTakenMoneyView(RectTransform obj)
    {
        if (obj == null) { return; }
        obj.SetParent(ParentTakenMoneyView);
        // SetParent keeps world scale by default, so local scale is reset to one under the new
        // parent.
        obj.localScale = TransEx.V3One;
    }

    private void Awake()
    {
        Instance = this;

        // Set in Awake so the panels can read it in their Init calls from Start.
        UICamera = Canvas.worldCamera;
    }
    private void Start()
    {
        GamePanel.Init();

        PausePanel.Init();
    }
    /// <summary>
    /// меню
    /// </summary>
    public void OnMenu()
    {
        // Save first, because loading scene 1 unloads this scene.
        StaticData.SavePlayerData();
        SceneLoadAnalytics.SceneLoad(1);
    }
}
