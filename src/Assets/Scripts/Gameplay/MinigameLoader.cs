/*
 * Drives the cargo loader minigame for the airplane at this object's root. Once connected it opens
 * the cargo door. Each connected update then unloads at an arrival gate or loads at a departure
 * gate. Cargo moves by three-second linear iTween moves, and each move's completion callback on
 * this object starts the next step. Disconnecting after the work is done closes the door and
 * disables the trigger; only a departure completes the cargo task here.
 */
using UnityEngine;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay
{
	public partial class MinigameLoader: MinigameBackup
	{	
		public AirplaneBackup airplane;
		/// <summary>
		/// Set when an airplane-created cargo reaches m_CargoPoint1 and cleared when the loader
		/// takes it, so one unload starts per cargo.
		/// </summary>
		public bool m_ReadyUnload;
		
		//*******************************************
		// Main flow process
		//******************************************
		public override void MainAwake()
		{}
		
		public override void Init()
		{
			Debug.Log("Minigame Init");
			airplane = transform.root.GetComponent<AirplaneBackup>();
			
			base.Init();
		}
		
		public override void DisableUpdate()
		{
			if (!m_Trigger.enabled)
				return;
			
			m_Status = MinigameStatus.WAITING_CONNECT;
		}

		//*******************************************
		// WaitingCnnect section
		//******************************************
		public override bool IsEnableTips()
		{
			if(!World.CurrDriver)
				return false;
			
			CarType type = World.CurrDriver.m_CarBase.m_CarType;
			
			if(type != CarType.CARGO_LOADER)
				return false;
			
			if(mission == null || !mission.HasTask(Task.Type.Cargo))
				return false;
			
			if (m_Status == MinigameStatus.CONNECTED)
				return false;
			
			if (!AirplaneEnableTips())
				return false;
			
			return true;
		}
		
		public bool AirplaneEnableTips()
		{
			if (airplane == null)
			{
				Debug.Log("Airplane is not existed!");
				return false;
			}
			return true;
		}
		
		public override bool IsEnableDestabilize()
		{
			CarMachine MachineHead = m_MinigameCar.GetComponent<CarMachine>();
			return MachineHead.CanReleaseMachine();
		}

		//*******************************************
		// Connected section
		//******************************************
		public override void ConnectedUpdate()
		{
			// Without a cargo task, neither the transfer nor base.ConnectedUpdate runs.
			if (!operation.HasTask(Task.Type.Cargo))
				return;

			switch(operation.gate.purpose)
			{
			case Gate.Purpose.Arrival: UnloadCargoUpdate(); break;
			case Gate.Purpose.Departure: LoadCargoUpdate(); break;
			}
			
			base.ConnectedUpdate();
		}
		
		protected override void Connected()
		{
			base.Connected();
			
			airplane.OpenDoor(AirplaneAniType.CARGO);
			SkinToPos();
		}
		
		protected override void CheckMinigameEnable()
		{
			// The base enable check runs only when the operation has no cargo task.
			if (!operation.HasTask(Task.Type.Cargo))
				base.CheckMinigameEnable();
		}
			
		public override bool IsMinigameFinished()
		{
			if (!operation.HasTask(Task.Type.Cargo)) {
				return false;
			}
			
			// An arrival is done when the airplane has no cargo left to hand over and none in
			// transit. A departure is done when the loader holds nothing, is moving nothing and
			// the airplane has no cargo in transit.
			switch(operation.gate.purpose)
			{
			case Gate.Purpose.Arrival: return !airplane.HasCargoToTake() && airplane.m_Cargo == null;
			case Gate.Purpose.Departure:
				CarMachine_Loader machine = m_MinigameCar.GetComponent<CarMachine_Loader>();
				return machine.m_Cargo == null && !machine.m_CargoMoving && airplane.m_Cargo == null;
			}
			
			return false;
		}

		//*******************************************
		// Disconnected section
		//******************************************
		protected override void Disconnected()
		{
			// Disconnecting before the work is finished returns here, leaving the door open and
			// the trigger enabled.
			if (!IsMinigameFinished())
				return;

			if (!operation.HasTask(Task.Type.Cargo))
				return;
			
			switch(operation.gate.purpose)
			{
			case Gate.Purpose.Departure:
				Debug.Log("Disconnected Finish Task (Cargo)");
				operation.CompleteTask(Task.Type.Cargo);
				break;
			}
			
			airplane.CloseDoor(AirplaneAniType.CARGO);
			m_Trigger.SetEnable(false);
		}

		//*******************************************
		// Cargo section
		//******************************************
		private void LoadCargoUpdate()
		{
			CarMachine_Loader machine = m_MinigameCar.GetComponent<CarMachine_Loader>();
			if (machine.CanLoadCargoToAirplane()) {
				LoadCargo(machine);
			}
		}

		private void UnloadCargoUpdate()
		{
			// The airplane creates one cargo at a time, only when none is in transit. The new
			// cargo slides to m_CargoPoint1 before unloading is allowed.
			if (airplane.HasCargoToTake() && airplane.m_Cargo == null) {
				airplane.CreateCargo();
				MoveCargo(airplane.m_Cargo.gameObject, airplane.m_CargoPoint1.position, "UnloadCargoCompletePhase1");
			}
				
			if (m_ReadyUnload)
			{
				CarMachine_Loader machine = m_MinigameCar.GetComponent<CarMachine_Loader>();
				if (machine.CanUnloadCargoFromAirplane()) {
					UnloadCargo(machine);
				}
			}
		}
		
		public void LoadCargo(CarMachine_Loader machine)
		{
			// Phase 1 moves the loader's cargo to m_CargoPoint1. Its callback then moves
			// airplane.m_Cargo on to m_CargoPoint2, where phase 2 destroys it.
			MoveCargo(machine.m_Cargo.gameObject, airplane.m_CargoPoint1.position, "LoadCargoCompletePhase1");
			machine.StartLoadCargo(airplane);
		}
		
		public void UnloadCargo(CarMachine_Loader machine)
		{
			m_ReadyUnload = false;
			machine.StartUnloadCargo(airplane);
			// machine.m_Cargo is read after StartUnloadCargo runs, so the tween moves whatever
			// cargo that call leaves on the loader.
			MoveCargo(machine.m_Cargo.gameObject, airplane.m_CargoPoint1.position, "UnloadCargoCompletePhase2");
		}

		private void MoveCargo(GameObject go, Vector3 pos, string cb)
		{
			iTween.MoveTo(go, iTween.Hash("position", pos, "time", 3, "oncomplete", cb, "oncompletetarget", gameObject, "easetype", iTween.EaseType.linear));
		}

		private void LoadCargoCompletePhase1()
		{
			CarMachine_Loader machine = m_MinigameCar.GetComponent<CarMachine_Loader>();
			// airplane.m_Cargo must be set when this runs, because the second move tweens it.
			machine.m_CargoMoving = false;
				
			MoveCargo(airplane.m_Cargo.gameObject, airplane.m_CargoPoint2.position, "LoadCargoCompletePhase2");
		}
			
		private void LoadCargoCompletePhase2()
		{
			Destroy(airplane.m_Cargo.gameObject);
			airplane.m_Cargo = null;
		}

		private void UnloadCargoCompletePhase1()
		{
			m_ReadyUnload = true;
		}
			
		private void UnloadCargoCompletePhase2()
		{
			CarMachine_Loader machine = m_MinigameCar.GetComponent<CarMachine_Loader>();
			// Ends the unload by marking the loader's cargo as no longer moving.
			machine.m_CargoMoving = false;
		}
	}
}
