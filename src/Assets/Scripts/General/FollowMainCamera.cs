/*
 * Each frame copies the main camera's rotation onto this object, so it always faces the same way
 * as the camera.
 */
using UnityEngine;

public class FollowMainCamera : MonoBehaviour {
	void Update(){
		transform.eulerAngles = Camera.main.transform.eulerAngles;
	}
}
