/*
 * Base class for weather particle effects that track a focused object, usually the main camera.
 * Each fixed step it moves to the object's position, held at least 8 units high, and copies its
 * yaw. If a raycast toward that point crosses an object named Garage, it stays where it is and
 * only turns to a fixed 90-degree yaw. Stop and Play toggle emission.
 */
using UnityEngine;

namespace Airport2015.Gameplay.Visuals{
public class Weather : B2Base {
	
	public enum Type{
		None, Snow, Rain
	}
	
	public Type type;
	public GameObject obj;
	
	public override void Awake (){
		type = Type.None;
	}
	
	public override void Init (){
		Focus(Camera.main.gameObject);
	}
	
	public override void OnFixedUpdate (){
		
		if(obj==null)
			return;
		
		// Keeps the effect's height at 8 or more: a camera at y 3 gives a target at y 8, while one
		// at y 12 is used unchanged.
		Vector3 target = new Vector3(obj.transform.position.x, Mathf.Max(obj.transform.position.y, 8f), obj.transform.position.z);
		if(IsIndoor(target)){
			rotation = new Vector3(0f, 90f, 0f);
		}else{
			position = target;
			rotation = new Vector3(0f, obj.transform.eulerAngles.y, 0f);
		}
	}
	
	public bool IsIndoor(Vector3 position){
		Vector3 origin = this.position;
		Vector3 direction = position-origin;
		float distance = Vector3.Distance(position, origin);
		// Casts from the effect's current position to the target, over exactly that distance. Only
		// a hit whose transform name is exactly Garage counts as indoors; other hits are ignored.
		RaycastHit[] hits = Physics.RaycastAll(origin, direction, distance);
		if(hits.Length==0)
			return false;
		for(int i=0; i<hits.Length; i++){
			if(hits[i].transform.name!="Garage")
				continue;
			return true;
		}
		return false;
	}
	
	public void Stop(){
		particleSystem.enableEmission = false;
	}
	
	public void Play(){
		particleSystem.enableEmission = true;
	}
	
	public void Focus(GameObject obj){
		this.obj = obj;
	}
}
}
