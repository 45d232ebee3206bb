/// <summary>
/// Each member needs a case in BBaseUI.PlayUISfx.
/// </summary>
public enum CFUISfx
{
    None,
    ButtonForward,
    ButtonBackward,
    ButtonBigSound,
}
