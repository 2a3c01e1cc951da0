/*
 * Moves the object it is attached to onto layer 8 once, when it starts.
 */
using UnityEngine;

namespace Airport2015.Gameplay{
public class ChangeLayer : MonoBehaviour {
	void Start(){
		gameObject.layer = 8;
	}
}	
}
