/// <summary>
/// Names the six investors, numbered 0 to 5 in the listed order.
/// </summary>
public enum InvestorType
{
    Marc_Iceberg,
    Chill_Gates,
    Strawberry_Ice,
    Aunt_Arctica,
    Quack_Sparrow,
    Elon_Tusk
}
