/// <summary>
/// Enumeration of box type
/// </summary>
public enum EnumBoxType
{
    /// <summary>
    /// Chooses which child shape a block shows.
    /// </summary>
    SQUARE,
    TRIANGLE
}
