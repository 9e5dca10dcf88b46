/*
 * Makes the player's material glow during a fire breath. It also owns the countdown of the
 * player's firebreathTime, lowering it each frame while it is positive.
 */
using UnityEngine;

public class FirebreathEmission : MonoBehaviour
{
    public Color firebreathColor;
    private PlayerColliderScript playerColliderScript;
    private Material material;

    private void Start()
    {
        playerColliderScript = GetComponent<PlayerColliderScript>();
        material = GetComponentInChildren<SkinnedMeshRenderer>().material;
    }

    void Update()
    {
        if (playerColliderScript.firebreathTime <= 0.0f)
            return;

        // The glow ramps up as time falls from 4.5 s and fades over the last second. Time 4 gives
        // 0.5, any time from 2.5 down to 1 gives 2, and 0.6 gives 0.6.
        float val = playerColliderScript.firebreathTime < 1.0f ? (playerColliderScript.firebreathTime) : Mathf.Clamp(4.5f - playerColliderScript.firebreathTime, 0.0f, 2.0f);
        material.SetColor("_EmissionColor", firebreathColor * Mathf.LinearToGammaSpace(val));
        playerColliderScript.firebreathTime -= Time.deltaTime;
    }
}
