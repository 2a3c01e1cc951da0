/*
 * Base component for the scene objects in this document: it exposes Transform position, rotation
 * and scale as properties, shows or hides every child MeshRenderer through a visible flag, and
 * reads pointer input from touches on Android and iPhone or from the mouse elsewhere. On touch
 * platforms the calls are linked through the private fingerId: IsInputOnDown records the finger of
 * a touch that has just begun, the touch property looks that finger up again on each call, and
 * IsInputOnUp clears it when that touch ends. Position and release queries therefore follow the
 * finger picked by the last down. The lifecycle methods are empty virtual hooks for subclasses to
 * override.
 */
using UnityEngine;

namespace Airport2015
{
	public class B2Base : MonoBehaviour
	{
		//==========================================================================================
		//	Public Value
		//==========================================================================================
		public Vector3									lastPosition			= new Vector3();
		
		//==========================================================================================
		//	Protected Value
		//==========================================================================================
		protected bool									_visible				= false;

		private int fingerId;
		public InputPhase inputPhase;
		public Vector3 lastInputPosition;
		
		public Gameplay.World world;

		
		//==========================================================================================
		//	Getter / Setter
		//==========================================================================================
		public Vector3 position {
			get {
				return transform.position;
			}
			
			set {
				transform.position = value;
			}
		}
		
		/// <summary>
		/// True when the object is less than 0.001 units from lastPosition. lastPosition is public
		/// and is never written in this class, so the result depends on whoever updates it.
		/// </summary>
		public bool isSleeping { get { return Vector3.Distance(lastPosition, position) < 0.001f; } }
		
		public Vector3 localPosition {
			get {
				return transform.localPosition;
			}
			
			set {
				transform.localPosition = value;
			}
		}
		
		public Vector3 rotation {
			get {
				return transform.eulerAngles;
			}
			
			set {
				transform.eulerAngles = value;
			}
		}
		
		public Vector3 localRotation {
			get {
				return transform.localEulerAngles;
			}
			
			set {
				transform.localEulerAngles = value;
			}
		}
		
		/// <summary>
		/// World-space scale, read-only, because Transform.lossyScale cannot be assigned.
		/// </summary>
		public Vector3 scale { get { return transform.lossyScale; } }
		
		public Vector3 localScale {
			get {
				return transform.localScale;
			}
			
			set {
				transform.localScale = value;
			}
		}
		
		/// <summary>
		/// Turns the yaw in degrees into a counter-clockwise math angle in radians. For example,
		/// rotation.y 90 gives 0 and rotation.y 0 gives +π/2 (about 1.571).
		/// </summary>
		public float radian { get { return -(rotation.y - 90) * Mathf.Deg2Rad; } }
		public virtual bool visible {
			get {
				return _visible;
			}
			
			// Every assignment walks all MeshRenderers in this object and its children, even when
			// the value has not changed. GetComponentsInChildren without includeInactive skips
			// inactive children, so their renderers keep their old state.
			set {
				_visible = value;
				MeshRenderer[] renderers = transform.GetComponentsInChildren<MeshRenderer>();
				foreach(MeshRenderer renderer in renderers)
				{
					renderer.enabled = value;
				}
			}
		}
		
		/// <summary>
		/// Reports the stored flag, not whether any renderer is actually enabled.
		/// </summary>
		public virtual bool isVisible { get { return visible; } }
		
		/// <summary>
		/// Looks up the tracked finger in this frame's touches. When no touch matches, it returns a
		/// default Touch, whose phase is Began and whose position is zero. When fingerId is -1 it
		/// logs an error but still searches.
		/// </summary>
		private Touch touch {
			get {
				if(fingerId == -1)
					Debug.LogError("Finger ID is not existed.");
				
				foreach(Touch touch in Input.touches)
				{
					if(touch.fingerId == fingerId)
						return touch;
				}
				
				return new Touch();
			}
		}
		
		/// <summary>
		/// The button argument plays no part here. With invert set, y is measured from the top of
		/// the screen: on a screen 1080 high, a y of 100 becomes 980.
		/// </summary>
		public Vector3 GetInputPosition(bool invert)
		{
			Vector3 inputPosition				= new Vector3();
			
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				inputPosition = touch.position;
				break;
			default:
				inputPosition = Input.mousePosition;
				break;
			}
			
			inputPosition.y = invert ? Screen.height - inputPosition.y : inputPosition.y;
			
			return inputPosition;
		}
		
		/// <summary>
		/// On touch platforms the button argument is ignored and any touch that began this frame
		/// counts. If several touches began in the same frame, the last one in Input.touches
		/// becomes the tracked finger.
		/// </summary>
		public bool IsInputOnDown(int button)
		{
			bool result							= false;
			
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				foreach(Touch touch in Input.touches)
				{
					if(touch.phase == TouchPhase.Began)
					{
						fingerId = touch.fingerId;
						result = true;
					}
				}
				break;
			default:
				result = Input.GetMouseButtonDown(button);
				break;
			}
			
			return result;
		}
		
		/// <summary>
		/// On touch platforms only the tracked finger is checked. If that finger is no longer
		/// present, the default Touch has phase Began, so the result is false and fingerId is kept.
		/// </summary>
		public bool IsInputOnUp(int button)
		{
			bool result							= false;
			
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				if(touch.phase == TouchPhase.Ended)
				{
					fingerId = -1;
					result = true;
				}
				break;
			default:
				result = Input.GetMouseButtonUp(button);
				break;
			}
			
			return result;
		}
		
		/// <summary>
		/// Touch platforms always return 0. With the mouse, the scroll axis is negated, so
		/// scrolling up gives a negative zoom.
		/// </summary>
		public float GetInputZoom()
		{
			float zoom							= 0.0f;
			
			switch(Application.platform)
			{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
				break;
			default:
				zoom = -Input.GetAxis("Mouse ScrollWheel");
				break;
			}
			
			return zoom;
		}
		
		//==========================================================================================
		//	Setup
		//==========================================================================================
		public virtual void Awake()
		{
		}
		
		public virtual void Init()
		{
		}
		
		public virtual void OnDraw()
		{
		}
		
		public virtual void OnFixedUpdate()
		{
		}
		
		public virtual void OnUpdate()
		{
		}
		
		public virtual void Terminate()
		{
		}
		
		public virtual void Eliminate()
		{
		}
	}
}
