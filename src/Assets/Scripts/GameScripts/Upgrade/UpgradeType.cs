/// <summary>
/// Names the four kinds of upgrade, numbered 0 to 3 in the listed order.
/// </summary>
public enum UpgradeType
{
    AutoBuy,
    BuildSpeedUp,
    CostReduction,
    MultiplyProfit
}
