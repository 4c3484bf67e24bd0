/// <summary>
/// Simple enumeration of color type
/// </summary>
public enum EnumColor
{
    /// <summary>
    /// Two colour values.
    /// </summary>
    RED,
    YELLOW
}
