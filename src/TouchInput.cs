/*
 * Takes the strokes. While CourseManager.touchable, a touch that begins and ends without moving
 * (a moving touch is the camera's orbit) hits the active ball along the camera's view, flat on the
 * ground, the harder the longer it was held, and counts one shot. When the struck ball has stopped,
 * the turn passes to the other ball unless CourseManager.dontSwitch. When a ball has holed
 * (lastSwitch), the turn passes once more and dontSwitch keeps it with the ball left on the course.
 */
using UnityEngine;

public class TouchInput : MonoBehaviour {
	public GameObject player1;
	public GameObject player2;

	// A touch held this many seconds hits with the full power.
	const float chargeTime = 1f;
	const float maxPower = 15f;

	CourseManager courseScript;
	bool swiped;
	bool rolling;
	float touchStart;

	void Start () {
		courseScript = GetComponent<CourseManager> ();
	}

	void Update () {
		if (!CourseManager.touchable) {
			rolling = false;
			return;
		}
		GameObject player = player1.activeSelf ? player1 : player2;
		Rigidbody rb = player.GetComponent<Rigidbody> ();
		if (courseScript.lastSwitch && !courseScript.dontSwitch) {
			SwitchPlayer ();
			courseScript.dontSwitch = true;
			rolling = false;
		} else if (rolling && rb.velocity == Vector3.zero) {
			rolling = false;
			if (!courseScript.dontSwitch)
				SwitchPlayer ();
		} else if (Input.touchCount > 0 && !rolling) {
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Began) {
				touchStart = Time.time;
				swiped = false;
			} else if (touch.phase == TouchPhase.Moved) {
				swiped = true;
			} else if (touch.phase == TouchPhase.Ended && !swiped) {
				Vector3 direction = transform.forward;
				direction.y = 0;
				rb.AddForce (direction.normalized * maxPower * Mathf.Clamp01 ((Time.time - touchStart) / chargeTime), ForceMode.Impulse);
				player.GetComponent<PlayerController> ().shots++;
				rolling = true;
			}
		}
	}

	void SwitchPlayer () {
		bool first = player1.activeSelf;
		player1.SetActive (!first);
		player2.SetActive (first);
	}
}
