/*
 * Runs once a dropped vehicle touches down: removes the parachute object and tweens each engine
 * object ten units up over two to four seconds.
 */
using UnityEngine;
using DG.Tweening;
public class ApcLandingPlatform : MonoBehaviour
{
    public GameObject shute;
    public GameObject[] engines;
    public void OnLanded()
    {
        Destroy(shute);
        foreach (var v in engines)
        {
            v.transform.DOMoveY(transform.position.y + 10, Random.Range(2f, 4f)).OnComplete(() =>
            {
                Destroy(this);
            });
        }
    }
}
