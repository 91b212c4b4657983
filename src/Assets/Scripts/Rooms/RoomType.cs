/// <summary>
/// Names the ten shop types, numbered 0 to 9 in the listed order.
/// </summary>
public enum RoomType
{
    Apartment,
    Cafe,
    Workshop,
    Restaurant,
    ShoppingMall,
    RadioStation,
    ChemicalFactory,
    TVStation,
    Bank,
    ScienceCenter
}
