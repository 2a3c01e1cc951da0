/*
 * Base class for airport airplanes. It ties a Vehicle to an Operation whose tasks decide which
 * service minigames are attached, derives departure and marshalling checks from that operation,
 * and steps its minigames and auto driver each frame. Subclasses override AddMinigames to call the
 * protected Add* helpers with model-specific offsets, and override OpenDoor and CloseDoor, which
 * do nothing here. Every helper builds a GameObject under the "Minigames" child, gives the
 * minigame this plane's world and operation, initialises it and adds it to minigames. OnUpdate,
 * OnFixedUpdate, FindObjects and Lock all walk that list. operation must be set before
 * AddMinigames or the two status properties are used.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay.Dynamic
{
	/// <summary>
	/// 机场客机基类
	/// </summary>
	public class Airplane : Vehicle
	{
		/// <summary>
		/// Every minigame created by the Add* helpers receives this same reference.
		/// readyForDeparture, isMarshalling and subclass AddMinigames dereference it without a null
		/// check.
		/// </summary>
		public Operation operation;

		public override Status status
		{
			get { return _status; }
			set { _status = value; }
		}

		/// <summary>
		/// 飞机是否已经服务完毕，可以离开登机口了
		/// </summary>
		public bool readyForDeparture
		{
			get
			{
				// 必须停在航站楼
				if(operation.location != Operation.Location.Terminal)
					return false;

				//检查Pushback任务
				if(!operation.HasTask(Task.Type.Pushback))
					return false;

				// Counts only incomplete tasks; the plane is ready when exactly one is left. For
				// example, Refuel done, Cargo done and Pushback open gives a count of 1 and true,
				// while two open tasks give false.
				return operation.tasks.FindAll(task => !task.isCompleted).Count == 1;
			}
		}

		public bool isMarshalling
		{
			get
			{
				if(operation.location != Operation.Location.Terminal)
					return false;

				if(!operation.HasTask(Task.Type.FollowMe))
					return false;

				// True only while parked at the terminal with an unfinished FollowMe task.
				// FindTask is reached only after HasTask has confirmed that the task exists.
				return !operation.FindTask(Task.Type.FollowMe).isCompleted;
			}
		}

		public override void Awake()
		{
			base.Awake();
			type = Type.None;
		}

		public override void Init()
		{
			// visible and status are assigned before base.Init runs, so the base initialisation
			// already sees a visible plane in Normal status.
			visible = true;
			status = Status.Normal;

			base.Init();

			// The Rigidbody is added at runtime and made kinematic so physics forces do not move
			// the plane. This happens before SetOriginalTransform and the airplane auto driver are
			// set up.
			gameObject.AddComponent<Rigidbody>();
			this.isKinematic = true;
			SetOriginalTransform();

			AddAutoDriver(AutoDriver.Type.Airplane);
		}
        
		public override void SetProperties(Properties.Vehicle propsVehicle)
		{
			// base.SetProperties is not called. Only the center of mass, the two anchors and the
			// driver are taken from propsVehicle, and each anchor reads a localPosition and
			// localRotation pair, so all of them must be present.
			AddCenterOfMass(propsVehicle.centerOfMass.localPosition, propsVehicle.centerOfMass.localRotation);
			AddLookAtAnchor(propsVehicle.lookAtAnchor.localPosition, propsVehicle.lookAtAnchor.localRotation);
			AddFirstPersonAnchor(propsVehicle.firstPersonAnchor.localPosition, propsVehicle.firstPersonAnchor.localRotation);
			AddDriver(propsVehicle.propsDriver);
		}

		public override void OnDraw()
		{
		}

		public override void OnFixedUpdate()
		{
			base.OnFixedUpdate();
			// The rigidbody's center of mass is reapplied every physics step from the centerOfMass
			// transform's local position, after base.OnFixedUpdate has run.
			rigidbody.centerOfMass = centerOfMass.localPosition;

			// Minigames are stepped in the order they were added, before the auto driver.
			foreach(Minigame.Base minigame in minigames)
			{
				minigame.OnFixedUpdate();
			}

			if(autoDriver != null)
			{
				autoDriver.OnFixedUpdate();
			}
		}

		public override void OnUpdate()
		{
			// Unlike OnFixedUpdate, this does not call base.OnUpdate; only the minigames and the
			// auto driver are updated here.
			foreach(Minigame.Base minigame in minigames)
			{
				minigame.OnUpdate();
			}

			if(autoDriver != null)
			{
				autoDriver.OnUpdate();
			}
		}


		//更多Minigame添加入口
		public override void AddMinigames()
		{
			base.AddMinigames();
		}

		public override void RemoveMinigame(Minigame.Base _minigame)
		{
			base.RemoveMinigame(_minigame);
		}

		// The minigames that these vehicles come to meet
		public List<Objects> FindObjects(List<Vehicle.Type> _vehicleTypes)
		{
			// Keeps minigames whose receiver is set and whose receiver type is in _vehicleTypes,
			// then wraps each one in an Objects entry. An empty type list yields an empty result.
			return minigames.FindAll(_minigame => _minigame.receiver != null && _vehicleTypes.Contains(_minigame.receiver.type))
				.ConvertAll(_minigame => new Objects(_minigame));
		}

		#region add minigames

		protected void AddPushback(Vector3 localPosition, Vector3 localRotation)
		{
			// Each Add* helper follows the same order: create and name the object, parent it under
			// "Minigames", apply the local offset, assign world, body, operation and taskType
			// before Init is called, and finally add the minigame to minigames.
			GameObject go = new GameObject();
			// The hash code suffix distinguishes instances of the same minigame in the hierarchy.
			go.name = "Pushback (" + go.GetHashCode() + ")";
			// transform.Find returns null when there is no "Minigames" child, and the object then
			// sits at the scene root instead of under the plane.
			go.transform.parent = transform.Find("Minigames");
			go.transform.localPosition = localPosition;
			go.transform.localEulerAngles = localRotation;
			go.transform.localScale = Vector3.one;

			Minigame.Pushback pushback = go.AddComponent<Minigame.Pushback>();
			pushback.world = world;
			pushback.body = this;
			pushback.operation = this.operation;
			pushback.taskType = Task.Type.Pushback;
			pushback.Init();
			minigames.Add(pushback);
		}

		protected void AddJetBridge(Vector3 localPosition, Vector3 localRotation)
		{
			GameObject go = new GameObject();
			go.name = "JetBridge (" + go.GetHashCode() + ")";
			go.transform.parent = transform.Find("Minigames");
			go.transform.localPosition = localPosition;
			go.transform.localEulerAngles = localRotation;
			go.transform.localScale = Vector3.one;

			Minigame.JetBridge b = go.AddComponent<Minigame.JetBridge>();
			b.world = world;
			b.body = this;
			b.operation = this.operation;
			b.taskType = Task.Type.JetBridge;
			b.Init();
			minigames.Add(b);
		}

		protected void AddCargoLoader(Vector3 localPosition, Vector3 localRotation)
		{
			GameObject go = new GameObject();
			go.name = "CargoLoader (" + go.GetHashCode() + ")";
			go.transform.parent = transform.Find("Minigames");
			go.transform.localPosition = localPosition;
			go.transform.localEulerAngles = localRotation;
			go.transform.localScale = Vector3.one;
            

			Minigame.CargoLoader loader = go.AddComponent<Minigame.CargoLoader>();
			loader.world = world;
			loader.body = this;
			loader.operation = this.operation;
			loader.taskType = Task.Type.Cargo;
			loader.Init();
			minigames.Add(loader);
		}

		protected void AddCargoTransporter(Vector3 localPosition, Vector3 localRotation)
		{
			GameObject go = new GameObject();
			go.name = "CargoTransport (" + go.GetHashCode() + ")";
			go.transform.parent = transform.Find("Minigames");
			go.transform.localPosition = localPosition;
			go.transform.localEulerAngles = localRotation;
			go.transform.localScale = Vector3.one;

			Minigame.CargoTransporter transporter = go.AddComponent<Minigame.CargoTransporter>();
			transporter.world = world;
			transporter.body = this;
			transporter.operation = this.operation;
			// The transporter is registered under the Cargo task type, the same as the cargo
			// loader.
			transporter.taskType = Task.Type.Cargo;
			transporter.Init();
			minigames.Add(transporter);
		}

		protected void AddRefuel(Vector3 localPosition, Vector3 localRotation)
		{
			GameObject go = new GameObject();
			go.name = "Refuel (" + go.GetHashCode() + ")";
			go.transform.parent = transform.Find("Minigames");
			go.transform.localPosition = localPosition;
			go.transform.localEulerAngles = localRotation;
			go.transform.localScale = Vector3.one;


			Minigame.Refuel r = go.AddComponent<Minigame.Refuel>();
			r.world = world;
			r.body = this;
			r.operation = this.operation;
			r.taskType = Task.Type.Refuel;
			r.Init();
			minigames.Add(r);
		}

		protected void AddDeice(Vector3 localPosition, Vector3 localRotation)
		{
			GameObject go = new GameObject();
			go.name = "Deice (" + go.GetHashCode() + ")";
			go.transform.parent = transform.Find("Minigames");
			go.transform.localPosition = localPosition;
			go.transform.localEulerAngles = localRotation;
			go.transform.localScale = Vector3.one;


			Minigame.Deice d = go.AddComponent<Minigame.Deice>();
			d.world = world;
			d.body = this;
			d.operation = this.operation;
			d.taskType = Task.Type.Deice;
			d.Init();
			minigames.Add(d);
		}

		protected void AddCatering(Vector3 localPosition, Vector3 localRotation)
		{
			GameObject go = new GameObject();
			go.name = "Catering (" + go.GetHashCode() + ")";
			go.transform.parent = transform.Find("Minigames");
			go.transform.localPosition = localPosition;
			go.transform.localEulerAngles = localRotation;
			go.transform.localScale = Vector3.one;

			Minigame.Catering c = go.AddComponent<Minigame.Catering>();
			c.world = world;
			c.body = this;
			c.operation = this.operation;
			c.taskType = Task.Type.Catering;
			c.Init();
			minigames.Add(c);
		}

		protected void AddFollowMe(Vector3 localPosition, Vector3 localRotation)
		{
			GameObject go = new GameObject();
			go.name = "FollowMe (" + go.GetHashCode() + ")";
			go.transform.parent = transform.Find("Minigames");
			go.transform.localPosition = localPosition;
			go.transform.localEulerAngles = localRotation;
			go.transform.localScale = Vector3.one;


			Minigame.FollowMe f = go.AddComponent<Minigame.FollowMe>();
			f.world = world;
			f.body = this;
			f.operation = this.operation;
			f.taskType = Task.Type.FollowMe;
			f.Init();
			minigames.Add(f);
		}

		public void AddPassengerStair(Vector3 localPosition, Vector3 localRotation)
		{
			GameObject go = new GameObject();
			go.name = "PassengerStair (" + go.GetHashCode() + ")";
			go.transform.parent = transform.Find("Minigames");
			go.transform.localPosition = localPosition;
			go.transform.localEulerAngles = localRotation;
			go.transform.localScale = Vector3.one;

			Minigame.PassengerStair passengerstair = go.AddComponent<Minigame.PassengerStair>();
			passengerstair.world = world;
			passengerstair.body = this;
			passengerstair.operation = this.operation;
			// Stair and bus both serve the Passenger task type.
			passengerstair.taskType = Task.Type.Passenger;
			passengerstair.Init();
			minigames.Add(passengerstair);
		}

		public void AddPassengerBus(Vector3 localPosition, Vector3 localRotation, bool _havePassenger)
		{
			GameObject go = new GameObject();
			go.name = "PassengerBus (" + go.GetHashCode() + ")";
			go.transform.parent = transform.Find("Minigames");
			go.transform.localPosition = localPosition;
			go.transform.localEulerAngles = localRotation;
			go.transform.localScale = Vector3.one;

			Minigame.PassengerBus bus = go.AddComponent<Minigame.PassengerBus>();
			bus.world = world;
			bus.body = this;
			bus.operation = this.operation;
			bus.taskType = Task.Type.Passenger;
			bus.Init();
			// havePassenger is assigned after Init, so Init runs with the field's initial value.
			bus.havePassenger = _havePassenger;
			minigames.Add(bus);
		}

		public void AddElectricityTransporter(Vector3 localPosition, Vector3 localRotation)
		{
			GameObject go = new GameObject();
			go.name = "ElectricityTransporter (" + go.GetHashCode() + ")";
			go.transform.parent = transform.Find("Minigames");
			go.transform.localPosition = localPosition;
			go.transform.localEulerAngles = localRotation;
			go.transform.localScale = Vector3.one;


			Minigame.ElectricityTransporter t = go.AddComponent<Minigame.ElectricityTransporter>();
			t.world = world;
			t.body = this;
			t.operation = this.operation;
			t.taskType = Task.Type.Electricity;
			t.Init();
			minigames.Add(t);
		}
		#endregion

		/// <summary>
		/// These are no-op hooks. Models with door clips override them, and those models'
		/// AddMinigames call OpenDoor through the operation's airplane.
		/// </summary>
		public virtual void OpenDoor(Task.Type _type)
		{
		}

		public virtual void CloseDoor(Task.Type _type)
		{
		}

		public virtual void Lock(bool flag = true)
		{
			// Locking hides every minigame (visible false); calling with flag false shows them
			// again.
			minigames.ForEach(minigame => minigame.visible = !flag);
		}

		public override void Terminate()
		{
			// Minimap marks for this plane are removed before the base Terminate runs.
			world.minimap.RemoveMarks(gameObject, null);
			base.Terminate();
		}
	}
}
