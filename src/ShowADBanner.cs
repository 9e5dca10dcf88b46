using UnityEngine;

public class ShowADBanner : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Assumes an AdManager exists in the scene.
        AdManager adManager = FindObjectOfType<AdManager>();
        adManager.ShowBanner();
    }
}
