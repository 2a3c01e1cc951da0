/*
 * Drives a jet bridge made of four linked physics parts: Entrance, Head, Body and Tail.
 * SetProperties finds or creates a rigidbody for each part, chains the parts with
 * ConfigurableJoints that leave only head yaw, body sliding and tail yaw free, and then freezes
 * them. Each frame GetInput turns key pairs into three signed values and updates the motor sounds.
 * In Normal status, each physics step uses those values to set the velocities of the head, body
 * and tail. Connect moves the tail onto a minigame's anchor and switches to Stabilized, where no
 * input is applied; Disconnect returns to Normal.
 */
using Airport2015.Data;
using Airport2015.Data.XML;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Audio;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Minigame;
using Airport2015.Gameplay.Tutorial;
using Airport2015.Properties;
using System.Collections;
using UnityEngine;
using Transform = UnityEngine.Transform;
using System.Collections.Generic;

namespace Airport2015.Gameplay.Dynamic
{
	public class JetBridge : Vehicle
	{
		public Transform 

			entrance,				
			head, 
			body, 
			tail;
		
		public    Gate       gate;

		private   float      acceleration,
							 deceleration;
		
		/// <summary>
		/// Signed input for each axis, set in GetInput from the difference of two key values.
		/// </summary>
		public    float      headYawValue;
		public    float      bodyExtendValue;
		public    float      tailYawValue;
		/// <summary>
		/// Copied from topSpeed in SetProperties.
		/// </summary>
		public    float      headYawMaxSpeed;
		public    float      bodyExtendMaxSpeed;
		public    float      tailYawMaxSpeed;
		/// <summary>
		/// Speeds applied by HeadYaw, BodyExtend and TailYaw, taken from the machine level.
		/// </summary>
		public    float      headYawSpeed;
		public    float      bodyExtendSpeed;
		public    float      tailYawSpeed;

		private   ConfigurableJoint  configurableJoint_EntranceToHead,
									 configurableJoint_HeadToBody,
									 configurableJoint_BodyToTail;
		
		/// <summary>
		/// Reports false in every case.
		/// </summary>
		public override bool isIdle 
		{ 
			get
			{
				return false;
			} 
		}

		/// <summary>
		/// Only head, body and tail are switched; the entrance stays kinematic as AddParts set it.
		/// </summary>
		public override bool isKinematic 
		{
			set
			{
				this.head.rigidbody.isKinematic = value;
				this.body.rigidbody.isKinematic = value;
				this.tail.rigidbody.isKinematic = value;
			}
		}
		
		public override bool visible 
		{ 
			get
			{
				return base.visible;
			}
			
			// Also shows or hides each child of Tail/Halos. Both objects must exist under this
			// bridge, or Find returns null.
			set
			{
				base.visible = value;
				
				Transform _transform = this.transform.Find( "Tail" );
				Transform _halos = _transform.Find( "Halos" );
				for( int i = 0; i < _halos.childCount; i++ )
				{
					_halos.GetChild( i ).gameObject.SetActive( value );
				}
			}
		}

		public override void Awake()
		{
			base.Awake();
		}		
      
      	public override void Init()
      	{
			visible = true;
			base.Init();
		}
		
		public override void SetProperties( Properties.Vehicle propsVehicle )
		{
			this.headYawMaxSpeed   = propsVehicle.propsDriver.topSpeed;
			this.bodyExtendMaxSpeed   = propsVehicle.propsDriver.topSpeed;
			this.tailYawMaxSpeed    = propsVehicle.propsDriver.topSpeed;
			
			// Cal actual speed from user machine level
			int iMachineLevel = Preferences.Global.machineLevels[ Vehicle.Type.JetBridge.ToString() ];
			// Levels below 1 count as 1, so level 0 or 1 reads speeds[0] and level 3 reads
			// speeds[2]. The level must not exceed the number of speeds.
			if( iMachineLevel < 1 ) iMachineLevel = 1;
			Properties.Machine propsMachine = Data.XML.Manager.Global.ReadPropertiesMachine( Vehicle.Type.JetBridge.ToString() );
			float actualSpeed = propsMachine.speeds[ iMachineLevel - 1 ];
			
			this.headYawSpeed   = actualSpeed;
			this.bodyExtendSpeed   = actualSpeed;
			this.tailYawSpeed    = actualSpeed;
			
			AddCenterOfMass( propsVehicle.centerOfMass.localPosition, propsVehicle.centerOfMass.localRotation );
			AddLookAtAnchor( propsVehicle.lookAtAnchor.localPosition, propsVehicle.lookAtAnchor.localRotation );
			AddFirstPersonAnchor( propsVehicle.firstPersonAnchor.localPosition, propsVehicle.firstPersonAnchor.localRotation );
			
			//Add colliders
			AddColliders( propsVehicle.colliders );
			
			// Parts must exist before the joints, which connect their rigidbodies. The sender is
			// parented to tail, so it also needs AddParts first.
			AddParts( propsVehicle );
			AddConfigurableJoints();
			
			//Add sender
			AddSender( new Vector3( 0, 0.23f, 0.56f ), new Vector3( 0, 0, 0 ), new Vector3( 1.36f, 1.4f, 2.49f ), type, tail );

			// Freezes the parts. Reset then briefly runs them as physics bodies with locked joints
			// before freezing them again.
			this.isKinematic = true;
			Reset();
		}
		
		public override void OnFixedUpdate()
		{
			// Input is applied only in Normal. In Stabilized, which Connect sets, the bridge holds
			// still, and any other status also does nothing.
			switch( status )
			{
				case Status.Normal:
				if( this.driver != null ) this.driver.OnFixedUpdate();
				if( this.sender != null ) this.sender.OnFixedUpdate();
				HeadYaw();
				BodyExtend();
				TailYaw();
				break;
				
				case Status.Stabilized:
				break;
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			// Input is read every frame but applied in the physics step.
			GetInput();
		}

		protected override void OnNormal()
		{
			base.OnNormal();
		}
		
		protected override void OnStabilized()
		{
		}		
      
		/// <summary>
		/// Puts the bridge in Stabilized so OnFixedUpdate stops applying input. It then starts the
		/// minigame task and moves the tail onto the minigame's adjustAnchor over one second.
		/// </summary>
		public override void Connect( Minigame.Receiver receiver )
		{
			Debug.Log( this.sender.name + " connected with " + receiver.name );
			this.status = Status.Stabilized;
			
			receiver.minigame.status = Minigame.Status.Connected;
			receiver.tips.alpha      = 0;
			receiver.minigame.TaskBegin();
			
			// Adjust pos & rot
			Transform adjustAnchor = receiver.minigame.adjustAnchor;
			// The tweens drive the tail transform directly. The tail is made kinematic in the same
			// call, so physics does not move it while it is held at the anchor.
			iTween.MoveTo( this.tail.gameObject, iTween.Hash( "position", adjustAnchor.position, "time", 1 ) );
			iTween.RotateTo( this.tail.gameObject, iTween.Hash( "rotation", adjustAnchor.eulerAngles, "time", 1 ) );
			
			// Change position
			this.tail.rigidbody.isKinematic = true;
			
			// Hides the driving controls while connected.
			world.uiManager.controlPanel.Hide( "Throttle", "Brake", "SteeringWheel", "AnalogController[0]", "AnalogController[1]", "Stabilize" );
			
			world.tutorialManager.Complete( Step.Type.Vehicle_Connect );
		}
		
		public override void Disconnect( Minigame.Receiver receiver )
		{
			Debug.Log( this.sender.name + " disconnected with " + receiver.name );
			this.status = Status.Normal;
			
			// A completed minigame stays Completed; any other status goes back to Standby.
			receiver.minigame.status = ( receiver.minigame.status == Minigame.Status.Completed ? Minigame.Status.Completed : Minigame.Status.Standby );
			this.sender.vertified    = false;
			
			// Only the tail is made non-kinematic here; head and body keep whatever state they
			// had.
			receiver.tips.visible = true;
			
			//Change position
			this.tail.rigidbody.isKinematic = false;
		}

		/// <summary>
		/// Left empty so the base wiper and lamp setup does nothing for this vehicle.
		/// </summary>
		protected override void SetupWiper()
		{
		}
		
		protected override void SetupLamps()
		{
		}
		
		protected override void AddLookAtAnchor( Vector3 localPosition, Vector3 localRotation )
		{
			base.AddLookAtAnchor( localPosition, localRotation );
		}
		
		protected override void AddFirstPersonAnchor( Vector3 localPosition, Vector3 localRotation )
		{
			base.AddFirstPersonAnchor( localPosition, localRotation );
		}
		
		public override void AddSender( Vector3 localPosition, Vector3 localRotation, Vector3 localScale, Vehicle.Type type, Transform parent = null )
		{
			base.AddSender( localPosition, localRotation, localScale, type, parent );
		}

		public void AddParts( Properties.Vehicle propsVehicle )
		{
			// Each part is taken from the child of that name when it is not assigned, and gets a
			// rigidbody if it lacks one. Every part shares the driver mass, with drag 1, angular
			// drag 10 and no gravity. The entrance is also kinematic, with constraints that leave
			// only X movement and Y rotation.
			if( this.entrance == null ) this.entrance = this.gameObject.transform.FindChild( "Entrance" );
			if( entrance.gameObject.rigidbody == null )
            {
				entrance.gameObject.AddComponent<Rigidbody>();
            }
			if ( entrance.gameObject.rigidbody != null )
            {
				entrance.gameObject.rigidbody.mass 		= propsVehicle.propsDriver.mass;
				entrance.gameObject.rigidbody.drag 		= 1;
				entrance.gameObject.rigidbody.angularDrag = 10;
				entrance.gameObject.rigidbody.useGravity  = false;
				entrance.gameObject.rigidbody.isKinematic = true;
				entrance.gameObject.rigidbody.constraints = ( RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | 
															 RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ );
            }
			
			if( this.head == null ) this.head = this.gameObject.transform.FindChild( "Head" );
			if( this.head.gameObject.rigidbody == null ) 
            {
                this.head.gameObject.AddComponent<Rigidbody>();
            }
			if( this.head.gameObject.rigidbody != null )
            {
				this.head.gameObject.rigidbody.mass 		= propsVehicle.propsDriver.mass;
				this.head.gameObject.rigidbody.drag 		= 1;
				this.head.gameObject.rigidbody.angularDrag 	= 10;
				this.head.gameObject.rigidbody.useGravity 	= false;
            }
			
			if( this.body == null ) this.body = this.gameObject.transform.FindChild( "Body" );
			if( this.body.gameObject.rigidbody == null )
            {
                this.body.gameObject.AddComponent<Rigidbody>();
            }
			if( this.body.gameObject.rigidbody != null )
            {
				this.body.gameObject.rigidbody.mass 		= propsVehicle.propsDriver.mass;
				this.body.gameObject.rigidbody.drag 		= 1;
				this.body.gameObject.rigidbody.angularDrag 	= 10;
				this.body.gameObject.rigidbody.useGravity 	= false;
            }
			
			if( this.tail == null ) this.tail = this.gameObject.transform.FindChild( "Tail" );
			if( this.tail.gameObject.rigidbody == null )
            {
                this.tail.gameObject.AddComponent<Rigidbody>();
            }
			if( this.tail.gameObject.rigidbody != null )
            {
				this.tail.gameObject.rigidbody.mass 		= propsVehicle.propsDriver.mass;
				this.tail.gameObject.rigidbody.drag 		= 1;
				this.tail.gameObject.rigidbody.angularDrag 	= 10;
				this.tail.gameObject.rigidbody.useGravity 	= false;
            }
		}
		
		/// <summary>
		/// Three joints chain entrance to head, head to body and body to tail, each with one free
		/// axis. Projection is set with zero distance and angle for every joint.
		/// </summary>
		public void AddConfigurableJoints()
		{
			// Setup
			this.configurableJoint_EntranceToHead = this.entrance.gameObject.AddComponent<ConfigurableJoint>();
			// Entrance to head: both anchors are at (-0.2, 0, 0), no linear movement is allowed,
			// and yaw may reach 30 degrees either way.
			this.configurableJoint_EntranceToHead.anchor 				= new Vector3( -0.2f, 0, 0 );
			this.configurableJoint_EntranceToHead.autoConfigureConnectedAnchor = false;
			this.configurableJoint_EntranceToHead.connectedAnchor 		= new Vector3( -0.2f, 0, 0);
			this.configurableJoint_EntranceToHead.axis 					= new Vector3( 0, 0, 0 );
			this.configurableJoint_EntranceToHead.secondaryAxis 		= new Vector3( 0, 0, 0 );
			this.configurableJoint_EntranceToHead.xMotion				= ConfigurableJointMotion.Locked;
			this.configurableJoint_EntranceToHead.yMotion				= ConfigurableJointMotion.Locked;
			this.configurableJoint_EntranceToHead.zMotion				= ConfigurableJointMotion.Locked;
			this.configurableJoint_EntranceToHead.angularXMotion		= ConfigurableJointMotion.Locked;
			this.configurableJoint_EntranceToHead.angularYMotion		= ConfigurableJointMotion.Limited;
			this.configurableJoint_EntranceToHead.angularZMotion		= ConfigurableJointMotion.Locked;
			this.configurableJoint_EntranceToHead.angularYLimit			= new SoftJointLimit(){ limit = 30 };
			this.configurableJoint_EntranceToHead.projectionMode 		= JointProjectionMode.PositionAndRotation;
			this.configurableJoint_EntranceToHead.projectionAngle 		= 0;
			this.configurableJoint_EntranceToHead.projectionDistance 	= 0;
			this.configurableJoint_EntranceToHead.connectedBody 		= this.head.rigidbody;
			
			// Setup
			this.configurableJoint_HeadToBody = this.head.gameObject.AddComponent<ConfigurableJoint>();
			// Head to body: the anchor runs from (0, 0, 5) on the head to (0, 0, 1) on the body.
			// The only free axis is linear Z, limited to 3.4 units from the anchor, and BodyExtend
			// moves along it.
			this.configurableJoint_HeadToBody.anchor 					= new Vector3( 0, 0, 5 );
			this.configurableJoint_HeadToBody.autoConfigureConnectedAnchor = false;
			this.configurableJoint_HeadToBody.connectedAnchor			= new Vector3( 0, 0, 1 );
			this.configurableJoint_HeadToBody.axis 						= new Vector3( 0, 0, 0 );
			this.configurableJoint_HeadToBody.secondaryAxis 			= new Vector3( 0, 0, 0 );
			this.configurableJoint_HeadToBody.xMotion					= ConfigurableJointMotion.Locked;
			this.configurableJoint_HeadToBody.yMotion					= ConfigurableJointMotion.Locked;
			this.configurableJoint_HeadToBody.zMotion					= ConfigurableJointMotion.Limited;
			this.configurableJoint_HeadToBody.angularXMotion			= ConfigurableJointMotion.Locked;
			this.configurableJoint_HeadToBody.angularYMotion			= ConfigurableJointMotion.Locked;
			this.configurableJoint_HeadToBody.angularZMotion			= ConfigurableJointMotion.Locked;
			this.configurableJoint_HeadToBody.linearLimit		  		= new SoftJointLimit(){ limit = 3.4f };
			this.configurableJoint_HeadToBody.projectionMode 			= JointProjectionMode.PositionAndRotation;
			this.configurableJoint_HeadToBody.projectionAngle 			= 0;
			this.configurableJoint_HeadToBody.projectionDistance 		= 0;
			this.configurableJoint_HeadToBody.connectedBody 			= this.body.rigidbody;
			
			// Setup
			this.configurableJoint_BodyToTail = this.body.gameObject.AddComponent<ConfigurableJoint>();
			// Body to tail: the anchor runs from (0, 0, 3.5) on the body to the tail's origin, and
			// yaw may reach 90 degrees either way.
			this.configurableJoint_BodyToTail.anchor 					= new Vector3( 0, 0, 3.5f );
			this.configurableJoint_BodyToTail.autoConfigureConnectedAnchor = false;
			this.configurableJoint_BodyToTail.connectedAnchor			= new Vector3( 0, 0, 0 );
			this.configurableJoint_BodyToTail.axis 						= new Vector3( 0, 0, 0 );
			this.configurableJoint_BodyToTail.secondaryAxis 			= new Vector3( 0, 0, 0 );
			this.configurableJoint_BodyToTail.xMotion					= ConfigurableJointMotion.Locked;
			this.configurableJoint_BodyToTail.yMotion					= ConfigurableJointMotion.Locked;
			this.configurableJoint_BodyToTail.zMotion					= ConfigurableJointMotion.Locked;
			this.configurableJoint_BodyToTail.angularXMotion			= ConfigurableJointMotion.Locked;
			this.configurableJoint_BodyToTail.angularYMotion			= ConfigurableJointMotion.Limited;
			this.configurableJoint_BodyToTail.angularZMotion			= ConfigurableJointMotion.Locked;
			this.configurableJoint_BodyToTail.angularYLimit				= new SoftJointLimit(){ limit = 90 };
			this.configurableJoint_BodyToTail.projectionMode 			= JointProjectionMode.PositionAndRotation;
			this.configurableJoint_BodyToTail.projectionAngle 			= 0;
			this.configurableJoint_BodyToTail.projectionDistance 		= 0;
			this.configurableJoint_BodyToTail.connectedBody 			= this.tail.rigidbody;
		}

		/// <summary>
		/// Each value is the difference of two keys: Right held alone gives positive head yaw, Left
		/// alone gives negative, and both or neither give 0. Right and Left drive the head, the
		/// device keys drive the tail, and Up and Down drive the body.
		/// </summary>
		public void GetInput()
		{
			this.headYawValue     = world.b2Input.values[ Key.Right ] - world.b2Input.values[ Key.Left ];
			this.bodyExtendValue     = world.b2Input.values[ Key.Up ] - world.b2Input.values[ Key.Down ];
			this.tailYawValue     = world.b2Input.values[ Key.Right_Device ] - world.b2Input.values[ Key.Left_Device ];
			
			SoundPitch();
			SoundPlay();
		}
		
		/// <summary>
		/// locked_btn plays once when any control key is pressed, unless it is already playing.
		/// Each motor sound starts looping when one of its keys is pressed and stops only once none
		/// of those keys is held. mechanical_01 covers the four yaw keys and mechanical_02 covers
		/// Up and Down.
		/// </summary>
		public void SoundPlay()
		{
			if ( !world.audioManager.IsPlaying( "locked_btn", this.tail.transform ) )
			{
				if ( world.b2Input.GetKeyDown( Key.Right_Device ) ||
				world.b2Input.GetKeyDown( Key.Left_Device )  || 
				world.b2Input.GetKeyDown( Key.Left )  || 
				world.b2Input.GetKeyDown( Key.Right ) || 
				world.b2Input.GetKeyDown( Key.Up ) ||
				world.b2Input.GetKeyDown( Key.Down ) )
				{
					world.audioManager.Play( "locked_btn", this.tail.transform );
				}
			}

			if ( !world.audioManager.IsPlaying( "mechanical_01", this.tail.transform ) )
			{
				if ( world.b2Input.GetKeyDown( Key.Right_Device ) ||
				    world.b2Input.GetKeyDown( Key.Left_Device )  || 
				    world.b2Input.GetKeyDown( Key.Left )  || 
				    world.b2Input.GetKeyDown( Key.Right ) )
				{
					world.audioManager.Play( "mechanical_01", this.tail.transform, true );
				}
			}
			else
			{
				if( !world.b2Input.GetKey( Key.Right_Device ) &&
				   !world.b2Input.GetKey( Key.Left_Device ) &&
				   !world.b2Input.GetKey( Key.Left ) &&
				   !world.b2Input.GetKey( Key.Right ) )
				{
					world.audioManager.Stop( "mechanical_01", this.tail.transform );
				}
			}
			
			if ( !world.audioManager.IsPlaying( "mechanical_02", this.tail.transform ) )
			{
				if ( world.b2Input.GetKeyDown( Key.Up ) ||
					 world.b2Input.GetKeyDown( Key.Down ) )
				{
					world.audioManager.Play( "mechanical_02", this.tail.transform, true );
				}
			}
			else
			{
				if( !world.b2Input.GetKey( Key.Up ) &&
				   !world.b2Input.GetKey( Key.Down ) )
				{
					world.audioManager.Stop( "mechanical_02", this.tail.transform );
				}
			}			
		}
		
		/// <summary>
		/// Pitch follows the size of the input, clamped to 1..1.5. Head 1 plus tail 1 gives 2,
		/// played at 1.5, while head 1 plus tail -1 gives 0, played at 1. Sounds that are not found
		/// are skipped.
		/// </summary>
		public void SoundPitch()
		{
			Sound sound = world.audioManager.Find( "mechanical_01", this.tail.transform );
			if ( sound != null )
			{
				float pitch = Mathf.Abs( headYawValue + tailYawValue );
				pitch       = Mathf.Clamp( pitch, 1, 1.5f );
				world.audioManager.SetPitch( sound, pitch );
			}
			
			sound = world.audioManager.Find( "mechanical_02", this.tail.transform );
			if ( sound != null )
			{
				float pitch = Mathf.Abs( bodyExtendValue );
				pitch       = Mathf.Clamp( pitch, 1, 1.5f );
				world.audioManager.SetPitch( sound, pitch );
			}
		}
		
		/// <summary>
		/// Overwrites rather than adds to the head's angular velocity each physics step: value 1 at
		/// speed 2 gives 0.5 rad/s about Y. Frozen parts and zero input are skipped, and any motion
		/// marks the tutorial step done.
		/// </summary>
		public void HeadYaw()
		{
			if( this.head.gameObject.rigidbody == null || this.head.gameObject.rigidbody.isKinematic ) return;
			if( this.headYawValue == 0 ) return;			
			this.head.gameObject.rigidbody.angularVelocity = new Vector3( 0, this.headYawValue * this.headYawSpeed * 0.25f, 0 );
			world.tutorialManager.Complete( Step.Type.JetBridge_Control );
		}
		
		public void BodyExtend()
		{
			if( this.body.gameObject.rigidbody == null || this.body.gameObject.rigidbody.isKinematic ) return;
			if( this.bodyExtendValue == 0 ) return;			
			// The velocity is in world space, so positive input (Up) moves the body toward
			// negative Z.
			this.body.gameObject.rigidbody.velocity = new Vector3( 0, 0, this.bodyExtendValue * -this.bodyExtendSpeed * 0.25f );
			world.tutorialManager.Complete( Step.Type.JetBridge_Control );
		}
		
		public void TailYaw()
		{
			if( this.tail.gameObject.rigidbody == null || this.tail.gameObject.rigidbody.isKinematic ) return;
			if( this.tailYawValue == 0 ) return;			
			this.tail.gameObject.rigidbody.angularVelocity = new Vector3( 0, this.tailYawValue * this.tailYawSpeed * 0.25f, 0 );
			world.tutorialManager.Complete( Step.Type.JetBridge_Control );
		}

		/// <summary>
		/// Locks each joint's free axis; UnLocked restores the Limited setting from
		/// AddConfigurableJoints.
		/// </summary>
		public void Locked()
		{
			this.configurableJoint_EntranceToHead.angularYMotion = ConfigurableJointMotion.Locked;
			this.configurableJoint_HeadToBody.zMotion = ConfigurableJointMotion.Locked;
			this.configurableJoint_BodyToTail.angularYMotion = ConfigurableJointMotion.Locked;
		}
		
		public void UnLocked()
		{
			this.configurableJoint_EntranceToHead.angularYMotion = ConfigurableJointMotion.Limited;
			this.configurableJoint_HeadToBody.zMotion = ConfigurableJointMotion.Limited;
			this.configurableJoint_BodyToTail.angularYMotion = ConfigurableJointMotion.Limited;
		}

		public void Reset()
		{
			// The coroutine is started by name, so renaming WaitAndReset stops this from working
			// without a compile error.
			StartCoroutine( "WaitAndReset", 0.1f );
		}
		
		/// <summary>
		/// During the wait the parts run as physics bodies with every joint axis locked. Afterwards
		/// the limits come back and the parts are frozen.
		/// </summary>
		IEnumerator WaitAndReset( float _waitTime )
		{
			this.isKinematic = false;
			Locked ();
			yield return new WaitForSeconds( _waitTime );
			UnLocked ();
			this.isKinematic = true;
		}

		/// <summary>
		/// Stops both motor loops and freezes the parts, so HeadYaw, BodyExtend and TailYaw skip
		/// them until Take unfreezes them.
		/// </summary>
		public override void Release()
		{
			world.audioManager.Stop( "mechanical_01", this.tail.transform );
			world.audioManager.Stop( "mechanical_02", this.tail.transform );
			this.isKinematic = true;
		}
		
		public override void Take()
		{
			this.isKinematic = false;
		}
	}

}
