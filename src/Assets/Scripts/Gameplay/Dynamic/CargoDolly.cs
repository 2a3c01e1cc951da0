/*
 * A towed dolly vehicle that can carry one cargo object and connects to cargo minigames through
 * its sender. In Normal status a Stabilize key release connects the sender to its receiver, but
 * only when the receiver's minigame is on standby and the dolly's cargo state matches the gate
 * purpose. Connect and Disconnect switch the machine menu, speedometer and control-panel groups
 * between driving and minigame layouts. AddCargo creates a small or large cargo from a randomly
 * chosen prefab and RemoveCargo destroys it, and Join ties this dolly to another rigidbody with a
 * configurable joint so the two move as a chain.
 */
namespace Airport2015.Gameplay.Dynamic
{
    using UnityEngine;
    using System.Collections.Generic;

    #region Import Namespaces

    using AutoParts = Gameplay.AutoParts;
    using Minigame = Gameplay.Minigame;
    using Mission = Gameplay.Mission;
    using Properties = Properties;

    #endregion

    public class CargoDolly : Vehicle
    {
        /// <summary>
        /// Null while the dolly is empty; hasCargo is just this null check.
        /// </summary>
        public Airport2015.Gameplay.AutoParts.Cargo cargo;
        public CargoTransporter cargoTransporter;

        #region Constructors

        public CargoDolly()
        {
        }

        #endregion

        #region Operations

        public bool hasCargo
        {
            get { return cargo != null; }
        }

        public override bool isSelected
        {
            // The dolly counts as selected whenever the world's current vehicle is its
            // transporter, so it follows the transporter's selection.
            get
            { return world.vehicle == cargoTransporter; }
        }

        public override void Awake()
        {
            base.Awake();
        }

        public override void Init()
        {
            base.Init();
            // A sender box 1.3 by 0.4 by 1.0, raised 0.2 above the origin and tagged with the
            // dolly's own vehicle type.
            AddSender(new Vector3(0, 0.2f, 0), Vector3.zero, new Vector3(1.3f, 0.4f, 1.0f), type);
            visible = true;
        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected override void OnNormal()
        {
            // Each guard must pass: a sender exists, it has been vertified, and the receiver's
            // minigame is on standby.
            if (sender == null) return;
            if (!sender.vertified) return;
            if (sender.receiver.minigame.status != Minigame.Status.Standby) return;

            // GetKeyUp fires once when the key is released, so holding the key does not reconnect
            // each frame.
            if (world.b2Input.GetKeyUp(Key.Stabilize)) Connect(sender.receiver);
        }

        protected override void OnStabilized()
        {
            base.OnStabilized();
        }

        public override void Connect(Minigame.Receiver _receiver)
        {
            Mission.Operation operation = _receiver.minigame.operation;
            // At an Arrival gate an already loaded dolly cannot connect, and at a Departure gate
            // an empty one cannot; for any other purpose no cargo check applies.
            switch (operation.gate.purpose)
            {
                case Gate.Purpose.Arrival:
                    if (hasCargo) return;
                    break;
                case Gate.Purpose.Departure:
                    if (!hasCargo) return;
                    break;
            }

            base.Connect(_receiver);

            world.uiManager.machineMenu.visible = false;
            world.uiManager.speedometer.visible = false;
            // Driving and analog controls are hidden while the minigame runs.
            world.uiManager.controlPanel.Hide(new[] 
            { 
                "Throttle", "Brake", "SteeringWheel", "AnalogController[0]", "AnalogController[1]", "Stabilize" 
            });
        }

        public override void Disconnect(Minigame.Receiver receiver)
        {
            // Does not call the base Disconnect; it puts the dolly back to Normal and restores the
            // driving UI itself.
            Debug.Log(sender.name + " disconnected with " + receiver.name);
            status = Status.Normal;

            // The driver's rigidbody is made non-kinematic and then the driver's Freeze method is
            // called.
            driver.GetComponent<Rigidbody>().isKinematic = false;
            driver.Freeze();

            // Setting the minigame status to None rather than Standby makes OnNormal refuse to
            // reconnect until the minigame returns to Standby.
            receiver.minigame.status = Minigame.Status.None;
            receiver.tips.visible = true;

            world.uiManager.machineMenu.visible = true;
            world.uiManager.speedometer.visible = true;
            world.uiManager.controlPanel.Show(new[] { "Throttle", "Brake", "SteeringWheel", "Stabilize" });
            // The driving controls return but the analog controllers stay hidden.
            world.uiManager.controlPanel.Hide(new[] { "AnalogController[0]", "AnalogController[1]" });
        }

        /// <summary>
        /// Overridden empty so the dolly sets up no wiper and, in SetupLamps, no lamps.
        /// </summary>
        protected override void SetupWiper()
        {
        }

        protected override void SetupLamps()
        {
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

        public void AddCargo(Vector3 localPosition, Vector3 localRotation, Vector3 localScale)
        {
            List<AutoParts.Cargo.Type> types = new List<AutoParts.Cargo.Type>()
                {
                    AutoParts.Cargo.Type.Small, AutoParts.Cargo.Type.Large,
                };

            // The integer overload of Random.Range excludes the upper bound, so i is 0 or 1 and
            // small and large are equally likely.
            int i = Random.Range(0, types.Count);
            AutoParts.Cargo.Type type = types[i];

            // The prefab path is world.directory followed by "CargoS" or "CargoL".
            Object prefab = type == AutoParts.Cargo.Type.Small
                          ? Resources.Load(world.directory + "CargoS")
                          : Resources.Load(world.directory + "CargoL");
            GameObject gameObject = (GameObject)Instantiate(prefab);

            gameObject.name = "Cargo (" + gameObject.GetHashCode() + ")";

            cargo = gameObject.AddComponent<AutoParts.Cargo>();
            cargo.vehicle = this;
            cargo.type = type;
            cargo.Init();
            // Placed at the dolly's position plus the given offset; it is parented to the dolly
            // only afterwards.
            cargo.position = position + localPosition;
            cargo.rotation = rotation + localRotation;
            cargo.localScale = localScale;

            gameObject.transform.parent = transform;
        }

        public void RemoveCargo()
        {
            // Requires a cargo to be present; cargo.gameObject is read without a check.
            GameObject gameObject = cargo.gameObject;

            Object.Destroy(cargo);
            Object.Destroy(gameObject);

            // Clearing the field makes hasCargo false again, so Connect's gate rules flip.
            cargo = null;
        }

        public void Join(CargoDolly _dolly)
        {
            // The joint sits on this dolly: its point 0.6 units along local -Z is tied to a point
            // 1 unit along the other body's local +Z.
            ConfigurableJoint joint = gameObject.AddComponent<ConfigurableJoint>();
            joint.anchor = new Vector3(0, 0, -0.6f);
            joint.autoConfigureConnectedAnchor = false;
            joint.connectedAnchor = new Vector3(0, 0, 1);

            joint.axis = new Vector3(0, 0, 0);
            joint.secondaryAxis = new Vector3(0, 0, 0);
            // Only a vertical slide of up to 0.1 and a yaw of up to 45 degrees either way are
            // allowed; every other axis is locked.
            joint.xMotion = ConfigurableJointMotion.Locked;
            joint.yMotion = ConfigurableJointMotion.Limited;
            joint.zMotion = ConfigurableJointMotion.Locked;
            joint.angularXMotion = ConfigurableJointMotion.Locked;
            joint.angularYMotion = ConfigurableJointMotion.Limited;
            joint.angularZMotion = ConfigurableJointMotion.Locked;

            SoftJointLimit limit = new SoftJointLimit();

            limit.limit = 45f;
            joint.angularYLimit = limit;

            limit = new SoftJointLimit();
            limit.limit = 0.1f;
            joint.linearLimit = limit;

            // The other dolly needs a Rigidbody; with none, connectedBody is null and Unity pins
            // the joint to world space.
            joint.connectedBody = _dolly.GetComponent<Rigidbody>();
        }
        #endregion
    }
}
