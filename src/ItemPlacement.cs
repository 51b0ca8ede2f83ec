/*
 * Switches between the main camera and UI and an item-placement camera and UI. It spawns mine or
 * sand prefabs at each prefab's own position. Escape returns to the main view.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPlacement : MonoBehaviour {

	public GameObject mainCam;
	public GameObject itemCam;
	public GameObject[] mainUI;
	public GameObject[] itemsUI;
	public GameObject[] itemsTut;
	public GameObject[] items;
	/// <summary>
	/// Static and shared by all instances, so at most three items are placed in total.
	/// CourseManager resets it to 0 when it moves to a new course.
	/// </summary>
	public static int count = 0;
	bool tutorial = false;

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			returnBTN();
		}
	}

	public void PlaceMine(){
		//mine spawn
			if(count < 3){
				Instantiate (items [0], items [0].transform.position, Quaternion.identity);
				count++;
			}
		itemsTut[0].SetActive(false);
		itemsTut[1].SetActive(false);
		// Per instance, so the second pair of tutorial items is shown only on the first placement.
		if(!tutorial){
			itemsTut[2].SetActive(true);
			itemsTut[3].SetActive(true);
			tutorial = true;

		}
	}
	public void PlaceSand(){
		//sand spawn
			if(count < 3){
				Instantiate (items [1], items [1].transform.position, Quaternion.identity);
				count++;
			}
		itemsTut[0].SetActive(false);
		itemsTut[1].SetActive(false);
		if(!tutorial){
			itemsTut[2].SetActive(true);
			itemsTut[3].SetActive(true);
			tutorial = true;
			
		}

	}

	public void ObstacleBTN(){
		itemCam.SetActive (true);
		mainCam.SetActive (false);
		itemsTut[0].SetActive(true);
		itemsTut[1].SetActive(true);
		for(int i = 0; i < itemsUI.Length; i++){
			itemsUI[i].SetActive(true);
		}
		for(int j = 0; j < mainUI.Length; j++){
			mainUI[j].SetActive(false);
		}

	}

	public void returnBTN(){
		itemCam.SetActive (false);
		mainCam.SetActive (true);
		for(int i = 0; i < mainUI.Length; i++){
			mainUI[i].SetActive(true);
		}
		for(int j = 0; j < itemsUI.Length; j++){
			itemsUI[j].SetActive(false);
		}
		
	}
}
