/*
 * Each frame copies the main camera's position onto this object, skipping frames where no main
 * camera exists.
 */
using UnityEngine;

namespace Airport2015.Gameplay{
public class FollowPlayer : MonoBehaviour {
	
	public GameObject target;
	
	void Update () {
		if( Camera.main==null )
			return;
		transform.position = Camera.main.transform.position;
	}
}
}
