/*
 * Central audio player: Awake subscribes sound effects to EventManager events, and
 * InitAudioManager starts the first music track and applies the saved music and sound settings.
 * Music is muted through the background source's volume and mute flag, and effects through each
 * source's volume. The user flags stop UnmuteAll from overriding a choice the player made.
 */
using System.Collections.Generic;

using UnityEngine;

public class AudioManager : MonoBehaviour
{
	[SerializeField]
	private List<AudioClip> backMusic;
	[SerializeField]
	private AudioSource backMusicSource;

	[SerializeField]
	private AudioSource dieSound;
	[SerializeField]
	private AudioSource starSound;
	[SerializeField]
	private AudioSource jumpSound;
	[SerializeField]
	private AudioSource buttonSound;
	[SerializeField]
	private AudioSource perfectShot;
	[SerializeField]
	private AudioSource chain;
	[SerializeField]
	private AudioSource starPopup;

	[Range(0, 1)]
	[SerializeField]
	private float jumpSoundVolume;

	[SerializeField]
	private AudioSource[] audioSources;

	[Header("DebugSounds")]
	public List<DebugSoundList> debugSounds;

	private bool isSoundPlaying;

	private bool isSoundStopedByUser;
	private bool isMusicStopedByUser;

	public bool IsMusicPlaying
	{
		// Derived from the volume, which in this class only MuteMusic and UnmuteMusic set, to 0 or
		// 1.
		get { return backMusicSource.volume == 1 ? true : false; }
	}

	public bool IsSoundPlaying
	{
		get { return isSoundPlaying; }
	}

	public bool IsSoundStopedByUser
	{
		get { return isSoundStopedByUser; }
		set { isSoundStopedByUser = value; }
	}

	public bool IsMusicStopedByUser
	{
		get { return isMusicStopedByUser; }
		set { isMusicStopedByUser = value; }
	}

	void Awake()
    {
		// EventManager.Instance must already exist when this Awake runs.
		EventManager.Instance.onPlayerDeath += PlayerDeath;
		EventManager.Instance.onPlayerCoin += PlayerScored;
		EventManager.Instance.onPlayerJump += PlayerJump;
		EventManager.Instance.onChainHit += PlayChainSound;

		isSoundPlaying = true;
	}

	public void InitAudioManager()
	{
		ChangeBackgroundMusic(0);

		if (GameManager.Instance.userData.MusicOn)
		{
			UnmuteMusic();
		}
		else
		{
			MuteMusic();
		}

		if(GameManager.Instance.userData.SoundOn)
		{
			UnmuteSound();
		}
		else
		{
			MuteSound();
		}
	}

	public void MuteAll()
	{
		MuteMusic();
		MuteSound();
	}

	public void UnmuteAll()
	{
		// MuteAll followed by UnmuteAll brings back only the channels the user left on.
		if(!isMusicStopedByUser)
			UnmuteMusic();
		if(!isSoundStopedByUser)
			UnmuteSound();
	}

	public void MuteMusic()
	{
		backMusicSource.volume = 0;
		backMusicSource.mute = true;
	}

	public void UnmuteMusic()
	{
		backMusicSource.volume = 1;
		backMusicSource.mute = false;
	}

	public void MuteSound()
	{
		dieSound.volume = 0;
		starSound.volume = 0;
		jumpSound.volume = 0;
		buttonSound.volume = 0;
		perfectShot.volume = 0;
		chain.volume = 0;
		starPopup.volume = 0;

		foreach (AudioSource _item in audioSources)
		{
			_item.volume = 0;
		}

		isSoundPlaying = false;
	}

	public void UnmuteSound()
	{
		dieSound.volume = 1;
		starSound.volume = 1;
		// The jump effect returns to its own configured level in the 0 to 1 range rather than to
		// full volume.
		jumpSound.volume = jumpSoundVolume;
		buttonSound.volume = 1;
		perfectShot.volume = 1;
		chain.volume = 1;
		starPopup.volume = 1;

		foreach (AudioSource _item in audioSources)
		{
			_item.volume = 1;
		}

		isSoundPlaying = true;
	}

	public void DebugChangeSounds(string _id)
	{
		Debug.Log(_id);
		// The id must parse to an index into debugSounds, and that entry needs at least five
		// clips: music, die, star, jump and chain, in that order.
		int val = int.Parse(_id);

		backMusicSource.Stop();
		backMusicSource.clip = debugSounds[val].sounds[0];
		backMusicSource.Play();

		dieSound.Stop();
		dieSound.clip = debugSounds[val].sounds[1];
		dieSound.Play();

		starSound.Stop();
		starSound.clip = debugSounds[val].sounds[2];
		starSound.Play();

		jumpSound.Stop();
		jumpSound.clip = debugSounds[val].sounds[3];
		jumpSound.Play();

		chain.Stop();
		chain.clip = debugSounds[val].sounds[4];
		chain.Play();
	}

	public void ChangeBackgroundMusic(int _musicIndex)
	{
		backMusicSource.Stop();
		// The index must be within backMusic; InitAudioManager passes 0.
		backMusicSource.clip = backMusic[_musicIndex];
		backMusicSource.Play();
	}

	public void PlayPerfectShot()
	{
		perfectShot.Play();
	}

	void PlayerDeath()
	{
		dieSound.Play();
	}

	public void PlayChainSound()
	{
		// Not restarted while playing, so rapid chain hits do not cut the sound off.
		if(!chain.isPlaying)
			chain.Play();
	}

	void PlayerScored(int _points)
	{
		starSound.Play();
	}

	void PlayerJump()
	{
		jumpSound.Play();
	}

	#region OTHERS

	public void PlayButtonSound()
	{
		buttonSound.Play();
	}

	public void PlayNextStarPopupSound()
	{
		starPopup.Play();
	}

	#endregion
}
