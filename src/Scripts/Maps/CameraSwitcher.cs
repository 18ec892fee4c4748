using UnityEngine;

//Holds the game's main camera.
public class CameraSwitcher : MonoBehaviour
{
    /// <summary>
    /// The last instance to run Awake wins. MapObjectsControl reads MainCamera through it.
    /// </summary>
    public static CameraSwitcher Instance;
    public FreeLookCam MainCamera;

    void Awake()
    {
        Instance = this;
    }
}
