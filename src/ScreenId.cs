/// <summary>
/// Screen identifiers in snake case; main_screen is the default value.
/// </summary>
public enum ScreenId
{
    main_screen,
    win_screen,
    game_screen,
    profile,
    chapter
}
