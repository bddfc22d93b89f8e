/*
 * Plays music on this object's AudioSource and plays effects on temporary child objects. Each
 * child is named after its clip plus "_Audio" and is destroyed when the clip ends. The methods use
 * that name to find a sound that is already playing: PlaySound skips a clip it finds,
 * PlaySoundDestroy throttles calls and schedules the old object for removal before starting a new
 * one, and PlaySoundUnlimit allows overlaps. One persistent instance is kept, and its volumes are
 * loaded from PlayerPrefs and saved when toggled.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public AudioClip clickSound, themeMusicPlay, themeMusic, stickSound; // AudioClip is Sound
	public AudioClip brickSound, itemSound, itemBadSound, loseBallSound, levelFaildSound, levelCompletedSound, racketHitSound;
	private AudioSource aSrc;
	public static SoundManager instance;
	public float volumeSound = 1;
	public float volumeMusic = 1;
	private float timeEnd = 0;
	private bool clickSoundPlaying = false;
	private float timeCheckSoundDestroy = 0;
	private float maxPlaySoundDestroy = 0.1f;
	
	// Use this for initialization
	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else
		{
			DestroyObject(gameObject);
		}
		DontDestroyOnLoad(transform.gameObject);
		
		if (PlayerPrefs.HasKey(StaticStrings.MUSIC))
		{
			volumeMusic = PlayerPrefs.GetFloat(StaticStrings.MUSIC);
		}
		
		if (PlayerPrefs.HasKey(StaticStrings.SOUND))
		{
			volumeSound = PlayerPrefs.GetFloat(StaticStrings.SOUND);
		}
		
		aSrc = GetComponent<AudioSource>();

		// This runs in every Awake, including that of a duplicate about to be destroyed, so
		// creating any SoundManager resets the game time scale to normal.
		Time.timeScale = 1;
	}

	
	void Update()
	{
		timeCheckSoundDestroy += Time.deltaTime;
		// The volume is applied every frame, so a toggle of volumeMusic is heard on the next
		// frame.
		aSrc.volume = volumeMusic;
		// Real time is used, so the click sound is removed on schedule even when timeScale is
		// zero.
		if (timeEnd < Time.realtimeSinceStartup && clickSoundPlaying == true)
		{
			GameObject stop = GameObject.Find(clickSound.name + "_Audio");
			DestroyObject(stop);
			clickSoundPlaying = false;
		}
	}

	public void PlayClip(AudioClip clip)
	{
		try {
			aSrc.clip = clip;
			// A clip that has not finished loading is assigned but not started.
			if (aSrc.clip.loadState == AudioDataLoadState.Loaded)
			{
				aSrc.Play();
			}
			aSrc.playOnAwake = true;
			aSrc.loop = true;
		} 
		catch
		{
			Debug.Log ("Error Play Clip " + clip.name);
		}
	}

	public void PlaySound(AudioClip sound, float volume)
	{
		if (sound) 
		{
			// If the same clip is already playing, the call does nothing, so two brick hits in one
			// frame give one sound.
			if(GameObject.Find(sound.name + "_Audio") == null)
			{
				GameObject tmpObj = new GameObject(sound.name + "_Audio");
				tmpObj.transform.parent = this.transform;
				AudioSource tmpAudio = tmpObj.AddComponent<AudioSource>();
				tmpAudio.clip = sound;
				tmpAudio.volume = volume;
				tmpAudio.Play();
				
				if (tmpObj != null)
				{
					Destroy(tmpObj, sound.length);
				}
				if(sound.name == clickSound.name)
				{
					clickSoundPlaying = true;
					timeEnd = Time.realtimeSinceStartup + sound.length;
				}
			}
		}
	}
	
	public void PlaySoundDestroy(AudioClip sound, float volume)
	{
		// Calls less than 0.1 s after the last accepted one are dropped; for example, a call 0.05
		// s later returns. The timer resets only once a call passes this check.
		if(timeCheckSoundDestroy < maxPlaySoundDestroy)
		{
			return;
		}
		if(sound && GameObject.Find(sound.name + "_Audio") != null)
		{
			Destroy(GameObject.Find(sound.name + "_Audio"), sound.length );
		}
		if (sound) 
		{
				GameObject tmpObj = new GameObject(sound.name + "_Audio");
				tmpObj.transform.parent = this.transform;
				AudioSource tmpAudio = tmpObj.AddComponent<AudioSource>();
				tmpAudio.clip = sound;
				tmpAudio.volume = volume;
				tmpAudio.Play();
				
				if (tmpObj != null)
				{
					Destroy(tmpObj, sound.length);
				}
			if(sound.name == clickSound.name)
			{
				clickSoundPlaying = true;
				timeEnd = Time.realtimeSinceStartup + sound.length;
			}
		}
		timeCheckSoundDestroy = 0;
	}
	
	public void PlaySound(AudioClip sound, float volume, float time)
	{
		if (sound) 
		{
			if(GameObject.Find(sound.name + "_Audio") == null)
			{
				GameObject tmpObj = new GameObject(sound.name + "_Audio");
				tmpObj.transform.parent = this.transform;
				AudioSource tmpAudio = tmpObj.AddComponent<AudioSource>();
				tmpAudio.clip = sound;
				tmpAudio.volume = volume;
				tmpAudio.Play();
				
				if (tmpObj != null)
				{
					// Here the object lives for the given time instead of the clip length, which
					// can cut the sound short.
					Destroy(tmpObj, time);
				}
			}
		}
	}
	
	public void PlaySoundUnlimit(AudioClip sound, float volume)
	{
		if (sound) 
		{
				GameObject tmpObj = new GameObject(sound.name + "_Audio");
				tmpObj.transform.parent = this.transform;
				AudioSource tmpAudio = tmpObj.AddComponent<AudioSource>();
				tmpAudio.clip = sound;
				tmpAudio.volume = volume;
				tmpAudio.Play();
				
				if (tmpObj != null)
				{
					Destroy(tmpObj, sound.length);
				}
			if(sound.name == clickSound.name)
			{
				clickSoundPlaying = true;
				timeEnd = Time.realtimeSinceStartup + sound.length;
			}
		}
	}

	public void StopAllMusic()
	{
		// This pauses every AudioSource in the scene, including the music source, so the sounds
		// can be resumed rather than restarted.
		AudioSource[] players = FindObjectsOfType(typeof (AudioSource)) as AudioSource[];
		if (players.Length > 0)
		{
			for(int j = 0; j < players.Length ; j++)
			{
				players[j].Pause();
			}
		}
	}

	public void clickedSound()
	{
		PlaySoundUnlimit(clickSound, volumeSound);
	}

	public void OnOffMusic()
	{
		clickedSound();
		// Any nonzero volume becomes 0 and 0 becomes 1; for example, 0.5 toggles to 0.
		volumeMusic = volumeMusic == 0? 1 : 0;
		PlayerPrefs.SetFloat(StaticStrings.MUSIC, volumeMusic);
	}

	public void OnOffSound()
	{
		clickedSound();
		volumeSound = volumeSound == 0? 1 : 0;
		PlayerPrefs.SetFloat(StaticStrings.SOUND, volumeSound);
	}
	
	public void Mute(int mute)
	{
		// 1 turns both volumes to full and any other value silences them. Unlike the toggles,
		// nothing is saved.
		volumeMusic = mute == 1? 1 : 0;
		volumeSound = mute == 1? 1 : 0;
	}
}
