/*
 * A cargo-centre body that owns a cargo-transporter minigame and decides when the centre shows
 * itself. On Init it creates a "Minigames" container holding that minigame, then sets visible only
 * if some in-progress mission has a cargo task. isVisible also checks the gate of the stored
 * operation: at an arrival gate the centre counts as visible only while the world's cargo
 * transporter holds cargo. While visible, fixed and frame updates are forwarded to every minigame,
 * which can be found by receiver vehicle type or by task type. Awake must run before Init because
 * it creates the minigame list.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Minigame;
using Base = Airport2015.Gameplay.Minigame.Base;
using Airport2015.Gameplay.AutoParts;

namespace Airport2015.Gameplay.Dynamic
{
    public class CargoCenter : Body
    {
        public enum Type : int
        {
            None = -1, Unload = 0, Load,
        }

        public Type type;
        public List<Base> minigames;
        /// <summary>
        /// Read by isVisible and handed to the transporter minigame in AddCargoTransporter.
        /// </summary>
        public Operation operation;

        public CargoCenter() { }

        /// <summary>
        /// Both overloads return the first match or null, so duplicates after the first are never
        /// found.
        /// </summary>
        public Base FindMinigame(Vehicle.Type type)
        {
            return minigames.Find((Base minigame) =>
            {
                return minigame.receiver.type == type;
            });
        }
        public Base FindMinigame(Task.Type type)
        {
            return minigames.Find((Base minigame) =>
            {
                return minigame.taskType == type;
            });
        }
        // The capsule the cargo transporter comes to meet: the centre's minigame
        public Objects FindCapsule()
        {
            Base minigame = FindMinigame(Vehicle.Type.CargoTransporter);
            // Each call wraps the minigame in a new Objects instance; null means the centre has no
            // transporter minigame.
            return minigame == null ? null : new Objects(minigame);
        }
        public CargoTransporter cargoTransporter
        {
            // Looked up through the world on every access; the as-cast yields null when the found
            // vehicle is not a CargoTransporter.
            get { return world.FindVehicle(Vehicle.Type.CargoTransporter) as CargoTransporter; }
        }
        public override bool isVisible
        {
            get
            {
                // A cleared visible flag wins over the gate checks below.
                if (!visible) return false;
                switch (operation.gate.purpose)
                {
                    case Gate.Purpose.Arrival:
                        // At an arrival gate the centre appears only once the transporter has
                        // cargo; a departure gate or any other purpose needs only the visible
                        // flag.
                        if (!cargoTransporter.hasCargo) return false;
                        break;
                    case Gate.Purpose.Departure: break;
                }
                return true;
            }
        }
        public override void Awake()
        {
            base.Awake();

            minigames = new List<Base>();
        }

        public override void Init()
        {
            base.Init();
            // Minigames are built before the mission check, so they exist even when the centre
            // stays hidden.
            AddMinigames();

            // Collects every in-progress mission that contains a cargo task.
            List<InProgress> missions = world.missions.FindAll((InProgress _mission) => _mission.HasTask(Task.Type.Cargo));
            // With no cargo mission the method returns before setting visible to true.
            if (missions.Count == 0)
            {
                Debug.Log("Task[Cargo] is not existed!");
                return;
            }
            Operation operation = null;
            foreach (InProgress mission in missions)
            {
                operation = mission.FindOperation(Operation.Location.Terminal);
            }

            visible = true;
        }
        public override void OnFixedUpdate()
        {
            if (!isVisible) return;

            minigames.ForEach((Base minigame) =>
            {
                minigame.OnFixedUpdate();
            });
        }
        public override void OnUpdate()
        {
            if (!isVisible) return;

            minigames.ForEach((Base minigame) =>
            {
                minigame.OnUpdate();
            });
        }
        public virtual void AddMinigames()
        {
            // A new container is created on every call; AddCargoTransporter finds it by name.
            GameObject minigames = new GameObject("Minigames");
            minigames.transform.parent = transform;
            minigames.transform.localPosition = Vector3.zero;
            minigames.transform.localEulerAngles = Vector3.zero;
            minigames.transform.localScale = Vector3.one;

            AddCargoTransporter(Vector3.zero, Vector3.zero);
        }
        public virtual void RemoveMinigame(Base _minigame)
        {
            _minigame.Terminate();

            GameObject gameObject = _minigame.gameObject;
            minigames.Remove(_minigame);
            Object.Destroy(_minigame);
            Object.Destroy(gameObject);

            // The container is kept until its last minigame has been removed.
            if (minigames.Count > 0) return;

            Object.Destroy(transform.Find("Minigames").gameObject);
        }

        public void AddCargoTransporter(Vector3 localPosition, Vector3 localRotation)
        {
            GameObject gameObject = new GameObject();
            // The hash code suffix keeps sibling object names apart.
            gameObject.name = "CargoTransporter (" + gameObject.GetHashCode() + ")";
            gameObject.transform.parent = transform.Find("Minigames");
            gameObject.transform.localPosition = localPosition;
            gameObject.transform.localEulerAngles = localRotation;
            gameObject.transform.localScale = Vector3.one;

            Minigame.CargoTransporter minigame = gameObject.AddComponent<Minigame.CargoTransporter>();
            minigame.world = world;
            minigame.body = this;
            // Takes the centre's operation field, which the minigame later uses for its task.
            minigame.operation = operation;
            minigame.taskType = Task.Type.Cargo;
            minigame.Init();
            minigames.Add(minigame);
        }
        public override void Terminate()
        {
            base.Terminate();
        }
    }
}
