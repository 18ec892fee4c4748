/*
 * Runs the opening tutorial cutscene in two parts. Part 1 follows arrivals and dialog ends: an
 * explosion and a knocked camera, noise fading in, then dialog 0. After that dialog, control
 * returns to the player through TutorialHandler. Part 2 starts when the handler reports the look
 * lesson done: a shootout told through dialogs 1 to 3, then the last actor runs off and ActionEnd
 * returns control. Most steps attach the next handler, and each handler detaches itself before
 * starting its coroutine by name.
 */
using UnityEngine;
using System.Collections;


public class TutorialCutscene1 : MonoBehaviour {
    
    public event UnityEngine.Events.UnityAction StartCutScene, EndPart1, EndCutScene;

    public GameObject Boom;
    public Rigidbody RigCamera;
    public Transform Cam;
    public Transform[] Positions;
    public Signaling[] Signals;
    public TV_NOISE TvNoise;
    public SpriteRenderer SpriteForNotSupport;
    public ImprovedAICharacterControl[] IACC;
    public ParticleSystem CopFire, ZedFire;
    public ParticleSystem[] MiscPS;
    public AudioClip ShootM4;
    public CameraFilterPack_TV_80 TV80;
    public AudioSource Sirena;
    public GameObject Cracks;
    public TutorialHandler Handler;
    public GameObject[] GameObjectForActiveBetweenParts;
    public GameObject SkipButton, Rec, Blocker;
    public AudioSource BoomAS;

    /// <summary>
    /// If the TV noise effect reports it is unsupported, the fallback sprite is shown instead. The
    /// handler detaches itself after the first report.
    /// </summary>
    void Awake() => TvNoise.NotSupport += NotSupportTvNoise;

    void NotSupportTvNoise() {
        TvNoise.NotSupport -= NotSupportTvNoise;
        SpriteForNotSupport.enabled = true;
    }

    void SetUpCutScene() {
        // IACC[1] to IACC[3] stay hidden until the explosion in Act1.
        for (int k = 1; k < 4; k++) IACC[k].gameObject.SetActive(false);
        for (int k = 0; k < GameObjectForActiveBetweenParts.Length; k++) GameObjectForActiveBetweenParts[k].SetActive(false);
        AudioController.RegisterSource(BoomAS, false);
        StartCutScene?.Invoke();
        // The cutscene camera is the controlled object until Action3 or ActionEnd sets it back to
        // the player's transform.
        CurrentPlayer.CurrentObjectPlayerControl = Cam;
    }

    void StartPart1() {
        Handler.OnLooktutorialComplete += StartPart2;

        SetUpCutScene();
        // Action2 stays attached until IACC[1] first reports an arrival. That comes after Act1
        // sets its target, and Action1_5 handles the same arrival.
        IACC[1].WasReachedTarget += Action2;
        IACC[0].SetTarget(Positions[0]);
        IACC[0].WasReachedTarget += Action1;
    }

    void StartPart2() {
        Handler.OnLooktutorialComplete -= StartPart2;
        Cam.gameObject.SetActive(true);
        for (int k = 0; k < GameObjectForActiveBetweenParts.Length; k++) GameObjectForActiveBetweenParts[k].SetActive(false);
        // Disabling the handler pauses its Update-driven tutorial phases for part 2.
        Handler.enabled = false;
        // Started by name, so renaming Act2 would break this silently. The same applies to every
        // string-based StartCoroutine here.
        StartCoroutine("Act2");
    }

    // Start is called before the first frame update
    void Start() {
        Advertising.AdCernel.HideAd();
        BeginCutScene();
    }

    public void BeginCutScene() {
        StartPart1();
    }

    void Action1() {
        IACC[0].WasReachedTarget -= Action1;
        StartCoroutine("Act1");
    }

    void Action1_5() {
        IACC[1].WasReachedTarget -= Action1_5;
        StartCoroutine("Act1_5");
    }

    void Action2() {
        IACC[1].WasReachedTarget -= Action2;
        IACC[1].LookAtTarget(Positions[3]);
    }

    void Action3() {
        DialogViewer.I.OnDialogWasShown -= Action3;
        for (int k = 0; k < GameObjectForActiveBetweenParts.Length; k++) GameObjectForActiveBetweenParts[k].SetActive(true);
        Handler.enabled = true;
        Rec.SetActive(false);
        Cam.gameObject.SetActive(false);
        CurrentPlayer.CurrentObjectPlayerControl = CurrentPlayer.Info.TF;
        EndPart1?.Invoke();
    }

    void Action4() {
        IACC[0].WasReachedTarget -= Action4;
        StartCoroutine("Act3");
    }

    void Action5() {
        DialogViewer.I.OnDialogWasShown -= Action5;
        StartCoroutine("Act4");
    }

    void Action6() {
        DialogViewer.I.OnDialogWasShown -= Action6;
        StartCoroutine("Act5");
    }

    void Action7() {
        DialogViewer.I.OnDialogWasShown -= Action7;
        IACC[2].WasReachedTarget += ActionEnd;
        IACC[2].Character.AI.TypeMove = MovementType.Run;
        IACC[2].SetTarget(Positions[7]);
    }

    void ActionEnd() {
        IACC[2].WasReachedTarget -= ActionEnd;
        for (int k = 0; k < GameObjectForActiveBetweenParts.Length; k++) GameObjectForActiveBetweenParts[k].SetActive(true);
        Handler.enabled = true;
        Cam.gameObject.SetActive(false);
        CurrentPlayer.CurrentObjectPlayerControl = CurrentPlayer.Info.TF;
        PlayerController.I.SetUserControl();
        Blocker.GetComponent<BoxCollider>().enabled = true;
        gameObject.SetActive(false);
        EndCutScene?.Invoke();
    }

    IEnumerator Act1() {
        yield return new WaitForSeconds(1f);
        Boom.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        RigCamera.isKinematic = false;
        RigCamera.useGravity = true;
        // Force in the camera's local space: (0.5, 0, -1) × 50 = (25, 0, -50).
        RigCamera.AddRelativeForce(new Vector3(0.5f, 0, -1) * 50f);
        yield return new WaitForSeconds(0.2f);
        TvNoise.enabled = true;
        for (int k = 1; k < 4; k++) IACC[k].gameObject.SetActive(true);
        IACC[1].SetTarget(Positions[1]);
        IACC[1].WasReachedTarget += Action1_5;
    }

    IEnumerator Act1_5() {
        IACC[1].LookAtTarget(Positions[3]);
        RigCamera.isKinematic = true;
        RigCamera.useGravity = false;
        // The camera body is frozen before being placed at Positions[2].
        RigCamera.Sleep();
        Cam.position = Positions[2].position;
        Cam.rotation = Positions[2].rotation;
        AudioController.RegisterSource(Sirena, false);
        Sirena.enabled = true;
        Cracks.SetActive(true);
        for (int k = 0; k < MiscPS.Length; k++) MiscPS[k].Play();
        for (int k = 0; k < Signals.Length; k++) Signals[k].enabled = true;
        Color tempColor = SpriteForNotSupport.color;
        // With the noise effect enabled, the shared ChangeValue rises by 100 per second; from 0 it
        // passes 255 after about 2.55 s and is then set to 256.
        if (TvNoise.enabled) {
            while (TV_NOISE.ChangeValue < 255f) {
                TV_NOISE.ChangeValue += Time.deltaTime * 100f;
                yield return new WaitForEndOfFrame();
            }
            TV_NOISE.ChangeValue = 256f;
        }
        else {
            // Without the effect, alpha drops by 100/256 per second; from 1 it reaches 0 in about
            // 2.56 s, and then the sprite is hidden.
            while (tempColor.a > 0f) {
                tempColor.a -= Time.deltaTime * 100f / 256f;
                SpriteForNotSupport.color = tempColor;
                yield return new WaitForEndOfFrame();
            }
            SpriteForNotSupport.enabled = false;
        }
        PlayDialog(0, 0);
        // The handler is attached after the dialog starts; Action3 runs when the dialog reports it
        // was shown.
        DialogViewer.I.OnDialogWasShown += Action3;
    }

    IEnumerator Act2() {
        // The player is under AI control for part 2 until ActionEnd.
        PlayerController.I.SetAIControl();
        IACC[2].LookAtTarget(Positions[3]);
        IACC[3].LookAtTarget(Positions[3]);
        Cam.position = Positions[6].position;
        Cam.rotation = Positions[6].rotation;
        TvNoise.enabled = false;
        TV80.enabled = false;
        PlayDialog(1, 1);
        yield return new WaitForSeconds(1.5f);
        IACC[0].Character.AI.TypeMove = MovementType.Run;
        IACC[0].WasReachedTarget += Action4;
        IACC[0].SetTarget(Positions[4]);
    }

    IEnumerator Act3() {
        IACC[0].LookAtTarget(IACC[1].transform);
        IACC[0].Character.Anim.SetBool("FireStay", true);
        yield return new WaitForSeconds(0.25f);
        CopFire.loop = true;
        CopFire.Play();
        // Three shot sounds 0.1 s apart. The break skips the wait after the third, so they land at
        // 0, 0.1 and 0.2 s.
        for (int k = 0; k < 3; k++) {
            AudioController.PlaySoundAtPosition(ShootM4, IACC[0].Character.TF.position);
            if (k == 2) break;
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.15f);
        IACC[1].Character.Anim.SetTrigger("FallGround");
        // The fallen actor's body is made kinematic so it stays where it fell.
        IACC[1].Character.RB.isKinematic = true;
        StartCoroutine(DeathUnit());
        CopFire.Stop();
        IACC[3].LookAtTarget(IACC[0].transform);
        // Called directly; Act4 therefore follows immediately, without waiting for an arrival or a
        // dialog.
        Action5();
    }

    IEnumerator Act4() {
        IACC[0].LookAtTarget(IACC[3].transform);
        IACC[3].Character.Anim.SetBool("FireStay", true);
        yield return new WaitForSeconds(0.25f);
        ZedFire.loop = true;
        ZedFire.Play();
        for (int k = 0; k < 3; k++) {
            AudioController.PlaySoundAtPosition(ShootM4, IACC[3].Character.TF.position);
            if (k == 2) break;
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.15f);
        IACC[0].Character.Anim.SetTrigger("FallGround");
        IACC[0].Character.RB.isKinematic = true;
        StartCoroutine(DeathCop());
        CopFire.Stop();
        ZedFire.Stop();
        yield return new WaitForSeconds(1f);
        IACC[3].Character.Anim.SetBool("FireStay", false);
        PlayDialog(2, 1);
        DialogViewer.I.OnDialogWasShown += Action6;
    }

    IEnumerator Act5() {
        IACC[3].Character.AI.TypeMove = MovementType.Run;
        // The TutorialZed component is enabled before Move is called.
        IACC[3].GetComponent<TutorialZed>().enabled = true;
        yield return new WaitForSeconds(0.1f);
        IACC[3].Move();
        yield return new WaitForSeconds(0.5f);
        PlayDialog(3, 1);
        DialogViewer.I.OnDialogWasShown += Action7;
    }

    /// <summary>
    /// k is ignored; entry n of dialog group 0 is played.
    /// </summary>
    public void PlayDialog(int n, int k) { QuestDialogs.PlayDialog(0, n, null, false); }

    IEnumerator Start2() {
        yield break;
    }

    /// <summary>
    /// One second after the fall, a pooled blood effect is placed 0.01 units above the actor. Stop
    /// then Play restarts the effect from the beginning.
    /// </summary>
    IEnumerator DeathUnit() {
        yield return new WaitForSeconds(1f);
        GameObject tempObj = BulletHitPoolController.I.GetBloodObjectFromPool();
        tempObj.transform.position = IACC[1].transform.position + IACC[1].transform.up * 0.01f;
        tempObj.SetActive(true);
        tempObj.GetComponent<ParticleSystem>().Stop();
        tempObj.GetComponent<ParticleSystem>().Play();
    }

    IEnumerator DeathCop() {
        yield return new WaitForSeconds(1f);
        GameObject tempObj = BulletHitPoolController.I.GetBloodObjectFromPool();
        tempObj.transform.position = IACC[0].transform.position + IACC[0].transform.up * 0.01f;
        tempObj.SetActive(true);
        tempObj.GetComponent<ParticleSystem>().Stop();
        tempObj.GetComponent<ParticleSystem>().Play();
    }
}
