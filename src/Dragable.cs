/*
 * Lets one touch drag objects tagged "Draggable" at a fixed screen depth. When a touch begins, it
 * hides two tutorial items and raycasts from the touch point. It records the object's screen depth
 * and its offset from the touch's world point. While the touch lasts, the object follows the
 * finger plus that offset without jumping. The drag stops when the touch ends.
 */
using UnityEngine;

public class Dragable : MonoBehaviour {

	private bool _mouseState;
	private GameObject target;
	public GameObject[] itemsTut;
	public Vector3 screenSpace;
	public Vector3 offset;
	Touch touch;

	// Update is called once per frame
	void Update () {
		if (Input.touchCount > 0) {
			touch = Input.GetTouch(0);

			if (touch.phase == TouchPhase.Began) {
				itemsTut[0].SetActive(false);
				itemsTut[1].SetActive(false);
				RaycastHit hit;
				target = GetClickedObject(out hit);
				if (target != null && target.tag == "Draggable")
				{
					_mouseState = true;
					screenSpace = Camera.main.WorldToScreenPoint(target.transform.position);
					offset = target.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, screenSpace.z));
				}
			}
			if (touch.phase == TouchPhase.Ended)
				_mouseState = false;

			if (_mouseState)
			{
				Vector3 curScreenSpace = new Vector3(touch.position.x, touch.position.y, screenSpace.z);
				Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenSpace) + offset;
				target.transform.position = curPosition;
			}
		}
	}

	/// <summary>
	/// Returns null when the ray hits no collider, so Update starts no drag.
	/// </summary>
	GameObject GetClickedObject(out RaycastHit hit)
	{
		GameObject target = null;
		Ray ray = Camera.main.ScreenPointToRay(Input.GetTouch(0).position);

	    if (Physics.Raycast(ray.origin, ray.direction * 10, out hit))
		{
			target = hit.collider.gameObject;
    	}
	    return target;
	}
}
