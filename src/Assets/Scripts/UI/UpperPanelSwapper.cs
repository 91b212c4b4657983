/*
 * Shows the upper panel while this component is enabled, and hides it when disabled.
 */
using UnityEngine;

public class UpperPanelSwapper : MonoBehaviour {

    [SerializeField]
    private GameObject upperPanel;

	private void OnEnable()
    {
        upperPanel.SetActive(true);
    }

    private void OnDisable()
    {
        upperPanel.SetActive(false);
    }
}
