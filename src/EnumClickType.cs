/// <summary>
/// What a Click button does when tapped
/// </summary>
public enum EnumClickType
{
    /// <summary>
    /// Turns the current ball into that item and uses one.
    /// </summary>
    BOMB,
    CANDY,
    DISCO,
    GUM,

    /// <summary>
    /// Buys one of that item with coins.
    /// </summary>
    BUY_BOMB,
    BUY_CANDY,
    BUY_DISCO,
    BUY_GUM,

    HOME,
    SHOP
}
