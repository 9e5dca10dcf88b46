using System;
using System.IO;
using System.Reflection;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene, a fresh save folder and the stand-ins' defaults, and fails
/// if a script threw while it ran.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        EngineHost.Reset();
        Appodeal.Reset();
        StandardPurchasingModule.Reset();
        AnalyticsEvent.Reset();
        // The game's statics live as long as the process; a new launch starts them empty.
        SetStatic(typeof(IAP), "m_StoreController", null);
        SetStatic(typeof(IAP), "m_StoreExtensionProvider", null);
        SetStatic(typeof(PritaLor.GameManager), "musicPlaying", false);
        LevelLoader.levelToLoad = string.Empty;
        LevelDataClass.levelMode = LevelModeEnum.normal;
        LevelDataClass.enemiesCount = LevelDataClass.enemiesDestroyed = LevelDataClass.radCollected = 0;
        Directory.CreateDirectory(saveDir);
        Application.persistentDataPath = saveDir;
        Application.platform = RuntimePlatform.Android;
    }

    static void SetStatic(Type type, string field, object value) =>
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);

    /// <summary>The GameManager object as the boot scene has it, woken and started.</summary>
    protected static GameObject Managers()
    {
        GameObject go = Scenes.GameManager();
        EngineHost.Frame();
        return go;
    }

    protected static T Make<T>(string name = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    public void Dispose()
    {
        var thrown = EngineHost.exceptions.ToArray();
        EngineHost.Reset();
        Directory.Delete(saveDir, true);
        Assert.Empty(thrown);
    }
}
