/*
 * Shows the investors tab once the tutorial phase reaches at least Investing. It checks in Awake
 * and then every frame while the tab is not active in the hierarchy.
 */
using UnityEngine;
using PopUps;

public class UpgradesPopUp : PopUp {

    [SerializeField] private GameObject investorsTab;

    protected override void Awake()
    {
        base.Awake();
        investorsTab.SetActive(PlayerData.Instance.TutorialPhase >= TutorialPhase.Investing);
    }

    private void Update()
    {
        if(!investorsTab.activeInHierarchy) {
            investorsTab.SetActive(PlayerData.Instance.TutorialPhase >= TutorialPhase.Investing);
        }
    }

}
