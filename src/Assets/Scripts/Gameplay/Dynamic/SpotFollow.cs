/*
 * Marks one point in a chain of follow-me spots linked by prev and next, drawn as a floating
 * airplane-and-ring icon that turns to face the camera. Only the active spot is yellow, has an
 * enabled collider and shows a minimap mark; inactive spots are white at alpha 0.25. When the
 * player's vehicle enters the active spot, the airplane is sent to the spot two steps back. The
 * spot then hides and deactivates itself and activates the next one. Init must run AddTips before
 * it touches color, because the color setters write to the two icon images.
 */
using UnityEngine;
using Airport2015.Gameplay.UI.Minimap;

namespace Airport2015.Gameplay.Dynamic {
	public class SpotFollow : Spot {
		// Public
		public SpotFollow prev;
		public SpotFollow next;

		public Vehicle player;
		public Vehicle airplane;

		public Transform followMeSpot;
		public Transform airplaneImage;
		public Transform ringImage;

		// Protected & Private
		public Color _color;
		/// <summary>
		/// Backing field for active, which also drives the collider, the color and the minimap
		/// mark.
		/// </summary>
		protected bool _active;

		public SpotFollow() {

		}

		public Color color {
			get {
				return _color;
			}
			set {
				_color=value;
				airplaneImage.renderer.material.SetColor("_Color", color);
				ringImage.renderer.material.SetColor("_Color", color);
			}
		}

		public float alpha {
			set {
				Color color=this.color;
				// The alpha is only applied to the materials and is not kept in _color, so the
				// next color set restores the stored alpha.
				color.a=value;

				airplaneImage.renderer.material.SetColor("_Color", color);
				ringImage.renderer.material.SetColor("_Color", color);
			}
		}

		public override bool visible {
			get {
				return _visible;
			}
			set {
				_visible=value;

				MeshRenderer[] renderers=transform.GetComponentsInChildren<MeshRenderer>();
				foreach( MeshRenderer renderer in renderers ) {
					renderer.enabled=value;
				}

				// Hiding also disables the collider, so a hidden spot cannot fire OnTriggerEnter.
				collider.enabled=value;
			}
		}

		public virtual bool isVisible {
			get {
				return visible;
			}
		}

		public bool active {
			get {
				return _active;
			}
			set {
				_active=value;

				collider.enabled=value;

				// Yellow for the active spot and translucent white for the others. This goes
				// through the color setter, which updates both icon materials.
				color=value ? Color.yellow : new Color(1.0f, 1.0f, 1.0f, 0.25f);

				if( !value ) {
					world.minimap.RemoveMark(gameObject, Resources.Load<Sprite>("UI/Minimap/follow_me_point"));
				}
				else if( value == true ) {
					world.minimap.AddMark(gameObject, Resources.Load<Sprite>("UI/Minimap/follow_me_point"), Mark.Type.None, Mark.Orientation.Fixed, Vector2.right*0.5f);
				}
			}
		}

		private void OnTriggerEnter( Collider other ) {
			// Vehicles are matched by the name of their root object. The collider check skips
			// triggers once this spot has been deactivated.
			if ( other.transform.root.name == player.transform.root.name && collider.enabled ) {
				// prev must be set on any spot the player can reach here, or this line throws.
				if( prev.prev != null ) {
					airplane.autoDriver.SetDestinations(new Spot[] { prev.prev });
				}
				visible=false;
				active=false;

				// Activating next re-enables its collider and adds its minimap mark, so the chain
				// moves forward one spot.
				if( next != null ) {
					next.active=true;
				}
			}
		}

		public override void Awake() {
			base.Awake();
		}

		public override void Init() {
			// From the parent
			base.Init();
			AddTips();

			visible=true;
			// Set after visible: visible=true enables the collider, and active=false then disables
			// it again and shows the spot dimmed.
			active=false;
		}

		public override void OnFixedUpdate() {
			// From the parent
			base.OnFixedUpdate();
			// Turns the icon toward the camera every fixed step so it reads as a billboard.
			followMeSpot.LookAt(world.b2Camera.position);
		}

		public override void OnUpdate() {
			// From the parent
			base.OnUpdate();
		}

		public void AddTips() {
			string name="Commons/Prefabs/followMeSpot";

			// The prefab must contain children named "Airplane" and "Ring"; Find returns null
			// otherwise, and the color setters would then throw.
			GameObject prefab=Instantiate(Resources.Load(name)) as GameObject;
			prefab.name="FollowMeSpot ("+prefab.GetHashCode()+")";
			prefab.transform.parent=transform;
			prefab.transform.localPosition=new Vector3(0.0f, 1.5f, 0.0f);
			prefab.transform.localEulerAngles=Vector3.zero;
			prefab.transform.localScale=Vector3.one*2.0f;

			followMeSpot=prefab.transform;
			airplaneImage=prefab.transform.Find("Airplane");
			ringImage=prefab.transform.Find("Ring");

			// Airplane animation
			B2Tween tween=airplaneImage.gameObject.AddComponent<B2Tween>();
			tween.type=B2Tween.Type.Rotation;
			tween.transition=B2Tween.Transition.EaseOut;
			tween.wrapMode=WrapMode.Loop;
			tween.original.rotation=new Vector3(0.0f, 0.0f, 0.0f);
			tween.target.rotation=new Vector3(0.0f, 360.0f, 0.0f);
			tween.duration=4.0f;
			tween.isLocal=true;
			tween.Init();

			// Ring animation
			tween=ringImage.gameObject.AddComponent<B2Tween>();
			tween.type=B2Tween.Type.Rotation;
			tween.transition=B2Tween.Transition.Linear;
			tween.wrapMode=WrapMode.Loop;
			tween.original.rotation=new Vector3(0.0f, 0.0f, 0.0f);
			tween.target.rotation=new Vector3(0.0f, 0.0f, 360.0f);
			tween.duration=5.0f;
			tween.isLocal=true;
			tween.Init();
		}

		public override void Terminate() {
			visible=false;
			// Deactivating removes this spot's minimap mark before the base teardown runs.
			active=false;

			// From the parent
			base.Terminate();
		}
	}
}
