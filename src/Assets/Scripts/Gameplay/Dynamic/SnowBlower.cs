/*
 * Adds a blower attachment to a Vehicle and lets the Stabilize key toggle between Normal and
 * Stabilized. SetProperties builds the anchors, then the blower, then the colliders, headlight,
 * flares and driver. A key release in Normal starts a looping "spray_03" sound and gives the
 * blower a spin rate of 360. While Stabilized, the sound's pitch follows the blower's spin.
 * Another release stops the sound and sets the rate back to 0. The blower's OnUpdate runs only
 * while Stabilized, and its OnFixedUpdate only while the vehicle is selected.
 */
using UnityEngine;
using Transform = UnityEngine.Transform;
using Airport2015.Gameplay.Audio;
using Airport2015.Properties;
using Airport2015.Gameplay.AutoParts;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay.Dynamic {
	public class SnowBlower : Vehicle {
		public Blower blower;

		public SnowBlower() {

		}

		public override void Awake() {
			base.Awake();
		}

		public override void Init() {
			visible=true;

			// From the parent
			base.Init();

			// Add extra stuff
			AddSender(new Vector3(0, 0.7f, 0.3f), Vector3.zero, new Vector3(1.5f, 1.4f, 4.0f), type);
		}

		public override void SetProperties( Properties.Vehicle propsVehicle ) {
			// From the parent
			AddCenterOfMass(propsVehicle.centerOfMass.localPosition, propsVehicle.centerOfMass.localRotation);
			AddLookAtAnchor(propsVehicle.lookAtAnchor.localPosition, propsVehicle.lookAtAnchor.localRotation);
			AddFirstPersonAnchor(propsVehicle.firstPersonAnchor.localPosition, propsVehicle.firstPersonAnchor.localRotation);

			// Add blower
			AddBlower();

			// From the parent
			AddColliders(propsVehicle.colliders);
			AddHeadlight(propsVehicle.headlight.localPosition, propsVehicle.headlight.localRotation, propsVehicle.headlight.localScale);
			AddLensFlares(propsVehicle.flares);
			AddDriver(propsVehicle.propsDriver);
		}

		public override void OnFixedUpdate() {
			// The position is recorded before any driver step, so lastPosition holds the position
			// from before this fixed step.
			lastPosition=position;

			// Logical
			switch( status ) {
				case Status.Normal:
				case Status.Stabilized:
					if( driver != null ) {
						driver.OnFixedUpdate();
					}
					break;
			}

			// Driver physics above run for every vehicle, but the visual parts are only stepped
			// for the selected one.
			if( !isSelected ) {
				return;
			}

			// Visual
			if( blower != null ) {
				blower.OnFixedUpdate();
			}

			// From the parent
			foreach(Lamp lamp in lamps.Values) {
				lamp.OnFixedUpdate();
			}
			if( wiper != null ) {
				wiper.OnFixedUpdate();
			}
			if( steeringWheel != null ) {
				steeringWheel.OnFixedUpdate();
			}
		}

		public override void OnUpdate() {
			// Logical
			switch( status ) {
				case Status.Normal:
					OnNormal();
					if( driver != null ) {
						driver.OnUpdate();
					}
					break;
				case Status.Stabilized:
					OnStabilized();
					if( driver != null ) {
						driver.OnUpdate();
					}
					// The blower gets per-frame updates only in Stabilized, which is the only
					// state where its spin rate is nonzero.
					if( blower != null ) {
						blower.OnUpdate();
					}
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
			if( world.b2Input.GetKeyUp(Key.Stabilize) ) {
				world.audioManager.Play("spray_03", transform.root, true, 128);
				status=Status.Stabilized;

				// OnStabilized divides the blower's spin by this rate to get the sound pitch.
				blower.spinRate=360.0f;
			}
		}

		protected override void OnStabilized() {
			Sound sound=world.audioManager.Find("spray_03", transform.root);
			if( sound != null ) {
				// For example, a spin of 180 against a rate of 360 gives a pitch of 0.5. Abs keeps
				// the pitch positive if spin is negative.
				float pitch=Mathf.Abs(blower.spin/blower.spinRate);
				world.audioManager.SetPitch(sound, pitch);
			}
			// Both state handlers test GetKeyUp, so each release of the key flips the state once.
			if( world.b2Input.GetKeyUp(Key.Stabilize) ) {
				world.audioManager.Stop("spray_03", transform.root);
				status=Status.Normal;

				blower.spinRate=0.0f;
			}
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

		protected void AddBlower() {
			// Throws if the model has no child named "Blower", because FindChild returns null and
			// .gameObject is then read from it.
			GameObject blower=transform.FindChild("Blower").gameObject;
			blower.name="Blower ("+blower.GetHashCode()+")";

			this.blower=blower.AddComponent<Blower>();
			this.blower.world=world;
			this.blower.vehicle=this;
			this.blower.Init();
		}
	}
}
