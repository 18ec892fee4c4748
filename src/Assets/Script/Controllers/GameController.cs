/*
 * Keeps the global pause state and the scene's lifecycle: Pause passes a change of state to time,
 * audio and any SetPause listeners, Awake resets time scale and unpauses, Start settles the
 * tutorial car colour, and both RESTART and quitting save player data first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class GameController : MonoBehaviour
{
    public static System.Action<bool> SetPause;
    public static bool Paused;

    public static void Pause(bool state)
    {
        // Repeated calls with the same state return here, so listeners only hear real changes.
        if (Paused == state)
        {
            return;
        }

        Paused = state;

        TimeManager.Pause(state);
        AudioController.Pause(state);

        if (SetPause != null)
            SetPause(state);
    }



    public static GameController Instance;

    public bool IsTutorial = false;

    void Awake()
    {
        TimeManager.SetScaleTime(1);

        Instance = this;
        // Paused is static and outlives scene loads, so a scene left paused starts unpaused.
        Pause(false);
    }

    void Start()
    {
        if (StaticData.ChangeTutorialOnGame)
        {
            StaticData.TutorialCarColor.a = 1;
            // Clearing the flag makes this alpha-1 path run only on the first load after the
            // tutorial.
            StaticData.ChangeTutorialOnGame = false;

            UserAnalytics.PushMessageSent("Переход со сцены tutorial на gamelevel завершен");
        }
        else
        {
            StaticData.TutorialCarColor.a = 0;
            if (!IsTutorial)
            {
				Promo();
            }
        }
    }

	public void Promo()
	{
       
	}

    public void RESTART()
    {
        
        // Data is saved before the loading panel starts the async scene load with argument 2.
        StaticData.SavePlayerData();
        GameObject loadingPanel = Instantiate(Resources.Load("UI/LoadingPanel", typeof(GameObject))) as GameObject;
        loadingPanel.transform.SetParent(GameMenu.Instance.CanvasRoot, false);
        AsyncOperation async = SceneLoadAnalytics.SceneLoadAsync(2);
        loadingPanel.GetComponent<UIPanelLoading>().StartLoading(async, true, false);
    }

    void OnApplicationQuit()
    {
        
        StaticData.SavePlayerData();
    }

}
