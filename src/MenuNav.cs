/*
 * Slides the menu camera between three side-by-side panels and handles taps and the Escape key.
 * Start spaces the store, menu and highscores holders one and a half view widths apart.
 * FixedUpdate eases this transform toward the panel at the static index, and Navigate sets that
 * index from the name of the tapped collider.
 */
using UnityEngine;

public class MenuNav : MonoBehaviour {
	Vector2[] camPos;
	public static int index = 1;
	public Transform[] holders;

	// Use this for initialization
	void Start () {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 120;
		Time.timeScale = 1;
		// The orthographic size is half the view height. For example, size 5 at 16:9 gives a view
		// 10 high by about 17.8 wide, so the panels sit about 26.7 units apart.
		float height = Camera.main.orthographicSize * 2f;
		float width =  height * Camera.main.aspect;
		camPos = new Vector2[ holders.Length ];
		camPos [0] = new Vector2 (-width*1.5f, 0); //Store
		camPos [1] = new Vector2 (0, 0);	//Menu
		camPos [2] = new Vector2 (width*1.5f, 0);	//Highscores
		for (int i = 0; i < holders.Length; i++) {
			holders [i].position = camPos [i];
		}
		index = 1;
	}

	void FixedUpdate(){
		if ((Vector2)this.transform.position != camPos [index]) {
			// Each step covers ten times deltaTime of the remaining gap, so the camera slows as it
			// nears the target.
			this.transform.position = Vector2.Lerp (this.transform.position, camPos [index], 10*Time.deltaTime);
		}

		// Escape returns to the menu from either side panel and quits only when the menu panel is
		// already selected.
		if (Input.GetKeyDown (KeyCode.Escape) && index != 1) {
			index = 1;
		} else if(Input.GetKeyDown (KeyCode.Escape) && index == 1)
        {
			Application.Quit ();
		}
	}

	public void Navigate(){
		RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
		if (hit.transform != null) {
			string hitname = hit.collider.transform.name;
			// Colliders whose names contain a hyphen are ignored.
			if (!hitname.Contains ("-")) {
				switch (hitname) {
				case "Back":
					index = 1;
					break;
				case "Store":
					index = 0;
					break;
				case "Highscores":
					index = 2;
					break;
				case "Play":
					UnityEngine.SceneManagement.SceneManager.LoadScene (2);
					break;
				}
			}
		}
	}
}
