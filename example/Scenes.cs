// The host's part of the game: its scenes as code, holding what Unity's scene files would hold
// (objects, the game's components and their inspector references). No game logic of its own.
using UnityEngine;

public static class Scenes
{
    public const int Boot = 0;
    public const int MainMenu = 1;
    public const int City = 2;

    public static void Register()
    {
        EngineHost.RegisterScene("Boot", Boot, BuildBoot);
        EngineHost.RegisterScene("MainMenu", MainMenu, BuildMainMenu);
        EngineHost.RegisterScene("City", City, BuildCity);
    }

    static GameObject MainCamera()
    {
        var camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        return camera;
    }

    static void BuildBoot()
    {
        new GameObject("SceneLoadAnalytics", typeof(SceneLoadAnalytics));
    }

    static void BuildMainMenu()
    {
        MainCamera();
    }

    static void BuildCity()
    {
        MainCamera();
    }
}
