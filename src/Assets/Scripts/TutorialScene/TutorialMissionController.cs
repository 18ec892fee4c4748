/*
 * Runs the tutorial scene as a chain of checkpoints. Awake gathers every CheckPoint under
 * MissionInfoObject, inactive ones included, sorts them by Index, subscribes to them and
 * deactivates them all. GetReadyForMission then activates the first. Each completion calls
 * OnProgression, which fires events tied to specific Index values and then either activates the
 * next checkpoint or, at an END checkpoint, raises OnLevelEnd. OnLevelEnd starts Cutscene3, and
 * when that cutscene ends the flow saves the tutorial as done and loads the main scene one frame
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class TutorialMissionController : MonoBehaviour
{
	/// <summary>
	/// Only the first controller to wake is stored; later ones leave Instance unchanged.
	/// </summary>
	public static TutorialMissionController Instance;

	public GameObject MissionInfoObject;
	public GameObject PlayerGO;
	public GameObject WarpGO;
	public GameObject ZedGO;
	public GameObject part1;
	public GameObject part2;

	public CheckPoint		activeCheckPoint;
	public GUICheckPointFinder arrow;

	public event UnityAction OnLevelEnd;
	public event UnityAction eDoor;
	public event UnityAction ePart2;
	public event UnityAction eSkipLevel;
	public event UnityAction eLevelEnd;

	private CheckPoint[] CheckPoints;
	/// <summary>
	/// Position in the sorted array, starting at 0 to match GetReadyForMission.
	/// </summary>
	private int current;

	public TutorialCutscene1 Cutscene1;
	public TutorialCutscene3 Cutscene3;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}

		InitCheckPoints();

		OnLevelEnd += Cutscene3.StartCS;
		Cutscene3.OnEnd += EndLevel;
	}

	void InitCheckPoints()
	{
		CheckPoints = MissionInfoObject.GetComponentsInChildren<CheckPoint>(true);
		// Sorting makes array position follow Index rather than hierarchy order.
		CheckPoints = CheckPoints.OrderBy(x => x.Index).ToArray();

		for (int i = 0; i < CheckPoints.Length; ++i)
		{
			CheckPoints[i].OnChecked += CompleteCheckPoint;
			CheckPoints[i].SetInActive();
		}
	}

	void CompleteCheckPoint(GameObject sender)
	{
		// The sender is not used; completion is credited to whichever checkpoint is active.
		activeCheckPoint.isCompleted = true;
		OnProgression();
	}

	public void GetReadyForMission()
	{
		activeCheckPoint = CheckPoints[0];
		activeCheckPoint.SetActive();

		if (arrow != null)
		{
			arrow.SetTarget(activeCheckPoint.transform);
		}
	}

	void SetNextCheckPoint()
	{
		// Pre-increment: with current at 0, CheckPoints[1] is activated. An END checkpoint must be
		// reached before the array runs out.
		activeCheckPoint = CheckPoints[++current];
		activeCheckPoint.SetActive();
		if (arrow != null)
		{
			arrow.SetTarget(activeCheckPoint.transform);
		}
	}

	public void ActiveArrow(bool status)
	{
		if (arrow == null)
		{
			return;
		}

		if (status)
		{
			if (activeCheckPoint != null)
			{
				arrow.SetTarget(activeCheckPoint.transform);
			}
		}
		else
		{
			arrow.SetTarget(null);
		}
	}

	void OnProgression()
	{
		// These checks compare Index values, not array positions.
		if (activeCheckPoint.Index == 0)
		{
			if (eDoor != null)
				eDoor();
		}

		if (activeCheckPoint.Index == 3)
		{
			Cutscene1.PlayDialog(4, 1);
			FreeLookCam.I.LookAtDirection = TransEx.V3Back;
			FreeLookCam.I.SetMode(CameraState.FixedDirection);
		}

		//"Фантом": старт второй части туториала
		if (activeCheckPoint.Index == 6)
		{
			ZedGO.SetActive(false);
			// transform.right is a unit vector, so Zed is placed one world unit to the warp
			// point's left. Zed stays inactive.
			ZedGO.transform.position = WarpGO.transform.position - WarpGO.transform.right;
			ZedGO.transform.rotation = WarpGO.transform.rotation;
			PlayerGO.transform.position = WarpGO.transform.position;
			PlayerGO.transform.rotation = WarpGO.transform.rotation;
			part1.SetActive(false);
			part2.SetActive(true);
			if (ePart2 != null)
				ePart2();
		}

		// The Index-specific steps above run before the chain advances or ends.
		if (activeCheckPoint.type != CheckPointType.END)
		{
			SetNextCheckPoint();
		}
		else
		{
			if (OnLevelEnd != null)
				OnLevelEnd();
		}
	}

	void EndLevel()
	{
		StartCoroutine(EndLevelNextFrame());
	}

	/// <summary>
	/// The scene load starts a frame after Cutscene3.OnEnd fires, not inside that call.
	/// </summary>
	IEnumerator EndLevelNextFrame()
	{
		yield return null;
		LoadMainScene();
	}

	/// <summary>
	/// Loads the main scene the same way as the level end, but without raising eLevelEnd or setting
	/// the Tutorial preference.
	/// </summary>
	public void Restart ()
	{
		StaticData.SavePlayerData();
		GameObject tmp = Instantiate(Resources.Load("UI/LoadingPanel", typeof(GameObject))) as GameObject;
		tmp.transform.SetParent(GameMenu.Instance.CanvasRoot, false);

		var async = SceneLoadAnalytics.SceneLoadAsync(SceneName.MainScene);
		var loadingPanel = tmp.GetComponent<UIPanelLoading>();
		loadingPanel.StartLoading(async, true);
	}

	void LoadMainScene()
	{
		if (eLevelEnd != null)
		{
			eLevelEnd();
		}

		// The Tutorial preference is set before the save and the scene load.
		PlayerPrefs.SetInt("Tutorial", 1);
		StaticData.ChangeTutorialOnGame = true;
		StaticData.SavePlayerData();
		GameObject tmp = Instantiate(Resources.Load("UI/LoadingPanel", typeof(GameObject))) as GameObject;
		tmp.transform.SetParent(GameMenu.Instance.CanvasRoot, false);
		var loadingPanel = tmp.GetComponent<UIPanelLoading>();
		var async = SceneLoadAnalytics.SceneLoadAsync(SceneName.MainScene);
		loadingPanel.StartLoading(async, true);
	}

	/// <summary>
	/// Скипнуть текущее обучение.
	/// </summary>
	public void SkipTutorial()
	{
		UserAnalytics.PushMessageSent("Событие на сцене tutorial: пропустил сцену");
		if (eSkipLevel != null)
			eSkipLevel();
		// Skipping goes straight to EndLevel, so OnLevelEnd and Cutscene3 are bypassed, but
		// eLevelEnd is still raised.
		EndLevel();
	}
}
