/*
 * Drivable passenger bus that carries a sender box and plays a door animation forward or backward.
 * Each physics tick it runs its driver and sender only while status is Normal; while Stabilized,
 * only the lamps, wiper and steering wheel tick. Connect hides every driving control before
 * handing off to the base class. Disconnect restores throttle, brake, steering and stabilize and,
 * while the mission is unfinished, hands control back to this bus type.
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
using Airport2015.Gameplay.Dynamic;

namespace Airport2015.Gameplay.Dynamic
{
    //======================================================
    //  Class: PassengerBus
    //======================================================
    public class PassengerBus : Vehicle
    {
        //------------------------------------------------------
        //  public
        //------------------------------------------------------
        public bool hasPassenger;

        //------------------------------------------------------
        //  virtual
        //------------------------------------------------------
        public override void Awake()
        {
            base.Awake();
        }

        public override void Init()
        {
            // Set before base.Init runs, so the bus is already marked visible during the base
            // setup.
            visible = true;
            base.Init();
            // Reset on every Init, after the base setup has run.
            hasPassenger = false;
            // The sender box is centred 0.63 up, which is half of its 1.26 height, so its bottom
            // rests at the vehicle's origin; it is 1 unit wide and 4 long.
            AddSender(new Vector3(0.0f, 0.63f, 0.0f), Vector3.zero, new Vector3(1.0f, 1.26f, 4.0f), type);
        }

        public override void OnFixedUpdate()
        {
            // Recorded at the start of the tick, before the driver runs, so lastPosition holds the
            // position from before this step's movement.
            lastPosition = position;
            switch (status)
            {
                case Status.Normal:
                    if (driver != null)
                        driver.OnFixedUpdate();
                    if (sender != null)
                        sender.OnFixedUpdate();
                    break;
                // While stabilized against a receiver, neither the driver nor the sender is
                // ticked, so the bus receives no driving input in this state.
                case Status.Stabilized:
                    break;
            }
            // Lamps, wiper and steering wheel tick in every status.
            foreach (Lamp lamp in lamps.Values)
                lamp.OnFixedUpdate();
            if (wiper != null)
                wiper.OnFixedUpdate();
            if (steeringWheel != null)
                steeringWheel.OnFixedUpdate();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected override void OnNormal()
        {
            base.OnNormal();
        }

        protected override void OnStabilized()
        {
            base.OnStabilized();
        }

        public override void Connect(Receiver receiver)
        {
            // Hides all driving controls, both analog sticks and the stabilize button before the
            // base connect runs.
            world.uiManager.controlPanel.Hide("Throttle", "Brake", "SteeringWheel", "AnalogController[0]", "AnalogController[1]", "Stabilize");
            Operation operation = world.mission.FindOperation(Operation.Location.Terminal);
            PassengerBus ptb = world.FindVehicle(Type.PassengerBus) as PassengerBus;
            base.Connect(receiver);
        }

        public override void Disconnect(Receiver receiver)
        {
            Debug.Log("Disconnect and show steer passenger bus");
            // Only throttle, brake, steering and stabilize come back; both analog sticks stay
            // hidden.
            world.uiManager.controlPanel.Show("Throttle", "Brake", "SteeringWheel", "Stabilize");
            world.uiManager.controlPanel.Hide("AnalogController[0]", "AnalogController[1]");
            base.Disconnect(receiver);
            // Control returns to the passenger bus only while the mission is still unfinished.
            if (!world.mission.isCompleted)
                world.Control(Type.PassengerBus);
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

        /// <summary>
        /// Plays the door sound at the root transform and runs the opendoor clip forward at normal
        /// speed.
        /// </summary>
        public void OpenDoor()
        {
            world.audioManager.Play("door", transform.root, false, 128);
            this.animation["opendoor"].speed = 1;
            this.animation.CrossFade("opendoor");
        }

        public void CloseDoor()
        {
            world.audioManager.Play("door", transform.root, false, 128);
            // Jumping the clip to its end and playing it at speed -1 runs the same opendoor
            // animation backwards, so one clip serves for both opening and closing.
            this.animation["opendoor"].normalizedTime = 1;
            this.animation["opendoor"].speed = -1;
            this.animation.CrossFade("opendoor");
        }
    }
}
