/*
 * A cargo loader vehicle with a movable platform and cargo-dolly minigames, which replaces the
 * base update loops with its own status switch. In Normal status it updates the driver and sender;
 * in Stabilized status it updates the platform and every minigame; in either status it also
 * updates the lamps, wiper and steering wheel. While stabilized, a Stabilize key release during
 * the early phases of the connected CargoLoader minigame plays the start and arrow animations
 * backwards and disconnects. Connect swaps the driving controls for the analog controllers.
 * Disconnect resets the minigame's phase unless the cargo task is finished, restores the driving
 * controls and calls world.Control with the loader's vehicle type.
 */
using UnityEngine;
using Transform = UnityEngine.Transform;
using Airport2015.Properties;
using Airport2015.Gameplay.Minigame;
using Base = Airport2015.Gameplay.Minigame.Base;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.AutoParts;

namespace Airport2015.Gameplay.Dynamic
{
    public class CargoLoader : Vehicle
    {
        /// <summary>
        /// Created by AddPlatform during Init.
        /// </summary>
        public CargoPlatform platform;
        public AutoParts.Cargo cargo;

        public CargoLoader() { }

        public override void Awake()
        {
            base.Awake();
        }

        public override void Init()
        {
            // visible is already true while the base Init runs.
            visible = true;

            base.Init();

            // A sender box 1.4 by 1 by 2.7, shifted 0.08 sideways, 0.5 up and 0.25 back.
            AddSender(new Vector3(0.08f, 0.5f, -0.25f), Vector3.zero, new Vector3(1.4f, 1f, 2.7f), type);
            AddPlatform();
        }

        public override void OnFixedUpdate()
        {
            // Recorded at the start of each physics step, so after movement it holds the previous
            // step's position.
            lastPosition = position;

            // Any status other than Normal or Stabilized skips the driver, sender, platform and
            // minigames but still updates lamps, wiper and wheel.
            switch (status)
            {
                case Status.Normal:
                    if (driver != null) driver.OnFixedUpdate();
                    if (sender != null) sender.OnFixedUpdate();
                    break;
                case Status.Stabilized:
                    if (platform != null) platform.OnFixedUpdate();
                    // minigames is inherited from Vehicle; they run only while the loader is
                    // stabilized.
                    minigames.ForEach((Base minigame) =>
                    {
                        minigame.OnFixedUpdate();
                    });
                    break;
            }

            foreach (Lamp lamp in lamps.Values)
            {
                lamp.OnFixedUpdate();
            }

            if (wiper != null) wiper.OnFixedUpdate();
            if (steeringWheel != null) steeringWheel.OnFixedUpdate();
        }

        public override void OnUpdate()
        {
            switch (status)
            {
                case Status.Normal:
                    // OnNormal handles input before the driver is updated in the same frame.
                    OnNormal();
                    if (driver != null) driver.OnUpdate();
                    if (sender != null) sender.OnUpdate();
                    break;
                case Status.Stabilized:
                    if (platform != null) platform.OnFixedUpdate();
                    minigames.ForEach((Base minigame) =>
                    {
                        minigame.OnUpdate();
                    });
                    break;
            }

            foreach (Lamp lamp in lamps.Values)
            {
                lamp.OnUpdate();
            }

            if (wiper != null) wiper.OnUpdate();
            if (steeringWheel != null) steeringWheel.OnUpdate();
        }

        protected override void OnNormal()
        {
            base.OnNormal();
        }

        protected override void OnStabilized()
        {
            base.OnStabilized();

            // Assumes the connected receiver belongs to a Minigame.CargoLoader, since its phase is
            // read straight away.
            Minigame.CargoLoader minigame = sender.receiver.minigame as Minigame.CargoLoader;
            switch (minigame.phase)
            {
                // Backing out is allowed only in these three early phases; in later phases the
                // Stabilize key is ignored here.
                case Minigame.CargoLoader.Phase.None:
                case Minigame.CargoLoader.Phase.RiseFrontPlatform:
                case Minigame.CargoLoader.Phase.WaitForSignal:
                    if (world.b2Input.GetKeyUp(Key.Stabilize))
                    {
                        // Setting normalizedTime to 1 and speed to -1 plays the clip from its end
                        // back to its start, so the start animation runs in reverse.
                        animation["start"].normalizedTime = 1;
                        animation["start"].speed = -1;
                        animation.CrossFade("start");

                        animation["arrow"].normalizedTime = 1;
                        animation["arrow"].speed = -1;
                        animation.CrossFade("arrow");

                        Disconnect(sender.receiver);
                    }
                    break;
            }
        }

        public override void Connect(Receiver receiver)
        {
            // The analog controllers replace the driving controls before the base connect runs.
            world.uiManager.controlPanel.Show(new[] { "AnalogController[0]", "AnalogController[1]" });
            world.uiManager.controlPanel.Hide(new[] { "Throttle", "Brake", "SteeringWheel", "Stabilize" });

            base.Connect(receiver);

            world.uiManager.machineMenu.visible = false;
            world.uiManager.speedometer.visible = false;
        }

        public override void Disconnect(Receiver _receiver)
        {
            // While the cargo task is unfinished the phase goes back to None, so the next
            // connection starts the minigame over; once the task is finished the phase is left as
            // it is.
            if (!world.mission.IsTaskFinished(Task.Type.Cargo))
            {
                Minigame.CargoLoader minigame = _receiver.minigame as Minigame.CargoLoader;
                minigame.phase = Minigame.CargoLoader.Phase.None;
            }

            world.uiManager.controlPanel.Show(new[] { "Throttle", "Brake", "SteeringWheel", "Stabilize" });
            world.uiManager.controlPanel.Hide(new[] { "AnalogController[0]", "AnalogController[1]" });

            // Passes the loader's vehicle type to world.Control before the base disconnect runs.
            world.Control(Type.CargoLoader);

            base.Disconnect(_receiver);

            world.uiManager.machineMenu.visible = true;
            world.uiManager.speedometer.visible = true;
        }

        protected override void AddDriver(Properties.Driver propsDriver)
        {
            base.AddDriver(propsDriver);
        }

        protected override void SetupWiper()
        {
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
            GameObject minigames = new GameObject("Minigames");
            minigames.transform.parent = transform;
            minigames.transform.localPosition = Vector3.zero;
            minigames.transform.localEulerAngles = Vector3.zero;
            minigames.transform.localScale = Vector3.one;

            // The dolly minigame sits 2.5 units behind the loader, turned -90 degrees about Y.
            AddCargoDolly(new Vector3(0, 0, -2.5f), new Vector3(0, -90, 0));
        }

        public override void RemoveMinigame(Base _minigame)
        {
            base.RemoveMinigame(_minigame);
        }

        public void AddCargoDolly(Vector3 localPosition, Vector3 localRotation)
        {
            GameObject gameObject = new GameObject();
            gameObject.name = "CargoDolly (" + gameObject.GetHashCode() + ")";
            // The "Minigames" container must already exist; if Find returns null the object is
            // left at the scene root.
            gameObject.transform.parent = transform.Find("Minigames");
            gameObject.transform.localPosition = localPosition;
            gameObject.transform.localEulerAngles = localRotation;
            gameObject.transform.localScale = Vector3.one;

            Minigame.CargoDolly minigame = gameObject.AddComponent<Minigame.CargoDolly>();
            minigame.world = world;
            // Copies the operation from the sender's receiver minigame, so the loader must already
            // have a receiver with a minigame when this runs.
            minigame.operation = sender.receiver.minigame.operation;
            minigame.body = this;
            minigame.taskType = Task.Type.Cargo;
            minigame.Init();
            minigames.Add(minigame);
        }

        public void AddPlatform()
        {
            GameObject gameObject = new GameObject();
            gameObject.name = "Platform (" + gameObject.GetHashCode() + ")";
            // The platform hangs directly under the loader, not under the "Minigames" container.
            gameObject.transform.parent = transform;

            platform = gameObject.AddComponent<CargoPlatform>();
            platform.cargoLoader = this;
            // Local offset and scale are assigned before Init so the platform initialises in
            // place.
            platform.localPosition = new Vector3(-0.1f, 0.25f, -0.8f);
            platform.localRotation = Vector3.zero;
            platform.localScale = Vector3.one;
            platform.Init();
        }
    }
}
