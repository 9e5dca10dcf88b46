/*
 * Loading-screen controller: loads the scene named in the static levelToLoad asynchronously,
 * animating a progress bar and two sprites while it loads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelLoader : MonoBehaviour
{
    public static string levelToLoad = string.Empty;

    public Slider progressBar;
    public Text loadingText;

    public RectTransform godzi;
    public RectTransform godziGlow;

    void Start()
    {
        progressBar.value = 0;

        // When no level was requested, a player with at most one unlocked level goes straight to
        // the current level; anyone else is sent to the menu.
        if (levelToLoad == string.Empty)
        {
            int unlockedLevelsCount = 0;

            foreach (PersistentLevelData data in PersistentDataManager.Instance.levelData)
            {
                if (data.unlocked)
                    unlockedLevelsCount++;
            }

            if (unlockedLevelsCount <= 1)
            {
                levelToLoad = LevelManager.Instance.GetCurrentLevel().name;
            }
            else
            {
                LevelManager.Instance.LoadMenu();
                return;
            }
        }

        AdManager.Instance.HideBanner();
        StartCoroutine(AsyncLoadLevel(levelToLoad));
    }

    IEnumerator AsyncLoadLevel(string levelName)
    {
        // Waits one frame first. timeScale is reset because it is global and may still be 0 from a
        // paused scene.
        yield return null;

        Time.timeScale = 1.0f;
        AsyncOperation operation = SceneManager.LoadSceneAsync(levelName);

        while (!operation.isDone)
        {
            // Unity reports progress only up to 0.9 until the scene is ready to activate, so a
            // progress of 0.45 shows as 0.5 on the bar.
            if (operation.progress <= 0.9f)
            {
                progressBar.value = Mathf.Clamp01(operation.progress / 0.9f);
            }
            else
            {
                progressBar.value = 1.0f;
                loadingText.text = "Starting...";
            }

            Vector3 pos = godzi.localPosition;
            // The sprite moves from y = -48 at 0% to y = 24 at 100%, and the glow moves from x =
            // -504 to x = 504.
            pos.y = (progressBar.value * 72.0f) - 48.0f;
            godzi.localPosition = pos;

            Vector3 posG = godziGlow.localPosition;
            posG.x = (progressBar.value * 1008.0f) - 504.0f;
            godziGlow.localPosition = posG;

            yield return null;
        }
    }
}
