/*
 * Makes the character's material glow in proportion to the remaining rage time, updating every 0.1
 * seconds. While fire breath is active the color is left as it is. Otherwise, a ramp over the
 * first preIgnitionTime seconds of rage raises the emission from zero up to the raw rage time.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(PlayerColliderScript))]
public class PlayerRageEmission : MonoBehaviour
{

    private PlayerColliderScript playerColliderScript;
    private Material material;
    private Color emissionColor;
    private const string EmissiveColour = "_EmissionColor";
    public float preIgnitionTime = 2;

    private static float delay = .1f;
    WaitForSeconds waitForSeconds = new WaitForSeconds(delay);

    private void Start()
    {
        playerColliderScript = GetComponent<PlayerColliderScript>();
        // Reading .material gives this renderer its own material instance, so the glow does not
        // change other objects that share the asset.
        material = GetComponentInChildren<SkinnedMeshRenderer>().material;
        emissionColor = material.GetColor(EmissiveColour);
        StartCoroutine(applyEmission());
    }

    IEnumerator applyEmission()
    {
        float ignitionTime = preIgnitionTime;
        while (true)
        {
            if (playerColliderScript.firebreathTime <= 0)
            {
                // Rage is over
                if (playerColliderScript.rageTime == 0)
                {
                    // reset timer
                    ignitionTime = preIgnitionTime;
                }

                float ragePower = playerColliderScript.rageTime;
                // increase emission power during ignition time
                if (ignitionTime > 0)
                {
                    // lerp power from heat on ignition point to original value
                    ragePower = Mathf.Lerp((preIgnitionTime - ignitionTime) / preIgnitionTime, ragePower, (preIgnitionTime - ignitionTime) / preIgnitionTime);
                    // decrease ignition time
                    ignitionTime -= delay;
                }

                material.SetColor(EmissiveColour, emissionColor * Mathf.LinearToGammaSpace(ragePower));
            }

            yield return waitForSeconds;
        }
    }
}
