/// <summary>
/// Plain data: a level, a completion flag, the longs bot and top, and multi.
/// </summary>
public class UnlockData
{
    public int level;
    public bool complete;
    public long bot;
    public long top;
    public int multi;
}
