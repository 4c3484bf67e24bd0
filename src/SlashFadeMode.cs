/// <summary>
/// Different type of Slash Fade system
/// </summary>
public enum SlashFadeMode
{
    /// <summary>
    /// Two fade styles.
    /// </summary>
    Square,
    Linear
}
