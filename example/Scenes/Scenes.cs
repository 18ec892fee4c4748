// The host's part of the game: its scenes as code, holding what Unity's scene files would hold
// (objects, the game's components and their inspector references). No game logic of its own.
// Each part of the game adds its objects to the city in its own file (partial methods below).
using UnityEngine;

public static partial class Scenes
{
    public const int Boot = 0;
    public const int MainMenu = 1;
    public const int City = 2;

    public static void Register()
    {
        EngineHost.RegisterScene("Boot", Boot, BuildBoot);
        EngineHost.RegisterScene("MainMenu", MainMenu, BuildMainMenu);
        EngineHost.RegisterScene("City", City, BuildCity);
        RegisterTutorial();
        RegisterPrefabs();
    }

    static partial void RegisterPrefabs();

    public static GameObject MainCamera()
    {
        var camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        return camera;
    }

    static void BuildBoot()
    {
        new GameObject("SceneLoadAnalytics", typeof(SceneLoadAnalytics));
        new GameObject("YcoolSDKManager").AddComponent<YcoolSDKManager>();
    }

    static void BuildMainMenu()
    {
        var menu = new MenuScene();
        MenuParts(menu);
        if (menu.Camera == null)
            menu.Camera = MainCamera();
    }

    static partial void MenuParts(MenuScene menu);

    static void BuildCity()
    {
        var city = new CityScene();
        CityPlayer(city);
        CityHud(city);
        CityWeapons(city);
        CityVehicles(city);
        CityLife(city);
        CitySideMissions(city);
        CityStory(city);
        CityShops(city);
        CityTutorialPanel(city);
        if (city.Camera == null)
            city.Camera = MainCamera();
    }

    static partial void CityPlayer(CityScene city);
    static partial void CityHud(CityScene city);
    static partial void CityWeapons(CityScene city);
    static partial void CityVehicles(CityScene city);
    static partial void CityLife(CityScene city);
    static partial void CitySideMissions(CityScene city);
    static partial void CityStory(CityScene city);
    static partial void CityShops(CityScene city);
}

// What the parts of a scene hand on to each other (the references a scene file would hold).
public partial class CityScene
{
    public GameObject Camera;
}

public partial class MenuScene
{
    public GameObject Camera;
}
