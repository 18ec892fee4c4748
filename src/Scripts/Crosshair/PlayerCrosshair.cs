/*
 * Lets the player lock onto a target, either by tapping it or by asking for the nearest visible
 * enemy, then keeps the player turned toward it. Update reads taps in the lower-left part of the
 * screen and passes short ones to CheckTargets, which raycasts from the camera. FindNextTarget
 * instead scans meshList, which AddMeshToList fills. Both end in SetTarget, which stores the
 * target, its health and a renderer, switches the camera to AUTO and shows the crosshair.
 * DisableTarget undoes all of this whenever the target leaves view or range, or a tap misses.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerCrosshair : MonoBehaviour
{
    public static PlayerCrosshair Instance;

    [HideInInspector]
    public TargetCrosshair Crosshair;

    [HideInInspector, Header ("Camera:")]
    public FreeLookCam Cam;
    private Camera MotionCamera;
    
    [Header("Player:")]
    private Transform playerTrans;
    private MobileJoystick Joystick;

    private Transform targTF;
    public Transform TARGET { get { return targTF; } }
	public bool HAS_TARGET { get { return targTF != null; } }
    private Quaternion targetRotation;
    private Quaternion plTargRot;
    private Vector2 touchStartPosition;
    /// <summary>
    /// Health of the target; it is cleared once HP reaches 0, so the crosshair hides while targTF
    /// stays set until another check drops it.
    /// </summary>
    private HealthController targHeal;
    private HealthController plHeal;
    private CarLifeControl carHeal;

    [Header("Meshes:")]
	private List<Renderer> meshList = new List<Renderer>();
    private Renderer rendChange;

    private Animator plAnim;
    /// <summary>
    /// Targeting range, set to 100 before each search; Update drops the target at or beyond it.
    /// </summary>
    private float weapRng;

    private float ScreenWidthMax;
    private float ScreenHeightMax;
    private float ScreenWidthMin;
    private float ScreenHeightMin;
    /// <summary>
    /// Fraction of screen width and height, measured from the bottom-left, in which taps are read.
    /// </summary>
    public float K_SCREEN = 0.7f;

    private float turnSmoothing = 10f;

    /// <summary>
    /// Holds 1/dpi after Awake, falling back to 96 dpi when the screen reports none.
    /// </summary>
    private float inverseDpi = 96f;

    void Awake()
    {
        Instance = this;
        plHeal = CurrentPlayer.Info.LifeControl;
        inverseDpi = 1 / (Screen.dpi > 0 ? Screen.dpi : 96f);
        
        Crosshair = GetComponent<TargetCrosshair>();
        playerTrans = transform;
        plAnim = GetComponent<Animator>();
        
        ScreenWidthMax = Screen.width * K_SCREEN;
        ScreenHeightMax = Screen.height * K_SCREEN;
        ScreenWidthMin = Screen.width * (1 - K_SCREEN);
        ScreenHeightMin = Screen.height * (1 - K_SCREEN);
    }

    void Start()
    {
        Cam = FreeLookCam.I;
        Joystick = MobileJoystick.I;
        MotionCamera = Cam.cam;
    }

    void OnDisable() { DisableTarget(); }

    void Update()
    {
        if (!GameController.Paused && plHeal.isLived)
        {
            int tcount = Input.touchCount;
            if (tcount > 0)
            {
                for (int i = 0; i < tcount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    Vector3 UItouch = touch.position;
                    // Touches outside the tap area are ignored, as are all touches while paused or
                    // dead.
                    if (UItouch.x <= ScreenWidthMax && UItouch.y <= ScreenHeightMax)
                    {
                        if (touch.phase == TouchPhase.Began)
                        {
                            touchStartPosition.x = UItouch.x;
                            touchStartPosition.y = UItouch.y;
                        }
                        else if (touch.phase == TouchPhase.Ended)
                        {
                            // A tap counts when squared pixel movement times 1/dpi is under 25. At
                            // 96 dpi that is under 2400 squared pixels, about 49 pixels.
                            if ((((UItouch.x - touchStartPosition.x) * (UItouch.x - touchStartPosition.x)) + ((UItouch.y - touchStartPosition.y) * (UItouch.y - touchStartPosition.y))) * inverseDpi < 25)
                            {
                                touchStartPosition = TransEx.V2Zero;
                                CheckTargets(UItouch);
                            }
                        }
                    }
                }
            }

            if (targTF != null)
            {
                Vector3 dir = targTF.position - playerTrans.position;
                // Auto-turning is skipped while the joystick is pushed hard sideways, so the
                // player can steer away.
                if (Joystick.PublicMotion.x < 0.8f && Joystick.PublicMotion.x > -0.8f)
                {
                    targetRotation = Quaternion.LookRotation(dir, TransEx.V3Up);
                    Vector3 playerRot = playerTrans.rotation.eulerAngles;
                    playerRot.y = targetRotation.eulerAngles.y;
                    plTargRot = Quaternion.Euler(playerRot);
                    float plTargRotY = playerTrans.rotation.eulerAngles.y - plTargRot.eulerAngles.y;
                    // Only yaw changes. Differences over 2.5 degrees are smoothed at turnSmoothing
                    // per second; smaller ones snap.
                    playerTrans.rotation = (plTargRotY > 2.5f || plTargRotY < -2.5f) ? Quaternion.Lerp(playerTrans.rotation, plTargRot, turnSmoothing * TimeManager.TimeDeltaTime) : plTargRot;
                }
                // Drops the target if its renderer is gone or off screen, more than 60 degrees
                // from the camera's forward, or at range or further.
                if (rendChange == null || !rendChange.isVisible || System.Math.Abs(Vector3.Angle(dir, Cam.thisTrans.forward)) > 60 || dir.x * dir.x + dir.y * dir.y + dir.z * dir.z >= weapRng * weapRng)
                {
                    DisableTarget();
                }
                // A dead target hides the crosshair but stays locked; CheckTarget completes the
                // release.
                if (targHeal != null && targHeal.HP <= 0)
                {
                    Crosshair.DeactivateCrosshair();
                    targHeal = null;
                }
            }
        }
    }

    /// <summary>
    /// Releases the target when no live HealthController is tracked, including any target where
    /// none was found.
    /// </summary>
    public void CheckTarget() { if (targHeal == null || (targHeal != null && targHeal.HP <= 0)) { DisableTarget(); } }

    public void AddMeshToList(Renderer mesh) { if (mesh != null && !meshList.Contains(mesh)) { meshList.Add(mesh); } }
	
	public void RemoveMeshFromList(Renderer mesh) { if (mesh != null && meshList.Contains(mesh)) { meshList.Remove(mesh); } }

    /// <summary>
    /// Picks the nearest renderer in meshList whose parent is alive, within 100 units, under 60
    /// degrees from the camera's forward, and whose line of sight first hits a collider tagged AI.
    /// With fists equipped it returns false and leaves the current target as it was.
    /// </summary>
    public bool FindNextTarget()
    {
        bool find = false;
        RaycastHit hit;
        Transform next = null;
        if (PlayerController.I.ControlWeapon.Weapon.CurrentTypeWeapon != WeaponsSubTypes.FISTS)
        {
            weapRng = 100;
            float wR = weapRng * weapRng;
            rendChange = null;
            float dirLength;
			Renderer temp_rend = null;

			// Iterates backwards so removing destroyed renderers does not skip entries.
			for (int i = meshList.Count - 1; i >= 0; i--)
            {
				temp_rend = meshList [i];
				if (temp_rend == null) {
					meshList.RemoveAt (i);
					continue;
				}
				if (!temp_rend.isVisible) { continue; }

				HealthController temp_healScr = temp_rend.GetComponentInParent<HealthController> ();
				if (temp_healScr == null || temp_healScr.HP <= 0) { continue; }
                else
                {
                    Transform parent = temp_rend.transform.parent;
                    Vector3 dir = parent.position - playerTrans.position;
                    if (dir.x * dir.x + dir.y * dir.y + dir.z * dir.z > wR) { continue; }
                    Vector3 playerForw = Cam.thisTrans.forward;
                    float angl = Vector3.Angle(dir, playerForw);
                    dirLength = dir.x * dir.x + dir.y * dir.y + dir.z * dir.z;
                    if (dirLength <= wR && angl < 60 && angl > -60 && Physics.Linecast(playerTrans.position + playerForw + TransEx.V3Up, parent.position + TransEx.V3Up, out hit))
                    {
                        if (hit.collider.CompareTag("AI"))
                        {
                            // Shrinking the range to this distance means later candidates win only
                            // if they are closer.
                            wR = dirLength;
							rendChange = temp_rend;
                            next = parent;
                        }
                    }
                }
            }
            if (rendChange != null && rendChange.isVisible) { find = true; SetTarget(next, true); } else { DisableTarget(); }
        }
        return find;
    }

    /// <summary>
    /// Accepts a car with Life above 0 or anything with HP above 0; otherwise targTF is cleared.
    /// When the renderer did not come from FindNextTarget, one is taken from the children for
    /// Update's visibility check.
    /// </summary>
    private void SetTarget(Transform targ, bool isMeshFinded = false)
    {
        if (targ != null)
        {
            bool isCar = targ.GetComponent<AboutCar>();
            targTF = targ;
            if (isCar) { carHeal = targTF.GetComponent<CarLifeControl>(); }
            targHeal = targTF.GetComponent<HealthController>();
            if ((isCar && carHeal != null && carHeal.Life > 0) || (targHeal != null && targHeal.HP > 0))
            {
                if (!isMeshFinded) { rendChange = isCar ? targTF.GetComponentInChildren<MeshRenderer>() : targTF.GetComponentInChildren<SkinnedMeshRenderer>(); }

                // Saves the previous camera state before forcing AUTO.
                Cam.PrevState = Cam.CurrentState;
                Cam.CurrentState = CameraState.AUTO;

                Crosshair.SetTarget(targTF);

                targetRotation = Quaternion.LookRotation(targTF.position - playerTrans.position, TransEx.V3Up);
                plTargRot = Quaternion.Euler(playerTrans.rotation.eulerAngles.x, targetRotation.eulerAngles.y, playerTrans.rotation.eulerAngles.z);
            }
            else { targTF = null; }
        }
    }

    /// <summary>
    /// Also runs from OnDisable, so disabling the component restores the HANDLE camera.
    /// </summary>
    public void DisableTarget()
    {
        rendChange = null;
        targHeal = null;
        targTF = null;
        Crosshair.ClearTarget();
        Cam.SetMode(CameraState.HANDLE);
    }

    private void CheckTargets(Vector3 pos)
    {
        if (PlayerController.I.ControlWeapon.Weapon.CurrentTypeWeapon != WeaponsSubTypes.FISTS)
        {
            // Casts through the tapped pixel for 90 units (0.9 of range) against every layer
            // except 2, which Unity reserves for Ignore Raycast.
            Ray castRay = MotionCamera.ScreenPointToRay(pos);
            weapRng = 100;
            RaycastHit[] points = Physics.RaycastAll(castRay, weapRng * 0.9f, ~(1 << 2), QueryTriggerInteraction.UseGlobal);
            for (int i = 0, l = points.Length; i < l; i++)
            {
                Collider coll = points[i].collider;
                AboutCar aboutCar = coll.GetComponent<AboutCar>();
                // A hit qualifies through the TrafficCar or AI tag or an AboutCar or CharAbout
                // component. It is never the player's own object, and cars with BlockAsTarget set
                // are refused. The first qualifying entry in the array wins.
                bool canSetTarget = ((coll.CompareTag("TrafficCar") || coll.CompareTag("AI") || aboutCar != null || coll.GetComponent<CharAbout>()) && CurrentPlayer.Info.GO != coll.gameObject);
                if (canSetTarget && aboutCar != null && aboutCar.Details.BlockAsTarget) { canSetTarget = false; }
                if (coll != null) { if (canSetTarget) { SetTarget(coll.transform); return; } }
            }
        }
        // Reached on a miss or with fists equipped, so tapping empty space clears the lock.
        DisableTarget();
    }
}
