/*
 * Pushes the body with explosion force 200 within radius 5 when it hits anything whose name
 * contains "Mine". It then hides the object found by searching for tag "Mine". Touching "SandPit"
 * swaps the collider material to Mat[0], and leaving restores Mat[1].
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {

	public PhysicMaterial[] Mat;

	void OnCollisionEnter(Collision col){
		if (col.gameObject.name.Contains ("Mine")) {
			GetComponent<Rigidbody>().AddExplosionForce(200, transform.position, 5);
			GameObject.FindGameObjectWithTag("Mine").SetActive(false);
		} else if (col.gameObject.name.Contains ("SandPit")) {
			GetComponent<SphereCollider>().material = Mat[0];
		}
	}

	void OnCollisionExit(Collision col){
		if (col.gameObject.name.Contains ("SandPit")) {
			GetComponent<SphereCollider>().material = Mat[1];//FOR VR TO CHANGE FRICTION IT HAS TO CHANGE ON COLLIDER
		}
	}
}
