/*
 * Shows or hides the no-ads purchase object so that it always matches whether house ads are
 * loaded, polling that flag every frame and calling SetActive only when the value has changed
 * since the last check.
 */
using UnityEngine;
using static PluginInterface;

public class GemsTab : MonoBehaviour
{
    [SerializeField] GameObject noAdsIAP;

    /// <summary>
    /// Last house-ad state applied to noAdsIAP; Update compares against it so SetActive is not
    /// called on every frame.
    /// </summary>
    bool lastHouseAdActive = false;

    private void Awake()
    {
        lastHouseAdActive = HouseAdInstance.HouseAdsLoaded;
        noAdsIAP.SetActive(lastHouseAdActive);
    }

    private void Update()
    {
        if (lastHouseAdActive != HouseAdInstance.HouseAdsLoaded)
        {
            lastHouseAdActive = HouseAdInstance.HouseAdsLoaded;
            noAdsIAP.SetActive(lastHouseAdActive);
        }
    }
}
