/*
 * Base for animated popups. Open shows the background and plays the open clip; closing cross-fades
 * to the close clip and hides the background once no animation is playing. Subclasses register Ok
 * and Cancel delegates that the buttons call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuPopup : MonoBehaviour
{
    public delegate void OnCancel();
    public delegate void OnOk();
    [SerializeField]
    protected Animation anim;
    protected OnCancel onCancel;
    protected OnOk onOk;
    [SerializeField]
    GameObject background;

    /// <summary>
    /// A null Ok delegate makes the Ok button just close the popup.
    /// </summary>
    protected void SetButtons(OnCancel _onCancel,OnOk _onOk)
    {
        onCancel = _onCancel;
        onOk = _onOk;

    }
    protected void ClearDelegates()
    {
        onOk = null;
        onCancel = null;
    }
    public void Open()
    {
        background.SetActive(true);
        if (anim != null)
        {
            anim.Play("OpenAnim");
        }
    }
    public void Close() //if there is an animation then, play the close animation before hiding it.
    {
        Debug.Log("Close popup");
        if (anim != null)
        {
            anim.CrossFade("CloseAnim");
            StartCoroutine(CloseAnimEnumerator());
        } else
        {
            background.SetActive(false);
        }
    }

    //use case if the popup has only one ok button.
    protected void SetButtons(OnOk _onOk)
    {
        onOk = _onOk;
    }
    /// <summary>
    /// A set Ok delegate runs instead of closing, so it must close the popup itself if needed.
    /// </summary>
    public void OnOkBtn()
    {
        
        Debug.Log(onOk == null);
        if(onOk != null)
        {
            onOk();
            Debug.Log("OnOkBtnCalled");

        } else
        {
            Close();
        }
    }
    /// <summary>
    /// Runs the Cancel delegate if there is one, then always closes.
    /// </summary>
    public void OnCancelBtn()
    {
        if(onCancel != null)
        {
            onCancel();
        }
        if(anim != null)
        {
            anim.CrossFade("CloseAnim");
            StartCoroutine(CloseAnimEnumerator());
        } else
        {
            background.SetActive(false);
        }
        
        
    }

    /// <summary>
    /// Polls at each frame end until the close clip stops, then hides the background.
    /// </summary>
    System.Collections.IEnumerator CloseAnimEnumerator()
    {
        while(anim.isPlaying == true)
        {
            yield return new WaitForEndOfFrame();
        }

        background.SetActive(false);
    }
}
