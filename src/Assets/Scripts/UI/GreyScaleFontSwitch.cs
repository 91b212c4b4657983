/*
 * Matches text materials to a button's state. On every OnGUI call, each group's texts get their
 * standard material while the button is interactable, and their greyscale material otherwise.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GreyScaleFontSwitch : MonoBehaviour {

    [Serializable]
    public struct GreyScaleFonts
    {
        public List<TextMeshProUGUI> textMeshes;
        public Material standard;
        public Material greyscale;
    }

    [SerializeField]
    private List<GreyScaleFonts> fontSettings;
    [SerializeField]
    private Button button;

    void OnGUI()
    {
        // Read once per call so that every group uses the same state.
        bool buttonInteractable = button.IsInteractable();
        foreach (var fontSetting in fontSettings)
        {
            Material usedMat = buttonInteractable ? fontSetting.standard : fontSetting.greyscale;
            foreach (TextMeshProUGUI tmp in fontSetting.textMeshes)
            {
                tmp.fontMaterial = usedMat;
            }
        }
    }
}
