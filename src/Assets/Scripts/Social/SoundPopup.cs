/*
 * Drives the sound settings popup: music and sound mute toggles, the choice of music track and a
 * link to the privacy popup. Each mute or unmute method updates three things together: the on/off
 * icon pair, the saved flag in userData, and the audio manager with its stopped-by-user flag.
 * OpenPopup sets the icons from the audio manager's current playing state before opening. Start
 * initializes each SpinToggle with the two colors and turns on only the toggle whose list index
 * equals the saved track.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SoundPopup : MenuPopup
{
	[SerializeField]
	private Color selectedColor;

	[SerializeField]
	private Color deselectedColor;

	[SerializeField]
	private GameObject musicOff;

	[SerializeField]
	private GameObject musicOn;

	[SerializeField]
	private GameObject soundOff;

	[SerializeField]
	private GameObject soundOn;

	[SerializeField]
	private List<SpinToggle> toggleList;

	[SerializeField]
	private InputField inputField;

	private void Start()
	{
		for (int i = 0; i < toggleList.Count; i++)
		{
			// The list index doubles as the music track index, so a saved MusicTrack of 2 turns on
			// the third toggle.
			toggleList[i].InitToggle(selectedColor, deselectedColor, i == GameManager.Instance.userData.MusicTrack);
		}
	}

	public void OnDebugSoundChanged(string _args)
	{
		Debug.Log(_args);
		// Logs the event argument but forwards the input field's current text.
		GameManager.Instance.audioManager.DebugChangeSounds(inputField.text);
	}

	public void OpenPopup()
	{
		ChangeMusicIcon();
		ChangeSoundIcon();
		Open();
	}

	public void MuteMusic()
	{
		musicOn.SetActive(false);
		musicOff.SetActive(true);
		GameManager.Instance.userData.MusicOn = false;
		GameManager.Instance.audioManager.MuteMusic();
		// UnmuteMusic reverses each of these steps, so the two must change together.
		GameManager.Instance.audioManager.IsMusicStopedByUser = true;
	}

	public void UnmuteMusic()
	{
		musicOn.SetActive(true);
		musicOff.SetActive(false);
		GameManager.Instance.userData.MusicOn = true;
		GameManager.Instance.audioManager.UnmuteMusic();
		GameManager.Instance.audioManager.IsMusicStopedByUser = false;
	}

	public void MuteSound()
	{
		soundOn.SetActive(false);
		soundOff.SetActive(true);
		GameManager.Instance.userData.SoundOn = false;
		GameManager.Instance.audioManager.MuteSound();
		GameManager.Instance.audioManager.IsSoundStopedByUser = true;
	}

	public void UnmuteSound()
	{
		soundOn.SetActive(true);
		soundOff.SetActive(false);
		GameManager.Instance.userData.SoundOn = true;
		GameManager.Instance.audioManager.UnmuteSound();
		GameManager.Instance.audioManager.IsSoundStopedByUser = false;
	}

	public void OnCloseButton()
	{
		GameManager.Instance.audioManager.PlayButtonSound();
		Close();
	}

	private void ChangeMusicIcon()
	{
		// The icons follow the audio manager's playing state, not the saved userData flags.
		if (GameManager.Instance.audioManager.IsMusicPlaying)
		{
			musicOn.SetActive(true);
			musicOff.SetActive(false);
		}
		else
		{
			musicOn.SetActive(false);
			musicOff.SetActive(true);
		}
	}

	private void ChangeSoundIcon()
	{
		if (GameManager.Instance.audioManager.IsSoundPlaying)
		{
			soundOn.SetActive(true);
			soundOff.SetActive(false);
		}
		else
		{
			soundOn.SetActive(false);
			soundOff.SetActive(true);
		}
	}

	public void OnPrivacyButton()
	{
		// The popup closes first, and then the privacy popup opens.
		Close();
		UIManager.Instance.OpenPrivacyPopup();
	}
}
