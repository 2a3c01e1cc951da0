/*
 * Adds a plow attachment to a Vehicle. Here Stabilized is a frozen state: only Normal steps the
 * driver, sender and plow, and the overridden OnNormal and OnStabilized just defer to the base
 * class and are not called from OnUpdate. SetProperties builds the anchors, then the plow, then
 * the colliders, headlight, flares and driver. Lamps, wiper and steering wheel update in every
 * status, and the plow's fixed step runs only for the selected vehicle.
 */
using UnityEngine;
using Transform = UnityEngine.Transform;
using Airport2015.Gameplay.Audio;
using Airport2015.Properties;
using Airport2015.Gameplay.AutoParts;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay.Dynamic {
	public class SnowPlow : Vehicle {
		public Plow plow;

		public SnowPlow() {

		}

		public override void Awake() {
			base.Awake();
		}

		public override void Init() {
			visible=true;

			// From the parent
			base.Init();

			// Add extra stuff
			AddSender(new Vector3(0, 0.7f, 0.3f), Vector3.zero, new Vector3(2.5f, 1.4f, 4.2f), type);
		}

		public override void SetProperties( Properties.Vehicle propsVehicle ) {
			// From the parent
			AddCenterOfMass(propsVehicle.centerOfMass.localPosition, propsVehicle.centerOfMass.localRotation);
			AddLookAtAnchor(propsVehicle.lookAtAnchor.localPosition, propsVehicle.lookAtAnchor.localRotation);
			AddFirstPersonAnchor(propsVehicle.firstPersonAnchor.localPosition, propsVehicle.firstPersonAnchor.localRotation);

			// Add plow
			AddPlow();

			// From the parent
			AddColliders(propsVehicle.colliders);
			AddHeadlight(propsVehicle.headlight.localPosition, propsVehicle.headlight.localRotation, propsVehicle.headlight.localScale);
			AddLensFlares(propsVehicle.flares);
			AddDriver(propsVehicle.propsDriver);
		}

		public override void OnFixedUpdate() {
			lastPosition=position;

			// Logical
			switch( status ) {
				case Status.Normal:
					if( driver != null ) {
						driver.OnFixedUpdate();
					}
					// Only the plow vehicle steps its sender here. In Stabilized the sender is not
					// stepped at all.
					if( sender != null ) {
						sender.OnFixedUpdate();
					}
					break;
				case Status.Stabilized:
					// Stabilized skips all logic, so neither the driver nor the sender advances.
					break;
			}

			if( !isSelected ) {
				return;
			}

			// Visual
			foreach(Lamp lamp in lamps.Values) {
				lamp.OnFixedUpdate();
			}
			if( wiper != null ) {
				wiper.OnFixedUpdate();
			}
			if( steeringWheel != null ) {
				steeringWheel.OnFixedUpdate();
			}
			// The plow's fixed step is visual only, unlike its per-frame update, which follows
			// status.
			if( plow != null ) {
				plow.OnFixedUpdate();
			}
		}

		public override void OnUpdate() {
			// Logical
			switch( status ) {
				case Status.Normal:
					if( driver != null ) {
						driver.OnUpdate();
					}
					// The plow's per-frame logic runs only in Normal, next to the driver.
					if( plow != null ) {
						plow.OnUpdate();
					}
					break;
				case Status.Stabilized:
					break;
			}

			// Visual
			foreach(Lamp lamp in lamps.Values) {
				lamp.OnUpdate();
			}
			if( wiper != null ) {
				wiper.OnUpdate();
			}
			if( steeringWheel != null ) {
				steeringWheel.OnUpdate();
			}
		}

		protected override void OnNormal() {
			// From the parent
			base.OnNormal();
		}

		protected override void OnStabilized() {
			// From the parent
			base.OnStabilized();
		}

		// Public
		public override void Connect( Receiver receiver ) {
			// From the parent
			base.Connect(receiver);
		}

		public override void Disconnect( Receiver receiver ) {
			// From the parent
			base.Disconnect(receiver);
		}

		// Protected
		protected override void SetupWiper() {
			// From the parent
			base.SetupWiper();
		}

		protected override void SetupLamps() {
			// From the parent
			base.SetupLamps();
		}

		protected override void AddLookAtAnchor(Vector3 localPosition, Vector3 localRotation) {
			// From the parent
			base.AddLookAtAnchor(localPosition, localRotation);
		}

		protected override void AddFirstPersonAnchor(Vector3 localPosition, Vector3 localRotation) {
			// From the parent
			base.AddFirstPersonAnchor(localPosition, localRotation);
		}

		public override void AddSender(Vector3 localPosition, Vector3 localRotation, Vector3 localScale, Type type, Transform parent=null) {
			// From the parent
			base.AddSender(localPosition, localRotation, localScale, type, parent);
		}

		protected void AddPlow() {
			// A child named "Plow" is required; otherwise .gameObject is read from a null
			// Transform and throws.
			GameObject plow=transform.FindChild("Plow").gameObject;
			plow.name="Plow ("+plow.GetHashCode()+")";

			this.plow=plow.AddComponent<Plow>();
			this.plow.world=world;
			this.plow.vehicle=this;
			this.plow.Init();
		}
	}
}
