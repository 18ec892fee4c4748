using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One shared world-space bar above the enemy last shown. It hides on player death, when the enemy
/// is out of range or gone, or when the fight ends.
/// </summary>
public class EnemyHealthController : MonoBehaviour {
    public static EnemyHealthController Instance { get; private set; }
    public Slider HealthSlider;  // Reference to the UI's health bar.
    private Transform EnemyElementsCanvasTransform;
    public GameObject MotionCamera;
    public Transform MotionCameraTransform;
    private Transform tform;

    private bool viewedHealthBar;

    public Image SliderFill;
    Color red = Color.red;
    Color yellow = Color.yellow;
    Color green = Color.green;

    void Awake() {
        Instance = this;

        // Falls back to a scene object named "MotionCamera". Awake needs one of the two to exist.
        if (MotionCamera == null)
            MotionCamera = GameObject.Find("MotionCamera");
        if (MotionCameraTransform == null)
            MotionCameraTransform = MotionCamera.transform;

        GetComponent<Canvas>().worldCamera = MotionCamera.GetComponent<Camera>();

        EnemyElementsCanvasTransform = transform;
    }

    void Start() {
    }

    void LateUpdate() {
        // When set before update the healthbar :
        if (viewedHealthBar) {
            // Always look at FreeLookMode camera
            EnemyElementsCanvasTransform.forward = -MotionCameraTransform.forward;
            // And follow a enemy transform

            if (tform != null) {
                // 10000 is a squared distance, so the bar follows enemies within 100 units of the
                // player.
                if ((CurrentPlayer.Info.TF.position - tform.position).sqrMagnitude <= 10000) {
                    EnemyElementsCanvasTransform.position = tform.position + Vector3.up * 2.25F;
                } else {
                    DisableSlider();
                }
            }
            else {
                DisableSlider();
            }
        }
    }

    /// <summary>
    /// Updates the healthbar and makes it visible.
    /// </summary>
    public void ViewHealthSlider(float healthValue, Transform enemyTransform = null) {
        // Get enemy transform :
        if (enemyTransform != null) {
            // Without a transform only the value and colour change, and the bar keeps its
            // position.
            tform = enemyTransform;
            // Placed 2.25 units above the enemy's pivot.
            EnemyElementsCanvasTransform.position = tform.position + Vector3.up * 2.25F;
            // Look at to player camera :
            EnemyElementsCanvasTransform.forward = -MotionCameraTransform.forward;
            // Save healthbar is visible, then can be set the healthbar position in the LateUpdate() and normalize direction looking 
            viewedHealthBar = true;
        }

        // Activate healthbar on canvas :
        HealthSlider.gameObject.SetActive(true);
        // change value primary healthbar :
        HealthSlider.value = healthValue;

        // Below 0.3 is red, 0.7 and above is green, and anything between is yellow. For example,
        // 0.5 shows yellow.
        SliderFill.color = healthValue < 0.3f ? red :
                    healthValue >= 0.7f ? green : yellow;

        // Invoking method for hiding healthbar after fight
        InvokeRepeating("CheckFightMode", 0.0f, 1.0f);
    }

    /// <summary>
    /// If no fight, then disable the healthbar 
    /// </summary>
    private void CheckFightMode() {

        // The bar stays visible only while the player has a damager and the shown health is at
        // least 0.01.
        if (CurrentPlayer.Info.DamagerControl != null) {

            if (HealthSlider.value < 0.01F) {
                DisableSlider();
            }
            else {
                HealthSlider.gameObject.SetActive(true);
            }
        }
        else {
            DisableSlider();
        }
    }

    private void DisableSlider() {

        // Ends the repeat that each ViewHealthSlider call starts.
        CancelInvoke("CheckFightMode");
        HealthSlider.gameObject.SetActive(false);
        viewedHealthBar = false;
    }

    // event :
    public void PlayerDeath(GameObject sender) =>
        DisableSlider();
}
