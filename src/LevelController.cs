/*
 * At start, sets the scene lighting for the current level's time of day, then matches the camera
 * background to the fog colour.
 */
using UnityEngine;

public class LevelController : MonoBehaviour
{
    public Color dayLightColor;
    public Color nightLightColor;
    public Color nightFogColor;
    public Color nightAmbientColor;

    public bool modifyScene = true;

    Camera gameCamera;
    Light gameLight;

    void Start()
    {
        gameCamera = Camera.main;
        gameLight = FindObjectOfType<Light>();

        Level level = LevelManager.Instance.GetCurrentLevel();
        switch (level.dayTime)
        {
            case DayNightTime.Day:
                // With modifyScene off, day levels keep the scene's own light. Night settings are
                // always applied, at half light intensity.
                if (!modifyScene)
                    break;

                gameLight.intensity = 1.0f;
                gameLight.color = dayLightColor;
                break;

            case DayNightTime.Night:
                gameLight.intensity = 0.5f;
                gameLight.color = nightLightColor;
                RenderSettings.fogColor = nightFogColor;
                RenderSettings.ambientLight = nightAmbientColor;
                break;
        }

        // This runs in both cases, so the background always follows the fog colour in effect,
        // whether or not it was changed.
        gameCamera.backgroundColor = RenderSettings.fogColor;
    }
}
