/// <summary>
/// Names the three builders; NPCLoader uses a value's name as the builder's skin.
/// </summary>
public enum BuilderType
{
    builderLeft,
    builderMiddle,
    builderRight
}
