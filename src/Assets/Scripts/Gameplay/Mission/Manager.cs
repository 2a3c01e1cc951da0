/*
 * Keeps a pool of mission templates (stocks) and a list of active missions, and moves templates
 * into play. Init fills the pool with a fixed career ladder. Refill first clears instance missions
 * whose counter is -1 through Refresh, then activates the earliest career stocks the player
 * qualifies for and tops up with random instance missions from Randomize, up to a cap set by
 * career level and platform. A mission with a Terminal operation gets a random gate, which is
 * closed, and its airplane is added to the world; OnFixedUpdate counts every active mission down
 * each physics step. Past the training level, a refill ends by showing snow land if any active
 * mission has a Snow task.
 */
using System;
using System.Collections.Generic;
using Airport2015.Data;
using Airport2015.Gameplay.Dynamic;
using UnityEngine;

namespace Airport2015.Gameplay.Mission
{
    /// <summary>
    /// Owns both mission lists, and through the inherited world reference opens and closes gates,
    /// adds airplanes and swaps the land weather.
    /// </summary>
    public class Manager : B2Base
    {
        /// <summary>
        /// Templates built by AddCareers. Refill puts the same objects into missions, so a stock's
        /// counter and gate change once it is active.
        /// </summary>
        public List<Base> stocks;
        /// <summary>
        /// Missions now in play, both career stocks and random instances. Lookups, countdown,
        /// Refresh and the cap in Refill all work on this list.
        /// </summary>
        public List<Base> missions;

        /// <summary>
        /// List.Find returns the first mission with this id, or null when there is none.
        /// </summary>
        public Base Find(string _id)
        {
            return missions.Find(_mission => _mission.id == _id);
        }

        /// <summary>
        /// Returns the first active mission of that type in insertion order, or null.
        /// </summary>
        public Base Find(Mission.Type _type)
        {
            return missions.Find(_mission => _mission.type == _type);
        }

        /// <summary>
        /// Always returns a new list, which is empty when nothing matches.
        /// </summary>
        public List<Base> FindAll(Mission.Type _type)
        {
            return missions.FindAll(_mission => _mission.type == _type);
        }

        /// <summary>
        /// Checks active missions only; an id that exists just in stocks gives false.
        /// </summary>
        public bool Exists(string _id)
        {
            return missions.Exists(_mission => _mission.id == _id);
        }
		
		public override void Awake()
		{
			// Both lists are created here, so AddCareers, the lookups and Refill all need Awake to
			// have run before them.
			base.Awake();
			stocks = new List<Base>();
			missions = new List<Base>();
		}
		
		public override void Init()
		{
			base.Init();
			// Runs after base.Init so the stock ladder is built with the world reference the base
			// provides, since every stock copies world.
			AddCareers();
		}

		public override void OnFixedUpdate()
		{
			base.OnFixedUpdate();
			// Each active mission gets the fixed timestep, so a counter of about 900 set in Refill
			// runs out after about 900 seconds of physics time.
			missions.ForEach(_mission => { _mission.CountDown(Time.fixedDeltaTime); });
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
		}

		/// <summary>
		/// Builds the fixed ladder of 31 stocks: IS 0001 and AB 0001 to AB 0030, in the order
		/// Refill later takes them. Each block makes one or two operations, a Criteria with a
		/// career level and a completed-mission threshold, and an exp reward that grows with the
		/// level (100, 150, 250, 300, 400, 900).
		/// </summary>
		public void AddCareers()								//	程序控制工作模式
		{
			List<Operation> operations;

			Operation operation = new Operation();
			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.Jumbo747;	//  喷气客机 747 3D飞机
			operation.AddTasks(new[] { Task.Type.Catering });	//	Task 是任务, enum 是任务类型
			// A new list for each stock, so stocks never share an operations list and appending a
			// snow operation to one cannot change another.
			operations = new List<Operation> { operation };
			Criteria criteria = new Criteria();
			criteria.careerLevel = 0;						//	职业员工
			// The first value applies on PC and the second on other platforms. Here both are 0, so
			// AB 0001 is available from the start everywhere.
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 0 : 0;
			// Weather is None for every stock. Snow is instead carried by an Airport operation,
			// which Refill turns into snow land.
			AddStock("AB 0001", Type.Career, criteria, Visuals.Weather.Type.None, 100, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.Jumbo747;  //  喷气客机 747 3D飞机
			operation.AddTasks(new[] { Task.Type.JetBridge });      // 吸收连接
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 1;
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 1 : 1;
			// The only Instance-type stock here. Refresh treats it like a random instance mission,
			// and Refill keeps the cap at 1 until both it and AB 0001 are completed.
			AddStock("IS 0001", Type.Instance, criteria, Visuals.Weather.Type.None, 0, operations);

			operation = new Operation();                    //  喷气客机 A380 3D飞机
			operation.location = Operation.Location.Terminal;      
			operation.vehicleType = Vehicle.Type.AirbusA380;
			operation.AddTasks(new[] { Task.Type.JetBridge });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 1;
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 2 : 2;
			AddStock("AB 0002", Type.Career, criteria, Visuals.Weather.Type.None, 150, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;     
			operation.vehicleType = Vehicle.Type.Jumbo747;
			operation.AddTasks(new[] { Task.Type.JetBridge, Task.Type.Catering });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 1;
			// The PC threshold is lower from here on, for example 2 on PC against 3 elsewhere, so
			// PC players reach each later stock sooner.
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 2 : 3;
			AddStock("AB 0003", Type.Career, criteria, Visuals.Weather.Type.None, 150, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.AirbusA380F;
			operation.AddTasks(new[] { Task.Type.Refuel });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 1;
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 3 : 4;
			AddStock("AB 0004", Type.Career, criteria, Visuals.Weather.Type.None, 150, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.AirbusA380;
			operation.AddTasks(new[] { Task.Type.Catering, Task.Type.Refuel });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 1;
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 4 : 5;
			AddStock("AB 0005", Type.Career, criteria, Visuals.Weather.Type.None, 150, operations);

			operation = new Operation();
			operation.location = Operation.Location.Airport;
			operation.vehicleType = Vehicle.Type.None;
			operation.AddTasks(new[] { Task.Type.Snow });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 2;						 //    飞机积雪
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 5 : 6;
			AddStock("AB 0006", Type.Career, criteria, Visuals.Weather.Type.None, 250, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.Jumbo747;
			operation.AddTasks(new[] { Task.Type.JetBridge });
			operations = new List<Operation> { operation };
			// The variable is reused for a second operation. The first one stays in the list, so
			// this stock carries a Terminal operation and an Airport snow operation.
			operation = new Operation();
			operation.location = Operation.Location.Airport;
			// Snow operations have no vehicle and stay at Airport location, so
			// FindOperation(Terminal) in Refill skips them and no airplane or gate is needed.
			operation.vehicleType = Vehicle.Type.None;
			operation.AddTasks(new[] { Task.Type.Snow });
			operations.Add(operation);
			criteria = new Criteria();
			criteria.careerLevel = 2;                       //	吸收连接， 飞机积雪
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 6 : 6;
			AddStock("AB 0007", Type.Career, criteria, Visuals.Weather.Type.None, 250, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.JetC550;
			operation.AddTasks(new[] { Task.Type.FollowMe });
			operations = new List<Operation> { operation };
			operation = new Operation();
			operation.location = Operation.Location.Airport;
			operation.vehicleType = Vehicle.Type.None;
			operation.AddTasks(new[] { Task.Type.Snow });
			operations.Add(operation);
			criteria = new Criteria();
			criteria.careerLevel = 2;                       //   飞机小放引导， 飞积雪
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 6 : 7;
			AddStock("AB 0008", Type.Career, criteria, Visuals.Weather.Type.None, 250, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.Jumbo747;
			operation.AddTasks(new[] { Task.Type.FollowMe, Task.Type.Refuel });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 2;                       // 飞机小放引导加油
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 7 : 8;
			AddStock("AB 0009", Type.Career, criteria, Visuals.Weather.Type.None, 250, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.AirbusA380;
			operation.AddTasks(new[] { Task.Type.FollowMe, Task.Type.Electricity });
			operations = new List<Operation> { operation };
			operation = new Operation();
			operation.location = Operation.Location.Airport;
			operation.vehicleType = Vehicle.Type.None;
			operation.AddTasks(new[] { Task.Type.Snow });
			operations.Add(operation);
			criteria = new Criteria();
			criteria.careerLevel = 2;						// 飞机小放引导供电 飞机积雪
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 8 : 9;
			AddStock("AB 0010", Type.Career, criteria, Visuals.Weather.Type.None, 250, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.JetC550;
			operation.AddTasks(new[] { Task.Type.FollowMe, Task.Type.Passenger });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 3;						// 飞机小放引导 运送人员
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 9 : 10;
			AddStock("AB 0011", Type.Career, criteria, Visuals.Weather.Type.None, 300, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.JetC550;
			operation.AddTasks(new[] { Task.Type.Passenger, Task.Type.Catering });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 3;							//运送人员 飞机膳食
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 10 : 11;
			AddStock("AB 0012", Type.Career, criteria, Visuals.Weather.Type.None, 300, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.Jumbo737;
			operation.AddTasks(new[] { Task.Type.Passenger });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 3;							// 运送人员
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 11 : 11;
			AddStock("AB 0013", Type.Career, criteria, Visuals.Weather.Type.None, 300, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.Jumbo737;
			operation.AddTasks(new[] { Task.Type.FollowMe, Task.Type.Passenger });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 3;                          // 飞机小放引导 运送人员
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 11 : 12;
			AddStock("AB 0014", Type.Career, criteria, Visuals.Weather.Type.None, 300, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.AirbusA380F;
			operation.AddTasks(new[] { Task.Type.Refuel });
			operations = new List<Operation> { operation };
			operation = new Operation();
			operation.location = Operation.Location.Airport;
			operation.vehicleType = Vehicle.Type.None;
			operation.AddTasks(new[] { Task.Type.Snow });
			operations.Add(operation);
			criteria = new Criteria();
			criteria.careerLevel = 3;                        // 飞机加油 飞机积雪
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 12 : 13;
			AddStock("AB 0015", Type.Career, criteria, Visuals.Weather.Type.None, 300, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.Jumbo747;
			operation.AddTasks(new[] { Task.Type.JetBridge, Task.Type.Electricity });
			operations = new List<Operation> { operation };
			operation = new Operation();
			operation.location = Operation.Location.Airport;
			operation.vehicleType = Vehicle.Type.None;
			operation.AddTasks(new[] { Task.Type.Snow });
			operations.Add(operation);
			criteria = new Criteria();
			criteria.careerLevel = 3;                       //  吸收连接  供电  飞机积雪
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 13 : 14;
			AddStock("AB 0016", Type.Career, criteria, Visuals.Weather.Type.None, 300, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.Jumbo737;
			operation.AddTasks(new[] { Task.Type.Passenger });
			operations = new List<Operation> { operation };
			operation = new Operation();
			operation.location = Operation.Location.Airport;
			operation.vehicleType = Vehicle.Type.None;
			operation.AddTasks(new[] { Task.Type.Snow });
			operations.Add(operation);
			criteria = new Criteria();
			criteria.careerLevel = 3;                      // 运送人员 飞机积雪
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 14 : 15;
			AddStock("AB 0017", Type.Career, criteria, Visuals.Weather.Type.None, 300, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.Jumbo747;
			operation.AddTasks(new[] { Task.Type.Cargo });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 4;                       // 运送货物
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 15 : 16;
			AddStock("AB 0018", Type.Career, criteria, Visuals.Weather.Type.None, 400, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.AirbusA380F;
			operation.AddTasks(new[] { Task.Type.Cargo, Task.Type.Electricity });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 4;                      //   运送货物  供电
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 16 : 17;
			AddStock("AB 0019", Type.Career, criteria, Visuals.Weather.Type.None, 400, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.AirbusA380;
			operation.AddTasks(new[] { Task.Type.JetBridge, Task.Type.Catering, Task.Type.Cargo });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 4;                       //  吸收连接 飞机膳食  运送货物 
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 17 : 18;
			AddStock("AB 0020", Type.Career, criteria, Visuals.Weather.Type.None, 400, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.AirbusA380F;
			operation.AddTasks(new[] { Task.Type.Cargo, Task.Type.Refuel, Task.Type.Electricity });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 4;						//   运送货物 飞机加油 飞机供电
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 18 : 19;
			AddStock("AB 0021", Type.Career, criteria, Visuals.Weather.Type.None, 400, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.Jumbo737;
			operation.AddTasks(new[] { Task.Type.Passenger, Task.Type.Deice });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 4;						// 运送人员 飞机除冰
			// On PC this stock shares threshold 18 with AB 0021, so both can become available from
			// the same progress value.
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 18 : 20;
			AddStock("AB 0022", Type.Career, criteria, Visuals.Weather.Type.None, 400, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.JetC550;
			operation.AddTasks(new[] { Task.Type.FollowMe, Task.Type.Passenger, Task.Type.Deice });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 4;						// 飞机小 引导 运送人员 飞机除冰
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 19 : 21;
			AddStock("AB 0023", Type.Career, criteria, Visuals.Weather.Type.None, 400, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.AirbusA380F;
			operation.AddTasks(new[] { Task.Type.Cargo, Task.Type.Electricity, Task.Type.Deice });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 4;                     //  运送货物 飞机供电 飞机除冰
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 20 : 22;
			AddStock("AB 0024", Type.Career, criteria, Visuals.Weather.Type.None, 400, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.AirbusA380F;    
			operation.AddTasks(new[] { Task.Type.Cargo, Task.Type.Deice });
			operations = new List<Operation> { operation };
			operation = new Operation();
			operation.location = Operation.Location.Airport;
			operation.vehicleType = Vehicle.Type.None;
			operation.AddTasks(new[] { Task.Type.Snow });
			operations.Add(operation);
			criteria = new Criteria();
			criteria.careerLevel = 4;						// 运送货物 飞机除冰 飞机积雪
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 21 : 23;
			AddStock("AB 0025", Type.Career, criteria, Visuals.Weather.Type.None, 400, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.JetC550;
			operation.AddTasks(new[] { Task.Type.Passenger, Task.Type.Catering, Task.Type.Deice, Task.Type.Pushback });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 5;						// 运送人员 飞机膳食 飞机除冰 飞机推开
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 22 : 24;
			AddStock("AB 0026", Type.Career, criteria, Visuals.Weather.Type.None, 900, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.AirbusA380;
			operation.AddTasks(new[] { Task.Type.JetBridge, Task.Type.Cargo, Task.Type.Refuel, Task.Type.Deice, Task.Type.Pushback });
			operations = new List<Operation> { operation };
			criteria = new Criteria();
			criteria.careerLevel = 5;						// 吸收连接 运送货物 飞机加油 飞机除冰 飞机推开
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 23 : 25;
			AddStock("AB 0027", Type.Career, criteria, Visuals.Weather.Type.None, 900, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.Jumbo737;
			operation.AddTasks(new[] { Task.Type.Passenger, Task.Type.Pushback });
			operations = new List<Operation> { operation };
			operation = new Operation();
			operation.location = Operation.Location.Airport;
			operation.vehicleType = Vehicle.Type.None;
			operation.AddTasks(new[] { Task.Type.Snow });
			operations.Add(operation);
			criteria = new Criteria();
			criteria.careerLevel = 5;						// 运送人员 飞机推开 飞机积雪
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 24 : 26;
			AddStock("AB 0028", Type.Career, criteria, Visuals.Weather.Type.None, 900, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.Jumbo747;
			operation.AddTasks(new[] { Task.Type.Catering, Task.Type.Refuel, Task.Type.Electricity, Task.Type.Pushback });
			operations = new List<Operation> { operation };
			operation = new Operation();
			operation.location = Operation.Location.Airport;
			operation.vehicleType = Vehicle.Type.None;
			operation.AddTasks(new[] { Task.Type.Snow });
			operations.Add(operation);
			criteria = new Criteria();
			criteria.careerLevel = 5;						// 飞机膳食 飞机加油 飞机供电 飞机推开 飞机积雪
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 25 : 27;
			AddStock("AB 0029", Type.Career, criteria, Visuals.Weather.Type.None, 900, operations);

			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = Vehicle.Type.AirbusA380;
			operation.AddTasks(new[] { Task.Type.FollowMe, Task.Type.JetBridge, Task.Type.Electricity, Task.Type.Deice, Task.Type.Pushback });
			operations = new List<Operation> { operation };
			operation = new Operation();
			operation.location = Operation.Location.Airport;                          //  小飞机引导， 吸收连接， 飞机供电， 飞机除冰， 飞机推开， 飞机积雪
			operation.vehicleType = Vehicle.Type.None;
			operation.AddTasks(new[] { Task.Type.Snow });
			operations.Add(operation);
			criteria = new Criteria();
			criteria.careerLevel = 5;
			criteria.requiredCompletedCareerMission = world.platform == Platform.PC ? 26 : 28;
			AddStock("AB 0030", Type.Career, criteria, Visuals.Weather.Type.None, 900, operations);
		}

		/// <summary>
		/// Registers a prebuilt mission. Only world, index and id are set here; type, criteria and
		/// operations must already be on it. It goes into stocks only, so it stays inactive until
		/// Refill picks it.
		/// </summary>
		public void AddStock(string id, Base mission)
		{
			mission.world = world;
			// The index comes from the active missions count at the time of the call, not from the
			// stock count.
			mission.index = missions.Count;
			mission.id = id;
			stocks.Add(mission);
		}

		/// <summary>
		/// Builds and registers a template in one call. Like the other overload it only adds to
		/// stocks, never to missions.
		/// </summary>
		public void AddStock(string id, Type type, Criteria criteria, Visuals.Weather.Type weatherType, float exp, List<Operation> operations)
		{
			Base mission = new Base();
			mission.world = world;
			mission.index = missions.Count;
			mission.id = id;
			mission.type = type;
			mission.criteria = criteria;
			mission.weatherType = weatherType;
			mission.exp = exp;
			mission.operations = operations;
			stocks.Add(mission);
		}

		/// <summary>
		/// With an unknown id, Find returns null and List.Remove finds nothing to remove, so the
		/// list is left as it was.
		/// </summary>
		public void Remove(string id)
		{
			Base mission = Find(id);
			missions.Remove(mission);
		}

		/// <summary>
		/// Builds an unregistered random mission with one random vehicle and at most _length of
		/// that vehicle's task types. The id is empty and exp is 0, and the caller sets the id. The
		/// result can hold no operations, only a snow operation, or a gated Terminal operation that
		/// may follow one.
		/// </summary>
		public Base Randomize(int _length)
		{
			Base mission = new Base();
			mission.world = world;
			mission.id = string.Empty;
			mission.type = Mission.Type.Instance;
			mission.criteria = new Criteria();
			mission.criteria.careerLevel = 0;
			mission.criteria.requiredCompletedCareerMission = 0;
			mission.exp = 0;
			
			var availableVehicles = Preferences.Global.GetAvailableVehicleTypes();					//	飞机类型
			// The integer Random.Range excludes its upper bound, so the index always falls inside
			// the list.
			int indexVehicle = UnityEngine.Random.Range(0, availableVehicles.Count);	//	随机飞机
			var vehicleType = availableVehicles[indexVehicle];
			Operation operation;
			List<Operation> operations = new List<Operation>();
			
			var available = Preferences.Global.GetAvailableTaskTypes(vehicleType);
			// Caps the wanted count at the number of available task types.
			_length = available.Count < _length ? available.Count : _length;
			// Turns the capped count into how many tasks to drop. With 5 available and _length 3,
			// 2 random tasks are removed and 3 stay; with _length 7, the cap makes it 5 and none
			// are removed.
			_length = available.Count - _length;
			for (int i = 0; i < _length; i++)
			{
				// The bound shrinks with the list, so each pick is a valid index of the remaining
				// tasks.
				int index = UnityEngine.Random.Range(0, available.Count);
				available.RemoveAt(index);
			}
			bool flag = available.Exists(taskType => taskType == Task.Type.Snow);
			// A remaining Snow task is split off into its own airport-wide operation rather than
			// being given to the airplane.
			if (flag)																//	飞机积雪
			{
				operation = new Operation();
				operation.location = Operation.Location.Airport;
				operation.vehicleType = Vehicle.Type.None;
				// No gate, because this operation is tied to the airport, not to a stand.
				operation.gate = null;
				operation.AddTask(Task.Type.Snow);
				operations.Add(operation);
				available.Remove(Task.Type.Snow);
				// If Snow was the only task left, the mission is snow only and needs no airplane
				// or gate.
				if (available.Count == 0)
				{
					mission.operations = operations;
					return mission;
				}
			}
			operation = new Operation();
			operation.location = Operation.Location.Terminal;
			operation.vehicleType = vehicleType;
			// When no gate can be had, the mission returns with only the snow operation, or with
			// none. Refill skips a mission with no operations.
			operation.gate = world.RandomGate();
			if (operation.gate == null)
			{
				mission.operations = operations;
				return mission;
			}
			// If every task was removed, this Terminal operation is still added, but with no
			// tasks.
			foreach (Task.Type taskType in available)
			{
				operation.AddTask(taskType);
			}

			operations.Add(operation);
			mission.operations = operations;
			return mission;
		}

		/// <summary>
		/// Clears out active Instance missions whose counter equals exactly -1: their gate is
		/// reopened and their airplane is handed to world.trash.
		/// </summary>
		public void Refresh()
		{
			// Collected into a separate list first, so missions can be changed inside the loop
			// without breaking the iteration.
			var instances = missions.FindAll(_mission => _mission.type == Type.Instance && _mission.counter == -1);
			int count = instances.Count;
			for (int i = 0; i < count; i++)
			{
				// Missions with a Terminal operation are the only ones that took a gate and an
				// airplane; snow-only missions are just removed.
				Operation operation = instances[i].FindOperation(Operation.Location.Terminal);
				if (operation != null)
				{
					operation.gate.status = Gate.Status.Open;
					world.trash.Add(operation.airplane);
				}
				missions.Remove(instances[i]);
			}
        }

		/// <summary>
		/// Tops up active missions to a cap. It first calls Refresh, then adds career stocks, then
		/// random instance missions, and finally sets the land weather.
		/// </summary>
		public void Refill()
		{
			Refresh();
			bool failedToDoCareer = false;
			// Both tutorial ids must be in the completed list. Until they are, the cap stays at 1
			// whatever the career level.
			if (!Preferences.Global.completedCareerMissions.Exists(_id => _id == "AB 0001"))
			{
				failedToDoCareer = true;
			}
			if (!Preferences.Global.completedCareerMissions.Exists(_id => _id == "IS 0001"))
			{
				failedToDoCareer = true;
			}
			int max = 0;
			if (failedToDoCareer)
			{
				max = 1;
			}
			else
			{
				// Sets the cap by career level. PC allows more at once (up to 9) than other
				// platforms (at most 4), and levels above 5 use the level-5 values.
				switch (Preferences.Global.careerLevel)
				{
					case 0:
						max = world.platform == Platform.PC ? 1 : 1;
						break;
					case 1:
						max = world.platform == Platform.PC ? 3 : 2;
						break;
					case 2:
						max = world.platform == Platform.PC ? 5 : 3;
						break;
					case 3:
						max = world.platform == Platform.PC ? 7 : 4;
						break;
					case 4:
						max = world.platform == Platform.PC ? 8 : 4;
						break;
					case 5:
						max = world.platform == Platform.PC ? 9 : 4;
						break;
					default:
						max = world.platform == Platform.PC ? 9 : 4;
						break;
				}
			}

			// Limits the cap to at most 8, so the PC value 9 for levels 5 and above becomes 8.
			max = Mathf.Clamp(max, 0, 8);

            // A stock qualifies when its threshold is at or below the player's progress value, it
            // has not been completed, and it is not already active.
            List<Base> availableStocks = stocks.FindAll(_match =>_match.criteria.requiredCompletedCareerMission <= Preferences.Global.requiredCompletedCareerMission);
            availableStocks.RemoveAll(_match => Preferences.Global.completedCareerMissions.Exists(_id => _id == _match.id));
            availableStocks.RemoveAll(_match => missions.Exists(_mission => _mission.id == _match.id));
            UnityEngine.Debug.Log(availableStocks.Count + " matched career missions existed.");
			
			// Adds as many career missions as free slots allow, limited by the stock left. With a
			// cap of 3, 1 active mission and 5 matches, 2 are added. A negative gap gives no
			// iterations.
			int difference = availableStocks.Count < max - missions.Count ? availableStocks.Count : max - missions.Count;
            UnityEngine.Debug.Log("Refill routine mission number: " + difference);
            for (int i = 0; i < difference; i++)
			{
                // Always takes the head of the list, so stocks enter in AddCareers order, which is
                // also rising threshold order.
                int index = 0;
				var operation = availableStocks[index].FindOperation(Operation.Location.Terminal);
				if (operation != null)
				{
					operation.gate = world.RandomGate();
					// Without a free gate the stock stays at the head and this iteration is used
					// up, so fewer missions than difference may be added.
					if (operation.gate == null) continue;

					operation.gate.status = Gate.Status.Close;
					world.AddAirplane(operation);
				}
				// Random.Range with floats includes both ends, so the countdown starts between 870
				// and 930.
				availableStocks[index].counter = 900 + UnityEngine.Random.Range(-30f, 30f);	//	机场任务间隔时间
				missions.Add(availableStocks[index]);
				availableStocks.RemoveAt(index);
            }
            
            // At training level no random missions are added. Returning here also skips the snow
            // land setup below, so the land is left as it was.
            if (Preferences.Global.careerLevel == 0) return;									// 训练阶段停止随机机场任务

            // Fills whatever room the career missions left; zero or less adds nothing.
            difference = max - missions.Count;
			UnityEngine.Debug.Log("Max number of missions: " + max);
            UnityEngine.Debug.Log("Refill breaking mission number: " + difference);
            for (int i = 0; i < difference; i++)
            {
				// Maps career level to how many tasks a random mission may carry: levels 3 and 4
				// both give 3, level 6 gives 5, and any level with no case keeps 0.
				int factor = 0;
				switch (Preferences.Global.careerLevel)
				{
					case 0:
						factor = 0;
						break;
					case 1:
						factor = 1;
						break;
					case 2:
						factor = 2;
						break;
					case 3:
					case 4:
						factor = 3;
						break;
					case 5:
						factor = 4;
						break;
					case 6:
						factor = 5;
						break;
				}
				var mission = Randomize(factor);
				// An empty mission is dropped, and the iteration is still used up.
				if (mission.operations.Count == 0) continue;
				mission.type = Type.Instance;
				do
				{
					// Random.Range(100, 10000) gives 100 to 9999, padded to four digits, so 100
					// becomes "IS 0100" and the "IS 0001" stock id cannot come up. The loop
					// repeats until the id differs from every active mission.
					mission.id = "IS " + UnityEngine.Random.Range(100, 10000).ToString("0000");
				} while (missions.Exists((Base _current) => { return _current.id == mission.id; }));

				var operation = mission.FindOperation(Operation.Location.Terminal);		//	遍历找飞机到机场（选机场），放这些飞机，状态发生变化
				if (operation != null)
				{
					// A gate is drawn again here and replaces the one Randomize set. With no gate
					// the mission is skipped and never added.
					operation.gate = world.RandomGate();
					if (operation.gate == null) continue;

					operation.gate.status = Gate.Status.Close;
					world.AddAirplane(operation);
				}
				mission.counter = 900 + UnityEngine.Random.Range(-30f, 30f);
				missions.Add(mission);
			}
            
            //	Setup snow
            bool flag = false;
            // Snow land is needed if any active mission, career or random, has a Snow task in any
            // operation.
            foreach (Base mission in missions)
            {
                if (!mission.HasTask(Task.Type.Snow)) continue;					//	飞机积雪任务， 有个积雪的特效

                flag = true;
            }
            // The old land is removed first, so only one weather land is present after the refill.
            world.RemoveLand();
            if (flag)
            {
                world.AddLand(Visuals.Weather.Type.Snow);
            }
            else
            {
				world.AddLand(Visuals.Weather.Type.None);
            }
		}

		/// <summary>
		/// Restarts an active mission in place: it resets every task's progress to 0 and sends the
		/// airplanes back to their gates. An id not in missions makes Find return null, and the log
		/// line then throws.
		/// </summary>
		public void Refill(string id)
		{
			var mission = Find(id);
			UnityEngine.Debug.Log(mission.id);
			foreach (Operation operation in mission.operations)
			{
				operation.tasks.ForEach(task => { task.percentage = 0; });
				if (operation.location == Operation.Location.Terminal)
				{
					// Reuses the gate stored on the operation, so this expects the mission to have
					// been given a gate when it was put in play.
					operation.gate.status = Gate.Status.Close;
					world.AddAirplane(operation);
				}
			}
		}
	}
}
