/// <summary>
/// Formation of can 
/// </summary>
public enum FormationType
{
    /// <summary>
    /// Ways to stack blocks on a desk.
    /// </summary>
    SINGLE,
    TOWEROFTWO,
    TOWEROFTHREE,
    PYRAMIDOFTHREE,
    PYRAMIDOFSIX
}
