using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: opens the boot scene and runs frames until the loader has opened the next scene
/// (the first level on a first launch, else MenuMap).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length > 0)
            Application.persistentDataPath = args[0];
        Debug.Log("Save folder: " + Application.persistentDataPath);
        Scenes.Boot();
        for (int frame = 0; frame < 600; frame++)
        {
            EngineHost.Frame();
            string scene = SceneManager.GetActiveScene().name;
            if (scene != "LoadingScene" && frame > 0)
            {
                Debug.Log("Opened " + scene);
                return 0;
            }
        }
        Debug.LogError("The loader opened no scene");
        return 1;
    }
}
