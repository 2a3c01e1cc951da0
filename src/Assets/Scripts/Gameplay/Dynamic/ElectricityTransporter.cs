/*
 * A vehicle that tows a chain of dollies. Init adds its sender and one dolly 1.4 m behind it,
 * joined by a joint. Setting visibility, kinematic state or collision detection passes the value
 * on to the dollies. In Normal status the update methods also drive each dolly. Connect hides the
 * driving controls and Disconnect restores them.
 */
namespace Airport2015.Gameplay.Dynamic
{
    using System.Collections.Generic;

    using UnityEngine;

    using Airport2015.Data.XML;

    using Minigame = Airport2015.Gameplay.Minigame;

    public class ElectricityTransporter : Vehicle
    {
        #region Variables
        public List<ElectricityDolly> dollies;
        #endregion
        #region Virtual functions
        /// <summary>
        /// The getter reads the base field _visible. The setter needs the list that Awake creates,
        /// so Awake must run before the first assignment.
        /// </summary>
        public override bool visible
        {
            get
            {
                return _visible;
            }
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
                foreach (ElectricityDolly dolly in dollies)
                {
                    // Stabilized dollies are skipped and keep their current kinematic setting.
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

            dollies = new List<ElectricityDolly>();
        }
        public override void Init()
        {
            // Set before base.Init. The dollies list is still empty at this point, so only the
            // transporter changes.
            visible = true;

            base.Init();

            AddSender(new Vector3(0.0f, 0.5f, 0.15f),
                      Vector3.zero,
                      new Vector3(0.6f, 1.0f, 1.25f),
                      type);

            AddDolly(position + transform.forward * -1.4f, rotation);
        }
        public override void OnFixedUpdate()
        {
            // Recorded before the driver moves the rigidbody this step.
            lastPosition = position;

            switch (status)
            {
                case Status.Normal:
                    if (driver != null) driver.OnFixedUpdate();
                    if (sender != null) sender.OnFixedUpdate();
                    // The dollies are stepped only from here, and only in Normal status. In
                    // Stabilized status neither the transporter's driver nor the dollies get a
                    // fixed update.
                    dollies.ForEach(_dolly => { _dolly.OnFixedUpdate(); });
                    break;
                case Status.Stabilized:
                    break;
            }

            // Lamps, wiper and steering wheel are stepped only while the transporter is selected.
            // In OnUpdate they run in every case.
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
        public override void Connect(Minigame.Receiver _receiver)
        {
            base.Connect(_receiver);

            world.uiManager.machineMenu.visible = false;
            world.uiManager.speedometer.visible = false;
            // While connected, every driving control is hidden along with the machine menu and
            // speedometer.
            world.uiManager.controlPanel.Hide("Throttle", "Brake", "SteeringWheel", "AnalogController[0]", "AnalogController[1]", "Stabilize");
        }
        public override void Disconnect(Minigame.Receiver _receiver)
        {
            base.Disconnect(_receiver);
            // Calls world.Control with the transporter's type after base.Disconnect. The controls
            // shown below differ from those hidden in Connect: the two analog controllers stay
            // hidden.
            world.Control(Type.ElectricityTransporter);

            world.uiManager.machineMenu.visible = true;
            world.uiManager.speedometer.visible = true;
            world.uiManager.controlPanel.Show("Throttle", "Brake", "SteeringWheel", "Stabilize");
            world.uiManager.controlPanel.Hide("AnalogController[0]", "AnalogController[1]");
        }
        #endregion
        #region Virtual functions (Dolly)
        public void AddDolly(Vector3 position, Vector3 rotation)
        {
            // The dolly's properties are read under the name of the ElectricityDolly type.
            var propsVehicle = Manager.Global.ReadPropertiesVehicle(Type.ElectricityDolly.ToString());

            var loadPrefab = Resources.Load(world.directory + "13ELE_PalletDolly");

            var instObject = Instantiate(loadPrefab) as GameObject;
            // Unity names the instantiated copy with a "(Clone)" suffix. Cutting the name before
            // it leaves the prefab's name.
            instObject.name = instObject.name.Substring(0, instObject.name.IndexOf("(Clone)"));
            instObject.tag = "Player";

            var dolly = instObject.AddComponent<ElectricityDolly>();
            // world and type are set before Init, and Init comes before the pose and properties
            // are applied.
            dolly.world = world;
            dolly.type = Type.ElectricityDolly;
            dolly.electricityTransporter = this;
            dolly.Init();

            dolly.position = position;
            dolly.rotation = rotation;

            dolly.SetProperties(propsVehicle);

            // Each dolly gets its own joint on the transporter's game object.
            Join(dolly);
            dollies.Add(dolly);

            ObjectManager.SetLayer(dolly.transform, "Player");
        }
        public void RemoveDolly(ElectricityDolly dolly)
        {
            dolly.Terminate();

            var gameObject = dolly.gameObject;
            dollies.Remove(dolly);
            Destroy(dolly);
            Destroy(gameObject);
        }
        public void Join(ElectricityDolly _dolly)
        {
            // The anchor sits 0.4 m behind the transporter's origin and meets a point 1 m ahead of
            // the dolly's origin. All motion is locked except two: vertical play of up to 0.1 m
            // and swinging sideways up to 45 degrees.
            ConfigurableJoint connector = gameObject.AddComponent<ConfigurableJoint>();
            connector.anchor = new Vector3(0.0f, 0.0f, -0.4f);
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
            SoftJointLimit connectorAngularYLimit = new SoftJointLimit();
            connectorAngularYLimit.limit = 45.0f;
            connector.angularYLimit = connectorAngularYLimit;
            SoftJointLimit connectorLinearLimit = new SoftJointLimit();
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
                // Dollies are lined up 1.4 m apart behind the transporter, facing its way. Dolly i
                // sits (i + 1) × 1.4 m back, so the second one (i = 1) is at 2.8 m.
                dollies[i].transform.position = transform.position + transform.forward * -1.4f * (i + 1);
                dollies[i].transform.eulerAngles = transform.eulerAngles;
            }
        }
        public override void Relocate(Vector3 _position, Vector3 _rotation)
        {
            base.Relocate(_position, _rotation);

            for (int i = 0; i < dollies.Count; ++i)
            {
                // The offset uses transform.forward as it stands after base.Relocate.
                dollies[i].Relocate(_position + transform.forward * -1.4f * (i + 1), _rotation);
            }
        }
        public override void Terminate()
        {
            base.Terminate();

            int length = dollies.Count;
            // RemoveDolly takes each dolly out of the list, so removing the first one, once for
            // each dolly counted at the start, empties it. Stepping through the list by index
            // would skip dollies.
            for (int i = 0; i < length; ++i)
                RemoveDolly(dollies[0]);
        }
        #endregion
    }
}
