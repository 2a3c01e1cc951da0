/*
 * Drives a vehicle whose four-segment arm (slewing base, base arm, extend arm, front arm) ends in
 * a spray emitter, and switches it between driving and a connected minigame mode. SetProperties
 * builds rigidbodies, attaches the spray prefab, creates the joints and then removes them at once,
 * so while driving the segments ride as plain children of the body. Releasing Stabilize next to a
 * verified receiver whose minigame is on standby calls Connect, which rebuilds rigidbodies and
 * joints, frees the arm, fixes the camera on the shooter and swaps the controls. Releasing it
 * again while Connected calls Disconnect, which stops motion, removes the joints and restores
 * driving. Awake must run before SetProperties, because the rest-pose offsets it writes place the
 * segments while the joints are created.
 */
using UnityEngine;
using Airport2015.Data;
using Airport2015.Properties;
using Transform = UnityEngine.Transform;
using Airport2015.Gameplay.AutoParts;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay.Dynamic
{
	public class Deice : Vehicle
	{
		/// <summary>
		/// Carries the main rigidbody. If unassigned, AddRigidBody and AddConfigurableJoints fall
		/// back to this GameObject's transform.
		/// </summary>
		public Transform body;
		/// <summary>
		/// The four segments form a chain, body → slewingBase → baseArm → extendArm → frontArm.
		/// Each one is looked up by child name when unassigned. The segments are unparented while
		/// joints exist and reparented under body when the joints are removed.
		/// </summary>
		public Transform slewingBase;
		public Transform baseArm;
		public Transform extendArm;
		public Transform frontArm;
		/// <summary>
		/// Child of frontArm under which AddParts instantiates the spray prefab.
		/// </summary>
		public Transform shooter;
		/// <summary>
		/// Camera focus target that Connect uses.
		/// </summary>
		public Transform shooterLookAt;
		/// <summary>
		/// Spray emitter found inside the instantiated prefab. Its particle size scales with the
		/// machine level, and Disconnect switches emission off.
		/// </summary>
		public ParticleEmitter gun;
		private float acceleration;
		private float deceleration;
		public float slewingBaseValue;
		public float baseArmValue;
		public float extendArmValue;
		/// <summary>
		/// Overwritten with fixed values in SetProperties.
		/// </summary>
		public float slewingBaseMaxSpeed;
		public float baseArmMaxSpeed;
		public float extendArmMaxSpeed;
		private Vector3 centerOfMassPos;
		/// <summary>
		/// Each joint sits on the parent segment and has the next segment's rigidbody as
		/// connectedBody. These fields are filled by AddConfigurableJoints.
		/// </summary>
		public ConfigurableJoint configurableJoint_BodyToSlewingBase;
		public ConfigurableJoint configurableJoint_SlewingBaseToBaseArm;
		public ConfigurableJoint configurableJoint_BaseArmToExtendArm;
		public ConfigurableJoint configurableJoint_ExtendArmToFrontArm;
		/// <summary>
		/// Rest pose of each segment. AddConfigurableJoints adds these to the body's world position
		/// and Euler angles; ResetArm uses them as local pose under the body.
		/// </summary>
		public Vector3 originalSlewAngle;
		public Vector3 originalSlewPosition;
		public Vector3 originalBaseAngle;
		public Vector3 originalBasePosition;
		public Vector3 originalExtendAngle;
		public Vector3 originalExtendPosition;
		public Vector3 originalFrontAngle;
		public Vector3 originalFrontPosition;

		public override bool visible
		{
			get {
				return _visible;
			}
			
			// The first pass covers the renderers under this transform. The segments are then
			// handled one by one because AddConfigurableJoints unparents them, and the first pass
			// would miss them in that state. The null checks cover segments not yet looked up.
			set {
				_visible = value;
				MeshRenderer[] renderers = base.transform.GetComponentsInChildren<MeshRenderer>();
				foreach (MeshRenderer renderer in renderers) {
					renderer.enabled = _visible;
				}
				
				if (slewingBase != null) {
					MeshRenderer[] renderersSlewingBase = slewingBase.GetComponentsInChildren<MeshRenderer>();
					foreach (MeshRenderer renderer in renderersSlewingBase) {
						renderer.enabled = _visible;
					}
				}
				if (baseArm != null) {
					MeshRenderer[] renderersBaseArm = baseArm.GetComponentsInChildren<MeshRenderer>();
					foreach (MeshRenderer renderer in renderersBaseArm) {
						renderer.enabled = _visible;
					}
				}
				if (extendArm != null) {
					MeshRenderer[] renderersExtendArm = extendArm.GetComponentsInChildren<MeshRenderer>();
					foreach (MeshRenderer renderer in renderersExtendArm) {
						renderer.enabled = _visible;
					}
				}
				if (frontArm != null) {
					MeshRenderer[] renderersFrontArm = frontArm.GetComponentsInChildren<MeshRenderer>();
					foreach (MeshRenderer renderer in renderersFrontArm) {
						renderer.enabled = _visible;
					}
				}
			}
		}

		public override void Awake ()
		{
			// Base set-up runs first. The rest poses are then written in body-local units, so they
			// are ready before SetProperties builds the joints.
			base.Awake ();
			
			originalSlewAngle = new Vector3(0.0f, 0.0f, 0.0f);
			originalSlewPosition = new Vector3(0.0f, 1.12f, -1.1f);
			originalBaseAngle = new Vector3(0.0f, 0.0f, 0.0f);
			originalBasePosition = new Vector3(0.0f, 1.48f, -1.68f);
			originalExtendAngle = new Vector3(0.0f, 0.0f, 0.0f);
			originalExtendPosition = new Vector3(0.0f, 1.5f, -1.18f);
			originalFrontAngle = new Vector3(0.0f, 0.0f, 0.0f);
			originalFrontPosition = new Vector3(0.0f, 1.49f, 1.06f);
		}
		
		public override void Init ()
		{
			// Renderers are switched on before base initialisation runs.
			visible = true;
			
			base.Init();
			
			// Sender box: 1.0 × 1.2 × 2.95 in size, centred 0.6 up and 0.25 back, with no
			// rotation, tagged with this vehicle's type.
			AddSender(new Vector3(0.0f, 0.6f, -0.25f), Vector3.zero, new Vector3(1.0f, 1.2f, 2.95f), type);
		}

		public override void SetProperties(Airport2015.Properties.Vehicle propsVehicle)
		{
			// Order matters here. AddRigidBody finds the segments that AddParts needs (frontArm).
			// AddConfigurableJoints needs the rigidbodies. LockedConfigurableJoints then removes
			// the joints at once, so driving starts with a rigid, parented arm. Driver-related
			// calls inside the joint methods are skipped here, because AddDriver runs later.
			slewingBaseMaxSpeed = 10.45f;
			baseArmMaxSpeed = 10.15f;
			extendArmMaxSpeed = 10.15f;
			
			AddCenterOfMass(propsVehicle.centerOfMass.localPosition,propsVehicle.centerOfMass.localRotation);
			AddLookAtAnchor(propsVehicle.lookAtAnchor.localPosition, propsVehicle.lookAtAnchor.localRotation);
			AddFirstPersonAnchor(propsVehicle.firstPersonAnchor.localPosition, propsVehicle.firstPersonAnchor.localRotation);
			AddRigidBody();
			AddParts(propsVehicle);
			AddConfigurableJoints();
			LockedConfigurableJoints();
			AddColliders(propsVehicle.colliders);
			AddHeadlight(propsVehicle.headlight.localPosition, propsVehicle.headlight.localRotation, propsVehicle.headlight.localScale);
			AddLensFlares(propsVehicle.flares);

			AddDriver(propsVehicle.propsDriver);

			// Requires a child named CenterOfMass, which AddCenterOfMass is called earlier to
			// provide; otherwise the localPosition access throws.
			centerOfMassPos = base.transform.FindChild("CenterOfMass").localPosition;
		}
		
		public void OnDrawGizmos ()
		{
			// Editor marker: a 0.3-radius wire sphere at the rigidbody's centre of mass plus the
			// transform's world position.
			Gizmos.DrawWireSphere(base.rigidbody.centerOfMass + base.transform.position, 0.3f);
		}
		
		public override void OnFixedUpdate()
		{
			// Saved before anything moves this step, so that lastPosition holds the previous
			// physics step's position.
			lastPosition = position;

			// Re-read every physics step, so moving the CenterOfMass child takes effect on the
			// next step.
			base.rigidbody.centerOfMass = base.transform.FindChild("CenterOfMass").localPosition;

			// In Normal the driver and sender are ticked. In Stabilized, which Connect sets,
			// neither is ticked while the arm is being worked. Lamps, wiper and steering wheel are
			// ticked in both states.
			switch (status){
				case Status.Normal:
				{
					if (driver != null) {
						driver.OnFixedUpdate();
					}
					
					if (sender != null) {
						sender.OnFixedUpdate();
					}
					break;
				}
				case Status.Stabilized:
				{
					break;
				}
			}
			
			foreach (Lamp lamp in lamps.Values) {
				lamp.OnFixedUpdate();
			}
			
			if (wiper != null) {
				wiper.OnFixedUpdate();
			}

			if (steeringWheel != null) {
				steeringWheel.OnFixedUpdate();
			}
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
		}
		
		protected override void OnNormal()
		{
			// Connect fires only when all of these hold: a sender exists, it is verified, it has a
			// receiver, that receiver's minigame is Standby, and Stabilize was released this
			// frame. Any failed check returns and waits for the next call.
			if (sender == null) {
				return;
			}
			
			if (!sender.vertified) {
				return;
			}
			
			if (sender.receiver == null) {
				return;
			}
			
			if (sender.receiver.minigame.status != Minigame.Status.Standby) {
				return;
			}
			
			if (!world.b2Input.GetKeyUp(Key.Stabilize)) {
				return;
			}
			
			Connect(sender.receiver);
		}
		
		protected override void OnStabilized()
		{
			// Mirror of OnNormal, except that the minigame must be Connected.
			if (sender == null) {
				return;
			}
			
			if (!sender.vertified) {
				return;
			}
			
			if (sender.receiver == null) {
				return;
			}
			
			if (sender.receiver.minigame.status != Minigame.Status.Connected) {
				return;
			}
			
			if (!world.b2Input.GetKeyUp(Key.Stabilize)) {
				return;
			}
			
			// The receiver's minigame is expected to be a Minigame.Deice; for any other type the
			// as cast gives null and the next line throws. Its phase is reset before the
			// disconnect.
			Minigame.Deice minigame = sender.receiver.minigame as Minigame.Deice;
			minigame.phase = Minigame.Deice.Phase.None;
			
			Disconnect(sender.receiver);
		}
		
		public override void Connect(Receiver receiver)
		{
			// Driving UI is hidden while the arm is operated.
			world.uiManager.machineMenu.visible = false;
			world.uiManager.speedometer.visible = false;

			Debug.Log(sender.name + " connected with " + receiver.name);
			
			// Switches OnFixedUpdate away from the driver and sender, and routes input checks to
			// OnStabilized.
			status = Status.Stabilized;
			
			// The driver is frozen and made kinematic so it stays put while the vehicle is in arm
			// mode.
			driver.Freeze();
			driver.rigidbody.isKinematic = true;
			
			receiver.minigame.status = Minigame.Status.Connected;
			receiver.visible = false;
			receiver.minigame.TaskBegin();
			
			// Recreates the segment rigidbodies and joints that RemoveJoints destroyed, either
			// during setup or on the last disconnect.
			UnLockedConfigurableJoints();
			
			// Clears all rigidbody constraints so the joints alone limit the segments' motion.
			slewingBase.rigidbody.constraints = RigidbodyConstraints.None;
			baseArm.rigidbody.constraints = RigidbodyConstraints.None;
			extendArm.rigidbody.constraints = RigidbodyConstraints.None;
			frontArm.rigidbody.constraints = RigidbodyConstraints.None;
			
			// Fixed camera on the shooter. Yaw is ±45 starting at 0, pitch is ±45 starting at 30,
			// and distance is 0.2–5 starting at the 0.2 minimum.
			world.b2Camera.mode = Airport2015.Gameplay.Capture.B2Camera.Mode.Fixed;
			world.b2Camera.yawRange = new B2Range(-45, 45);
			world.b2Camera.yaw = 0;
			world.b2Camera.pitchRange = new B2Range(-45, 45);
			world.b2Camera.pitch = 30;
			world.b2Camera.distanceRange = new B2Range(0.2f, 5);
			world.b2Camera.distance = 0.2f;
			world.b2Camera.Focus(shooterLookAt.gameObject, false, false);
			
			Minigame.Deice minigame = receiver.minigame as Minigame.Deice;
			minigame.SetIceEnable(true);
			
			// Panel entries are addressed by these strings, so they must match the panel's control
			// names. Disconnect reverses this swap.
			world.uiManager.controlPanel.Show(new string[] { "AnalogController[0]", "AnalogController[1]", "Stabilize", "ShootLeft", "ShootRight" });
			world.uiManager.controlPanel.Hide(new string[] { "Throttle", "Brake", "SteeringWheel" });
		}
		
		public override void Disconnect(Airport2015.Gameplay.Minigame.Receiver receiver)
		{
			// Base handling runs first; the arm-specific teardown follows.
			base.Disconnect(receiver);
			
			gun.emit = false;
			
			world.uiManager.machineMenu.visible = true;
			world.uiManager.speedometer.visible = true;
			
			// Velocities are zeroed on the body and on each segment, so no momentum carries over
			// into driving or into the reparented arm.
			body.rigidbody.velocity = Vector3.zero;
			body.rigidbody.angularVelocity = Vector3.zero;
			
			slewingBase.rigidbody.constraints = RigidbodyConstraints.None;
			slewingBase.rigidbody.velocity = Vector3.zero;
			slewingBase.rigidbody.angularVelocity = Vector3.zero;
			
			baseArm.rigidbody.constraints = RigidbodyConstraints.None;
			baseArm.rigidbody.velocity = Vector3.zero;
			baseArm.rigidbody.angularVelocity = Vector3.zero;
			
			extendArm.rigidbody.constraints = RigidbodyConstraints.None;
			extendArm.rigidbody.velocity = Vector3.zero;
			extendArm.rigidbody.angularVelocity = Vector3.zero;
			
			frontArm.rigidbody.constraints = RigidbodyConstraints.None;
			frontArm.rigidbody.velocity = Vector3.zero;
			frontArm.rigidbody.angularVelocity = Vector3.zero;
			
			world.uiManager.warningBox.isCaution = false;
			
			// Destroys the segment joints and rigidbodies and parents the segments back under
			// body.
			LockedConfigurableJoints();

			// Control is handed back to this vehicle type only while the mission is not yet
			// completed.
			if (!world.mission.isCompleted) {
				world.Control(Type.Deice);
			}
			
			Minigame.Deice minigame = receiver.minigame as Minigame.Deice;
			minigame.SetIceEnable(false);
			
			world.uiManager.controlPanel.Show(new string[] { "Throttle", "Brake", "SteeringWheel", "Stabilize" });
			world.uiManager.controlPanel.Hide(new string[] { "AnalogController[0]", "AnalogController[1]", "ShootLeft", "ShootRight" });
			
			// Clears audio attached under this vehicle's root transform.
			world.audioManager.Clear(base.transform.root);
		}
		
		protected override void SetupWiper ()
		{
			base.SetupWiper();
		}

		protected override void SetupLamps ()
		{		
			base.SetupLamps ();
		}

		protected override void AddLookAtAnchor (Vector3 localPosition, Vector3 localRotation)
		{
			base.AddLookAtAnchor (localPosition, localRotation);
		}

		protected override void AddFirstPersonAnchor (Vector3 localPosition, Vector3 localRotation)
		{
			base.AddFirstPersonAnchor (localPosition, localRotation);
		}

		public override void AddSender (Vector3 localPosition, Vector3 localRotation, Vector3 localScale, Vehicle.Type type, Transform parent = null)
		{
			base.AddSender (localPosition, localRotation, localScale, type, parent);
		}

		/// <summary>
		/// Can run again safely: an existing rigidbody is reused and only its settings are
		/// rewritten. Each segment must be assigned or exist as a child with its name; otherwise
		/// the next rigidbody access throws.
		/// </summary>
		public void AddRigidBody()
		{
			if (body == null) {
				body = base.gameObject.transform;
			}
			
			if (body.rigidbody == null) {
				body.gameObject.AddComponent<Rigidbody>();
			}
			
			if (body.rigidbody != null) {
				// The body is heavy (10) and the segments light (0.5, front arm 0.005), so forces
				// through the joints move the arm far more than the body. Only the body uses
				// gravity.
				body.rigidbody.mass = 10;
				body.rigidbody.useGravity = true;
				body.rigidbody.solverIterationCount = 30;
			}
			
			if (slewingBase == null) {
				slewingBase = base.gameObject.transform.FindChild("SlewingBase");
			}
			
			if (slewingBase.rigidbody == null) {
				slewingBase.gameObject.AddComponent<Rigidbody>();
			}
			
			if (slewingBase.rigidbody != null) {
				slewingBase.rigidbody.mass = 0.5f;
				slewingBase.rigidbody.useGravity = false;
				slewingBase.rigidbody.solverIterationCount = 30;
			}

			if (baseArm == null) {
				baseArm = base.gameObject.transform.FindChild("BaseArm");
			}
			
			if (baseArm.rigidbody == null) {
				baseArm.gameObject.AddComponent<Rigidbody>();
			}
			
			if (baseArm.rigidbody != null) {
				baseArm.rigidbody.mass = 0.5f;
				baseArm.rigidbody.useGravity = false;
				baseArm.rigidbody.solverIterationCount = 30;
			}
			
			if (extendArm == null) {
				extendArm = base.gameObject.transform.FindChild("ExtendArm");
			}
			
			if (extendArm.rigidbody == null) {
				extendArm.gameObject.AddComponent<Rigidbody>();
			}
			
			if (extendArm.rigidbody != null) {
				extendArm.rigidbody.mass = 0.5f;
				extendArm.rigidbody.useGravity = false;
				extendArm.rigidbody.solverIterationCount = 30;
			}
			
			if (frontArm == null) {
				frontArm = base.gameObject.transform.FindChild("FrontArm");
			}
			
			if (frontArm.rigidbody == null) {
				frontArm.gameObject.AddComponent<Rigidbody>();
			}
			
			// The front arm keeps the default solver iteration count; the other parts use 30.
			if (frontArm.rigidbody != null) {
				frontArm.rigidbody.mass = 0.005f;
				frontArm.rigidbody.useGravity = false;
			}
		}
		
		/// <summary>
		/// Needs frontArm set, which AddRigidBody does first in SetProperties.
		/// </summary>
		public void AddParts(Airport2015.Properties.Vehicle propsVehicle)
		{
			if (shooter == null) {
				shooter = frontArm.transform.FindChild("Shooter");
			}

			// The prefab is attached under shooter at zero local position and rotation; the
			// emitter comes from its child named 07DI_Spray.
			GameObject obj = (GameObject)(Instantiate(Resources.Load("PC/Prefabs/07DI_ParticleEmitter")));
			obj.transform.parent = shooter;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localEulerAngles = Vector3.zero;
			gun = obj.transform.FindChild("07DI_Spray").GetComponent<ParticleEmitter>();
			// The level is raised to at least 1. Size = 0.5 × (level × 0.2 + 1). For example,
			// level 1 gives 0.6, level 3 gives 0.8, and level 0 is clamped to 1, so it also gives
			// 0.6.
			int level = Preferences.Global.machineLevels[ Type.Deice.ToString ()];
			if (level < 1) {
				level = 1;
			}
			float temp = level * 0.2f + 1f;
			gun.minSize = 0.5f * temp;
			gun.maxSize = 0.5f * temp;
			
			if (shooterLookAt == null) {
				shooterLookAt = frontArm.transform.FindChild("ShooterLookAt");
			}
		}
		
		/// <summary>
		/// Saves each segment's current world pose, then moves it to the rest pose. The joints are
		/// therefore created against the rest pose, and the saved poses are put back at the end.
		/// </summary>
		public void AddConfigurableJoints()
		{
			Vector3 tempSlewAngle = slewingBase.transform.eulerAngles;
			Vector3 tempSlewPosition = slewingBase.transform.position;

			slewingBase.transform.eulerAngles = base.transform.eulerAngles + originalSlewAngle;
			slewingBase.transform.position = base.transform.position + originalSlewPosition;
			
			Vector3 tempBaseAngle = baseArm.transform.eulerAngles;
			Vector3 tempBasePosition = baseArm.transform.position;

			baseArm.transform.eulerAngles = base.transform.eulerAngles + originalBaseAngle;
			baseArm.transform.position = base.transform.position + originalBasePosition;
			
			Vector3 tempExtendAngle = extendArm.transform.eulerAngles;
			Vector3 tempExtendPosition = extendArm.transform.position;

			extendArm.transform.eulerAngles = base.transform.eulerAngles + originalExtendAngle;
			extendArm.transform.position = base.transform.position + originalExtendPosition;
			
			Vector3 tempFrontAngle = frontArm.transform.eulerAngles;
			Vector3 tempFrontPosition = frontArm.transform.position;

			frontArm.transform.eulerAngles = base.transform.eulerAngles + originalFrontAngle;
			frontArm.transform.position = base.transform.position + originalFrontPosition;

			// Unparented so each segment is moved by its own rigidbody and joint rather than
			// carried by the body's transform. Ignore Raycast is a layer that physics raycasts
			// skip by default.
			slewingBase.transform.parent = null;
			ObjectManager.SetLayer(slewingBase.transform, "Ignore Raycast");
			baseArm.transform.parent = null;
			ObjectManager.SetLayer(baseArm.transform, "Ignore Raycast");
			extendArm.transform.parent = null;
			ObjectManager.SetLayer(extendArm.transform, "Ignore Raycast");
			frontArm.transform.parent = null;
			ObjectManager.SetLayer(frontArm.transform, "Ignore Raycast");

			// Same set-up as AddRigidBody. When both run, as in UnLockedConfigurableJoints, the
			// existing rigidbodies are reused.
			if (body == null) {
				body = base.gameObject.transform;
			}
			
			if (body.rigidbody == null) {
				body.gameObject.AddComponent<Rigidbody>();
			}
			
			if (body.rigidbody != null) {
				body.rigidbody.mass = 10;
				body.rigidbody.useGravity = true;
				body.rigidbody.solverIterationCount = 30;
			}
			
			if (slewingBase == null) {
				slewingBase = base.gameObject.transform.FindChild("SlewingBase");
			}
			
			if (slewingBase.rigidbody == null) {
				slewingBase.gameObject.AddComponent<Rigidbody>();
			}
			
			if (slewingBase.rigidbody != null) {
				slewingBase.rigidbody.mass = 0.5f;
				slewingBase.rigidbody.useGravity = false;
				slewingBase.rigidbody.solverIterationCount = 30;
			}
			
			if (baseArm == null) {
				baseArm = base.gameObject.transform.FindChild("BaseArm");
			}
			
			if (baseArm.rigidbody == null) {
				baseArm.gameObject.AddComponent<Rigidbody>();
			}
			
			if (baseArm.rigidbody != null) {
				baseArm.rigidbody.mass = 0.5f;
				baseArm.rigidbody.useGravity = false;
				baseArm.rigidbody.solverIterationCount = 30;
			}
			
			if (extendArm == null) {
				extendArm = base.gameObject.transform.FindChild("ExtendArm");
			}
			
			if (extendArm.rigidbody == null) {
				extendArm.gameObject.AddComponent<Rigidbody>();
			}
			
			if (extendArm.rigidbody != null) {
				extendArm.rigidbody.mass = 0.5f;
				extendArm.rigidbody.useGravity = false;
				extendArm.rigidbody.solverIterationCount = 30;
			}
			
			if (frontArm == null) {
				frontArm = base.gameObject.transform.FindChild("FrontArm");
			}
			
			if (frontArm.rigidbody == null) {
				frontArm.gameObject.AddComponent<Rigidbody>();
			}
			
			if (frontArm.rigidbody != null) {
				frontArm.rigidbody.mass = 0.005f;
				frontArm.rigidbody.useGravity = false;
			}

			// Turntable joint. Every linear axis is locked and only rotation about Y is free,
			// limited to 90. The body anchor is at (0, 1.12, -1.07) and attaches to the slewing
			// base's origin.
			configurableJoint_BodyToSlewingBase = body.gameObject.AddComponent<ConfigurableJoint>();
			configurableJoint_BodyToSlewingBase.anchor = new Vector3(0.0f, 1.12f, -1.07f);
			configurableJoint_BodyToSlewingBase.autoConfigureConnectedAnchor = false;
			configurableJoint_BodyToSlewingBase.connectedAnchor = new Vector3(0.0f, 0.0f, 0.0f);
			configurableJoint_BodyToSlewingBase.axis = new Vector3(0.0f, 0.0f, 0.0f);
			configurableJoint_BodyToSlewingBase.secondaryAxis = new Vector3(0.0f, 0.0f, 0.0f);
			configurableJoint_BodyToSlewingBase.xMotion = ConfigurableJointMotion.Locked;
			configurableJoint_BodyToSlewingBase.yMotion = ConfigurableJointMotion.Locked;
			configurableJoint_BodyToSlewingBase.zMotion = ConfigurableJointMotion.Locked;
			configurableJoint_BodyToSlewingBase.angularXMotion = ConfigurableJointMotion.Locked;
			configurableJoint_BodyToSlewingBase.angularYMotion = ConfigurableJointMotion.Limited;
			configurableJoint_BodyToSlewingBase.angularZMotion = ConfigurableJointMotion.Locked;
			configurableJoint_BodyToSlewingBase.angularYLimit = new SoftJointLimit() { limit = 90.0f};
			configurableJoint_BodyToSlewingBase.angularYZDrive = new JointDrive() { mode = JointDriveMode.Position};
			configurableJoint_BodyToSlewingBase.connectedBody = slewingBase.rigidbody;

			// Boom joint: only X rotation is allowed, with a high limit of -45. Projection with
			// zero distance and angle snaps back any drift of the connected body at once.
			configurableJoint_SlewingBaseToBaseArm = slewingBase.gameObject.AddComponent<ConfigurableJoint>();
			configurableJoint_SlewingBaseToBaseArm.anchor = new Vector3(0.0f, 0.36f, -0.57f);
			configurableJoint_SlewingBaseToBaseArm.autoConfigureConnectedAnchor = false;
			configurableJoint_SlewingBaseToBaseArm.connectedAnchor = new Vector3(0.0f, 0.0f, 0.0f);
			configurableJoint_SlewingBaseToBaseArm.axis = new Vector3(0.0f, 0.0f, 0.0f);
			configurableJoint_SlewingBaseToBaseArm.secondaryAxis = new Vector3(0.0f, 0.0f, 0.0f);
			configurableJoint_SlewingBaseToBaseArm.xMotion = ConfigurableJointMotion.Locked;
			configurableJoint_SlewingBaseToBaseArm.yMotion = ConfigurableJointMotion.Locked;
			configurableJoint_SlewingBaseToBaseArm.zMotion = ConfigurableJointMotion.Locked;
			configurableJoint_SlewingBaseToBaseArm.angularXMotion = ConfigurableJointMotion.Limited;
			configurableJoint_SlewingBaseToBaseArm.angularYMotion = ConfigurableJointMotion.Locked;
			configurableJoint_SlewingBaseToBaseArm.angularZMotion = ConfigurableJointMotion.Locked;
			configurableJoint_SlewingBaseToBaseArm.highAngularXLimit = new SoftJointLimit() { limit = -45.0f};
			configurableJoint_SlewingBaseToBaseArm.angularXDrive = new JointDrive() { mode = JointDriveMode.Position};
			configurableJoint_SlewingBaseToBaseArm.projectionMode = JointProjectionMode.PositionAndRotation;
			configurableJoint_SlewingBaseToBaseArm.projectionAngle = 0.0f;
			configurableJoint_SlewingBaseToBaseArm.projectionDistance = 0.0f;
			configurableJoint_SlewingBaseToBaseArm.connectedBody = baseArm.rigidbody;

			// Telescope joint: only Z translation is allowed, up to 1.5 along z. The base-arm
			// point (0, 0.02, 2.3) attaches to the extend-arm point (0, 0, 1.8).
			configurableJoint_BaseArmToExtendArm = baseArm.gameObject.AddComponent<ConfigurableJoint>();
			configurableJoint_BaseArmToExtendArm.anchor = new Vector3(0.0f, 0.02f, 2.3f);
			configurableJoint_BaseArmToExtendArm.autoConfigureConnectedAnchor = false;
			configurableJoint_BaseArmToExtendArm.connectedAnchor = new Vector3(0.0f, 0.0f, 1.8f);
			configurableJoint_BaseArmToExtendArm.axis = new Vector3(0.0f, 0.0f, 0.0f);
			configurableJoint_BaseArmToExtendArm.secondaryAxis = new Vector3(0.0f, 0.0f, 0.0f);
			configurableJoint_BaseArmToExtendArm.xMotion = ConfigurableJointMotion.Locked;
			configurableJoint_BaseArmToExtendArm.yMotion = ConfigurableJointMotion.Locked;
			configurableJoint_BaseArmToExtendArm.zMotion = ConfigurableJointMotion.Limited;
			configurableJoint_BaseArmToExtendArm.angularXMotion = ConfigurableJointMotion.Locked;
			configurableJoint_BaseArmToExtendArm.angularYMotion = ConfigurableJointMotion.Locked;
			configurableJoint_BaseArmToExtendArm.angularZMotion = ConfigurableJointMotion.Locked;
			configurableJoint_BaseArmToExtendArm.linearLimit = new SoftJointLimit() { limit = 1.5f};
			configurableJoint_BaseArmToExtendArm.zDrive = new JointDrive() { mode = JointDriveMode.Position};
			configurableJoint_BaseArmToExtendArm.projectionMode = JointProjectionMode.PositionAndRotation;
			configurableJoint_BaseArmToExtendArm.projectionAngle = 0.0f;
			configurableJoint_BaseArmToExtendArm.projectionDistance = 0.0f;
			configurableJoint_BaseArmToExtendArm.connectedBody = extendArm.rigidbody;

			// Head joint: only X rotation is allowed, between -45 and 45. The extend arm's tip at
			// z 2.245 attaches to the front arm's origin.
			configurableJoint_ExtendArmToFrontArm = extendArm.gameObject.AddComponent<ConfigurableJoint>();
			configurableJoint_ExtendArmToFrontArm.anchor = new Vector3(0.0f, 0.0f, 2.245f);
			configurableJoint_ExtendArmToFrontArm.autoConfigureConnectedAnchor = false;
			configurableJoint_ExtendArmToFrontArm.connectedAnchor = new Vector3(0.0f, 0.0f, 0.0f);
			configurableJoint_ExtendArmToFrontArm.axis = new Vector3(0.0f, 0.0f, 0.0f);
			configurableJoint_ExtendArmToFrontArm.secondaryAxis = new Vector3(0.0f, 0.0f, 0.0f);
			configurableJoint_ExtendArmToFrontArm.xMotion = ConfigurableJointMotion.Locked;
			configurableJoint_ExtendArmToFrontArm.yMotion = ConfigurableJointMotion.Locked;
			configurableJoint_ExtendArmToFrontArm.zMotion = ConfigurableJointMotion.Locked;
			configurableJoint_ExtendArmToFrontArm.angularXMotion = ConfigurableJointMotion.Limited;
			configurableJoint_ExtendArmToFrontArm.angularYMotion = ConfigurableJointMotion.Locked;
			configurableJoint_ExtendArmToFrontArm.angularZMotion = ConfigurableJointMotion.Locked;
			configurableJoint_ExtendArmToFrontArm.lowAngularXLimit = new SoftJointLimit() { limit = -45.0f};
			configurableJoint_ExtendArmToFrontArm.highAngularXLimit = new SoftJointLimit() { limit = 45.0f};
			configurableJoint_BaseArmToExtendArm.angularXDrive = new JointDrive() { mode = JointDriveMode.Position};
			configurableJoint_ExtendArmToFrontArm.projectionMode = JointProjectionMode.PositionAndRotation;
			configurableJoint_ExtendArmToFrontArm.projectionAngle = 0.0f;
			configurableJoint_ExtendArmToFrontArm.projectionDistance = 0.0f;
			configurableJoint_ExtendArmToFrontArm.connectedBody = frontArm.rigidbody;

			// Puts back the poses saved at the start, so the arm stays where it was when
			// connecting.
			slewingBase.transform.eulerAngles = tempSlewAngle;
			slewingBase.transform.position = tempSlewPosition;

			baseArm.transform.eulerAngles = tempBaseAngle;
			baseArm.transform.position = tempBasePosition;

			extendArm.transform.eulerAngles = tempExtendAngle;
			extendArm.transform.position = tempExtendPosition;

			frontArm.transform.eulerAngles = tempFrontAngle;
			frontArm.transform.position = tempFrontPosition;

			// The rigidbody layout just changed, so the driver recomputes its centre of mass. It
			// is skipped during SetProperties, where no driver exists yet.
			if (driver != null) {
				driver.SetupCenterOfMass();
			}
		}
			
		public void RemoveJoints()
		{
			// Removes the body joint and each segment's joint and rigidbody, then parents the
			// segments under body so they move rigidly with the vehicle. Unity's Destroy takes
			// effect at the end of the frame. The body's own rigidbody is kept.
			Destroy (body.GetComponent<ConfigurableJoint>());
			Destroy (slewingBase.GetComponent<ConfigurableJoint>());
			Destroy (slewingBase.GetComponent<Rigidbody>());
			slewingBase.transform.parent = body.transform;
			Destroy (baseArm.GetComponent<ConfigurableJoint>());
			Destroy (baseArm.GetComponent<Rigidbody>());
			baseArm.transform.parent = body.transform;
			Destroy (extendArm.GetComponent<ConfigurableJoint>());
			Destroy (extendArm.GetComponent<Rigidbody>());
			extendArm.transform.parent = body.transform;
			Destroy (frontArm.GetComponent<ConfigurableJoint>());
			Destroy (frontArm.GetComponent<Rigidbody>());
			frontArm.transform.parent = body.transform;
			
			if (driver != null) {
				driver.SetupCenterOfMass();
			}
		}
		
		/// <summary>
		/// Locked means parented and rigid, not held by jointed physics.
		/// </summary>
		public void LockedConfigurableJoints()
		{
			RemoveJoints();
		}
		
		public void UnLockedConfigurableJoints()
		{
			// Rigidbodies first, then joints; AddConfigurableJoints repeats the rigidbody set-up
			// anyway.
			AddRigidBody();
			AddConfigurableJoints();
		} 

		 
		/// <summary>
		/// Sets local poses, so the rest pose lands correctly only while the segments are parented
		/// under body. Relocate locks the arm first for that reason.
		/// </summary>
		public void ResetArm()
		{
			slewingBase.transform.localEulerAngles = originalSlewAngle;
			slewingBase.transform.localPosition = originalSlewPosition;
			
			baseArm.transform.localEulerAngles = originalBaseAngle;
			baseArm.transform.localPosition = originalBasePosition;

			extendArm.transform.localEulerAngles = originalExtendAngle;
			extendArm.transform.localPosition = originalExtendPosition;
			
			frontArm.transform.localEulerAngles = originalFrontAngle;
			frontArm.transform.localPosition = originalFrontPosition;
		}
		
		public override void Terminate ()
		{			
			// Joints exist only in Stabilized; in every other state they were already removed.
			if (status == Status.Stabilized) {
				RemoveJoints ();
			}
			
			base.Terminate();
		}
		
		public override void Relocate (Vector3 _position, Vector3 _rotation)
		{

			// The arm is locked and reset before the base move, so it travels with the body to the
			// new place.
			LockedConfigurableJoints ();
			ResetArm ();
			
			base.Relocate (_position, _rotation);
		}
	}
}
