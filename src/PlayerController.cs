/*
 * Controls one ball. Each frame it shows strokes, stops the ball when it is slow, and sets par by
 * course: 3, 5 or 6. On entering the "Hole" trigger it freezes the ball and writes its strokes
 * relative to par into scoretext[course - 1]. It adds that value to the shared score and calls
 * Putted. Boundary triggers return the ball to a fixed point for each course.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour {

	[HideInInspector]
	public int shots = 0;
	[HideInInspector]
	public int par = 0;
	public Text parText;
	public Text strokeText;
	public Text[] scoretext;
	public GameObject gameStuff;
	public GameObject scoreStuff;
	
	Vector3 threshold;
	Rigidbody rb;
	CourseManager courseScript;

	void Start () {
		rb = GetComponent<Rigidbody> ();
		courseScript = GameObject.Find ("Main Camera").GetComponent<CourseManager> ();
		threshold = new Vector3 (0.0f, 0.0f, 0.3f);
	}
	
	void OnTriggerEnter(Collider col){
		if (col.gameObject.tag == "Hole") {
			rb.isKinematic = true;
			GetComponent<Collider>().enabled = false;
			courseScript.lastSwitch = true;
			// Example: par 5 and 4 shots gives "-1", and score drops by 1. From par + 4 shots
			// upward, the last branch records "+4".
			if(shots == par - 4){//5-par
				scoretext[courseScript.course - 1].text = "-4"; //sets score of course numerically 1-4;
				courseScript.score -= 4;
			}else if(shots == par - 3){//4-par
				scoretext[courseScript.course - 1].text = "-3";
				courseScript.score -= 3;
			}else if(shots == par - 2){//3-par
				scoretext[courseScript.course - 1].text = "-2";
				courseScript.score -= 2;
			}else if(shots == par - 1){//2-par
				scoretext[courseScript.course - 1].text = "-1";
				courseScript.score --;
			}else if(shots == par){//0
				scoretext[courseScript.course - 1].text = "0";
				courseScript.score = courseScript.score;
			}else if(shots == par + 1){
				scoretext[courseScript.course - 1].text = "+1";
				courseScript.score ++;
			}else if(shots == par + 2){
				scoretext[courseScript.course - 1].text = "+2";
				courseScript.score += 2;
			}else if(shots == par + 3){
				scoretext[courseScript.course - 1].text = "+3";
				courseScript.score += 3;
			}else{
				scoretext[courseScript.course - 1].text = "+4";
				courseScript.score += 4;
			}
			courseScript.Putted(this.gameObject);
		}


		// Each named boundary clears velocity and moves the ball to that course's reset point.
		if(col.gameObject.name == "Boundary"){
			rb.velocity = Vector3.zero;
			this.transform.position = new Vector3(2.5f, 0.3f, -17.7f);
		}else if(col.gameObject.name == "Boundary2"){
			rb.velocity = Vector3.zero;
			this.transform.position = new Vector3(42.5f, 0.5f, -18.2f);
		}else if(col.gameObject.name == "Boundary3"){
			rb.velocity = Vector3.zero;
			this.transform.position = new Vector3(102.4f, 14.8f, 4.2f);
		}

	}

	void Update () {

		strokeText.text = "Strokes = " + shots;

		// Only the z speed is compared, but the whole velocity is cleared. Example: a z speed of
		// 0.2, at or below 0.3, stops the ball.
		if (Mathf.Abs (rb.velocity.z) <= Mathf.Abs (threshold.z)) {
			rb.velocity = Vector3.zero;
		}


		// Par is set again every frame from the course CourseManager currently holds.
		if(courseScript.course == 1){
			Debug.Log(transform.position);
			par = 3;
			parText.text = "par = " + par;
		}else if(courseScript.course == 2){
			Debug.Log(transform.position);
			par = 5;
			parText.text = "par = " + par;
		}else if(courseScript.course == 3){
			Debug.Log(transform.position);
			par = 6;
			parText.text = "par = " + par;
		}
	
	}
}
