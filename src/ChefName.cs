/// <summary>
/// An enum of two chef names, Lorraine at 0 and Benedict at 1.
/// </summary>
public enum ChefName
{
    Lorraine,
    Benedict,
}
