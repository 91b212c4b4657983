/*
 * Animates one tab of a multi-panel pop-up and shows or hides the panel that belongs to it. A
 * progress value t between 0 and 1 moves up or down each GUI call. t drives the tab's height, with
 * an overshoot before it settles, and blends its colours between the unselected and selected
 * looks. The selected tab is made non-interactable, and the manager calls SwitchActive to move it
 * between parents. While the pop-up is setting up, Update pins the tab to the scale and position
 * recorded in Awake.
 */
using UnityEngine;
using PopUps;
using UnityEngine.UI;
using TMPro;

public class MultiPanelPopUp : PressedDownButton
{
    [Header("Images For Color Change")]
    [SerializeField] Image[] TabImages;

    /// <summary>
    /// The selected and unselected colours are mirror images: the tab background turns white while
    /// the text turns blue, and the reverse.
    /// </summary>
    static Color selectedTextColor = new Color(59.0f / 255.0f, 130.0f / 255.0f, 204.0f / 255.0f);
    static Color unselectedTextColor = new Color(1.0f, 1.0f, 1.0f);

    static Color selectedColor = new Color(1.0f, 1.0f, 1.0f);
    static Color unselectedColor = new Color(59.0f / 255.0f, 130.0f / 255.0f, 204.0f / 255.0f);

    [Header("Tab Button")]
    [SerializeField] Button tabButton;
    [SerializeField] TextMeshProUGUI textMesh;

    [Header("Activating Panel")]
    [SerializeField] GameObject panel;
    public bool PanelIsActive { get { return panel.activeInHierarchy; } }

    /// <summary>
    /// Selection progress from 0 (unselected look) to 1 (selected look).
    /// </summary>
    float t;

    RectTransform tabRect;

    /// <summary>
    /// Heights reached along t: 140 at t = 0, 180 at t = restTransition, and 165 at t = 1.
    /// </summary>
    float maxHeight = 180f;
    float restHeight = 165f;
    float minHeight = 140f;

    float restTransition = 0.85f;

    [Tooltip("transition speed in seconds")]
    [SerializeField] float speed = 3f;

    [SerializeField] PopUp popup;
    private Vector2 anchoredPosition;

    void Awake()
    {
        tabRect = tabButton.GetComponent<RectTransform>();

        anchoredPosition = tabRect.anchoredPosition;
    }

    public void AddButtonOnClick(UnityEngine.Events.UnityAction call)
    {
        // Old listeners are cleared first, so calling this again replaces the handler instead of
        // adding a second one.
        tabButton.onClick.RemoveAllListeners();
        tabButton.onClick.AddListener(call);
    }

    void Update()
    {
        // Holds the tab at its original layout while the pop-up reports it is setting up.
        if (popup.InSetUp)
        {
            tabRect.localScale = new Vector3(1, 1, 1);
            tabRect.anchoredPosition = anchoredPosition;
        }
    }

    void OnEnable()
    {
        // Snaps the animation to its end state when enabled, so the already selected
        // (non-interactable) tab appears fully selected without animating in.
        t = tabButton.interactable ? 0 : 1;
    }

    void RefreshUI()
    {
        // A selected tab (not interactable) always moves towards 1. An unselected tab moves
        // towards 1 while held and back towards 0 when released.
        float forwards = tabButton.interactable ? Pressed ? 1 : -1 : 1;

        // Each call moves t by deltaTime / speed and clamps it, so a full sweep takes about speed
        // seconds of accumulated delta time.
        t = Mathf.Clamp01(t + forwards * Time.deltaTime / speed);

        Vector2 newSize = tabRect.sizeDelta;

        float newHeight;

        // For example, t = 0.425 gives 140 + (180 - 140) * 0.5 = 160; t = 0.925 is halfway from
        // 180 to 165, giving 172.5.
        if (t > restTransition)
            newHeight = Mathf.Lerp(maxHeight, restHeight, (t-restTransition) / (1-restTransition));
        else
            newHeight = Mathf.Lerp(minHeight, maxHeight, t / restTransition);

        newSize.y = newHeight;

        tabRect.sizeDelta = newSize;

        Color newColor = Color.Lerp(unselectedColor, selectedColor, t);
        Color newTextColor = Color.Lerp(unselectedTextColor, selectedTextColor, t);

        for (int i = 0; i < TabImages.Length; i++)
        {
            TabImages[i].color = newColor;
        }
        textMesh.color = newTextColor;
    }

    void OnGUI()
    {
        RefreshUI();
    }

    public void SwitchActive(bool active, Transform parent, bool sound)
    {
        tabButton.transform.SetParent(parent);
        // The selected tab is made non-interactable, which also makes RefreshUI drive it towards
        // the selected look.
        tabButton.interactable = !active;
        panel.SetActive(active);
        if(sound)
            SoundController.Instance.PlaySoundOneShot(SoundType.popUpOut);
    }
}
