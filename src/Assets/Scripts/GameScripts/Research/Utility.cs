/*
 * Utility research levels make rooms earn faster. Each index sets cost, duration and a percent
 * that rises 5 points every 500 levels. GenerateUtility walks each level up to an index and puts
 * its step into the room's speed until the cycle time reaches 1, then into profit, and stores both
 * on the room's save data.
 */
using System;
using UnityEngine;

public class Utility : Research {
    public Utility (long index) : base (index) {}
    private int percent;
    private const int basePercent = 20;
    public int Percent { get { return percent; } }
    public override void RefreshData(long index) {
        this.cost = GenerateCost(index);
        duration = (15 * index) + 60;
        percent = basePercent + 5 * Mathf.FloorToInt(index / 500);
    }

    public override string ResearchDescription {
        get {
            return "All profits faster by " + percent + "%";
        }
    }

    public static double GenerateCost(long index) {
        // The offset of 10 prices index 0 as 10 × 4^10 + 7^10 before squaring.
        index += 10;
        return UpgradeCost(index * Math.Pow(4, 10) + Math.Pow(7, index));
    }

    public static double GenerateUtility(int index, RoomGameData roomData, RoomPlayerData roomSaveData) {
        double speed = 1f;
        double profit = 1f;

        for (int i = 0; i <= index; i++) {
            // Every 500 levels it should also be increased
            double percent = (basePercent + 5 * Mathf.Floor(i / 500f)) * 0.01f;
            double remainingFraction = 1 - percent;
            // Removing p of the time divides the time by 1 - p, so p = 0.2 gives 1.25.
            double profitMulti = 1 / remainingFraction;
            // With baseTimeTaken 2, the first four steps raise speed to 2.44, because 2 / 1.953 is
            // still above 1. The fifth step goes into profit.
            if (roomData.baseTimeTaken / speed <= 1f) {
                // increase profit
                profit *= IcyUtils.Utilities.FixMassiveDouble(profitMulti);
                if (double.IsInfinity(profit) || double.IsNaN(profit) || profit >= double.MaxValue) {
                    profit = double.MaxValue;
                }
            } else {
                // increase speed
                Debug.Log("speedMulti *= " + profitMulti);
                speed *= IcyUtils.Utilities.FixMassiveDouble(profitMulti);
                if (double.IsInfinity(speed) || double.IsNaN(speed) || speed >= double.MaxValue) {
                    speed = double.MaxValue;
                }
            }
        }
        Debug.Log("new Utility profit Multi: " + profit);
        roomSaveData.utilityProfitMulti = profit;
        roomSaveData.utilitySpeedMulti = speed;
        // Results go out only through roomSaveData, and the returned value is always 0.
        return 0f;
    }
}
