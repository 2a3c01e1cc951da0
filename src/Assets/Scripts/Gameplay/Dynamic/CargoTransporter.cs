/*
 * Runs a towing vehicle that pulls a chain of cargo dollies and keeps the whole train acting as
 * one. Init adds a sender and spawns three dollies behind the body. Each dolly is hitched to
 * whatever is ahead of it, so the chain runs transporter, dollies[0], dollies[1], dollies[2].
 * Visibility, collision and kinematic settings, per-frame updates, repositioning and teardown all
 * go from the transporter to every dolly in the list. Releasing the stabilize key connects to the
 * sender's receiver when the sender is vertified and that receiver's minigame is on standby, which
 * hides the driving controls. Disconnecting brings them back.
 */
namespace Airport2015.Gameplay.Dynamic
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;
    using Transform = UnityEngine.Transform;

    using Airport2015;
    using Airport2015.Data.XML;
    using Airport2015.Properties;

    using Minigame = Airport2015.Gameplay.Minigame;

    public class CargoTransporter : Vehicle
    {
        #region Variables
        /// <summary>
        /// Dollies in towing order: index 0 is hitched to the transporter, and each later entry to
        /// the one before it. Awake creates the list, and AddDolly relies on it already existing.
        /// </summary>
        public List<CargoDolly> dollies;
        #endregion
        #region Properties
        /// <summary>
        /// True when at least one dolly holds cargo; an empty list gives false.
        /// </summary>
        public bool hasCargo
        {
            get
            {
                return dollies.Exists(_dolly => { return _dolly.hasCargo; });
            }
        }
        #endregion
        #region Virtual functions
        public override bool visible
        {
            get
            {
                return _visible;
            }
            // Base visibility is set first, then the same value goes to every dolly so the train
            // shows or hides together.
            set
            {
                base.visible = value;
                dollies.ForEach(_dolly => { _dolly.visible = value; });
            }
        }
        public override bool isKinematic
        {
            set
            {
                base.isKinematic = value;
                foreach (CargoDolly dolly in dollies)
                {
                    // A Stabilized dolly is skipped, so it keeps its current kinematic state.
                    if (dolly.status == Status.Stabilized) continue;
                    dolly.isKinematic = value;
                }
            }
        }
        public override bool detectCollisions
        {
            set
            {
                base.detectCollisions = value;
                dollies.ForEach(_dolly => { _dolly.detectCollisions = value; });
            }
        }
        public override void Awake()
        {
            base.Awake();

            /* 2. Object initialization */
            dollies = new List<CargoDolly>();
        }
        public override void Init()
        {
            visible = true;

            base.Init();

            /* 3. Senders */
            AddSender(new Vector3(0.0f, 0.4f, 0.2f),
                      Vector3.zero,
                      new Vector3(0.6f, 0.8f, 1.0f),
                      type);

            /* 6. Dollies */
            for (int i = 0; i < 3; ++i)
            {
                // Dollies are spaced 1.45 units apart backwards along transform.forward: i=0 sits
                // 1.45 behind, i=1 sits 2.90 behind and i=2 sits 4.35 behind, each with the
                // transporter's rotation.
                AddDolly(position + transform.forward * -1.45f * (i + 1),
                         rotation);
            }
        }
        public override void OnFixedUpdate()
        {
            lastPosition = position;

            switch (status)
            {
                // Driver, sender and dolly physics only advance in Normal status; in Stabilized
                // the train is left still.
                case Status.Normal:
                    if (driver != null) driver.OnFixedUpdate();
                    if (sender != null) sender.OnFixedUpdate();
                    dollies.ForEach(_dolly => { _dolly.OnFixedUpdate(); });
                    break;
                case Status.Stabilized:
                    break;
            }

            // Lamps, wiper and steering wheel step in the physics loop only while this vehicle is
            // selected, but OnUpdate steps them every frame.
            if (isSelected == false) return;
            foreach (var lamp in lamps.Values) lamp.OnFixedUpdate();
            if (wiper != null) wiper.OnFixedUpdate();
            if (steeringWheel != null) steeringWheel.OnFixedUpdate();
        }
        public override void OnUpdate()
        {
            switch (status)
            {
                case Status.Normal:
                    OnNormal();
                    if (driver != null) driver.OnUpdate();
                    dollies.ForEach(dolly => { dolly.OnUpdate(); });
                    break;
                case Status.Stabilized:
                    OnStabilized();
                    break;
            }

            foreach (var lamp in lamps.Values) lamp.OnUpdate();
            if (wiper != null) wiper.OnUpdate();
            if (steeringWheel != null) steeringWheel.OnUpdate();
        }
        /// <summary>
        /// Three guards must all pass before the stabilize key is read: a sender exists, it is
        /// vertified, and its receiver's minigame is on standby. Only the key release triggers
        /// Connect.
        /// </summary>
        protected override void OnNormal()
        {
            if (sender == null) return;
            if (sender.vertified == false) return;
            if (sender.receiver.minigame.status != Minigame.Status.Standby) return;

            if (world.b2Input.GetKeyUp(Key.Stabilize)) Connect(sender.receiver);
        }
        protected override void OnStabilized()
        {
            base.OnStabilized();
        }
        public override void Connect(Minigame.Receiver _receiver)
        {
            base.Connect(_receiver);

            // While connected, the menu, speedometer and all driving, stabilize, analog and shoot
            // controls are hidden.
            world.uiManager.machineMenu.visible = false;
            world.uiManager.speedometer.visible = false;
            world.uiManager.controlPanel.Hide(
                Key.Throttle.ToString(), Key.Brake.ToString(), Key.SteeringWheel.ToString(),
                string.Format("{0}[0]", Key.AnalogController.ToString()), string.Format("{0}[1]", Key.AnalogController.ToString()),
                Key.Stabilize.ToString(),
                Key.ShootLeft.ToString(), Key.ShootRight.ToString()
            );
        }

        public override void Disconnect(Minigame.Receiver _receiver)
        {
            base.Disconnect(_receiver);

            world.uiManager.machineMenu.visible = true;
            world.uiManager.speedometer.visible = true;

            // Control passes back to the CargoTransporter type only once the mission is completed;
            // otherwise only the UI is restored.
            if (world.mission.isCompleted)
            {
                world.Control(Type.CargoTransporter);
            }

            world.uiManager.controlPanel.Show(
                Key.Throttle.ToString(), Key.Brake.ToString(), Key.SteeringWheel.ToString(),
                Key.Stabilize.ToString()
            );
            // Analog and shoot controls stay hidden after disconnecting; only the driving and
            // stabilize controls return.
            world.uiManager.controlPanel.Hide(
                string.Format("{0}[0]", Key.AnalogController.ToString()), string.Format("{0}[1]", Key.AnalogController.ToString()),
                Key.ShootLeft.ToString(), Key.ShootRight.ToString()
            );
        }
        /// <summary>
        /// These overrides only pass through to the base class.
        /// </summary>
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
        #endregion
        #region Virtual functions (Attachments)
        public override void AddSender(Vector3 localPosition, Vector3 localRotation, Vector3 localScale, Type type, Transform parent = null)
        {
            base.AddSender(localPosition, localRotation, localScale, type, parent);
        }
        #endregion
        #region Virtual functions (Dolly)
        /// <summary>
        /// Builds one dolly from its properties and prefab and appends it to the chain. The dolly's
        /// world, type and back-reference are set before its Init, then its pose and properties are
        /// applied.
        /// </summary>
        public void AddDolly(Vector3 position, Vector3 rotation)
        {
            /* 1. CargoDolly 불러오기 */
            var propsVehicle = Manager.Global.ReadPropertiesVehicle(Type.CargoDolly.ToString());

            /* 2. CargoDolly 프리팹 불러오기 */
            var rootPath = world.directory;
            var prefabPath = rootPath + "04CPT_PalletDolly";
            var loadPrefab = Resources.Load(prefabPath);

            /* 3. CargoDolly 생성하기 */
            var instObject = Instantiate(loadPrefab) as GameObject;
            // Unity adds "(Clone)" to instantiated object names; cutting at that index gives back
            // the prefab name.
            instObject.name = instObject.name.Substring(0, instObject.name.IndexOf("(Clone)"));
            instObject.tag = "Player";

            /* 4. CargoDolly 설정하기 */
            var dolly = instObject.AddComponent<CargoDolly>();
            dolly.world = world;
            dolly.type = Type.CargoDolly;
            dolly.cargoTransporter = this;
            dolly.Init();

            dolly.position = position;
            dolly.rotation = rotation;

            dolly.SetProperties(propsVehicle);

            // A tail index of -1 means the list is empty, so the first dolly is hitched to the
            // transporter itself; otherwise the current last dolly hitches the new one. This must
            // run before dollies.Add, or the new dolly would be treated as its own tail.
            int tailNumber = dollies.Count - 1;
            if (tailNumber == -1) Join(dolly);
            else dollies[tailNumber].Join(dolly);

            dollies.Add(dolly);

            // The dolly's transform is put on the "Player" layer.
            ObjectManager.SetLayer(dolly.transform, "Player");
        }
        /// <summary>
        /// Terminate runs while the dolly is still in the list. The dolly is then removed from the
        /// list, and both its component and its GameObject are destroyed.
        /// </summary>
        public void RemoveDolly(CargoDolly dolly)
        {
            dolly.Terminate();

            var gameObject = dolly.gameObject;
            dollies.Remove(dolly);
            Destroy(dolly);
            Destroy(gameObject);
        }
        /// <summary>
        /// Destroys each carried cargo object, but the dollies stay in the list.
        /// </summary>
        public void RemoveCargoes()
        {
            foreach (CargoDolly dolly in dollies)
            {
                if (dolly.hasCargo)
                {
                    var gameObject = dolly.cargo.gameObject;
                    Destroy(dolly.cargo);
                    Destroy(gameObject);
                }
            }
        }
        /// <summary>
        /// Adds a ConfigurableJoint on the transporter, anchored 0.45 behind its origin. It links
        /// to a point 1.0 forward in the dolly's local space. Sideways and lengthwise movement are
        /// locked, vertical play is limited to 0.1, yaw is limited to 45 degrees, and pitch and
        /// roll are locked.
        /// </summary>
        public void Join(CargoDolly _dolly)
        {
            ConfigurableJoint connector = gameObject.AddComponent<ConfigurableJoint>();
            connector.anchor = new Vector3(0.0f, 0.0f, -0.45f);
            connector.autoConfigureConnectedAnchor = false;
            connector.connectedAnchor = new Vector3(0.0f, 0.0f, 1.0f);
            connector.axis = new Vector3(0.0f, 0.0f, 0.0f);
            connector.secondaryAxis = new Vector3(0.0f, 0.0f, 0.0f);
            connector.xMotion = ConfigurableJointMotion.Locked;
            connector.yMotion = ConfigurableJointMotion.Limited;
            connector.zMotion = ConfigurableJointMotion.Locked;
            connector.angularXMotion = ConfigurableJointMotion.Locked;
            connector.angularYMotion = ConfigurableJointMotion.Limited;
            connector.angularZMotion = ConfigurableJointMotion.Locked;
            SoftJointLimit connectorAngularYLimit;
            connectorAngularYLimit = new SoftJointLimit();
            connectorAngularYLimit.limit = 45.0f;
            connector.angularYLimit = connectorAngularYLimit;
            SoftJointLimit connectorLinearLimit;
            connectorLinearLimit = new SoftJointLimit();
            connectorLinearLimit.limit = 0.1f;
            connector.linearLimit = connectorLinearLimit;
            connector.connectedBody = _dolly.rigidbody;
        }
        #endregion
        #region Virtual functions (ETC)
        public override void ResetToOriginal()
        {
            base.ResetToOriginal();

            for (int i = 0; i < dollies.Count; ++i)
            {
                // Uses the same 1.45-unit spacing as Init for as many dollies as the list holds,
                // and copies the transporter's Euler angles.
                dollies[i].transform.position = transform.position + transform.forward * -1.45f * (i + 1);
                dollies[i].transform.eulerAngles = transform.eulerAngles;
            }
        }
        public override void Relocate(Vector3 _position, Vector3 _rotation)
        {
            base.Relocate(_position, _rotation);

            for (int i = 0; i < 3; ++i)
            {
                // Uses the same offsets as Init, measured from the new position along the current
                // transform.forward.
                dollies[i].Relocate(_position + transform.forward * -1.45f * (i + 1), _rotation);
            }
        }
        public override void Terminate()
        {
            base.Terminate();

            // The count is taken before the loop because RemoveDolly shrinks the list. Removing
            // index 0 each time always takes the current head; three dollies mean three calls and
            // an empty list.
            int length = dollies.Count;
            for (int i = 0; i < length; ++i)
                RemoveDolly(dollies[0]);
        }
        #endregion
    }
}
