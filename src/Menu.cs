using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour {

	bool pause;
	public GameObject PauseScreen;
	public GameObject PauseText;

	// Use this for initialization
	void Start () {
		pause = false;
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void MainMenu(){
		SceneManager.LoadScene (1);
	}

	public void Pause(){
		pause = !pause;
		PauseScreen.SetActive (pause);
		Time.timeScale = pause ? 0 : 1;
		PauseText.GetComponent<Text> ().text = "Resume";
	}


}
