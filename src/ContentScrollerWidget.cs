/*
 * Scrolls a horizontal ScrollRect by 0.6 of its normalized range per button press, clamped to
 * 0..1. It jumps at once while time is slowed or paused, and otherwise eases there over half a
 * second with DOTween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ContentScrollerWidget : MonoBehaviour
{
    public GameObject gridScrollRight;
    public GameObject gridScrollLeft;
    public ScrollRect scrollRect;

    void Awake()
    {
        // Falls back to the ScrollRect on the same object when none is assigned in the inspector.
        if (scrollRect == null)
        {
            scrollRect = GetComponent<ScrollRect>();
        }
    }
    void Start()
    {
        scrollRect.horizontalNormalizedPosition = 0f;
    }
    public void OnScrollRightPressed()
    {
        float scrollBegin = scrollRect.horizontalNormalizedPosition;
        if (Time.timeScale < 1f)
        {
            // DOTween tweens run on scaled time by default, so at timeScale 0 a tween would not
            // advance and the position is set directly instead. Example: 0.7 + 0.6 clamps to 1.
            scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(scrollBegin + 0.6f);
        }
        else
        {
            DOTween.To(() => scrollRect.horizontalNormalizedPosition, x => scrollRect.horizontalNormalizedPosition = x, Mathf.Clamp01(scrollBegin + 0.6f), 0.5f)
                .SetEase(Ease.InQuint)
                .OnUpdate(delegate () { });
        }
    }
    public void OnScrollLeftPressed()
    {
        float scrollBegin = scrollRect.horizontalNormalizedPosition;
        if (Time.timeScale < 1f)
        {
            scrollRect.horizontalNormalizedPosition = Mathf.Clamp01(scrollBegin - 0.6f);
        }
        else
        {
            DOTween.To(() => scrollRect.horizontalNormalizedPosition, x => scrollRect.horizontalNormalizedPosition = x, Mathf.Clamp01(scrollBegin - 0.6f), 0.5f)
                .SetEase(Ease.InQuint);
        }
    }
}
