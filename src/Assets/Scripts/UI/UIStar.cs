/*
 * Toggles a star between its inactive and active images, keeping exactly one of the two visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStar : MonoBehaviour {

    [SerializeField]
    private Image inactiveStar;
    [SerializeField]
    private Image activeStar;

    public void ActivateStar() {
        inactiveStar.gameObject.SetActive(false);
        activeStar.gameObject.SetActive(true);
    }

    public void DeactivateStar() {
        inactiveStar.gameObject.SetActive(true);
        activeStar.gameObject.SetActive(false);
    }
}
