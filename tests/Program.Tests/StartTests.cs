using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void BootSceneRunsSceneLoadAnalyticsIntoTheMainMenu()
    {
        EngineHost.Reset();
        Scenes.Register();
        EngineHost.LoadScene(Scenes.Boot);
        EngineHost.Step();
        Assert.Equal(Scenes.MainMenu, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Object.FindObjectOfType<SceneLoadAnalytics>());
        Assert.Empty(EngineHost.Exceptions);
    }
}
