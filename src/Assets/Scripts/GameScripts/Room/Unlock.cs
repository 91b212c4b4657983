/// <summary>
/// Maps a player's room count onto a ladder of ascending unlock thresholds. GetLevel scans the
/// ladder for the index of the last threshold the count has reached, returning -1 below the first
/// (10). The other methods build on that index: GetUnlockData and CalcSliderVal bracket the count
/// between two thresholds to fill a progress bar, IsJustReached detects a crossing, and the
/// modifier methods turn the level into a profit multiplier that starts at 3 and rises by one on
/// every seventh step.
/// </summary>
public class Unlock {
    public Unlock () {}
    public static long[] unlockThresholds = new long[] {
        10,25,50,
        75,100,125,
        150,175,200,
        250,300,350,
        400,450,500,
        550,600,650,
        700,750,800,
        850,900,950,
        1000,1100,1200,
        1300,1400,1500,
        1600,1700,1800,
        1900,2000,2100,
        2200,2300,2400,
        2500,2600,2700,
        2800,2900,3000,
        3100,3200,3300,
        3400,3500,3600,
        3700,3800,3900,
        4000,4200,4400,
        4600,4800,5000,
        5250,5500,5750,
        6000,6250,6500,
        6750,7000,7250,
        7500,8000,8500,
        9000,9500,10000,
        11000,12000,13000,
        14000,15000
    };

    /// <summary>
    /// Gives the fraction of the way from bot to top, e.g. bot 50, top 75 and 60 rooms give 10 / 25
    /// = 0.4.
    /// </summary>
    public static float CalcSliderVal(UnlockData unlockdata, long rooms) {
        long differenceInRoomsThisPoint = unlockdata.top - unlockdata.bot;
        rooms = rooms - unlockdata.bot;
        // (46-45) / (50-45) = 0.2
        float difference = rooms / (float)differenceInRoomsThisPoint;
        return difference;
    }

    /// <summary>
    /// level is index + 2, so 5 rooms (index -1) is level 1 and 60 rooms (index 2) is level 4.
    /// </summary>
    public static UnlockData GetUnlockData(long roomCount) {
        int index = -1;
        for (int i = 0; i < unlockThresholds.Length; i++) {
            if (roomCount >= unlockThresholds[i]) {
                index = i;
            } else {
                break;
            }
        }

        UnlockData data = new UnlockData();


        data.level = index + 2;
        // At 15000 or more rooms the data is marked complete and bot and top keep their default
        // values.
        if (index >= unlockThresholds.Length - 1) {
            data.complete = true;
        } else if (index == -1) {
            data.bot = 0;
            data.top = unlockThresholds[0];
        } else {
            data.bot = unlockThresholds[index];
            data.top = unlockThresholds[index + 1];
        }

        data.multi = GetCurrentUnlockModifierByRoom(roomCount);

        return data;
    }

    /// <summary>
    /// Stops at the first threshold not reached, which relies on the array being ascending; 60
    /// rooms returns 2.
    /// </summary>
    public static int GetLevel(long roomCount) {
        int index = -1;
        for (int i = 0; i < unlockThresholds.Length; i++) {
            if (roomCount >= unlockThresholds[i]) {
                index = i;
            } else {
                break;
            }
        }
        return index;
    }

    public static long GetBuildingsForNextLevel(long roomCount) {
        int level = GetLevel(roomCount);
        // Can't go any higher, and we use this to stre the collection bars max
        if ((level + 1) >= unlockThresholds.Length) {
            return unlockThresholds[unlockThresholds.Length - 1];
        } else {
            return unlockThresholds[level + 1];
        }
    }

    public static bool IsJustReached(long roomCount, int buyCount) {
        // True when adding buyCount crosses at least one threshold, e.g. 45 rooms plus 10 moves
        // from index 1 to 2.
        if (GetLevel(roomCount) != GetLevel(roomCount + buyCount)) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Multiplies one factor per level from 0 up, so level 0 gives 3 and level 6 gives 3^6 * 4.
    /// </summary>
    public static double GetUnlockModifier(long roomCount) {
        double unlockMulti = 1;
        int nextMulti = 3;
        int everySevenLevels = -1;

        for (int i = GetLevel(roomCount); i >= 0; i--) {
            everySevenLevels += 1;
            // only items in every 7th important
            if (everySevenLevels % 7 == 6) {
                nextMulti += 1;
            }
            unlockMulti *= nextMulti;
        }
        unlockMulti = IcyUtils.Utilities.FixMassiveDouble(unlockMulti);

        return unlockMulti;
    }

    /// <summary>
    /// Counts the same steps without multiplying: level 5 returns 3, level 6 returns 4, and level
    /// -1 skips the loop and returns 3.
    /// </summary>
    public static int GetCurrentUnlockModifierByLevel(long level) {
        int nextMulti = 3;
        int everySevenLevels = -1;

        for (long i = level; i >= 0; i--) {
            everySevenLevels += 1;
            // only items in every 7th important
            if (everySevenLevels % 7 == 6) {
                nextMulti += 1;
            }

        }

        return nextMulti;
    }

    public static int GetCurrentUnlockModifierByRoom(long roomCount) {
        return GetCurrentUnlockModifierByLevel(GetLevel(roomCount));
    }
}
