/*
 * Stores one investor's type and number of bought levels, and derives its prices and effect values
 * from them. Each level costs twice the one before.
 */
using System;

[Serializable]
public class Investor
{
    public InvestorType type;
    public int count;

    public Investor(InvestorType _type)
    {
        type = _type;
    }

    /// <summary>
    /// The next level's price is CalcCost(count): with 3 levels bought it is 2^3 = 8.
    /// </summary>
    public double CostForNextLevel { get { return CalcCost(count); } }

    // prestige points spent on every level bought so far
    public double CostTotal
    {
        get
        {
            // Sums CalcCost for levels 0 to count - 1, so 3 bought levels give 1 + 2 + 4 = 7; with
            // count 0 the total is 0.
            double total = 0;
            for (int i = 0; i < count; i++)
            {
                total += CalcCost(i);
            }
            return total;
        }
    }

    public static double CalcCost(int level)
    {
        return IcyUtils.Utilities.FixMassiveDouble(Math.Pow(2, level));
    }

    public static double InvestorMulti(InvestorType type, int count)
    {
        // Marc_Iceberg gives 2 with no levels plus 1 per level, Chill_Gates 5 per level, and
        // Quack_Sparrow 1 per level. Every other type doubles per level, e.g. 3 levels give 2^3 =
        // 8.
        switch (type)
        {
            case InvestorType.Marc_Iceberg:
                // % of profit per prestige point
                return 2 + count;
            case InvestorType.Chill_Gates:
                // free rooms of every shop
                return 5 * count;
            case InvestorType.Quack_Sparrow:
                // extra research levels
                return count;
            default:
                // cafe profit, mall profit, upgrade cost divider
                return IcyUtils.Utilities.FixMassiveDouble(Math.Pow(2, count));
        }
    }

    public static void TextInfo(out string name, out string description, InvestorType type)
    {
        // Underscores become spaces, so Marc_Iceberg shows as "Marc Iceberg"; any type not listed
        // gets the half-price text.
        name = type.ToString().Replace('_', ' ');
        switch (type)
        {
            case InvestorType.Marc_Iceberg:
                description = "+1% profit per prestige point";
                break;
            case InvestorType.Chill_Gates:
                description = "+5 free buildings of every shop";
                break;
            case InvestorType.Strawberry_Ice:
                description = "Cafe profits x2";
                break;
            case InvestorType.Aunt_Arctica:
                description = "Shopping Mall profits x2";
                break;
            case InvestorType.Quack_Sparrow:
                description = "+1 level to every research";
                break;
            default:
                description = "Upgrades half price";
                break;
        }
    }
}
