/// <summary>
/// Names the four research lines, numbered 1 to 4 after None, which is 0.
/// </summary>
public enum ResearchType
{
    None = 0,
    Utility,
    Marketing,
    Outsourcing,
    Synergy
}
