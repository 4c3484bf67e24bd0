/// <summary>
/// Different type of ball the player can play
/// </summary>
public enum EnumBallType
{
    /// <summary>
    /// The normal ball adds no special effect.
    /// </summary>
    TYPE_NORMAL,        //Regular blue ball 

    /// <summary>
    /// Bomb ball, make other can rising into the sky
    /// </summary>
    TYPE_BOMB,          

    /// <summary>
    /// Candy ball, make other can grow into a big red and angry can
    /// </summary>
    TYPE_CANDY,         

    /// <summary>
    /// Koala with the balloon ball, make other can rotate indefinitly on their Y axis
    /// </summary>
    TYPE_CHEWINGGUM,

    /// <summary>
    /// Ball of discotheque at a disco-party ^^
    /// </summary>
    TYPE_DISCO
}
