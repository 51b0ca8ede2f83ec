/*
 * Shows the splash for 3.5 seconds, then loads the scene at build index 1.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine (WaitForSeconds ());
	}

	IEnumerator WaitForSeconds(){
		yield return new WaitForSeconds (3.5f);
		UnityEngine.SceneManagement.SceneManager.LoadScene (1);
	}
}
