/// <summary>
/// Bonus type enumeration
/// </summary>
public enum EnumBonusType
{
    /// <summary>
    /// Bonus given when a bonus item is hit.
    /// </summary>
    TYPE_TIME,      // give the remaining time left into player bank
    TYPE_COIN,      // give some coing into player bank
    TYPE_EXTRA      // Let the player have an extra ball
}
