/*
 * Plays one background clip per scene and ties its volume to the "Music" preference. Start picks
 * the menu clip for build index 1 or the game clip for build index 2. MuteSound flips the
 * preference together with the volume. Update reapplies the preference every frame, so anything
 * else that writes "Music" also mutes or unmutes the music. Other scripts reach this component
 * through the static instance set in Awake.
 */
using UnityEngine;

public enum InterfaceSounds
{
	MainGameOn,
	LoadSceneOn,
	MainMenuOn
}


public class AudioController : MonoBehaviour {
	public static AudioController instance;
	public AudioClip MainMenu;
	public AudioClip MainGame;
	public AudioClip LoadScene;
	bool SoundEnabled;
	bool PlayingMenu;
	bool PlayingGame;
	public float SoundsVolume;
	[HideInInspector]
	public AudioSource[] SoundsAudio;
	
	public void Awake () {
		instance = this;
	}
	void Start () {
		// SoundsAudio is created here, so playSound and MuteSound depend on Start having run
		// first.
		SoundsAudio = new AudioSource[1];
		SoundsAudio [0] = GetComponent<AudioSource> ();
		SoundsAudio [0].volume = Mathf.Clamp01(SoundsVolume);
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex == 1) {
			playSound (InterfaceSounds.MainMenuOn);
		} else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex == 2) {
			playSound (InterfaceSounds.MainGameOn);
		}
		// A missing "Music" key reads as 0, so the music starts muted unless a 1 was stored
		// earlier.
		if (PlayerPrefs.GetInt ("Music") == 0) {
			SoundsAudio [0].volume = 0;
			SoundEnabled = false;
		}else{
			SoundsAudio [0].volume = 1;
			SoundEnabled = true;
		}
	}

	public void playSound(InterfaceSounds interfaceSounds){
		SoundsAudio [0].clip = GetEffectClip (interfaceSounds);
		SoundsAudio [0].Play ();
		
	}
	AudioClip GetEffectClip(InterfaceSounds Sound){
		AudioClip select = null;
		switch (Sound) {
		case InterfaceSounds.MainGameOn:
			select = MainGame;
			break;
		case InterfaceSounds.MainMenuOn:
			select = MainMenu;
			break;
		case InterfaceSounds.LoadSceneOn:
			select = LoadScene;
			break;
		}
		return select;
	}

	public void MuteSound(){
		if (SoundEnabled) {
			SoundsAudio [0].volume = 0;
			PlayerPrefs.SetInt ("Music", 0);
			SoundEnabled = false;
		} else {
			SoundsAudio [0].volume = 1;
			PlayerPrefs.SetInt ("Music", 1);
			SoundEnabled = true;
		}
	}

	void Update(){
		if (PlayerPrefs.GetInt ("Music") == 0) {
			SoundsAudio [0].volume = 0;
		} else {
			SoundsAudio [0].volume = 1;
		}
	}
}
