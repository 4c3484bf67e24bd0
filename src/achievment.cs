/// <summary>
/// Marks a string field as holding an achievement id.
/// </summary>
public class achievmentAttribute : System.Attribute
{
}
