// A confirmation popup that can wait, with its idle animation, while something is fetched.
public class FetchPopup : ConfirmationPopup
{
    /// <summary>
    /// Starts the inherited wait animation and changes nothing else.
    /// </summary>
    public void StartIdleAnim()
    {
        StartWaitAnim();
    }
}
