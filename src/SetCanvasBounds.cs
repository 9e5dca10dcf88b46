/*
 * Fits this RectTransform to the screen safe area once at start, widened horizontally, by turning
 * the area's pixel rectangle into normalized anchors.
 */
using UnityEngine;

public class SetCanvasBounds : MonoBehaviour
{
    RectTransform panel; //Reference of panel
    Rect lastSafeArea = new Rect(0, 0, 0, 0);                 //Use to store Safe area

    void ApplySafeArea (Rect area)
    {
        Vector2 minAnchor = area.position;
        Vector2 maxAnchor = area.position + area.size;

        // Example: a safe area from x 100 to 1900 on a 2000-pixel-wide screen gives anchors 0.05
        // and 0.95.
        minAnchor.x /= Screen.width;
        minAnchor.y /= Screen.height;
        maxAnchor.x /= Screen.width;
        maxAnchor.y /= Screen.height;

        panel.anchorMin = minAnchor;
        panel.anchorMax = maxAnchor;

        lastSafeArea = area;
    }

    void Start () {
        panel = GetComponent<RectTransform>();
        if (!panel)
        {
            Debug.Log("No suitable panel for SetCanvasBounds");
            return;
        }


        Rect region = Screen.safeArea;
        // Widens both sides by a quarter of the left inset, so xMin 100 becomes 75 and xMax 1900
        // becomes 1925.
        var adjustX = region.xMin / 4;
        region.xMin -= adjustX;
        region.xMax += adjustX;
        if (region != lastSafeArea)
        {
            ApplySafeArea(region);
        }
    }
	
}
