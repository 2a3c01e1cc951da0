/*
 * Pushback tractor that attaches to an airplane through a receiver, drags it with a physics joint
 * and completes the pushback task on the Stabilize key. Connect switches to Stabilized, calls
 * Freeze on the driver, tweens the tractor onto the minigame's adjust anchor over one second,
 * spawns the 01PT_b prefab for the current platform and sets up a fixed camera. When the move
 * tween completes, it calls OnAdjustComplete, which makes the airplane non-kinematic and joins it
 * to the tractor with a ConfigurableJoint. While stabilized the driver keeps ticking. Disconnect
 * hands the airplane back to its auto driver, makes it kinematic and destroys the prefab.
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
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.AutoParts;

namespace Airport2015.Gameplay.Dynamic
{
    //======================================================
    //  Class: Pushback
    //======================================================
    public class Pushback : Vehicle
    {
        //------------------------------------------------------
        //  public
        //------------------------------------------------------
        public Minigame.Pushback minigame;
        
        /// <summary>
        /// Read through the current minigame, so it is only usable between Connect and the point
        /// where OnStabilized clears minigame.
        /// </summary>
        public Airplane airplane
        {
            get
            {
                return minigame.vehicle as Airplane;
            }
        }

        //------------------------------------------------------
        //  private
        //------------------------------------------------------
        private ConfigurableJoint configurableJoint;
        /// <summary>
        /// Created in Connect and destroyed in Disconnect.
        /// </summary>
        private GameObject ptb_Object;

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
            AddSender(new Vector3(0.0f, 0.4f, -0.3f), Vector3.zero, new Vector3(1.6f, 0.8f, 3.2f), type);
        }

        public override void OnFixedUpdate()
        {
            // Recorded before the sender and driver run, so it holds the position from before this
            // tick's movement.
            lastPosition = position;
            switch (status)
            {
                case Status.Normal:
                    if (sender != null)
                        sender.OnFixedUpdate();
                    if (driver != null)
                        driver.OnFixedUpdate();
                    break;
                case Status.Stabilized:
                    // The driver keeps ticking while Stabilized, so the tractor can still be
                    // driven with the airplane jointed to it.
                    if (driver != null)
                        driver.OnFixedUpdate();
                    OnFixedConnected();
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
            switch (status)
            {
                case Status.Normal:
                    // In Normal the sender gets no frame update here, only the fixed-step tick.
                    OnNormal();
                    if (driver != null)
                        driver.OnUpdate();
                    break;
                case Status.Stabilized:
                    OnStabilized();
                    if (driver != null)
                        driver.OnUpdate();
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
            // Completing requires the airplane's sender to exist and report vertified; until then
            // the Stabilize key is ignored.
            if (airplane.sender == null)
                return;
            if (airplane.sender.vertified == false)
                return;

            if (world.b2Input.GetKeyUp(Key.Stabilize))
            {
                // Closes the airplane door for each task type in the operation before marking the
                // pushback done.
                foreach (Task task in minigame.operation.tasks)
                {
                    airplane.CloseDoor(task.type);
                }
                // The minigame is marked completed and the Pushback task is recorded on the
                // operation.
                minigame.phase = Minigame.Pushback.Phase.TaskCompleted; 
                minigame.status = Minigame.Status.Completed;
                minigame.operation.CompleteTask(Task.Type.Pushback);

                world.uiManager.machineMenu.visible = true;
                // Control returns to this tractor type here; Disconnect also does so when the
                // mission is unfinished.
                world.Control(Type.Pushback);
                // Disconnect still reads minigame through the airplane property and
                // ResetFrontWheelGroupRotation, so minigame can only be nulled after this call.
                Disconnect(minigame.receiver);
                minigame.visible = false;
                minigame.receiver.visible = false;
                minigame.taxiwayBound.visible = false;
                // The joint is fetched again from the game object and destroyed, which detaches
                // the airplane from the tractor.
                ConfigurableJoint configurableJoint = gameObject.GetComponent<ConfigurableJoint>();
                UnityEngine.Object.Destroy(configurableJoint);
                // After this, airplane cannot be read until the next Connect sets minigame again.
                minigame = null;
            }
        }

        public void OnFixedConnected()
        {
        }
        
        public override void Connect(Receiver receiver)
        {
            Debug.Log(sender.name + " connected with " + receiver.name);
            
            // Status changes to Stabilized and Freeze is called on the driver before the tween
            // takes over the position.
            status = Status.Stabilized;
            driver.Freeze();
            receiver.minigame.status = Minigame.Status.Connected;
            receiver.visible = false;
            receiver.minigame.TaskBegin();

            // Both tweens last one second, and only the move names a completion callback: iTween
            // calls OnAdjustComplete on this game object once the anchor position is reached.
            Transform moveToAnchor = receiver.minigame.adjustAnchor;
            iTween.MoveTo(gameObject, iTween.Hash(
                "position", moveToAnchor.position,
                "time", 1,
                "oncomplete", "OnAdjustComplete",
                "oncompletetarget", gameObject
                ));

            iTween.RotateTo(gameObject, iTween.Hash(
                "rotation", moveToAnchor.eulerAngles,
                "time", 1
                ));

            // Stored because OnStabilized, Disconnect and the airplane property read it later.
            minigame = receiver.minigame as Minigame.Pushback;

            world.uiManager.controlPanel.Show("Throttle", "Brake", "SteeringWheel", "Stabilize");
            world.uiManager.controlPanel.Hide("AnalogController[0]", "AnalogController[1]", "ShootLeft", "ShootRight");

            // While attached, the airplane's sender is shown and its auto driver hidden;
            // Disconnect reverses both.
            airplane.sender.visible = true;
            airplane.autoDriver.visible = false;
            // The Resources path depends on the platform: PC gives PC/Prefabs/01PT_b, and any
            // other platform gives iOS/Prefabs/01PT_b.
            string platform = (world.platform == Platform.PC ? "PC" : "iOS");
            string path = platform + "/Prefabs/01PT_b";
            UnityEngine.Object ptb_source = Resources.Load(path);
            ptb_Object = Instantiate(ptb_source) as GameObject;
            ptb_Object.transform.parent = transform;
            // Placed 2.8 units behind the tractor's origin.
            ptb_Object.transform.localPosition = new Vector3(0.0f, 0.0f, -2.8f);
            ptb_Object.transform.localEulerAngles = Vector3.zero;
            ptb_Object.transform.localScale = Vector3.one;
            
            minigame.SetFrontWheelGroup();

            // The camera looks from yaw 180 at pitch 80, the top of its 15 to 80 range, from 15
            // units away within a 5 to 20 range, focused on the tractor.
            world.b2Camera.mode = B2Camera.Mode.Fixed;
            world.b2Camera.yawRange = new B2Range(float.NaN, float.NaN);
            world.b2Camera.yaw = 180.0f;
            world.b2Camera.pitchRange = new B2Range(15.0f, 80.0f);
            world.b2Camera.pitch = 80.0f;
            world.b2Camera.distanceRange = new B2Range(5.0f, 20.0f);
            world.b2Camera.distance = 15.0f;
            world.b2Camera.Focus(gameObject, false, false);
        }

        public void OnAdjustComplete()
        {
            Receiver receiver = sender.receiver;
            // The airplane becomes non-kinematic only now, after the tween, so physics moves it
            // once the joint is in place; Disconnect makes it kinematic again.
            receiver.minigame.vehicle.rigidbody.isKinematic = false;
            
            configurableJoint = gameObject.AddComponent<ConfigurableJoint>();
            // The tractor-side anchor is 0.2 up and 3.35 behind its origin; because automatic
            // configuration is off, the airplane-side anchor is set by hand for each model.
            configurableJoint.anchor = new Vector3(0.0f, 0.2f, -3.35f);
            configurableJoint.autoConfigureConnectedAnchor = false;
            // The connected anchor depends on the model, for example 4.2 forward for the Jumbo747
            // and 8.0 for both A380 variants; any other type keeps the joint's default
            // connectedAnchor.
            switch (airplane.type)
            {
                case Vehicle.Type.Jumbo747:
                    configurableJoint.connectedAnchor = new Vector3(0.0f, 0.15f, 4.2f);
                    break;
                case Vehicle.Type.Jumbo737:
                    configurableJoint.connectedAnchor = new Vector3(0.0f, 0.2f, 3.65f);
                    break;
                case Vehicle.Type.JetC550:
                    configurableJoint.connectedAnchor = new Vector3(0.0f, 0.25f, 1.99f);
                    break;
                case Vehicle.Type.AirbusA380:
                case Vehicle.Type.AirbusA380F:
                    configurableJoint.connectedAnchor = new Vector3(0.0f, 0.2f, 8.0f);
                    break;
            }
            configurableJoint.axis = new Vector3(0.0f, 0.0f, -1.0f);
            configurableJoint.secondaryAxis = new Vector3(0.0f, 0.0f, -1.0f);
            // With x and z locked and y limited to 0.05 units, the bodies can only separate
            // slightly in the vertical direction; rotation about y is limited to 30 degrees either
            // way, and rotation about x and z stays free.
            configurableJoint.xMotion = ConfigurableJointMotion.Locked;
            configurableJoint.yMotion = ConfigurableJointMotion.Limited;
            configurableJoint.zMotion = ConfigurableJointMotion.Locked;
            configurableJoint.angularXMotion = ConfigurableJointMotion.Free;
            configurableJoint.angularYMotion = ConfigurableJointMotion.Limited;
            configurableJoint.angularZMotion = ConfigurableJointMotion.Free;
            JointDrive drive;
            drive = new JointDrive();
            // Only the mode and a maximum force of 20 are set on this new drive, which is then
            // used as the angular YZ drive.
            drive.mode = JointDriveMode.VelocityAndForce;
            drive.maximumForce = 20.0f;
            configurableJoint.angularYZDrive = drive;

            SoftJointLimit limit;
            limit = new SoftJointLimit();
            limit.limit = 0.05f;
            configurableJoint.linearLimit = limit;

            limit = new SoftJointLimit();
            limit.limit = 30.0f;
            configurableJoint.angularYLimit = limit;

            // The connected body is assigned last, after the anchors, motions and limits are
            // configured.
            configurableJoint.connectedBody = receiver.minigame.vehicle.rigidbody;
        }

        public override void Disconnect(Receiver receiver)
        {
            // The base disconnect runs first, then control and the UI are restored.
            base.Disconnect(receiver);
            if (!world.mission.isCompleted)
                world.Control(Type.Pushback);
            
            world.uiManager.controlPanel.Show("Throttle", "Brake", "SteeringWheel", "Stabilize");
            world.uiManager.controlPanel.Hide("AnalogController[0]", "AnalogController[1]");

            airplane.sender.visible = false;
            airplane.autoDriver.visible = true;
            // Makes the airplane kinematic again, undoing OnAdjustComplete.
            receiver.minigame.vehicle.rigidbody.isKinematic = true;
            Destroy(ptb_Object);
            minigame.ResetFrontWheelGroupRotation();
        }

        protected override void AddDriver(Properties.Driver propsDriver)
        {
            // Adds a DriverPushback component in place of the base driver; Init runs before
            // SetProperties applies the settings.
            driver = gameObject.AddComponent<DriverPushback>();
            driver.world = world;
            driver.vehicle = this;
            driver.Init();
            driver.SetProperties(propsDriver);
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
    }
}
