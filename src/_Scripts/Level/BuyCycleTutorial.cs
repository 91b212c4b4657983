/*
 * Sets the cost multiplier to HundredTimes on wake and to Max before base click handling.
 */
using UnityEngine;

public class BuyCycleTutorial : Tutorial
{
    private int clicks;

    void Awake () {
        PlayerData.Instance.ChangeCostMulti(CostMulti.HundredTimes);
    }

    public override void OnClick()
    {
        PlayerData.Instance.ChangeCostMulti(CostMulti.Max);
        base.OnClick();
    }
}
