/*
 * Couples a pushback vehicle to an airplane through two pivot objects. LinkPushback and
 * LinkAirplane each wrap their vehicle in a new parent without moving it in world space. The
 * airplane pivot also gets a hook point and a trigger box sized by the machine. OnUpdate limits
 * the pushback's swing relative to the airplane, then Lead turns and drags the airplane so its
 * hook sits on this object's position.
 */
using UnityEngine;
using Airport2015.Gameplay;

namespace Airport2015.Gameplay
{
public class PushbackLink : MonoBehaviour
{
	public GameObject airplaneObj;
	public GameObject airplaneHookObj;
	public AirplaneBackup airplane;
	public GameObject pushbackObj; // 차량 영역
	public CarDriver driver;
	public CarMachine_Pushback machine;

	public Vector3 position {
		get {
			return gameObject.transform.position;
		}
		set {
			gameObject.transform.position = value;
		}
	}

	public Vector3 localPosition {
		get {
			return gameObject.transform.localPosition;
		}
		set {
			gameObject.transform.localPosition = value;
		}
	}

	public Vector3 localRotation {
		get {
			return gameObject.transform.localEulerAngles;
		}
		set {
			gameObject.transform.localEulerAngles = value;
		}
	}
	public void Init ()
	{
		LinkPushback ();
		LinkAirplane ();
	}
	public void LinkPushback ()
	{
		if (driver == false) {
			Debug.LogError ("Driver is not existed!");
			return;
		}

		// 차량 영역
		pushbackObj = new GameObject ("Pushback(Linked)");
		pushbackObj.transform.position = driver.transform.position;
		pushbackObj.transform.eulerAngles = driver.transform.eulerAngles;

		driver.transform.parent = pushbackObj.transform;
		driver.transform.localPosition = new Vector3 (0f, 0f, 1.1f);
		driver.transform.localEulerAngles = Vector3.zero;
		// The driver sits 1.1 units ahead of the pivot, so adding (pivot - driver) moves the pivot
		// 1.1 back along its forward axis and returns the driver to its starting world position.
		pushbackObj.transform.position += pushbackObj.transform.position - driver.transform.position;
	}
	public void LinkAirplane ()
	{
		if (airplane == false) {
			Debug.LogError ("Airplane is not existed!");
			return;
		}
		
		airplaneObj = new GameObject ("Airplane(Linked)");
		airplaneObj.transform.position = airplane.transform.position;
		airplaneObj.transform.eulerAngles = airplane.transform.eulerAngles;

		airplane.transform.parent = airplaneObj.transform;
		airplane.transform.localPosition = new Vector3 (0f, 0f, 6.8f);
		airplane.transform.localEulerAngles = Vector3.zero;

		airplaneHookObj = new GameObject ("Hook");
		airplaneHookObj.transform.parent = airplaneObj.transform;
		// 11.05 ahead of the pivot, which is 4.25 ahead of the airplane's origin once the shift
		// below moves the pivot 6.8 back, and 0.5 up.
		airplaneHookObj.transform.localPosition = new Vector3 (0f, 0.5f, 11.05f);
		airplaneHookObj.transform.localEulerAngles = Vector3.zero;

		GameObject trigger = new GameObject ("Trigger(ParkArea)");
		trigger.transform.parent = airplaneObj.transform;
		trigger.transform.localPosition = machine.GetTriggerPosition( airplane.m_Type );
		trigger.transform.localScale = machine.GetTriggerScale( airplane.m_Type );
		BoxCollider boxCollider = trigger.AddComponent<BoxCollider> ();
		boxCollider.isTrigger = true;

		airplaneObj.transform.position += airplaneObj.transform.position - airplane.transform.position;
	}
	public void UnlinkPushback ()
	{
		driver.transform.parent = null;
		Destroy (pushbackObj);
	}
	public void UnlinkAirplane ()
	{
		airplane.transform.parent = null;
		Destroy (airplaneObj);
	}
	public void OnUpdate ()
	{
		if( airplane == false || driver == false ) {
			return;
		}
		// Signed yaw difference from the airplane to the pushback, in -180..180. sign is its
		// negative, and Mathf.Sign(0) is 1, so a zero delta gives -1.
		float delta = Mathf.DeltaAngle (airplaneObj.transform.eulerAngles.y, pushbackObj.transform.eulerAngles.y);
		float sign = -Mathf.Sign (delta);
		
		float hor = InputBase.InputManager.DrivingHorizontal;
		float conversation = Mathf.Sign(driver.m_CarBase.m_Speed * -(int)driver.m_CarBase.m_MovingDirection);
		float wheelAngle = (hor == 0f) ? 0f : Mathf.Sign(conversation) * Mathf.Sign(hor);
		// At 90 degrees or more, the wheel stays free only when the steering input, corrected by
		// the sign of speed and direction, matches sign; otherwise it is frozen.
		if (Mathf.Abs (delta) >= 90f) {
			if (sign == wheelAngle) {
				driver.m_CarBase.UnfreezeWheelAngle ();
			} else {
				driver.m_CarBase.FreezeWheelAngle ();
			}

			float relativeSpeed = driver.m_CarBase.m_Speed;
			float offset = Vector3.Distance (pushbackObj.transform.position, airplaneObj.transform.position);
			// Angular speed is linear speed divided by the pivot distance: speed 2 at distance 10
			// gives 0.2 rad/s, about 11.5 degrees per second.
			float angularSpeed = relativeSpeed / offset;
			float angleSpeed = angularSpeed * Mathf.Rad2Deg;
			Vector3 newRot = pushbackObj.transform.eulerAngles;
			newRot.y += sign * angleSpeed * Time.deltaTime;
			pushbackObj.transform.eulerAngles = newRot;
		} else {
			driver.m_CarBase.UnfreezeWheelAngle ();
		}
		
		Lead ();
	}
	public void Lead ()
	{
		// Yaw that faces this object from the airplane pivot: negating z and adding 90 converts
		// atan2 to Unity yaw, so a target on +x gives 90 degrees. Rotating first matters because
		// the hook's world position depends on it.
		float hx = position.x - airplaneObj.transform.position.x;
		float hz = position.z - airplaneObj.transform.position.z;
		hz = -hz;
		float theta = Mathf.Atan2 (hz, hx);
		float degree = theta * Mathf.Rad2Deg + 90;
		airplaneObj.transform.eulerAngles = new Vector3(0f, degree, 0f);

		Vector3 new_position = airplaneObj.transform.position;
		new_position += position - airplaneHookObj.transform.position;
		airplaneObj.transform.position = new_position;
	}
}
}
