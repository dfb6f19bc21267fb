/*
 * Fills in and opens a popup with a single button, and can turn that button into a disabled,
 * animated loading label. OpenPopup clears earlier delegates before binding the new OK callback.
 * StartWaitAnim disables the button and starts a coroutine that changes the label every second;
 * ChangeText or ClosePopup stops it and re-enables the button.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class InformationPopup : MenuPopup
{
    [SerializeField]
    private Text title;

    [SerializeField]
    private Text info;

    [SerializeField]
    private Text okText;

    [SerializeField]
    private Button onBtn;

    private bool waitAnimStarted;
    private int dotsCounter;

    public void OpenPopup(string _title, string _info, string _okText, OnOk _onOk)
    {
        ClearDelegates();
        title.text = _title;
        info.text = _info;
        okText.text = _okText;
        SetButtons(_onOk);
        Open();
    }

    public void ClosePopup()
    {
        if (waitAnimStarted)
        {
            // StopCoroutine with a string only stops coroutines that were started with the same
            // string, which is why StartWaitAnim starts WaitAnim by name.
            StopCoroutine("WaitAnim");
            waitAnimStarted = false;
            onBtn.interactable = true;
        }
        Close();
    }

    public void StartWaitAnim()
    {
        dotsCounter = 1;
        waitAnimStarted = true;
        onBtn.interactable = false;
        StartCoroutine("WaitAnim");
    }

    private IEnumerator WaitAnim()
    {
        while (waitAnimStarted)
        {
            // dotsCounter starts at 1, so the label cycles with one extra dot per second: 1 gives
            // "Loading.", 2 gives "Loading..", 3 gives "Loading...", and 4 starts again at one
            // dot.
            if (dotsCounter % 3 == 0)
            {
                okText.text = "Loading...";
            }
            else if (dotsCounter % 3 == 2)
            {
                okText.text = "Loading..";
            }
            else
            {
                okText.text = "Loading.";
            }
            dotsCounter++;
            yield return new WaitForSeconds(1f);
        }
    }

    public void ChangeText(string _btnText, string _infoText)
    {
        // Unlike ClosePopup, ChangeText stops the animation and re-enables the button without
        // checking whether the animation had started.
        StopCoroutine("WaitAnim");
        waitAnimStarted = false;
        onBtn.interactable = true;
        okText.text = _btnText;
        info.text = _infoText;
    }

    public void PlaySound()
    {
        GameManager.Instance.audioManager.PlayButtonSound();
    }
}
