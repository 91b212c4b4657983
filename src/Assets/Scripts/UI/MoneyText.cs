/*
 * Fills a value label and a definition label, and lays out the value according to whether a
 * definition exists. A number is fixed and formatted by IcyUtils with a coin or prestige sprite
 * prefix, and its definition comes from CostToMoneyDefine. A plain string gets an empty
 * definition.
 */
using System;
using UnityEngine;
using TMPro;

[Serializable]
public class MoneyText
{
    [SerializeField] private TextMeshProUGUI value;
    [SerializeField] private TextMeshProUGUI definition;
    public bool percent = false;

    [SerializeField] private bool autoSizeSolo = false;

    [SerializeField] private TextAlignmentOptions 
        valueAlignmentWith = TextAlignmentOptions.MidlineRight,
        valueAlignmentAlone = TextAlignmentOptions.Center;

    public bool money = true;

    [SerializeField] [Range(0,1)] private float midPoint = 0.3f;

    [SerializeField] private float valuePixelsFromBottom = 16;

    public void UpdateValue(string text)
    {
        UpdateValue(text, string.Empty);
    }

    public void UpdateValue(double val)
    {
        val = IcyUtils.Utilities.FixMassiveDouble(val);
        string num = money ? "<sprite=\"icon_sprites_atlas\" name=\"Coin\">" + IcyUtils.Utilities.LargeNumToString(val) : "<sprite=\"icon_sprites_atlas\" name=\"Prestige\">" +  IcyUtils.Utilities.LargeNumToString(val);
        string define = IcyUtils.Utilities.CostToMoneyDefine(val);
        UpdateValue(num, define);
    }

    private void UpdateValue(string num, string define)
    {
        Vector2 valAnchMin = value.rectTransform.anchorMin;
        var valOffset = value.rectTransform.offsetMin;

        // With no definition, the value spans the full height and sits valuePixelsFromBottom above
        // the bottom. Otherwise its bottom anchor rises to midPoint (for example 0.3 of the
        // height) with no offset.
        if (string.IsNullOrEmpty(define))
        {
            if (autoSizeSolo) value.enableAutoSizing = true;

            valAnchMin.y = 0;
            valOffset.y = valuePixelsFromBottom;

            value.alignment = valueAlignmentAlone;
        }
        else
        {
            if (autoSizeSolo) value.enableAutoSizing = false;

            valAnchMin.y = midPoint;

            value.alignment = valueAlignmentWith;

            valOffset.y = 0;
        }

        // anchorMin and offsetMin are struct values, so the edited copies have to be written back
        // to take effect.
        value.rectTransform.offsetMin = valOffset;
        value.rectTransform.anchorMin = valAnchMin;
        value.text = num;
        if (percent)
        {
            value.text += "%";
        }
        definition.text = define;
    }
}
