/*
 * Both AudioSources are added to the player's GameObject on first use, each taking its volume from
 * PlayerPrefs, so saved volumes apply without a separate load step. The sound switch and volume
 * are read each time a sound plays, so changes apply to the next sound. Start plays the first
 * track when music is enabled. Otherwise PlayerStopped is set, and track changes then only move
 * the index. The track index wraps around both ends of the playlist.
 */
using UnityEngine;

// The game's sounds and music: sound and music switches and volumes are kept in the settings; sounds
// play on one source, the playlist on another.
public class MusicPlayer : Singleton<MusicPlayer>
{
	/// <summary>
	/// PlayerPrefs keys; the two switches are stored by SettingsManager as the ints 1 and 0.
	/// </summary>
	private const string SoundEnabledKey = "sound_enabled";
	private const string MusicEnabledKey = "music_enabled";
	private const string SoundVolumeKey = "sound_volume";
	private const string MusicVolumeKey = "music_volume";

	public AudioClip[] playlist = new AudioClip[0];
	public AudioClip puzzleRotationSound;
	public AudioClip puzzleGroupSound;
	public AudioClip puzzlePutToFieldSound;
	public AudioClip fieldDragSound;
	public AudioClip magnetSound;
	public AudioClip congratulationsSound;
	public AudioClip addCoinsAfterGameSound;
	public AudioClip[] puzzleStarAnimationSounds = new AudioClip[0];

	private AudioSource _soundsSource;
	private AudioSource _musicSource;
	private int _track;

	/// <summary>
	/// Set by Stop, or by Start when music is disabled; while it is set, Next, Prev and
	/// PlayUserPlaylist change the track without playing it.
	/// </summary>
	public bool PlayerStopped { get; private set; }
	public bool UserPlaylistPlaying { get; private set; }

	/// <summary>
	/// Defaults to true when nothing has been saved yet.
	/// </summary>
	public static bool isSoundEnabled
	{
		get { return SettingsManager.GetBoolean(SoundEnabledKey, true); }
		set { SettingsManager.SetBoolean(SoundEnabledKey, value); }
	}

	public static bool isMusicEnabled
	{
		get { return SettingsManager.GetBoolean(MusicEnabledKey, true); }
		set { SettingsManager.SetBoolean(MusicEnabledKey, value); }
	}

	/// <summary>
	/// The getter reads PlayerPrefs on every call; the setter also applies the value to the sounds
	/// source, creating that source if it does not exist yet.
	/// </summary>
	public static float SoundVolume
	{
		get { return PlayerPrefs.GetFloat(SoundVolumeKey, 1f); }
		set
		{
			PlayerPrefs.SetFloat(SoundVolumeKey, value);
			SoundsSource.volume = value;
		}
	}

	/// <summary>
	/// Saves the volume and applies it to the music source, which is created here if needed.
	/// </summary>
	public static void SeMusicVolume(float volume)
	{
		PlayerPrefs.SetFloat(MusicVolumeKey, volume);
		Instance.musicSource.volume = volume;
	}

	/// <summary>
	/// Created on first access with the saved volume; later reads return the same source.
	/// </summary>
	public static AudioSource SoundsSource
	{
		get
		{
			var player = Instance;
			if (player._soundsSource == null)
			{
				player._soundsSource = player.gameObject.AddComponent<AudioSource>();
				player._soundsSource.volume = SoundVolume;
			}
			return player._soundsSource;
		}
	}

	/// <summary>
	/// A second source, separate from the sounds source, so one-shot sounds never replace the music
	/// clip.
	/// </summary>
	private AudioSource musicSource
	{
		get
		{
			if (_musicSource == null)
			{
				_musicSource = gameObject.AddComponent<AudioSource>();
				_musicSource.volume = PlayerPrefs.GetFloat(MusicVolumeKey, 1f);
			}
			return _musicSource;
		}
	}

	private void Start()
	{
		if (isMusicEnabled)
		{
			Play();
		}
		else
		{
			PlayerStopped = true;
		}
	}

	/// <summary>
	/// Sets the clip at _track and starts it; with an empty playlist this only clears
	/// PlayerStopped.
	/// </summary>
	public void Play()
	{
		PlayerStopped = false;
		if (playlist.Length > 0)
		{
			musicSource.clip = playlist[_track];
			musicSource.Play();
		}
	}

	public void Stop()
	{
		PlayerStopped = true;
		musicSource.Stop();
	}

	public void Next()
	{
		changeTrack(1);
	}

	public void Prev()
	{
		changeTrack(-1);
	}

	// The device's media library picker exists only on iOS; there is none to show here.
	public void ShowMediaLibrary(float[] frame)
	{
	}

	/// <summary>
	/// Rewinds to track 0 whether the flag is set or cleared; music restarts only if the player is
	/// not stopped.
	/// </summary>
	public void PlayUserPlaylist(bool playPlaylist)
	{
		UserPlaylistPlaying = playPlaylist;
		_track = 0;
		if (!PlayerStopped)
		{
			Play();
		}
	}

	private void changeTrack(int step)
	{
		if (playlist.Length == 0)
		{
			return;
		}
		// Adding Length before the modulo keeps the index non-negative when stepping back: with 3
		// tracks, Prev from track 0 gives (0 - 1 + 3) % 3 = 2.
		_track = (_track + step + playlist.Length) % playlist.Length;
		if (!PlayerStopped)
		{
			Play();
		}
	}

	/// <summary>
	/// Each of these is silent while sounds are disabled or while its clip is unassigned.
	/// </summary>
	public static void PlayPuzzleRotationSound() { playSound(Instance.puzzleRotationSound); }
	public static void PlayPuzzleGroupSound() { playSound(Instance.puzzleGroupSound); }
	public static void PlayPuzzlePutToFieldSound() { playSound(Instance.puzzlePutToFieldSound); }
	public static void PlayFieldDrag() { playSound(Instance.fieldDragSound); }
	public static void PlayMagnetSound() { playSound(Instance.magnetSound); }
	public static void PlayCongratulationsSound() { playSound(Instance.congratulationsSound); }
	public static void PlayAddCoinsAfterGame() { playSound(Instance.addCoinsAfterGameSound); }

	public static void PlayPuzzleStarAnimation(int index)
	{
		var sounds = Instance.puzzleStarAnimationSounds;
		if (sounds.Length > 0)
		{
			// Indexes past the end reuse the last clip: with 3 clips, index 5 plays clip 2.
			playSound(sounds[Mathf.Min(index, sounds.Length - 1)]);
		}
	}

	/// <summary>
	/// PlayOneShot lets sounds overlap on the one source without changing its clip.
	/// </summary>
	private static void playSound(AudioClip clip)
	{
		if (isSoundEnabled && clip != null)
		{
			SoundsSource.PlayOneShot(clip);
		}
	}
}
