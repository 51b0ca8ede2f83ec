/*
 * Keeps the camera at a fixed offset from whichever of two players is active, and orbits around
 * that player with horizontal swipes. Update turns the touch into xAngle. LateUpdate rotates the
 * offset by that many degrees per second and looks at the player. Lifting the finger stops the
 * orbit and, the first time only, shows the tap hint.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	public GameObject player1;
	public GameObject player2;
	public GameObject Finger;
	public GameObject FingerTap;
	public GameObject textSwipe;
	public GameObject textCharge;

	public bool tutorial = false;

	Vector3 firstpoint;
	Vector3 secondpoint;
	Vector3 offset;
	GameObject player;
	Rigidbody rb;

	private float xAngle;
	private float xAngTemp;
	public float turnSpeed = 4;

	void Start () {
		player = player1;

		offset = transform.position - player.transform.position;
	}
	// Update is called once per frame
	void LateUpdate () {
		
		offset = Quaternion.AngleAxis(xAngle * Time.deltaTime, Vector3.up) * offset;
		transform.position = player.transform.position + offset;
		transform.LookAt(player.transform.position);
	}

	void Update () {
		if (player1.activeSelf) {
			player = player1;
		} else if (player2.activeSelf) {
			player = player2;
		}
		if (Input.touchCount == 0){
			return;
		}
		if (Input.GetTouch (0).phase == TouchPhase.Began) {
			firstpoint = Input.mousePosition;
			xAngTemp = xAngle;
		}
		if (Input.GetTouch (0).phase == TouchPhase.Moved) {
			secondpoint = Input.mousePosition;
			// A drag across the full screen width adds 180 to xAngle, which LateUpdate applies as
			// 180 degrees per second while the finger stays down.
			xAngle = xAngTemp + (secondpoint.x - firstpoint.x) * 180 / Screen.width;

			Finger.SetActive (false);
			textSwipe.SetActive (false);
		}
		if (Input.GetTouch(0).phase == TouchPhase.Ended)
        {

            // Resetting the angle on release stops the orbit but keeps the offset already reached.
            xAngle = 0;

			if (!tutorial) {
				textCharge.SetActive (true);
				FingerTap.SetActive (true);
				tutorial = true;
			}

        }
    }
}
