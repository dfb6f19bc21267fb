/*
 * Fills the popup text from the assigned text asset on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivacyPopup : MenuPopup {
	[SerializeField]
	private TextAsset privacyFile;
	public Text privacyText;

	private void Awake() {
		privacyText.text = privacyFile.text;
	}
}
