// Player: the hero as the game holds it, the camera rig, the HUD canvas (joystick, touch
// pad, attack/jump/crouch/minimap buttons, game menu), the death popup, the black fade, the
// respawn place and the autosave. As a scene file would hold them: src/ classes, references, blank art.
using UnityEngine;
using UnityEngine.UI;
using UserDialogMessage;

public static partial class Scenes
{
    /// <summary>
    /// Builds the player, the camera rig and the HUD canvas, and stores them on the CityScene.
    /// CityLife and CityHud later read city.Canvas, city.PausePanel and city.CameraRig from here.
    /// </summary>
    static partial void CityPlayer(CityScene city)
    {
        // The controller object first: the player's components look up CurrentPlayer.Info when enabled.
        var plCtrl = new GameObject("PlayerController").AddComponent<PlayerController>();

        var player = new GameObject("Player");
        // The Player tag sets the hero apart from the actors that LifeActor tags AI.
        player.tag = "Player";
        var about = player.AddComponent<CharAbout>();
        player.AddComponent<Rigidbody>();
        // This is the same capsule the walking actors use: 1.8 m tall, radius 0.3, base at the
        // origin.
        var capsule = player.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
        player.AddComponent<Animator>();
        player.AddComponent<ThirdPersonCharacter>();
        // Health keeps the component's default here, unlike the 100 set on the walking actors.
        player.AddComponent<HealthController>();
        // A single WeaponsData, with its AudioSource, is shared with the WeaponController.
        var data = player.AddComponent<WeaponsData>();
        data.AS = player.AddComponent<AudioSource>();
        player.AddComponent<WeaponController>().data = data;
        player.AddComponent<Damager>();
        player.AddComponent<Character>();
        player.AddComponent<CharCarControl>();
        player.AddComponent<CharIKControl>();
        // The player also gets the AI control, with its own NavMeshAgent, set to walk.
        var ai = player.AddComponent<ImprovedAICharacterControl>();
        ai.Agent = player.AddComponent<NavMeshAgent>();
        ai.Character = about;
        ai.TypeMove = MovementType.Walk;
        // The controller targets this player's CharAbout.
        plCtrl.PlayerTarget = about;
        city.Player = player;
        city.PlayerControl = plCtrl;

        // Camera rig: root (FreeLookCam) -> pivot -> camera.
        var rig = new GameObject("FreeLookCameraRig");
        var pivot = new GameObject("Pivot");
        pivot.transform.SetParent(rig.transform, false);
        // The MainCamera tag is the one Camera.main looks for.
        var cam = new GameObject("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.SetParent(pivot.transform, false);
        // The camera sits 6 m behind the pivot along the pivot's local z axis.
        cam.transform.localPosition = new Vector3(0f, 0f, -6f);

        // HUD canvas.
        var canvasGo = new GameObject("Canvas", typeof(RectTransform));
        var canvas = canvasGo.AddComponent<Canvas>();
        // The HUD canvas is given this camera.
        canvas.worldCamera = cam.GetComponent<Camera>();
        city.Canvas = canvasGo;

        // The touch pad is built before the FreeLookCam, because the camera rig is handed the pad
        // just below.
        var pad = HudObject("TouchPad", canvasGo).AddComponent<TouchPad>();
        pad.TouchAreas = new[] { HudImage("TouchAreaFull", pad.gameObject), HudImage("TouchAreaSmall", pad.gameObject) };
        var freeLook = rig.AddComponent<FreeLookCam>();
        // TPad and m_TurnSmoothing are set by name through SetField, with a turn smoothing of 10.
        SetField(freeLook, "TPad", pad);
        SetField(freeLook, "m_TurnSmoothing", 10f);
        city.Camera = cam;
        city.CameraRig = freeLook;

        HudImage("Joystick", canvasGo).AddComponent<MobileJoystick>();

        var panelGo = HudObject("UIGamePanel", canvasGo);
        var panel = panelGo.AddComponent<UIGamePanel>();
        var attack = HudObject("AttackButtons", panelGo).AddComponent<UIPointerDownUpElements>();
        attack.Elements = new[] { HudImage("Attack", attack.gameObject).GetComponent<Image>() };
        // Attack is a pointer-down/up element wrapped in a PointerButton, not a plain Button like
        // the minimap, jump and crouch buttons.
        panel.AttackButton = new UIGamePanel.PointerButton { Button = attack };
        panel.MiniMapButton = HudButton("MiniMap", panelGo);
        panel.JumpButton = HudButton("Jump", panelGo);
        panel.CrouchButton = HudButton("Crouch", panelGo);

        var pause = HudObject("PausePanel", canvasGo);
        // The pause panel stays hidden until the pause button opens it. CityHud adds the tabs
        // under it.
        pause.SetActive(false);
        city.PausePanel = pause.AddComponent<UIPausePanel>();

        // GameMenu sits on the canvas root, which is where CityHud finds it with GetComponent.
        var menu = canvasGo.AddComponent<GameMenu>();
        menu.Canvas = canvas;
        menu.CanvasRoot = canvasGo.GetComponent<RectTransform>();
        menu.GamePanel = panel;
        menu.PausePanel = city.PausePanel;
        menu.ParentTakenMoneyView = HudObject("TakenMoney", canvasGo).GetComponent<RectTransform>();

        // Sprites of the popups (blank art).
        var sprites = canvasGo.AddComponent<SpriteData>();
        sprites.AdVideoWatch = new Sprite();
        sprites.Restart = new Sprite();
        sprites.Health = new Sprite();
        sprites.Armor = new Sprite();
        sprites.Money = new Sprite();

        // Dialog popup (death: Continue / Restart).
        var dlgGo = HudObject("UserDialogMessage", canvasGo);
        var ui = dlgGo.AddComponent<UIUserDialogMessage>();
        ui.Panel = HudImage("Panel", dlgGo);
        ui.MainText = HudText("MainText", ui.Panel);
        ui.MainImage = HudImage("MainImage", ui.Panel).GetComponent<Image>();
        ui.AcceptButton = HudButton("Accept", ui.Panel);
        ui.AcceptText = HudText("Text", ui.AcceptButton.gameObject);
        ui.AcceptImage = HudImage("Icon", ui.AcceptButton.gameObject).GetComponent<Image>();
        ui.CancelButton = HudButton("Cancel", ui.Panel);
        ui.CancelText = HudText("Text", ui.CancelButton.gameObject);
        ui.CancelImage = HudImage("Icon", ui.CancelButton.gameObject).GetComponent<Image>();
        // The dialog panel starts hidden.
        ui.Panel.SetActive(false);
        var dialog = dlgGo.AddComponent<ControllerUserDialogMessage>();
        dialog.UIUserDialogMessagePanel = ui;
        city.Dialog = dialog;

        // Death, respawn, hit flash and fade.
        var life = new GameObject("WalkLifeControl").AddComponent<PlayerLifeController>();
        life.VisualDamagePanel = HudImage("VisualDamagePanel", canvasGo);
        // The hit flash starts hidden.
        life.VisualDamagePanel.SetActive(false);
        var respawn = new GameObject("PlayerRespawnPlace");
        respawn.transform.position = new Vector3(0f, 0f, 10f);
        life.PlayerRespawnPlace = respawn.transform;
        city.Life = life;
        // The black screen image is tinted black.
        var black = HudImage("BlackScreen", canvasGo).AddComponent<BlackScreen>();
        black.Image = black.GetComponent<Image>();
        black.Image.color = Color.black;
        city.BlackScreen = black;

        new GameObject("SaveDataControl").AddComponent<SaveDataController>();
        city.GameController = new GameObject("GameController").AddComponent<GameController>(); // saves on quit
    }

    /// <summary>
    /// Unlike MenuUi, this helper needs a parent: parent.transform is read every time.
    /// </summary>
    static GameObject HudObject(string name, GameObject parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject HudImage(string name, GameObject parent)
    {
        var go = HudObject(name, parent);
        go.AddComponent<Image>().sprite = new Sprite();
        return go;
    }

    static Button HudButton(string name, GameObject parent)
    {
        return HudImage(name, parent).AddComponent<Button>();
    }

    /// <summary>
    /// Creates a Text with no string set.
    /// </summary>
    static Text HudText(string name, GameObject parent)
    {
        return HudObject(name, parent).AddComponent<Text>();
    }

    /// <summary>
    /// Looks up a public or non-public instance field by its exact name. A missing name makes
    /// GetField return null, and SetValue then throws.
    /// </summary>
    static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
    }
}

public partial class CityScene
{
    /// <summary>
    /// CityPlayer fills these fields.
    /// </summary>
    public GameObject Player;
    public PlayerController PlayerControl;
    public FreeLookCam CameraRig;
    public GameObject Canvas;
    public UIPausePanel PausePanel;
    public ControllerUserDialogMessage Dialog;
    public PlayerLifeController Life;
    public BlackScreen BlackScreen;
    public GameController GameController;
}
