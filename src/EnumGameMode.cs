/// <summary>
/// Different type of gamemode
/// </summary>
public enum EnumGameMode
{
    /// <summary>
    /// classic gamemode
    /// </summary>
    CLASSIC,
    /// <summary>
    /// knockdown gamemode
    /// </summary>
    KNOCKDOWN
}
