/*
 * Outsourcing research levels lower building costs. Each index sets cost, duration and a percent
 * that rises 5 points every 30 levels, capped at 95. GenerateOutsourcing turns all levels from 0
 * to an index into one compounded multiplier.
 */
using System;
using UnityEngine;
using System.Linq;

public class Outsourcing : Research
{
    public Outsourcing (long index) : base (index) {}
    private int percent;
    private const int basePercent = 50;
    public int Percent { get { return percent; } }
    public override void RefreshData(long index) {
        this.cost = GenerateCost(index);
        duration = (15 * index) + 60;
        // The Min caps the step count at 9, so percent tops out at 50 + 45 = 95 from index 270 on.
        percent = basePercent + 5 * Mathf.Min(Mathf.FloorToInt(index / 30), 9);
    }

    public override string ResearchDescription {
        get {
            return "Building Costs reduced by " + percent + "%";
        }
    }
    public static double GenerateCost(long index) {
        return UpgradeCost(100000 * Math.Pow(5.75, index) / (1 + 10 * Mathf.FloorToInt(index / 40)));
    }

    public static double GenerateOutsourcing(long index) {
        double multi = 1;
        // hopfully this loop isnt too heavy
        for (long i = 0; i <= index; i++) {
            double percent = 1 - IcyUtils.Utilities.Clamp((basePercent + 5d * Mathf.Min(Mathf.FloorToInt(i / 30), 9)) * 0.01f, 0, 1);
            double reducedMulti = multi * percent;
            // stepMulti reduces to 1 / (1 - p). At level 0, p = 0.5 takes multi from 1 to 2, and
            // index 1 gives 4.
            double stepMulti = multi / reducedMulti;
            multi *= stepMulti;
            if (double.IsInfinity(multi) || double.IsNaN(multi) || multi >= double.MaxValue) {
                return double.MaxValue;
            }
        }
        Debug.Log("multi is: " + multi);
        return IcyUtils.Utilities.FixMassiveDouble(multi);
    }
}
