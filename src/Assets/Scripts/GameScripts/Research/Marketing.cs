/*
 * Marketing research levels: each index sets a cost, a duration and a profit bonus that grows 5
 * points every 40 levels. GenerateMarketing folds every level from 0 to an index into one
 * compounded profit multiplier.
 */
using System;
using UnityEngine;

public class Marketing : Research {
    public Marketing (long index) : base (index) {}
    private int percent;
    private const int basePercent = 25;
    public int Percent { get { return percent; } }
    public override void RefreshData(long index) {
        this.cost = GenerateCost(index);
        this.duration = (20 * index) + 60;
        // Integer division makes the bonus step, so index 85 gives 85 / 40 = 2 and a percent of 25
        // + 10 = 35.
        percent = basePercent + 5 * Mathf.FloorToInt(index / 40);
    }

    public override string ResearchDescription {
        get {
            return "Increase all profits by " + percent + "%";
        }
    }
    public static double GenerateCost(long index) {
        return UpgradeCost(100000 * Math.Pow(5.75, index) / (1 + 10 * Mathf.FloorToInt(index / 40)));
    }

    public static double GenerateMarketing(long index) {
        // This mutli has no max
        double profit = 1;
        // Each level multiplies in its own bonus, so index 1 gives 1.25 × 1.25 = 1.5625. An
        // overflow stops the loop at double.MaxValue.
        for (long i = 0; i <= index; i++) {
            profit *= 1 + ((basePercent + 5 * Mathf.FloorToInt(i / 40)) / 100d);
            if (double.IsInfinity(profit) || double.IsNaN(profit) || profit >= double.MaxValue) {
                return double.MaxValue;
            }
        }
        profit = IcyUtils.Utilities.FixMassiveDouble(profit);
        return profit;
    }
}
