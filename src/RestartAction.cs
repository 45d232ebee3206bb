/// <summary>
/// What the Gameplay scene opens on after a reload. Title comes first, so a fresh RestartData
/// opens the title.
/// </summary>
public enum RestartAction
{
    Title,
    CharacterSelect,
    Game,
}
