using System;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does what the engine does when the game opens: builds the objects of the boot scene, LoadingScene,
/// as its scene file would, with the GameManager prefab's data from GameManager.json.
/// </summary>
public static class Scenes
{
    /// <summary>The components that check GetComponent&lt;GameManager&gt;(), with LevelManager before
    /// GameManager so that the first launch's initial counts are set before GameManager saves.</summary>
    static readonly Type[] managers =
    {
        typeof(PersistentDataManager), typeof(LevelManager), typeof(SoundManager), typeof(AdManager),
        typeof(IAP), typeof(UpgradesManager), typeof(PritaLor.GameManager)
    };

    /// <summary>Builds LoadingScene each time it loads, and loads it now.</summary>
    public static void Boot()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "LoadingScene")
            {
                GameManager();
                LevelLoader();
            }
        };
        SceneManager.LoadScene("LoadingScene");
    }

    public static GameObject GameManager()
    {
        var go = new GameObject("GameManager");
        go.SetActive(false);
        foreach (Type t in managers)
            go.AddComponent(t);
        using (JsonDocument data = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameManager.json"))))
        {
            foreach (JsonProperty component in data.RootElement.EnumerateObject())
                JsonUtility.FromJsonOverwrite(component.Value.GetRawText(), go.GetComponent(Type.GetType(component.Name + ", Game")));
        }
        // The clips are art that is not here: each sound gets a blank placeholder.
        foreach (Sound sound in go.GetComponent<SoundManager>().sounds)
            sound.clip = AudioClip.Create(sound.name, 1, 1, 44100, false);
        go.SetActive(true);
        return go;
    }

    public static LevelLoader LevelLoader()
    {
        var loader = new GameObject("LevelLoader").AddComponent<LevelLoader>();
        loader.progressBar = Child(loader, "ProgressBar", typeof(Slider)).GetComponent<Slider>();
        loader.loadingText = Child(loader, "LoadingText", typeof(Text)).GetComponent<Text>();
        loader.godzi = (RectTransform)Child(loader, "Godzi", typeof(RectTransform), typeof(Image)).transform;
        loader.godziGlow = (RectTransform)Child(loader, "GodziGlow", typeof(RectTransform), typeof(Image)).transform;
        return loader;
    }

    static GameObject Child(Component parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
