/*
 * Calls StaticData.SavePlayerData once timeChangeData seconds of unscaled time have passed. Each
 * SavePD event restarts the countdown through ResetTimer, and Stop pauses the check. Unscaled time
 * keeps the countdown running when timeScale is 0.
 */
using UnityEngine;

public class SaveDataController : MonoBehaviour 
{
    public static SaveDataController I;
    [SerializeField] private float timeChangeData = 10f;
    private bool isChange = false;
    private float nextSaveTime;
    private bool stop = false;

    public bool Stop
    {
        get
        {
            return stop;
        }

        set
        {
            stop = value;
        }
    }

    void OnValidate()
    {
        // A negative interval entered in the inspector is reset to 10 seconds.
        if (timeChangeData < 0) timeChangeData = 10f;
    }
 
	void Awake ()
    {
        I = this;
    }

    void Start () 
	{
        ResetTimer(); 
	}

    public static void ResetTimer ()
    {
        if (I != null) I.nextSaveTime = Time.unscaledTime + I.timeChangeData;
    }

    void OnEnable ()
    {
        StaticData.SavePD += ResetTimer;
    }

    void OnDisable ()
    {
        StaticData.SavePD -= ResetTimer;
    }
	
	void Update () 
	{
        if (stop)
        {
            return;
        }
        // nextSaveTime moves only in ResetTimer, which this class reaches through Start and the
        // SavePD event.
        if (nextSaveTime <= Time.unscaledTime) 
        {
            StaticData.SavePlayerData();
        }  
    }
}
