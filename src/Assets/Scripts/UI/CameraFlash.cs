/*
 * Shows the flash image for flashTime seconds, then hides it; calling Flash again first stops a
 * flash that is still running, so the image then stays for a full flashTime from the new call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// A white flash over the screen for a moment.
public class CameraFlash : MonoBehaviour
{
    [SerializeField]
    private Image flashImage;
    public float flashTime = 0.15f;

    public void Flash()
    {
        StopCoroutine("FlashCoroutine");
        StartCoroutine("FlashCoroutine");
    }

    private IEnumerator FlashCoroutine()
    {
        flashImage.gameObject.SetActive(true);
        yield return new WaitForSeconds(flashTime);
        flashImage.gameObject.SetActive(false);
    }
}
