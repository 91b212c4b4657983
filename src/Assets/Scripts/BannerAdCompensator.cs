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
    float showingBanner;

    private Vector2 startPos;

    private Vector2 offsetMin;
    private Vector2 offsetMax;

    private float extensionHeight
    {
        get { return testAdHeight <= 0 ? 0 : testAdHeight * 1.25f; }
    }


    private float testAdHeight
    {
        get { return showingBanner / Screen.height * canvasScaler.referenceResolution.y; }
    }


    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        startPos = rectTransform.anchoredPosition;
        offsetMin = rectTransform.offsetMin;
        offsetMax = rectTransform.offsetMax;

        showingBanner = PluginInterface.AdmobInstance.BannerHeight;


        RefreshBannerAdCompensation();
    }

    void Update ()
    {
        float height = PluginInterface.AdmobInstance.BannerHeight;

        if(IAPContainer.Instance.IsPurchased(IAPKey.RemoveAds) && showingBanner != 0)
        {
            showingBanner = 0;
            RefreshBannerAdCompensation();
            Destroy(this);
        }

        else if(height > 1 && height != showingBanner)
        {
            showingBanner = height;
            RefreshBannerAdCompensation();
        }
		
	}

    void RefreshBannerAdCompensation()
    {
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
