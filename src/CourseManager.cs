/*
 * Runs a three-course game for two balls and keeps the running score. When a ball drops in the
 * hole, PlayerController adds its strokes relative to par to score and calls Putted. Once both
 * balls are in, course advances, the scoreboard appears and the static touchable flag is cleared.
 * NextCourse then restores both balls, resets shots and item counts, and moves gameStuff to the
 * next course. After that course it saves the score and loads scene 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class CourseManager : MonoBehaviour {

	[HideInInspector]
	public int course;
	[HideInInspector]
	public static bool touchable = true;
	[HideInInspector]
	public int putCount = 0;
	[HideInInspector]
	public int score = 0;

	[HideInInspector]
	public static bool hideScore;
	[HideInInspector]
	public bool lastSwitch = false;

	[HideInInspector]
	public bool p1Putt = false;
	[HideInInspector]
	public bool p2Putt = false;

	[HideInInspector]
	public bool dontSwitch = false;

	public GameObject gameStuff;
	public GameObject scoreBoard;
	public GameObject player1;
	public GameObject player2;

	TouchInput touchScript;
	PlayerController playerScript;
	PlayerController playerScript2;

	void Start () {
		touchScript = GameObject.Find ("Main Camera").GetComponent<TouchInput> ();
		playerScript = player1.GetComponent<PlayerController> ();
		playerScript2 = player2.GetComponent<PlayerController> ();
		course = 1;
		touchable = true;
	}

	public void NextCourse(){
		// Putted has already incremented course, so 2 here means the first course is finished.
		if (course == 2) { //course 2
			saveScore ();

			// Undoes what PlayerController did when each ball entered the hole: it made the body
			// kinematic and disabled the collider.
			player1.GetComponent<Rigidbody> ().isKinematic = false;
			player1.GetComponent<Collider> ().enabled = true;
			player2.GetComponent<Rigidbody> ().isKinematic = false;
			player2.GetComponent<Collider> ().enabled = true;

			touchScript.player1.SetActive (true);
			touchScript.player2.SetActive (false);

			playerScript.shots = 0;
			playerScript2.shots = 0;

			lastSwitch = false;
			dontSwitch = false;
			ItemPlacement.count = 0;

			gameStuff.transform.localPosition = new Vector3(40, 0.5f, -16);
			scoreBoard.SetActive (false);
			// Touch comes back 0.3 s later, not at once.
			StartCoroutine ("TouchActive");
		} else if (course == 3) { //course 3
			player1.GetComponent<Rigidbody> ().isKinematic = false;
			player1.GetComponent<Collider> ().enabled = true;
			player2.GetComponent<Rigidbody> ().isKinematic = false;
			player2.GetComponent<Collider> ().enabled = true;

			touchScript.player1.SetActive (true);
			touchScript.player2.SetActive (false);

			playerScript.shots = 0;
			playerScript2.shots = 0;

			lastSwitch = false;
			dontSwitch = false;
			ItemPlacement.count = 0;

			gameStuff.transform.localPosition = new Vector3(85, 16, -25);
			scoreBoard.SetActive (false);
			StartCoroutine ("TouchActive");
		} else {// run out of courses
			saveScore();
			Application.LoadLevel (1);
		}
	}

	IEnumerator TouchActive(){
		yield return new WaitForSeconds (0.3f);
		touchable = true;
	}

	/// <summary>
	/// Example: the first ball in makes putCount 1. The second makes it 2, which resets it to 0 and
	/// moves course from 1 to 2.
	/// </summary>
	public void Putted(GameObject other){
		if (putCount < 2) {
			putCount++;
		}
		if (putCount == 2) {
			p1Putt = false;
			p2Putt = false;
			putCount = 0;
			course++;
			scoreBoard.SetActive (true);
			dontSwitch = false;
			touchable = false;
		}
	}

	public void saveScore() {
		PlayerPrefs.SetInt("Score", score);

		if (Facebook.Unity.FB.IsInitialized && Facebook.Unity.FB.IsLoggedIn) {
			HighScore.SendFacebookScore(score);
		}

		string eventname = "gameOver";
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData.Add("score", score);
		// Uses player1's shots minus par only.
		eventData.Add("Par remaining", (playerScript.shots - playerScript.par));
		Analytics.CustomEvent (eventname, eventData);
		// Flushes the PlayerPrefs write above to storage.
		PlayerPrefs.Save ();
	}
}
