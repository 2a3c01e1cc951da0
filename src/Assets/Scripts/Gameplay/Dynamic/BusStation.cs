/*
 * A station body that hosts passenger-bus minigames and drives their updates while it is visible.
 * On Init it builds or reuses a "Minigames" child and adds one passenger-bus minigame; whether the
 * bus carries passengers depends on the purpose of the terminal operation's gate. RemoveMinigame
 * terminates and destroys one minigame, and removes the container once the list is empty. Awake
 * must run before Init, because Awake creates the list that AddPassengerBus appends to.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Minigame;
using Base = Airport2015.Gameplay.Minigame.Base;
using Airport2015.Gameplay.AutoParts;

namespace Airport2015.Gameplay.Dynamic
{
    public class BusStation : Body
    {
        public enum Type : int
        {
            None = -1, DropOff = 0, Board = 1,
        }

        /// <summary>
        /// Reset to None in Awake; nothing else in this class assigns it.
        /// </summary>
        public Type type;
        public List<Base> minigames;
        public Operation operation;

        public BusStation() { }

        // What the passenger bus comes to meet: the station's minigame
        public Base sender
        {
            get { return FindMinigame(Vehicle.Type.PassengerBus); }
        }

        /// <summary>
        /// Linear search that returns the first minigame whose receiver has the given vehicle type,
        /// or null when none matches; the sender property relies on that null for "no bus
        /// minigame".
        /// </summary>
        public Base FindMinigame(Vehicle.Type type)
        {
            return minigames.Find((Base minigame) =>
            {
                // Every minigame in the list needs a non-null receiver, or this lambda throws
                // during the search.
                return minigame.receiver.type == type;
            });
        }

        public override void Awake()
        {
            base.Awake();

            type = Type.None;
            // A fresh list is created here, so minigames added before Awake would be lost.
            minigames = new List<Base>();
        }

        public override void Init()
        {
            base.Init();

            AddMinigames();
            visible = true;
        }
        public override void OnFixedUpdate()
        {
            // A hidden station skips all minigame updates, so its minigames are paused rather than
            // stopped.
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
            // An existing "Minigames" child is reused rather than duplicated; in either case it is
            // re-parented and its local transform is reset so children are placed relative to the
            // station's origin.
            GameObject minigames = transform.Find("Minigames") == null ? new GameObject("Minigames") : transform.Find("Minigames").gameObject;
            minigames.transform.parent = transform;
            minigames.transform.localPosition = Vector3.zero;
            minigames.transform.localEulerAngles = Vector3.zero;
            minigames.transform.localScale = Vector3.one;

            // The mission must have a terminal operation here, since its gate is read without a
            // check.
            Operation operation = world.mission.FindOperation(Operation.Location.Terminal);
            // An Arrival gate adds a bus with havePassenger false and a Departure gate adds one
            // with true; any other purpose adds no minigame.
            switch (operation.gate.purpose)
            {
                case Gate.Purpose.Arrival:
                    AddPassengerBus(new Vector3(0, 0, 0), new Vector3(0, 0, 0), false);
                    break;
                case Gate.Purpose.Departure:
                    AddPassengerBus(new Vector3(0, 0, 0), new Vector3(0, 0, 0), true);
                    break;
            }
        }

        public virtual void RemoveMinigame(Minigame.Base minigame)
        {
            // Terminate runs first, while the minigame and its object still exist.
            minigame.Terminate();

            GameObject gameObject = minigame.gameObject;
            minigames.Remove(minigame);
            Object.Destroy(minigame);
            Object.Destroy(gameObject);

            // The container stays while other minigames remain and is destroyed together with the
            // last one.
            if (minigames.Count > 0) return;

            Object.Destroy(transform.Find("Minigames").gameObject);
        }

        public void AddPassengerBus(Vector3 localPosition, Vector3 localRotation, bool _havePassenger)
        {
            GameObject gameObject = new GameObject();
            // The hash code suffix keeps sibling object names apart.
            gameObject.name = "PassengerBus (" + gameObject.GetHashCode() + ")";
            // Depends on AddMinigames having created the container; if Find returns null the
            // object is left at the scene root.
            gameObject.transform.parent = transform.Find("Minigames");
            gameObject.transform.localPosition = localPosition;
            gameObject.transform.localEulerAngles = localRotation;
            gameObject.transform.localScale = Vector3.one;

            Minigame.PassengerBus minigame = gameObject.AddComponent<Minigame.PassengerBus>();
            minigame.world = world;
            minigame.body = this;
            minigame.operation = world.mission.FindOperation(Operation.Location.Terminal);
            minigame.taskType = Task.Type.Passenger;
            minigame.Init();
            // The passenger flag is set after Init, once world, body, operation and task type are
            // in place.
            minigame.havePassenger = _havePassenger;
            minigames.Add(minigame);
        }
        public override void Terminate()
        {
            base.Terminate();
        }
    }
}
