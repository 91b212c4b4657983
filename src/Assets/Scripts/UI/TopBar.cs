/*
 * Shows the player's money, its definition text and gem count in the top bar, and can pulse the
 * coin label or save a screenshot. The first Awake registers this object as the static singleton
 * and destroys any later copy. Start and every OnGUI call rewrite all three labels from
 * PlayerData.Instance, which must exist before this component starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using IcyUtils;
using System;

public class TopBar : MonoBehaviour {

    // CLASS MEMBER VARIABLES
    //
    static TopBar instance = null;

    #region instance variables
    [SerializeField]
    private TextMeshProUGUI moneyTextMesh, definitionTextMesh, gemTextMesh;

    #region properties
    /// <summary>
    /// returns the singleton instance
    /// </summary>
    public static TopBar Instance
    {
        get { return instance; }
    }
    #endregion

    #endregion
    #region Unity event functions
    #region Awake
    
    //
    // Awake is called when the script instance is being loaded.
    //  
    void Awake()
    {
        // delete excess singleton
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        // assign singleton
        instance = this;


    }
    #endregion
    #endregion
    #region UI consistency

    #region ScreenCapTesting

    public void ScreenCapTesting()
    {
        // The name carries the current time as a file time, so captures taken at different moments
        // get different names; the second argument captures at twice the screen resolution.
        ScreenCapture.CaptureScreenshot("Screenshot - " + DateTime.Now.ToFileTime() + ".png", 2);
    }

    #endregion

    #region FlashMoney

    public void FlashMoney()
    {
        // Stopping first restarts the pulse instead of letting two coroutines write the scale at
        // once.
        StopAllCoroutines();
        StartCoroutine(FlashMoneyText());
    }

    #region FlashMoneyText

    IEnumerator FlashMoneyText()
    {
        float t = 0;
        // t grows by deltaTime * 10 each frame, so each loop lasts about 0.1 seconds and the whole
        // pulse about 0.2.
        float speed = 10;
        float standardScale = 1f;
        float bigScale = 1.25f;

        while (t < 1)
        {
            t = Mathf.Clamp01(t + (Time.deltaTime * speed));
            float clampT = Utilities.PowerClamp(t, 2);
            float s = Mathf.Lerp(standardScale, bigScale, clampT);
            moneyTextMesh.rectTransform.localScale = new Vector3(s, s, s);
            yield return null;
        }
        t = 0;

        while (t < 1)
        {
            t = Mathf.Clamp01(t + (Time.deltaTime * speed));
            float clampT = Utilities.PowerClampMinus1(t, 2);
            float s = Mathf.Lerp(standardScale, bigScale, clampT);
            moneyTextMesh.rectTransform.localScale = new Vector3(s, s, s);
            yield return null;
        }

    }

    #endregion

    #endregion

    #endregion
    #region Unity Functions

    private void Start()
    {
        RefreshUI();
    }

    void OnGUI()
    {
        // OnGUI can run several times per frame, so the labels follow money changes without any
        // caller notifying the bar.
        RefreshUI();
    }

    void RefreshUI()
    {
        moneyTextMesh.text = "<sprite=\"icon_sprites_atlas\" name=\"Coin\">" + Utilities.LargeNumToString(PlayerData.Instance.Money);

        definitionTextMesh.text = Utilities.CostToMoneyDefine(PlayerData.Instance.Money);

        gemTextMesh.text = "<sprite=\"icon_sprites_atlas\" name=\"GemBorder\">" + PlayerData.Instance.Gems.ToString();
    }

    private void OnDestroy()
    {
        // Only the registered object clears the reference, so a destroyed duplicate leaves the
        // live singleton in place.
        if (instance == this)
            instance = null;
    }
    #endregion
}
