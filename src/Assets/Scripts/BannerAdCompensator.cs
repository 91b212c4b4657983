/*
 * Moves or shrinks a UI rect so it clears a banner ad, converting the banner's pixel height into
 * canvas units and adding a quarter as margin. Awake records the rect's starting position and
 * offsets and applies a first adjustment. Update watches the reported banner height and reapplies
 * the adjustment whenever it changes. Once the remove-ads purchase is detected, it restores the
 * original layout and removes the component.
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerAdCompensator : MonoBehaviour
{
    [SerializeField]
    private CanvasScaler canvasScaler;
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private bool squash;
    [SerializeField]
    private bool bannerBottom;
    float bannerHeight;

    private Vector2 startPos;

    private Vector2 offsetMin;
    private Vector2 offsetMax;

    /// <summary>
    /// Canvas-unit banner height plus a 25% margin, or 0 when there is no banner; for example, 100
    /// becomes 125.
    /// </summary>
    private float extensionHeight
    {
        get { return canvasBannerHeight <= 0 ? 0 : canvasBannerHeight * 1.25f; }
    }


    /// <summary>
    /// Scales screen pixels into reference-resolution units: a 150 px banner on a 1920 px tall
    /// screen with a 1080 reference height gives 150/1920*1080 = 84.375.
    /// </summary>
    private float canvasBannerHeight
    {
        get { return bannerHeight / Screen.height * canvasScaler.referenceResolution.y; }
    }


    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        // The baselines are captured once, so each refresh is computed from the original layout
        // instead of stacking on earlier shifts.
        startPos = rectTransform.anchoredPosition;
        offsetMin = rectTransform.offsetMin;
        offsetMax = rectTransform.offsetMax;

        bannerHeight = PluginInterface.AdmobInstance.BannerHeight;


        RefreshBannerAdCompensation();
    }

    void Update ()
    {
        float height = PluginInterface.AdmobInstance.BannerHeight;

        if(IAPContainer.Instance.IsPurchased(IAPKey.RemoveAds) && bannerHeight != 0)
        {
            // With the height at 0, extensionHeight is 0, so the refresh puts back the saved
            // layout before the component is destroyed.
            bannerHeight = 0;
            RefreshBannerAdCompensation();
            Destroy(this);
        }

        else if(height > 1 && height != bannerHeight)
        {
            // Heights of 1 or less are ignored, so a banner that briefly reports 0 does not undo
            // the current offset.
            bannerHeight = height;
            RefreshBannerAdCompensation();
        }
		
	}

    void RefreshBannerAdCompensation()
    {
        // Squash moves only the edge nearest the banner, which shrinks the rect; otherwise the
        // whole rect slides by the full amount.
        if(squash)
        {
            if(bannerBottom)
            {
                rectTransform.offsetMin = new Vector2(offsetMin.x, offsetMin.y + extensionHeight);
            }

            else
            {
                rectTransform.offsetMax = new Vector2(offsetMax.x, offsetMax.y - extensionHeight);
            }
        }

        else
        {
            if(bannerBottom)
            {
                rectTransform.anchoredPosition = new Vector2(startPos.x, startPos.y + extensionHeight);
            }

            else
            {
                rectTransform.anchoredPosition = new Vector2(startPos.x, startPos.y - extensionHeight);
            }
        }
    }

}
