/// <summary>
/// The names feed the customer's Spine animation names, e.g. "F Enter - Happy".
/// </summary>
public enum CustomerEmotion
{
    Happy,
    Upset,
    Angry,
}
