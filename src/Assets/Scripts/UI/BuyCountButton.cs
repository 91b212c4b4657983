/*
 * Shows the buy multiplier stored in PlayerData as a label, and on click asks PlayerData to change
 * it and plays a pop-out sound. The label is redrawn in Start and in every OnGUI call, so it also
 * follows changes made elsewhere.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuyCountButton : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI countText;

    private CostMulti multiplier
    {
        get
        {
            return PlayerData.Instance.costMulti;
        }
    }

    public void OnClick()
    {
        PlayerData.Instance.ChangeCostMulti();
        SoundController.Instance.PlaySoundOneShot(SoundType.popUpOut);
    }

    private void Start()
    {
        RefreshUI();
    }

    void OnGUI()
    {
        RefreshUI();
    }

    /// <summary>
    /// A multiplier value outside the four cases below leaves the label unchanged.
    /// </summary>
    void RefreshUI()
    {
        switch (multiplier)
        {
            case CostMulti.OneTimes:
                countText.text = "X 1";
                break;
            case CostMulti.TenTimes:
                countText.text = "X 10";
                break;
            case CostMulti.HundredTimes:
                countText.text = "X 100";
                break;
            case CostMulti.Max:
                countText.text = "MAX";
                break;
        }
    }

}
