// The pages of UIManager.menuPages, by index.
public enum MenuPages
{
    /// <summary>
    /// The numbers are set by hand, so moving a member keeps its number, and a new member needs a
    /// number not yet used.
    /// </summary>
    MAIN_PAGE = 0,
    GAMEPLAY = 1,
    LEVEL_SELECTOR = 2,
    GAMEMODS = 3,
    MOD_LEVEL_SELECTOR = 4,
    CHARACTER_SELECT = 5,
    GAMEOVER = 6,
    WIN = 7,
    ABOUT_US = 8,
    GIFT = 9,
    WIN_A_PRIZE = 10,
    CREDIT = 11,
    CREDIT_MODE = 12,
    LOADING = 13,
    TUTORIAL = 14
}
