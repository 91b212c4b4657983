/*
 * Scrolls the attached ScrollRect to its top on every enable and whenever ResetScroll is called.
 * ResetScroll fetches the component itself if Awake has not run yet.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewReset : MonoBehaviour {

    private ScrollRect scrollview;

    private void Awake()
    {
        scrollview = GetComponent<ScrollRect>();
    }

    public void ResetScroll()
    {
        if (scrollview == null)
        {
            scrollview = GetComponent<ScrollRect>();
        }
        scrollview.verticalNormalizedPosition = 1.0f;
    }

    private void OnEnable()
    {
        ResetScroll();
    }
}
