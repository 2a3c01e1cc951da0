/*
 * Runs the pushback minigame, which links the pushback car to the airplane this object belongs to
 * and drives it into a park area near the gate. Connected sets the status, registers this minigame
 * on the car machine, starts the base move into position and sets up a bounded camera.
 * OnSkinPosComplete then creates the machine link and the ParkArea, ConnectedUpdate ticks the park
 * area each frame, and Disconnected removes both and completes the Pushback task.
 */
using UnityEngine;

using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay
{
	public class MinigamePushback : MinigameBackup
	{
		public AirplaneBackup airplane;
		public ParkArea parkArea;

		public CarMachine_Pushback machine;

		public override void MainAwake()
		{
		}

		public override void Init()
		{
			// The airplane is taken from the root of this object's hierarchy before base.Init
			// runs.
			airplane = base.transform.root.GetComponent<AirplaneBackup>();
			base.Init();
		}

		public override void InitCameraInfo()
		{
			m_CameraInfo = new CameraInfo();
			m_CameraInfo.m_CameraType = CameraType.PUSHBACK;
			m_CameraInfo.m_TargetPos = m_FixCam;
			m_CameraInfo.m_LookAt = m_LookAt;
			m_CameraInfo.m_LookTarget = gameObject;
			// Minimum and maximum distance are both the current distance to m_FixCam (0 without
			// one), and every angle limit is 0, so this camera info describes one fixed viewpoint.
			m_CameraInfo.m_MinDisance	= m_FixCam ? Vector3.Distance(transform.position, m_FixCam.position) : 0;
			m_CameraInfo.m_MaxDisance	= m_FixCam ? Vector3.Distance(transform.position, m_FixCam.position) : 0;
			m_CameraInfo.m_MinAngleV	= 0;
			m_CameraInfo.m_MaxAngleV	= 0;
			m_CameraInfo.m_MinAngleH	= 0;
			m_CameraInfo.m_MaxAngleH	= 0;
			m_CameraInfo.m_FlyTo = true;
		}

		public override void MinigameStart()
		{
			SkinToPos();
		}

		public override void DisableUpdate()
		{
			if (!m_Trigger.enabled) { return; }
			m_Status = MinigameStatus.WAITING_CONNECT;
			return;
		}

		public override void ConnectedUpdate()
		{
			base.ConnectedUpdate();
			if (parkArea)
			{
				parkArea.OnUpdate();
			}
		}

		public override bool IsEnableTips()
		{
			if (!World.CurrDriver)
			{
				return false;
			}			
			CarType type = World.CurrDriver.m_CarBase.m_CarType;
			if (type != CarType.PUSHBACK)
			{
                return false;
			}			
			if (!this.mission.HasTask(Task.Type.Pushback))
			{
				return false;
			}
			if (World.CurrDriver.m_CarState == CarDriver.State.STABILIZE)
			{ 
				return false;
			}
			return true;
		}
		
		protected override void Connected()
		{
			m_Status = MinigameStatus.CONNECTED;
			this.GetDriver().m_CarMachine.SetMinigame(this);
			this.MinigameStart();
			World.Global.b2Camera.mode = Airport2015.Gameplay.Capture.B2Camera.Mode.Fixed;
			// Yaw is given a NaN range and starts at 180, while pitch is limited to 10..80
			// starting at 30 and distance to 5..15 starting at 10.
			World.Global.b2Camera.yawRange = new B2Range(float.NaN, float.NaN);
			World.Global.b2Camera.yaw = 180.0f;
			World.Global.b2Camera.pitchRange = new B2Range(10, 80f);
			World.Global.b2Camera.pitch = 30;
			World.Global.b2Camera.distanceRange = new B2Range(5, 15f);
			World.Global.b2Camera.distance = 10f;
			World.Global.b2Camera.Focus(m_FixCam.gameObject, true, true);
		}

		protected override void Disconnected()
		{
			RemoveParkArea();
			machine.RemoveLink();
			operation.CompleteTask(Task.Type.Pushback);
		}

		protected override void OnSkinPosComplete()
		{
			base.OnSkinPosComplete();

			CarDriver cardriver = GetDriver();
			// Runs once the car is in place: drive force is cut to 0.3, and the link gets its
			// airplane and driver before Init is called.
			cardriver.m_CarBase.m_ReduceForceRatio = 0.3f;
			machine = (CarMachine_Pushback)cardriver.m_CarMachine;
			machine.AddLink();
			machine.link.airplane = airplane;
			machine.link.driver = cardriver;
			machine.link.Init();

			Debug.Log(operation);

			AddParkArea(operation.gate.index);
		}

		/// <summary>
		/// Defers to the base check only when the operation has no Pushback task.
		/// </summary>
		protected override void CheckMinigameEnable()
		{
			if (!this.operation.HasTask(Task.Type.Pushback))
			{ 
				base.CheckMinigameEnable();
			}
		}

		public override bool IsEnableDestabilize()
		{
			// Destabilizing is allowed only while a park area exists and reports the airplane as
			// parked.
			if (!parkArea)
			{
				return false;
			}
			return parkArea.parked;
		}

		public void AddParkArea(int gateId)
		{
			float offsetX = 17.325f;
			Vector3 position = Vector3.zero;
			// Gates 1 to 6 are spaced 17.325 apart starting at x -72, so gate 3 is at -37.35. Any
			// other gate counts from gate 8 at x 66.5, so gate 9 is at 83.825. All use z 97.
			if (gateId >= 1 && gateId <= 6)
			{
				position = new Vector3(-72f + (gateId - 1) * offsetX,	  0,   97f);
			}
			else
			{
				position = new Vector3( 66.5f + (gateId - 8) * offsetX,	  0,   97f);
			}
			Vector3 rotation = new Vector3(0, -90, 0);
			// The area is 1.25 times the machine's trigger scale for this airplane type.
			Vector3 scale = machine.GetTriggerScale(this.airplane.m_Type) * 1.25f;
			AddParkArea(position, rotation, scale);
		}

		public void AddParkArea(Vector3 position, Vector3 rotation, Vector3 scale)
		{
			GameObject go = new GameObject("ParkArea");
			this.parkArea = go.AddComponent<ParkArea>();
			parkArea.minigame = this;
			// Init runs before position, rotation and scale are assigned.
			parkArea.Init();

			parkArea.position = position;
			parkArea.rotation = rotation;
			parkArea.scale = scale;
		}

		public void RemoveParkArea()
		{
			// Clearing the reference makes IsEnableDestabilize return false and stops
			// ConnectedUpdate from ticking the area.
			Destroy(this.parkArea.gameObject);
			this.parkArea = null;
		}
	}
}
