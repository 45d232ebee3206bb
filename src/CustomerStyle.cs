/// <summary>
/// The names feed the customer's Spine animation names.
/// </summary>
public enum CustomerStyle
{
    F,
    M,
}
