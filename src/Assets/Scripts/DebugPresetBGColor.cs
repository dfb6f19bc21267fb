/*
 * Button handler that sends its Image's color to GameManager.DebugChangeEnvironmentColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPresetBGColor : MonoBehaviour {

    public Image img;

    public void OnClick() {

        GameManager.Instance.DebugChangeEnvironmentColor(img.color);
    }
}
