// Menus, pause, HUD, maps, sound, ads, analytics, texts, notification widgets, scene loading.
using System.Linq;
using Advertising;
using GameMaps;
using UnityEngine;
using UnityEngine.UI;
using UserDialogMessage;
using Xunit;

public class MenusTests
{
    /// <summary>
    /// Builds a fresh profile, loads it, registers the scenes and boots before the scene is loaded,
    /// then runs one step so the scene's start-up code runs before a test looks at it. A non-null
    /// path loads the profile saved there, which is how a test simulates the program restarting.
    /// </summary>
    static void Load(int scene, string path = null)
    {
        EngineHost.Reset(path);
        StaticData.PD = new StaticData.PlayerData();
        StaticData.PD.Load();
        Scenes.Register();
        StartTests.Boot();
        EngineHost.LoadScene(scene);
        EngineHost.Step();
    }

    /// <summary>
    /// Paths that start with "Menu" are looked up as given, and all others are looked up under
    /// "Canvas/". GameObject.Find returns only active objects, so a null result here means the
    /// element is either missing or inactive.
    /// </summary>
    static GameObject Ui(string path) { return GameObject.Find(path.StartsWith("Menu") ? path : "Canvas/" + path); }
    static void Tap(string path) { EngineHost.Click(Ui(path)); }
    static string Label(string path) { return Ui(path).GetComponent<Text>().text; }
    static YcoolSDKManager Sdk { get { return YcoolSDKManager._instance; } }
    /// <summary>
    /// Picks the AudioSource whose clip is the environment component's city clip. First throws if
    /// no source plays that clip, so a missing city loop fails the test at this point.
    /// </summary>
    static AudioSource CitySound { get { return Object.FindObjectsOfType<AudioSource>().First(a => a.clip == Object.FindObjectOfType<EnvironmentSoundComponent>().citySoundsClip); } }
    /// <summary>
    /// Finds a minimap icon through its map mark: it reads the mark's sprite and then the first
    /// icon under the minimap root that shows that sprite.
    /// </summary>
    static MiniMapIcon Icon(string mark)
    {
        Sprite sprite = GameObject.Find("MapMark_" + mark).GetComponent<MapObjectInfo>().Sprite;
        // Passing true includes inactive icons, so the tests can also check icons that are
        // currently hidden.
        return MapObjectsControl.MinimapIconsRoot.GetComponentsInChildren<MiniMapIcon>(true).First(i => i.Icon.sprite == sprite);
    }

    [Fact]
    public void PauseStopsTimeAndSoundAndClosingBringsTheMinimapBack()
    {
        Load(Scenes.City);
        EngineHost.Run(5f); // the ad nodes load
        Tap("UIGamePanel/MiniMap");
        Assert.NotNull(Ui("BigMap"));
        // Pausing is opened over the big map, so the test can check which map comes back after the
        // pause is closed.
        Tap("PauseButton");
        Assert.True(UIPausePanel.I.gameObject.activeSelf);
        Assert.True(GameController.Paused);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(CitySound.isPlaying);
        Tap("PausePanel/Tabs/Close");
        Assert.False(UIPausePanel.I.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(CitySound.isPlaying);
        // After the pause closes, the big map is gone and the minimap is active again.
        Assert.Null(Ui("BigMap"));
        Assert.NotNull(Ui("MiniMap"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PauseTabsKeepOnePanelOpen()
    {
        Load(Scenes.City);
        Tap("PauseButton");
        // Both tab buttons are kept so their sprites can be compared with SpriteON and SpriteOff
        // after each tap.
        TabButton map = Ui("PausePanel/Tabs/MapTab").GetComponent<TabButton>(), settings = Ui("PausePanel/Tabs/SettingsTab").GetComponent<TabButton>();
        Assert.NotNull(Ui("PausePanel/Tabs/MapPanel"));
        Assert.Same(map.SpriteON, map.GetComponent<Image>().sprite);
        // On the first tab the Back image is disabled; it is enabled only once another tab is
        // open, as checked further down.
        Assert.False(Ui("PausePanel/Tabs/Back").GetComponent<Image>().enabled);
        Tap("PausePanel/Tabs/SettingsTab");
        Assert.NotNull(Ui("PausePanel/Tabs/SettingsPanel"));
        Assert.Null(Ui("PausePanel/Tabs/MapPanel"));
        Assert.Same(map.SpriteOff, map.GetComponent<Image>().sprite);
        Assert.Same(settings.SpriteON, settings.GetComponent<Image>().sprite);
        Assert.True(Ui("PausePanel/Tabs/Back").GetComponent<Image>().enabled);
        Tap("PausePanel/Tabs/SettingsTab"); // the open tab again: nothing changes
        Assert.NotNull(Ui("PausePanel/Tabs/SettingsPanel"));
        Tap("PausePanel/Tabs/Close");
        Tap("PauseButton"); // reopened on the first tab
        Assert.NotNull(Ui("PausePanel/Tabs/MapPanel"));
        Assert.Null(Ui("PausePanel/Tabs/SettingsPanel"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ReloadSavesShowsTheLoadingPanelAndRestartsTheCityRunning()
    {
        Load(Scenes.City);
        PlayerController.I.ControlMoney.Money = 321;
        Tap("PauseButton");
        Tap("PausePanel/Tabs/SettingsTab");
        GameController before = GameController.Instance;
        Tap("PausePanel/Tabs/SettingsPanel/Reload");
        // Reload writes the profile before it leaves the scene, and money is stored as a string
        // under "PD.Money", so 321 is saved as "321".
        Assert.Equal("321", PlayerPrefs.GetString("PD.Money", ""));
        Assert.NotNull(Ui("LoadingPanel(Clone)"));
        // One step finishes the reload; the scene index stays City, but the GameController is a
        // new instance.
        EngineHost.Step();
        Assert.Equal(Scenes.City, EngineHost.ActiveSceneIndex);
        Assert.NotSame(before, GameController.Instance);
        Assert.Equal(1f, Time.timeScale); // not left paused
        Assert.False(GameController.Paused);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LoadingPanelCountsToNinetyNineAndTellsAJokeEveryFiveSeconds()
    {
        Load(Scenes.City);
        var panel = Object.Instantiate((GameObject)Resources.Load("UI/LoadingPanel"), GameMenu.Instance.CanvasRoot).GetComponent<UIPanelLoading>();
        panel.StartLoading(null); // no operation: stays idle
        EngineHost.Step();
        Assert.Equal("", panel.LoadPercent.text);
        // A real operation starts the count. After 0.6 s the text reads "99%." and the slider
        // reads 0.99.
        panel.StartLoading(new AsyncOperation());
        string joke = panel.LoadText.text;
        EngineHost.Run(0.6f);
        Assert.Equal("99%.", panel.LoadPercent.text);
        Assert.Equal(0.99f, panel.LoadSlider.value);
        // Runs at most four 5 s spans, 20 s in total, and stops as soon as the joke text changes.
        for (int i = 0; i < 4 && panel.LoadText.text == joke; i++)
            EngineHost.Run(5f);
        Assert.NotEqual(joke, panel.LoadText.text);
        // With both flags false, the percentage has no trailing dot and the joke text is disabled.
        panel.StartLoading(new AsyncOperation(), false, false);
        EngineHost.Run(1f);
        Assert.Equal("99%", panel.LoadPercent.text);
        Assert.False(panel.LoadText.enabled);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MenuButtonSavesAndPlayStartsTheTutorialFirstThenTheCity()
    {
        Load(Scenes.City);
        PlayerController.I.ControlMoney.Money = 77;
        Tap("PauseButton");
        // The Menu tab switches to the main menu scene and saves the profile on the way, so 77 is
        // saved as "77".
        Tap("PausePanel/Tabs/Menu");
        Assert.Equal(Scenes.MainMenu, EngineHost.ActiveSceneIndex);
        Assert.Equal("77", PlayerPrefs.GetString("PD.Money", ""));
        EngineHost.Step();
        PlayerPrefs.SetInt("Tutorial", 1); // the tutorial played through
        Tap("MenuCanvas/Play");
        Assert.Equal(Scenes.City, EngineHost.ActiveSceneIndex);
        EngineHost.Step();
        Assert.Equal(1f, Time.timeScale); // the pause left in the old city is over
        Assert.Empty(EngineHost.Exceptions);
        // Without the Tutorial key, Play loads the tutorial scene instead of the city.
        PlayerPrefs.DeleteKey("Tutorial");
        EngineHost.LoadScene(Scenes.MainMenu);
        Tap("MenuCanvas/Play");
        Assert.Equal(Scenes.Tutorial, EngineHost.ActiveSceneIndex);
    }

    [Fact]
    public void TasksScreenFiltersAndOrdersTheCards()
    {
        Load(Scenes.MainMenu);
        // The tasks screen is inactive until the Tasks button opens it.
        Assert.Null(Ui("MenuCanvas/TasksScreen"));
        Tap("MenuCanvas/RightPanel/TasksButton");
        var tasks = Object.FindObjectOfType<TasksListControl>();
        int all = tasks.taskViews.Count, done = tasks.taskModels.Count(m => m.isComplete);
        Assert.InRange(all, 5, 9);
        Assert.Equal("ACTIVE", Label("MenuCanvas/TasksScreen/Mode"));
        Assert.Equal("COMPLETE", Label("MenuCanvas/TasksScreen/ModeButton/Text"));
        // In ACTIVE mode Number counts the incomplete tasks. For example, with 7 cards and 2 of
        // them complete it reads "5".
        Assert.Equal((all - done).ToString(), Label("MenuCanvas/TasksScreen/Number"));
        Tap("MenuCanvas/TasksScreen/ModeButton");
        Assert.Equal("COMPLETE", Label("MenuCanvas/TasksScreen/Mode"));
        Assert.Equal(done.ToString(), Label("MenuCanvas/TasksScreen/Number"));
        // In COMPLETE mode, a card is active only if its task is complete.
        Assert.All(tasks.taskViews, v => Assert.Equal(v.model.isComplete, v.gameObject.activeSelf));
        // A second tap shows all cards, so Number equals the card count and the mode button now
        // offers ACTIVE.
        Tap("MenuCanvas/TasksScreen/ModeButton");
        Assert.Equal(all.ToString(), Label("MenuCanvas/TasksScreen/Number"));
        Assert.Equal("ACTIVE", Label("MenuCanvas/TasksScreen/ModeButton/Text"));
        Assert.Equal("ASCENDING", Label("MenuCanvas/TasksScreen/OrderButton/Text"));
        Tap("MenuCanvas/TasksScreen/OrderButton");
        Assert.Equal("DESCENDING", Label("MenuCanvas/TasksScreen/OrderButton/Text"));
        // In descending order the first card has the highest ID, which equals the card count. The
        // cards are laid out left to right, so that card is also the leftmost.
        Assert.Equal(all, tasks.taskViews[0].model.ID);
        Assert.True(tasks.taskViews[0].GetComponent<RectTransform>().anchoredPosition.x < tasks.taskViews[1].GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Equal("Task " + all, tasks.taskViews[0].DescriptionText.text);
        // The Map button closes the tasks screen.
        Tap("MenuCanvas/RightPanel/MapButton");
        Assert.Null(Ui("MenuCanvas/TasksScreen"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SoundAndMusicButtonsSwitchTheVolumesAndSwapAndSoundOffHolds()
    {
        Load(Scenes.City);
        Tap("PauseButton");
        Tap("PausePanel/Tabs/SettingsTab");
        // Tapping SoundOn turns sound off: the profile value becomes 0 and is saved, the city loop
        // is muted, and SoundOn is hidden.
        Tap("PausePanel/Tabs/SettingsPanel/SoundOn");
        Assert.Equal(0, StaticData.PD.Sound);
        Assert.Equal("0", PlayerPrefs.GetString("PD.Sound", "")); // saved with the profile
        Assert.True(CitySound.mute);
        Assert.Null(Ui("PausePanel/Tabs/SettingsPanel/SoundOn"));
        // Tapping MusicOn sets the music volume to 0 and shows MusicOff in its place.
        Tap("PausePanel/Tabs/SettingsPanel/MusicOn");
        Assert.Equal(0f, AudioController.MusicVolume);
        Assert.NotNull(Ui("PausePanel/Tabs/SettingsPanel/MusicOff"));
        Tap("PausePanel/Tabs/SettingsPanel/Reload");
        EngineHost.Run(0.1f);
        Assert.True(CitySound.isPlaying && CitySound.mute); // the new city's loop, given 0.7 after registering
        // Reloading from the persistent path keeps the saved sound value of 0, so the city loop
        // starts muted.
        Load(Scenes.City, Application.persistentDataPath); // the program restarted
        Assert.True(CitySound.mute);
        Tap("PauseButton");
        Tap("PausePanel/Tabs/SettingsTab");
        // SoundOff and MusicOff reverse both settings: Sound becomes 1, the loop is unmuted, music
        // volume becomes 1, and the buttons swap back.
        Tap("PausePanel/Tabs/SettingsPanel/SoundOff");
        Tap("PausePanel/Tabs/SettingsPanel/MusicOff");
        Assert.Equal(1, StaticData.PD.Sound);
        Assert.False(CitySound.mute);
        Assert.Equal(1f, AudioController.MusicVolume);
        Assert.NotNull(Ui("PausePanel/Tabs/SettingsPanel/SoundOn"));
        Assert.Null(Ui("PausePanel/Tabs/SettingsPanel/SoundOff"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CitySoundStopsInCarsAndTheListenerFollows()
    {
        Load(Scenes.City);
        // Single fails if the scene holds anything other than exactly one listener.
        Transform listener = Object.FindObjectsOfType<AudioListener>().Single().transform;
        Assert.True(CitySound.isPlaying);
        // The car button puts the hero in a car, so the controlled transform is no longer the
        // hero's own.
        EngineHost.Click(GameObject.Find("CarButton"));
        CurrentPlayer.CurrentObjectPlayerControl.position = new Vector3(3f, 0f, 4f);
        EngineHost.Step();
        Assert.NotSame(CurrentPlayer.Info.TF, CurrentPlayer.CurrentObjectPlayerControl);
        Assert.False(CitySound.isPlaying);
        // After one step the listener has moved to the car's new position.
        Assert.Equal(new Vector3(3f, 0f, 4f), listener.position);
        // Leaving the car restarts the city loop, and the listener follows the hero again.
        EngineHost.Click(GameObject.Find("CarButton"));
        Assert.True(CitySound.isPlaying);
        CurrentPlayer.Info.TF.position = new Vector3(-5f, 0f, 6f);
        EngineHost.Step();
        Assert.Equal(new Vector3(-5f, 0f, 6f), listener.position);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MapsShowNearIconsAndTheMinimapButtonOpensTheBigMapWithAnAd()
    {
        Load(Scenes.City);
        // With the hero at the origin, the gunshop icon is active and the hospital icon is hidden.
        CurrentPlayer.Info.TF.position = Vector3.zero;
        EngineHost.Run(5f);
        Assert.True(Icon("Gunshop").GO.activeSelf);
        Assert.False(Icon("Hospital").GO.activeSelf);
        Assert.True(Icon("House").GO.activeSelf); // always visible
        Assert.True((Icon("Gunshop").Trans.localPosition - new Vector3(20f, 0f, 0f)).magnitude < 0.01f); // 8 m east, 2.5 px a metre
        // Moving 90 m north swaps which icons are near: the hospital icon appears and the gunshop
        // icon disappears.
        CurrentPlayer.Info.TF.position = new Vector3(0f, 0f, 90f);
        EngineHost.Step();
        EngineHost.Step();
        Assert.True(Icon("Hospital").GO.activeSelf);
        Assert.False(Icon("Gunshop").GO.activeSelf);
        Assert.Equal(new Vector3(0f, 0f, 90f), GameObject.Find("PlayerMapArrow").transform.position);
        // The minimap opens the big map and keeps MapObjectsControl enabled. Within 0.4 s the
        // single-interstitial node has been shown once.
        Tap("UIGamePanel/MiniMap");
        Assert.NotNull(Ui("BigMap"));
        Assert.Null(Ui("MiniMap"));
        Assert.True(MapObjectsControl.I.enabled);
        EngineHost.Run(0.4f);
        Assert.Equal(1, Sdk.oneInterstitial.ShowCount);
        // Close on the big map brings the minimap back.
        Tap("BigMap/Close");
        Assert.Null(Ui("BigMap"));
        Assert.NotNull(Ui("MiniMap"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void DialogPopupsShowTheirTextsAndCallBack()
    {
        Load(Scenes.City);
        UIUserDialogMessage ui = ControllerUserDialogMessage.I.UIUserDialogMessagePanel;
        string said = "";
        var sprite = new Sprite();
        // The accept variant: the cancel image is disabled, and the accept button runs OnAccept
        // and then hides the panel.
        ControllerUserDialogMessage.I.SetUserDialogMessage(new UserDialogMessageControllerParams
        {
            UIParams = new UserDialogMessageUIParams { main = "Go?", accept = "YES!", cancel = "NO!", mainSprite = sprite, isAccept = true },
            OnAccept = () => said += "yes",
            OnCancel = () => said += "no",
        });
        Assert.Equal("Go?", ui.MainText.text);
        Assert.Same(sprite, ui.MainImage.sprite);
        Assert.False(ui.CancelImage.enabled);
        EngineHost.Click(ui.AcceptButton.gameObject);
        Assert.Equal("yes", said);
        Assert.False(ui.Panel.activeSelf);
        // Mission failure shows its own text. With no ad available, the accept button stays
        // hidden, so only cancel can be tapped; its callback appends "-".
        ControllerUserDialogMessage.I.OnMissionFail(() => said += "+", () => said += "-");
        Assert.Equal("任务失败. 继续?", ui.MainText.text);
        Assert.False(ui.AcceptButton.gameObject.activeSelf); // no ad to offer
        EngineHost.Click(ui.CancelButton.gameObject);
        Assert.Equal("yes-", said);
        CurrentPlayer.Info.LifeControl.TakeDamage(85, true); // low health: the +50 HP offer needs an ad, none loaded
        EngineHost.Step();
        Assert.False(ui.Panel.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TheBootSdkManagerStaysAloneAcrossScenesWithItsAdsReady()
    {
        Load(Scenes.MainMenu);
        int coins = 0;
        Sdk.WatchFreeCoins(() => coins++); // asked before the video has loaded: no ad, no coins
        Assert.Equal(0, coins);
        // After 17 s the mission-complete video is loaded.
        EngineHost.Run(17f);
        YcoolSDKManager sdk = Sdk;
        Assert.True(sdk.completeMissionVideo.IsLoaded);
        PlayerPrefs.SetInt("Tutorial", 1);
        Tap("MenuCanvas/Play");
        EngineHost.Step();
        EngineHost.Step();
        // After the change to the city scene there is exactly one manager, and it is the same
        // instance as before.
        Assert.Same(sdk, Object.FindObjectsOfType<YcoolSDKManager>().Single());
        Tap("UIGamePanel/MiniMap"); // at once: the interstitial is there
        EngineHost.Run(0.4f);
        Assert.Equal(1, sdk.oneInterstitial.ShowCount);
        // Now the video is loaded, so the free-coins callback runs once.
        sdk.WatchFreeCoins(() => coins++);
        Assert.Equal(1, coins);
        sdk.Pay("coins"); // billing answers nothing
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BannerAfterFifteenSecondsInterstitialEveryFiveMinutesEscapeExits()
    {
        Load(Scenes.City);
        // The banner appears at 15 s: no show at 14.9 s, and one show at 15.1 s.
        EngineHost.Run(14.9f);
        Assert.Equal(0, Sdk.banner.ShowCount);
        EngineHost.Run(0.2f);
        Assert.Equal(1, Sdk.banner.ShowCount);
        // 15.1 + 284 = 299.1 s with no five-minute interstitial yet; 301.1 s brings the first one,
        // at the 300 s mark.
        EngineHost.Run(284f, 0.5f);
        Assert.Equal(0, Sdk.fiveInterstitial.ShowCount);
        EngineHost.Run(2f, 0.5f);
        Assert.Equal(1, Sdk.fiveInterstitial.ShowCount);
        // Holding Escape for one step calls the channel client's exit once.
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        Assert.Equal(1, Sdk.channelClient.ExitCount);
    }

    [Fact]
    public void AdFrontEndHasNoAdOfItsOwnAndFallsBackToTheSdkNodes()
    {
        Load(Scenes.City);
        // Before 15 s the manager's ads are not ready, so ShowAnyAD shows nothing.
        Assert.False(AdGenerator.I.ShowAnyAD(true, 5)); // no manager's ads yet
        EngineHost.Run(15f);
        bool called = false;
        // Each of these front-end calls returns false and never invokes its callback.
        Assert.False(AdCernel.ShowRewardVideoWithCallback(() => called = true));
        Assert.False(AdCernel.ShowInterstitialWithCallback(() => called = true));
        Assert.False(called);
        Assert.False(AdCernel.IsLoadedInterstitial());
        Assert.False(AdCernel.IsLoadedRewardedVideoOrInterstitial());
        Assert.False(AdCernel.IsLoadedRewardVideo()); // nothing loads Appodeal
        AdCernel.HideAd();
        // ShowAnyAD(true, 5) falls back to the manager's five-interstitial node and shows it once.
        Assert.True(AdGenerator.I.ShowAnyAD(true, 5));
        Assert.Equal(1, Sdk.fiveInterstitial.ShowCount);
        Assert.False(AdGenerator.I.ShowAnyAD(false, 3)); // no such interstitial node
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AnalyticsAndErrorReportsEndInTheEmptySinkHarmlessly()
    {
        // The flag is set before loading because the city reads it during loading. The next
        // assertion shows that it has been cleared.
        StaticData.ChangeTutorialOnGame = true; // coming from the tutorial: reported
        Load(Scenes.City);
        Assert.False(StaticData.ChangeTutorialOnGame);
        Assert.Equal(1f, StaticData.TutorialCarColor.a);
        MapObjectsControl first = MapObjectsControl.I;
        // Adding a second MapObjectsControl leaves the first as the instance. The second is
        // destroyed within one step, and Unity's overloaded == then reports it as null.
        var second = new GameObject("SecondMaps").AddComponent<MapObjectsControl>(); // a duplicate is reported and removed
        EngineHost.Step();
        Assert.True(second == null);
        Assert.Same(first, MapObjectsControl.I);
        // An unknown prefab name returns null rather than throwing.
        Assert.Null(PrefabsData.Get("NoSuchPrefab")); // reported to analytics
        UserAnalytics.PushMessageSent("event");
        AnalyticMessages.OpenInteractiveBulding("House");
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ChineseLabelsAndRussianTexts()
    {
        Load(Scenes.City);
        Tap("PauseButton");
        EngineHost.Step();
        Assert.Equal("地图", Label("PausePanel/Tabs/MapTab/Text"));
        Assert.Equal("设置", Label("PausePanel/Tabs/SettingsTab/Text"));
        Assert.Equal("关闭", Label("PausePanel/Tabs/Close/Text"));
        // RUL is static, and finally resets it, so a failing assertion here cannot leave the
        // Russian texts on for other tests.
        StaticData.RUL = true;
        try
        {
            Load(Scenes.MainMenu);
            Tap("MenuCanvas/RightPanel/TasksButton");
            Assert.Equal("АКТИВНЫЕ", Label("MenuCanvas/TasksScreen/Mode"));
            Assert.Equal("ПО ВОЗРАСТАНИЮ", Label("MenuCanvas/TasksScreen/OrderButton/Text"));
            var panel = Object.Instantiate((GameObject)Resources.Load("UI/LoadingPanel")).GetComponent<UIPanelLoading>();
            // Calls StartLoading up to 20 times until some text is set. The pattern then needs
            // just one Cyrillic letter to match.
            for (int i = 0; i < 20 && panel.LoadText.text == ""; i++)
                panel.StartLoading(new AsyncOperation());
            Assert.Matches("[А-Яа-я]", panel.LoadText.text);
        }
        finally
        {
            StaticData.RUL = false;
        }
    }

    [Fact]
    public void NotificationBannerLegendAndCountdown()
    {
        Load(Scenes.MainMenu);
        // 1.05 s after the menu loads, the countdown still reads in the teens of seconds.
        EngineHost.Run(1.05f);
        Assert.StartsWith("00:1", Label("MenuCanvas/QuestPanel/Panel/Time"));
        var about = Object.FindObjectOfType<NotificationPanel>();
        Text message = about.AchievmentMessageRect.GetComponent<Text>();
        about.SetPanelText("Well done");
        about.StartPanel();
        // The message is on 2.5 s after StartPanel, and it is off by 8 s.
        EngineHost.Run(2.5f);
        Assert.True(message.enabled);
        Assert.Equal("Well done", message.text);
        EngineHost.Run(5.5f);
        Assert.False(message.enabled);
        var legend = Object.FindObjectOfType<LegendPanelControl>();
        // The legend starts off to the side at x = 131. The button slides it in to -131 within 0.5
        // s and switches to the second sprite.
        Assert.Equal(131f, legend.currentRect.anchoredPosition.x);
        Tap("MenuCanvas/LegendButton");
        EngineHost.Run(0.5f); // slides in
        Assert.Equal(-131f, legend.currentRect.anchoredPosition.x);
        Assert.Same(legend.LegendButtonSprites[1], legend.GetComponent<Image>().sprite);
        // Counting from load: 1.05 + 2.5 + 5.5 + 0.5 + 12 = 21.55 s, past the 20 s at which the
        // quest panel goes.
        EngineHost.Run(12f); // 20 s out

        Assert.Null(Ui("MenuCanvas/QuestPanel/Panel"));
        Assert.Empty(EngineHost.Exceptions);
    }
}
