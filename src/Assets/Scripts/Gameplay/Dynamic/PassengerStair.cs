/*
 * Passenger stair vehicle that, once connected to a receiver, creates a passenger-bus minigame
 * under a Minigames child and runs it while status is Stabilized. The driver and sender tick only
 * in Normal, and the minigames tick only in Stabilized, in both the physics and frame loops.
 * Releasing the Stabilize key while stabilized resets the receiver's stair minigame phase and
 * disconnects. Disconnect restores the driving UI, returns control to this stair type and adds
 * every minigame to the world's trash list.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using UnityEngine;
using Transform = UnityEngine.Transform;
using Airport2015.Properties;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Capture;
using Airport2015.Gameplay.UI;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Minigame;
using Airport2015.Gameplay.AutoParts;

namespace Airport2015.Gameplay.Dynamic
{
    //======================================================
    //  Class: PassengerStair
    //======================================================
    public class PassengerStair : Vehicle
    {
        //------------------------------------------------------
        //  virtual
        //------------------------------------------------------
        public override void Awake()
        {
            base.Awake();
        }

        public override void Init()
        {
            visible = true;
            base.Init();
            // The sender box is centred 0.4 up and 0.1 back and is 0.8 tall, so its base sits at
            // the origin; it is 1 unit wide and 2 long.
            AddSender(new Vector3(0.0f, 0.4f, -0.1f), Vector3.zero, new Vector3(1.0f, 0.8f, 2.0f), type);
        }

        public override void OnFixedUpdate()
        {
            // Recorded before the driver runs, so it holds the position from before this tick's
            // movement.
            lastPosition = position;
            switch (status)
            {
                case Status.Normal:
                    if (driver != null)
                        driver.OnFixedUpdate();
                    if (sender != null)
                        sender.OnFixedUpdate();
                    break;
                case Status.Stabilized:
                    // Minigames tick only while stabilized, which is after Connect has created
                    // them.
                    foreach (Minigame.Base m in minigames)
                        m.OnFixedUpdate();
                    break;
            }
            foreach (Lamp lamp in lamps.Values)
                lamp.OnFixedUpdate();
            if (wiper != null)
                wiper.OnFixedUpdate();
            if (steeringWheel != null)
                steeringWheel.OnFixedUpdate();
        }

        public override void OnUpdate()
        {
            // OnNormal or OnStabilized runs before the driver, sender or minigames update in the
            // same frame, so key checks there act first.
            switch (status)
            {
                case Status.Normal:
                    OnNormal();
                    if (driver != null)
                        driver.OnUpdate();
                    if (sender != null)
                        sender.OnUpdate();
                    break;
                case Status.Stabilized:
                    OnStabilized();
                    foreach (Minigame.Base m in minigames)
                        m.OnUpdate();
                    break;
            }
            foreach (Lamp lamp in lamps.Values)
                lamp.OnUpdate();
            if (wiper != null)
                wiper.OnUpdate();
            if (steeringWheel != null)
                steeringWheel.OnUpdate();
        }

        protected override void OnNormal()
        {
            base.OnNormal();
        }

        protected override void OnStabilized()
        {
            base.OnStabilized();
            // Releasing the key while stabilized cancels the stair job: the receiver's stair
            // minigame is put back to phase None, then Disconnect runs.
            if (world.b2Input.GetKeyUp(Key.Stabilize))
            {
                // The connected receiver's minigame is expected to be a Minigame.PassengerStair
                // here.
                Minigame.PassengerStair stairMinigame = sender.receiver.minigame as Minigame.PassengerStair;
                stairMinigame.phase = Minigame.PassengerStair.Phase.None;
                Disconnect(sender.receiver);
            }
        }

        public override void Connect(Receiver receiver)
        {
            // Minigames are built on every connect, after the base connect; Disconnect adds them
            // to the trash list again.
            base.Connect(receiver);
            AddMinigames();
            world.uiManager.controlPanel.Hide("Throttle", "Brake", "SteeringWheel", "AnalogController[0]", "AnalogController[1]", "Stabilize");
        }

        public override void Disconnect(Receiver _receiver)
        {
            // The phase is reset only while the passenger task is unfinished, so a finished job
            // keeps its last phase.
            if (!world.mission.IsTaskFinished(Task.Type.Passenger))
            {
                Minigame.PassengerStair stairMinigame = _receiver.minigame as Minigame.PassengerStair;
                stairMinigame.phase = Minigame.PassengerStair.Phase.None;
            }
            base.Disconnect(_receiver);
            // Control returns to the stair whether or not the mission is complete.
            world.Control(Type.PassengerStair);
            world.uiManager.machineMenu.visible = true;
            world.uiManager.speedometer.visible = true;
            world.uiManager.controlPanel.Show("Throttle", "Brake", "SteeringWheel", "Stabilize");
            world.uiManager.controlPanel.Hide("AnalogController[0]", "AnalogController[1]");
            // Each minigame in the list is added to the world's trash list.
            foreach (Minigame.Base m in minigames)
                world.trash.Add(m);
        }

        protected override void SetupWiper()
        {
            base.SetupWiper();
        }

        protected override void SetupLamps()
        {
            base.SetupLamps();
        }

        protected override void AddLookAtAnchor(Vector3 localPosition, Vector3 localRotation)
        {
            base.AddLookAtAnchor(localPosition, localRotation);
        }

        protected override void AddFirstPersonAnchor(Vector3 localPosition, Vector3 localRotation)
        {
            base.AddFirstPersonAnchor(localPosition, localRotation);
        }

        public override void AddSender(Vector3 localPosition, Vector3 localRotation, Vector3 localScale, Type type, Transform parent = null)
        {
            base.AddSender(localPosition, localRotation, localScale, type, parent);
        }

        public virtual void AddMinigames()
        {
            // A new Minigames container is created on each call and parented with an identity
            // local transform, so minigames placed under it use the stair's own frame.
            GameObject obj = new GameObject("Minigames");
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            // The terminal operation's gate purpose selects the bus setup: an arrival gate adds a
            // bus that starts with passengers, and a departure gate adds one that starts empty.
            // Any other purpose adds nothing.
            Operation operation = world.mission.FindOperation(Operation.Location.Terminal);
            switch (operation.gate.purpose)
            {
                case Gate.Purpose.Arrival:
                    AddPassengerBus(new Vector3(0.0f, 0.0f, -2.0f), new Vector3(0.0f, -90.0f, 0.0f), true);
                    break;
                case Gate.Purpose.Departure:
                    AddPassengerBus(new Vector3(0.0f, 0.0f, -2.0f), new Vector3(0.0f, -90.0f, 0.0f), false);
                    break;
            }
        }
        /// <summary>
        /// Builds one passenger-bus minigame as a child of the Minigames container, wires it to the
        /// world, this stair and the terminal operation, and adds it to minigames.
        /// </summary>
        public void AddPassengerBus(Vector3 localPosition, Vector3 localRotation, bool _havePassenger)
        {
            GameObject childObject = new GameObject();
            // The hash-code suffix gives each bus object a distinct name.
            childObject.name = "PassengerBus (" + childObject.GetHashCode() + ")";
            // AddMinigames must have created the Minigames container before this runs.
            childObject.transform.parent = transform.Find("Minigames");
            childObject.transform.localPosition = localPosition;
            childObject.transform.localEulerAngles = localRotation;
            childObject.transform.localScale = Vector3.one;
            Minigame.PassengerBus minigame = childObject.AddComponent<Minigame.PassengerBus>();
            minigame.world = world;
            minigame.body = this;
            minigame.operation = world.mission.FindOperation(Operation.Location.Terminal);
            minigame.taskType = Task.Type.Passenger;
            // Init runs before havePassenger is assigned.
            minigame.Init();
            minigame.havePassenger = _havePassenger;
            minigames.Add(minigame);
        }

        

    }
}
