/*
 * Runs the two-mission story line, keeping progress in PlayerPrefs keys named COMPLETE_MISSION
 * plus the mission number. CheckState reads those keys and then spawns mission 1 from Resources,
 * queues the phone call that starts mission 2, or removes this component once both are done.
 * CompleteMission saves a key and runs CheckState again.
 */
using UnityEngine;

public class StoryQuestController : MonoBehaviour
{
	public QuestResultUI MissionUI;
    public static StoryQuestController I;
    public string Mission1;
    public string Mission2;
    private int currentMission;

    public bool haveMission;

    public void CompleteMission(int id) {
        PlayerPrefs.SetString("COMPLETE_MISSION"+id, "1");
        UserAnalytics.PushMessageSent("CHECKPOINTS:{ Mission_" + id + " - Complete } ");
        CheckState();
    }

    void Awake()
    {
        I = this;
        haveMission = false;
    }

    void Start()
    {
        CheckState();
    }
    void OnEnable()
    {
        // Hides the result panel when the player respawns; OnDisable removes the same handler.
        GlobalEventInGame.PlayerRespawn += MissionUI.Deactive;
    }

    void OnDisable()
    {
        GlobalEventInGame.PlayerRespawn -= MissionUI.Deactive;
    }

    public void ActivateMission2()
    {
        Caller newCaller = new Caller("Zed");

        newCaller.ID = 1;
        newCaller.Part = 0;
        CellarPhoneController.I.AddCallerToList(newCaller);
        // Mission 2 is created only when this call's talk ends.
        newCaller.EndTalkingEvent += CreateMission2;
    }

    void OnMissionFail()
    {
        CheckState();
    }

    public void CreateMission2()
    {
		MissionUI.Deactive();
        GameObject newMission = Instantiate(Resources.Load(Mission2)) as GameObject;

        newMission.GetComponent<Quest2MainLine>().StartMission();
    }

	void CreateMission1()
    {
		MissionUI.Deactive();
        Instantiate(Resources.Load(Mission1));
    }

    void CheckState()
    {
        // Every state check, including the one after each completed mission, adds 30 ammo to all
        // weapons.
        PlayerController.I.ControlWeapon.AddWeaponAllAmmo(30);

        if (PlayerPrefs.HasKey("COMPLETE_MISSION1"))
        {
            if (PlayerPrefs.HasKey("COMPLETE_MISSION2"))
            {
                Destroy(this);
            }
            else
            {
                currentMission = 2;
                ActivateMission2();
            }
        }
        else
        {
            currentMission = 1;
            CreateMission1();
        }
    }
}
