/*
 * Keeps exactly one tab of a multi-panel pop-up selected. Awake wires every tab's click to
 * SwitchPanel and selects the first tab that is active itself, deselecting all the others.
 * OnDisable runs the same selection again without re-adding handlers, so the pop-up reopens on
 * that default tab. SwitchPanel moves the old tab to the unselected parent and the new one to the
 * selected parent, playing a sound.
 */
using UnityEngine;

public class MultiPanelPopUpManager : MonoBehaviour
{
    [SerializeField] MultiPanelPopUp[] panels;

    [SerializeField] MultiPanelPopUp popUp;

    [SerializeField] Transform selectedParent;
    [SerializeField] Transform unselectedParent;

    public void SwitchPanel(MultiPanelPopUp panel)
    {
        // Clicking the already selected tab, or passing null, changes nothing and plays no sound.
        if (panel == null || panel == popUp) { return; }

        popUp.SwitchActive(false, unselectedParent, true);

        popUp = panel;

        popUp.SwitchActive(true, selectedParent, true);
    }

    void Awake()
    {
        SetDefault(true);
    }

    void SetDefault(bool firstLaunch)
    {
        bool found = false;

        for (int i = 0; i < panels.Length; i++)
        {
            // Copied into a loop-local so that each click handler captures its own panel;
            // capturing the shared loop index would read it after the loop ends.
            MultiPanelPopUp lambdaPanel = panels[i];

            // Handlers are added only on the first launch; AddButtonOnClick also clears old
            // listeners, so repeated calls would not stack.
            if (firstLaunch)
                lambdaPanel.AddButtonOnClick(() =>
                {
                    SwitchPanel(lambdaPanel);
                });

            // The first panel that is active itself becomes selected; if none is, every panel is
            // deselected and popUp keeps its previous value.
            if (!found && lambdaPanel.gameObject.activeSelf)
            {
                found = true;
                popUp = lambdaPanel;

                // The default selection is silent, unlike a selection made by the user.
                lambdaPanel.SwitchActive(true, selectedParent, false);
            }
            else
            {
                lambdaPanel.SwitchActive(false, unselectedParent, false);
            }
        }
    }

    void OnDisable()
    {
        SetDefault(false);
    }
}
