// The invite-friends popup: opened by UIManager, closed by its buttons as every MenuPopup.
public class InvitePopup : MenuPopup
{
}
