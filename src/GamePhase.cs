/// <summary>
/// Station indices into GameManager's phases, for SwitchPhase.
/// </summary>
public static class GamePhase
{
    public const int Cook = 1;
}
