using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests never run in parallel (see the assembly attribute), because they share the engine host and
/// its static state.
/// </summary>
public class StartTests
{
    // The start of the tests whose city needs the ad SDK manager: the boot scene, which keeps it across
    // scenes, then the host's seed again, so that the city draws its chances as a city loaded first would.
    public static void Boot()
    {
        EngineHost.LoadScene(Scenes.Boot);
        EngineHost.Step();
        Random.InitState(0);
    }

    [Fact]
    public void BootSceneRunsSceneLoadAnalyticsIntoTheMainMenu()
    {
        EngineHost.Reset();
        Scenes.Register();
        EngineHost.LoadScene(Scenes.Boot);
        EngineHost.Step();
        // One step of the boot scene is enough to reach the main menu.
        Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Object.FindObjectOfType<SceneLoadAnalytics>());
        Assert.Empty(EngineHost.Exceptions);
    }
}
