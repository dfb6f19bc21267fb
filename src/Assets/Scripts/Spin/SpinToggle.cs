/*
 * Represents one music track option. When its toggle is on, it colors its label as selected, saves
 * the track index and switches the background music. InitToggle must run before OnStateChange,
 * because InitToggle fetches the Toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinToggle : MonoBehaviour
{
	[SerializeField]
	private Text label;

	private Toggle toggleRef;

	private Color selectedColor;

	private Color deselectedColor;

	public void InitToggle(Color _select, Color _deselect, bool _isOn = false)
	{
		selectedColor = _select;
		deselectedColor = _deselect;
		toggleRef = GetComponent<Toggle>();
		toggleRef.isOn = _isOn;
		// Passing the saved track means the toggle that is on at startup reapplies the current
		// music.
		ChangeLabelColor(GameManager.Instance.userData.MusicTrack);
	}

	public void OnStateChange(int _musicIndex)
	{
		ChangeLabelColor(_musicIndex);
	}

	private void ChangeLabelColor(int _musicIndex)
	{
		if (toggleRef.isOn)
		{
			label.color = selectedColor;
			GameManager.Instance.userData.MusicTrack = _musicIndex;
			GameManager.Instance.audioManager.ChangeBackgroundMusic(_musicIndex);
		}
		else
		{
			label.color = deselectedColor;
		}
	}
}
