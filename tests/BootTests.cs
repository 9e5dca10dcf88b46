using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    static string RunBoot()
    {
        Scenes.Boot();
        for (int i = 0; i < 30 && SceneManager.GetActiveScene().name is null or "LoadingScene"; i++)
            EngineHost.Frame();
        return SceneManager.GetActiveScene().name;
    }

    [Fact]
    public void FirstLaunchSavesInitialCountsAndOpensTheFirstLevel()
    {
        Assert.Equal("Level1", RunBoot());
        Assert.True(File.Exists(Path.Combine(saveDir, "state.json")));
        Assert.Equal(1, PersistentDataManager.Instance.rageCount);
        Assert.Equal(3, PersistentDataManager.Instance.firebreathCount);
        Assert.True(PritaLor.GameManager.gm != null);
    }
}
