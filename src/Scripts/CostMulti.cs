/// <summary>
/// Buy amounts valued as their count: 1, 10 and 100; Max follows as 101.
/// </summary>
public enum CostMulti
{
    OneTimes = 1,
    TenTimes = 10,
    HundredTimes = 100,
    Max
}
