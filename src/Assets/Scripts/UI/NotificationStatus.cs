// What the player answered to the gift notification popup, kept in UserData.NotificationPopupStatus.
public enum NotificationStatus
{
    /// <summary>
    /// Stored as an int. OnNoButton writes NOTHING and OnYesButton writes WAITING.
    /// </summary>
    NOTHING,
    WAITING,
    GiftOpened,
    Done
}
