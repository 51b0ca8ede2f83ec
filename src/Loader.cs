/*
 * Spawns the listed prefabs at the origin. On first run, or when forceFirstTime is set, it writes
 * default preferences: music and sound on, ten zero high scores under placeholder names, a default
 * player name and immersive mode. The "Music" key, which AudioController also reads, serves as the
 * first-run marker.
 */
using UnityEngine;

public class Loader : MonoBehaviour {
	public GameObject[] toInstantiate;
	public bool forceFirstTime;

	void Start () {
		
		for(int i = 0; i < toInstantiate.Length; i++)
		{
			Instantiate(toInstantiate[i], Vector2.zero, Quaternion.identity);
		}
		if (!PlayerPrefs.HasKey ("Music") || forceFirstTime) {
			PlayerPrefs.SetInt ("Music", 1);
			PlayerPrefs.SetInt ("Sound", 1);
			int[] highScores = new int[10];
			PlayerPrefsX.SetIntArray ("highScores", highScores);
			string[] highNames = new string[] {"Player","Player","Player","Player","Player","Player","Player","Player", "Player", "Player" };
			PlayerPrefsX.SetStringArray ("highNames", highNames);
			PlayerPrefs.SetString ("playerName", "enter name");
			PlayerPrefs.SetInt ("immersiveEnabled", 1);
			PlayerPrefs.Save ();
		}
	}
}
