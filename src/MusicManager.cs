/*
 * Schedules looping menu music on the audio DSP clock and chooses mixer snapshots from two saved
 * on/off flags. StartMenu starts the intro sources, then after 4.5 s the first menu clip and the
 * game source, and sets the next boundary 16 s later. While running, Update queues each following
 * clip on the other of two menu sources one second before each boundary, so segments join without
 * gaps. The flag setters save to PlayerPrefs and reapply the menu snapshot, while ad events mute
 * everything and then restore the game snapshot.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicManager : MonoBehaviour {
		
	public static MusicManager instance;

	public AudioSource introSource;
	public AudioSource introMenuSource;
	public AudioSource gameSource;
	/// <summary>
	/// Alternated through channel = 1 - channel, so at least two entries are needed.
	/// </summary>
	public AudioSource[] menuSources;
	/// <summary>
	/// Fractional seconds left before the next boundary.
	/// </summary>
	public float beat;
	public AudioClip[] menuClips;
	public int channel;
	public int index;
	
	bool running;
	
	bool _musicOn;
	public bool musicOn {
		get { return _musicOn; }
		set {
			_musicOn = value;
			// Stored inverted, so a missing key (GetInt returns 0) means on.
			PlayerPrefs.SetInt("musicOFF", _musicOn? 0: 1);
			PlayerPrefs.Save();
			ToggleMenuSounds(0);
		}
	}
	
	bool _fxOn;
	public bool fxOn {
		get { return _fxOn; }
		set {
			_fxOn = value;
			PlayerPrefs.SetInt("soundFXOFF", _fxOn? 0: 1);
			PlayerPrefs.Save();
			ToggleMenuSounds(0);
		}	
	}
	
	
	/// <summary>
	/// DSP time in seconds at which the next segment starts.
	/// </summary>
	double nextEventTime;	
	
	public AudioMixerSnapshot menu;
	public AudioMixerSnapshot game;
	
	public AudioMixerSnapshot menuNoFX;
	public AudioMixerSnapshot menuNoMusic;
	
	public AudioMixerSnapshot gameNoFX;
	public AudioMixerSnapshot gameNoMusic;
	
	public AudioMixerSnapshot noSound;

	void OnEnable () { 
		AdsManager.OnShowAd += ShowAd;
		AdsManager.OnContinue += HideAd;
	}
	
	void OnDisable() {
		AdsManager.OnShowAd -= ShowAd;
		AdsManager.OnContinue -= HideAd;
	}
	
	void Awake () { 
		instance = this;
		_musicOn = PlayerPrefs.GetInt("musicOFF") == 0;
		_fxOn = PlayerPrefs.GetInt("soundFXOFF") == 0;
	}
	
	// Use this for initialization
	void Start () {
		ToggleMenuSounds(0);
	}
	
	public void ShowAd() {
		noSound.TransitionTo(0.1f);
	}
	
	public void HideAd () {
		ToogleGameMusic(0.1f);
	}
	
	/// <summary>
	/// Maps the four flag combinations to one snapshot each, blended over the given time.
	/// </summary>
	void ToggleMenuSounds (float time) {
		if (fxOn && musicOn) {
			menu.TransitionTo(time);
		} else if (fxOn && !musicOn) {
			menuNoMusic.TransitionTo(time);
		} else if (!fxOn && musicOn) {
			menuNoFX.TransitionTo(time);
		} else {
			noSound.TransitionTo(time);
		}
	}
	
	public void StartMenu (float delay) {
		// Ignores repeat calls so a second schedule does not overlap the first.
		if (running) return;
		
		nextEventTime = AudioSettings.dspTime + delay;
		
		introSource.PlayScheduled(nextEventTime);
		introMenuSource.PlayScheduled(nextEventTime);
		nextEventTime += 4.5;
		
		index = 0;
		menuSources[channel].clip = menuClips[index];
		menuSources[channel].PlayScheduled(nextEventTime);
		gameSource.PlayScheduled(nextEventTime);
		nextEventTime += 16;
		
		
		running = true;
		
	}
	
	// Update is called once per frame
	void Update () {
	
		if (!running) return;
		
		// Example: a boundary at 100.0 and a DSP time of 97.3 give 2.7 % 1 = 0.7.
		beat = (float)(nextEventTime - AudioSettings.dspTime)%1f;
		
		
		// Example: with a boundary at 120, scheduling happens once the DSP time reaches 119, the
		// clip starts at 120 and the next boundary becomes 136.
		if (AudioSettings.dspTime + 1.0 >= nextEventTime) {
			index ++;
			channel = 1- channel;
			menuSources[channel].clip = menuClips [index  % menuClips.Length];			
			menuSources[channel].PlayScheduled(nextEventTime);
			nextEventTime+=16;
		}
		
	}
	
	public void ToogleGameMusic (float time) {
		if (fxOn && musicOn) {
			game.TransitionTo(time);
		} else if (fxOn && !musicOn) {
			gameNoMusic.TransitionTo(time);
		} else if (!fxOn && musicOn) {
			gameNoFX.TransitionTo(time);
		} else {
			noSound.TransitionTo(time);
		}
	}
	
	public void PauseGame () {
	}

	public void EndGame () {
		
		nextEventTime = AudioSettings.dspTime+2;
		
		// The next clip is index 5 modulo the clip count. Update carries on from there only if
		// StartMenu already set running.
		index = 5;
		
		menuSources[0].Stop();
		menuSources[1].Stop();
		menuSources[channel].clip = menuClips [index  % menuClips.Length];			
		menuSources[channel].PlayScheduled(nextEventTime);
		
		ToggleMenuSounds(1);
		
		nextEventTime+=16;
		
	}
}
