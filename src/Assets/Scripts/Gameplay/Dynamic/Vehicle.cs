/*
 * Runs a drivable body that can dock with a minigame receiver. Awake creates the empty
 * collections. SetProperties builds child anchors, colliders, a headlight, lens flares and a
 * Driver from a properties object, and Init attaches lamps, a wiper and a steering wheel found
 * under named children, then records the spawn transform. OnUpdate and OnFixedUpdate dispatch on
 * status and forward ticks to the driver, sender, lamps, wiper and steering wheel. In Normal
 * status, releasing the Stabilize key calls Connect, which switches to Stabilized and tweens onto
 * the minigame's anchor; once that minigame is completed, the same key calls Disconnect.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using Airport2015.Gameplay.AutoParts;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Minigame;
using Airport2015.Gameplay.Tutorial;
using Airport2015.Gameplay.UI;
using UnityEngine;
using Object = UnityEngine.Object;
using SteeringWheel = Airport2015.Gameplay.AutoParts.SteeringWheel;

#endregion

namespace Airport2015.Gameplay.Dynamic
{
    public class Vehicle : Body
    {
        #region Public Enums

        /// <summary>
        /// None is set in Awake and matches no case in the status setter or the update switches.
        /// Normal runs the driver and the kinematic polling. Stabilized is held while the vehicle
        /// is docked to a receiver's minigame.
        /// </summary>
        public enum Status
        {
            None = -1,
            Normal,
            Stabilized,
        }

        /// <summary>
        /// Stored in type and compared against a minigame receiver's type in FindMinigame;
        /// AddSender also tags the sender with one of these values.
        /// </summary>
        public enum Type
        {
            None = -1,
            Pushback,
            JetBridge,
            CargoLoader,
            CargoTransporter,
            CargoDolly,
            Refuel,
            Catering,
            Deice,
            SnowPlow,
            SnowBlower,
            SnowBroom,
            PassengerStair,
            PassengerBus,
            ElectricityTransporter,
            ElectricityDolly,
            FollowMe,
            JetC550,
            Jumbo737,
            Jumbo747,
            AirbusA380,
            AirbusA380F,
        }

        #endregion //Public Enum

        #region Public Variables

        public Type type;
        /// <summary>
        /// Backing field for status; assign through the property so the kinematic polling coroutine
        /// is started or stopped.
        /// </summary>
        protected Status _status;
        public Driver driver = null;
        public Sender sender = null;

        /// <summary>
        /// Keyed by the lamp names used in SetupLamps; Take and AutomaticHeadlight look up the
        /// "Head" entry by that key.
        /// </summary>
        public Dictionary<string, Lamp> lamps;
        public Wiper wiper = null;
        public SteeringWheel steeringWheel = null;
        /// <summary>
        /// Filled by AddCollider with the box colliders built under the "Colliders" child.
        /// </summary>
        public List<Collider> colliders;
        public AutoDriver autoDriver = null;

        public Light spotLight = null;
        /// <summary>
        /// Holds the spotlights made by AddHeadlight; they start disabled and are switched on by
        /// AutomaticHeadlight and off by Release.
        /// </summary>
        public List<Light> lights;
        public List<LensFlare> lensFlares;

        public List<Minigame.Base> minigames;

        //Common Attributes
        public Transform centerOfMass = null;
        public Transform lookAtAnchor = null;
        public Transform firstPersonAnchor = null;
        /// <summary>
        /// Captured by SetOriginalTransform at the end of Init and restored by ResetToOriginal.
        /// </summary>
        public Vector3 originalPosition;
        public Vector3 originalRotation;

        /// <summary>
        /// When true, the status setter skips the kinematic polling, and AddHeadlight limits the
        /// headlight to the Ground layer.
        /// </summary>
        public bool isNpc = false;

        #endregion // Public Variables

        #region Override Properties
        /// <summary>
        /// The setter has side effects unless the vehicle is an NPC: Normal starts the repeating
        /// kinematic check after 0.5 s, and Stabilized stops it by name so the vehicle stays
        /// kinematic while docked.
        /// </summary>
        public virtual Status status
        {
            get { return _status; }
            set
            {
                _status = value;
                if(isNpc) return;
                switch(value)
                {
                    case Status.Normal:
                        StartCoroutine("WaitAndIsKinematic", 0.5f);
                        break;
                    case Status.Stabilized:
                        StopCoroutine("WaitAndIsKinematic");
                        break;
                }
            }
        }
        /// <summary>
        /// List.Find returns the first minigame whose receiver has this vehicle type, or null if
        /// none match.
        /// </summary>
        public Minigame.Base FindMinigame(Vehicle.Type _vehicleType)
        {
            return minigames.Find(delegate(Minigame.Base _minigame)
            {
                return _minigame.receiver.type == _vehicleType;
            });
        }
        /// <summary>
        /// Same search as the overload above, but matching on the minigame's task type; returns
        /// null when none match.
        /// </summary>
        public Minigame.Base FindMinigame(Task.Type _taskType)
        {
            return minigames.Find(delegate(Minigame.Base _minigame)
            {
                return _minigame.taskType == _taskType;
            });
        }
        /// <summary>
        /// Treats any speed below 0.1 units per second as stopped, so slight physics drift still
        /// counts as idle.
        /// </summary>
        public virtual bool isIdle { get { return rigidbody.velocity.magnitude < 0.1f; } }
        /// <summary>
        /// True only while the world's current vehicle is this instance; OnFixedUpdate uses it to
        /// tick dashboard parts for the selected vehicle only.
        /// </summary>
        public virtual bool isSelected { get { return world.vehicle == this; } }
        /// <summary>
        /// Write-only pass-through to the rigidbody; the polling coroutine, Connect and Disconnect
        /// all toggle it.
        /// </summary>
        public virtual bool isKinematic { set { rigidbody.isKinematic = value; } }
        public virtual bool detectCollisions { set { rigidbody.detectCollisions = value; } }
        #endregion //Override Properties

        #region Basic Methods

        /// <summary>
        /// Setting status to None here goes through the setter but matches no case, so no coroutine
        /// starts before Init.
        /// </summary>
        public override void Awake()
        {
            type = Vehicle.Type.None;
            status = Status.None;

            lamps = new Dictionary<string, Lamp>();
            colliders = new List<Collider>();
            lights = new List<Light>();
            lensFlares = new List<LensFlare>();

            minigames = new List<Minigame.Base>();
        }
        /// <summary>
        /// Setting status to Normal first starts the kinematic polling. The lamp, wiper and
        /// steering-wheel setup each add components, and SetupLamps adds names to a dictionary that
        /// rejects duplicates, so Init should run once per vehicle. The original transform is
        /// recorded last, after base.Init.
        /// </summary>
        public override void Init()
        {
            visible = true;
            status = Status.Normal;
            
            base.Init();
            SetupLamps();
            SetupWiper();
            SetupSteeringWheel();
            SetOriginalTransform();
        }
        
        #endregion //Basic Methods

        #region Core Methods

        /// <summary>
        /// Restarts itself before each check, so it repeats about every _waitTime seconds until
        /// StopCoroutine is called with its name. The vehicle is made kinematic when nothing is
        /// selected or when it is more than 10 units from the selected vehicle. For example, at 12
        /// units it becomes kinematic, and at 8 it is simulated.
        /// </summary>
        IEnumerator WaitAndIsKinematic(float _waitTime)
        {
            yield return new WaitForSeconds(_waitTime);
            StartCoroutine("WaitAndIsKinematic", _waitTime);
            isKinematic = world.vehicle == null ? true : Vector3.Distance(position, world.vehicle.position) > 10f;
        }
        
        /// <summary>
        /// Builds every child from the properties object in a fixed order; the driver is added
        /// last, after the center-of-mass anchor it may read already exists.
        /// </summary>
        public virtual void SetProperties(Properties.Vehicle propsVehicle)
        {
            AddCenterOfMass(propsVehicle.centerOfMass.localPosition, propsVehicle.centerOfMass.localRotation);
            AddLookAtAnchor(propsVehicle.lookAtAnchor.localPosition, propsVehicle.lookAtAnchor.localRotation);
            AddFirstPersonAnchor(propsVehicle.firstPersonAnchor.localPosition, propsVehicle.firstPersonAnchor.localRotation);
            AddColliders(propsVehicle.colliders);
            AddHeadlight(propsVehicle.headlight.localPosition, propsVehicle.headlight.localRotation, propsVehicle.headlight.localScale);
            AddLensFlares(propsVehicle.flares);
            AddDriver(propsVehicle.propsDriver);
        }
        
        /// <summary>
        /// The driver and sender get physics ticks only in Normal status. Lamps, wiper and steering
        /// wheel get them only when this vehicle is selected, which saves work on the others.
        /// </summary>
        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();

            switch(status)
            {
                case Status.Normal:
                    if(driver != null) driver.OnFixedUpdate();
                    if(sender != null) sender.OnFixedUpdate();
                    break;
                case Status.Stabilized:
                    break;
            }

            if (!isSelected) return;
            foreach(var lamp in lamps.Values)
                lamp.OnFixedUpdate();

            if(wiper != null) wiper.OnFixedUpdate();
            if(steeringWheel != null) steeringWheel.OnFixedUpdate();
        }
        /// <summary>
        /// Unlike the fixed tick, lamps, wiper and steering wheel update every frame whether
        /// selected or not, so lamp state changes made on unselected vehicles still take effect.
        /// </summary>
        public override void OnUpdate()
        {
            switch(status)
            {
                case Status.Normal:
                    OnNormal();
                    if(driver != null)
                        driver.OnUpdate();
                    break;
                case Status.Stabilized:
                    OnStabilized();
                    break;
            }

            foreach(var lamp in lamps.Values)
                lamp.OnUpdate();
            
            if(wiper != null) wiper.OnUpdate();
            if(steeringWheel != null) steeringWheel.OnUpdate();
        }
        
        /// <summary>
        /// All three guards must pass before the Stabilize key is read. There must be a sender, it
        /// must be verified, and its receiver's minigame must be on standby, so Connect cannot fire
        /// twice or onto a busy minigame.
        /// </summary>
        protected virtual void OnNormal()
        {
            if(sender == null) return;
            if(!sender.vertified) return;
            if(sender.receiver.minigame.status != Minigame.Status.Standby) return;

            if(world.b2Input.GetKeyUp(Key.Stabilize))
            {
                Connect(sender.receiver);
            }
        }
        /// <summary>
        /// Mirror of OnNormal: undocking is allowed only after the receiver's minigame reports
        /// Completed.
        /// </summary>
        protected virtual void OnStabilized()
        {
            if(sender == null) return;
            if(!sender.vertified) return;
            if(sender.receiver.minigame.status != Minigame.Status.Completed) return;

            if(world.b2Input.GetKeyUp(Key.Stabilize))
            {
                Disconnect(sender.receiver);
            }
        }
        /// <summary>
        /// Docks to the receiver. It switches to Stabilized, which stops the kinematic polling,
        /// then freezes the driver and forces kinematic mode so the tweens are not fought by
        /// physics. It then marks the minigame Connected, hides the receiver and starts its task.
        /// Position and rotation are tweened over one second onto the minigame's adjust anchor.
        /// </summary>
        public virtual void Connect(Receiver _receiver)
        {
            Debug.Log(sender.name + " connected with " + _receiver.name);
            status = Status.Stabilized;
            driver.Freeze();
            isKinematic = true;

            _receiver.minigame.status = Minigame.Status.Connected;
            _receiver.visible = false;
            _receiver.minigame.TaskBegin();
            
            Transform adjustAnchor = _receiver.minigame.adjustAnchor;
            Vector3 vPosition = adjustAnchor.position;
            iTween.MoveTo(gameObject, iTween.Hash("position", vPosition, "time", 1f));
            Vector3 vRotation = adjustAnchor.eulerAngles;
            // Flips the target by 180 degrees when the anchor faces more than 90 degrees away, so
            // the vehicle docks facing whichever way is nearer. For example, with the vehicle at
            // 10 and the anchor at 200, DeltaAngle is -170, so the target becomes 380, a 10 degree
            // turn instead of 170.
            vRotation.y += Mathf.Abs(Mathf.DeltaAngle(rotation.y, vRotation.y)) > 90f ? 180f : 0f;
            iTween.RotateTo(gameObject, iTween.Hash("rotation", vRotation, "time", 1f));

            if(driver != null)
                driver.handbrake = false;

            foreach (var lamp in lamps.Values)
                lamp.status = Lamp.Status.Off;

            // Stops the reversing sound tied to the main camera so it does not keep playing while
            // docked.
            if (world.audioManager.IsPlaying("car_reversing", Camera.main.transform))
                world.audioManager.Stop("car_reversing");

            // Event trigger
            world.tutorialManager.Complete(Step.Type.Vehicle_Connect);
        }
        /// <summary>
        /// Undocks. The center of mass is set up again and physics is re-enabled, and the sender
        /// must be verified afresh before another Connect. A minigame already completed stays
        /// Completed; any other state returns to Standby so the task can be retried.
        /// </summary>
        public virtual void Disconnect(Receiver receiver)
        {
            driver.SetupCenterOfMass();
            Debug.Log(sender.name + " disconnected with " + receiver.name);
            status = Status.Normal;
            isKinematic = false;
            driver.Freeze();
            receiver.minigame.status = receiver.minigame.status == Minigame.Status.Completed ? Minigame.Status.Completed : Minigame.Status.Standby;
            sender.vertified = false;
            receiver.visible = true;
        }
        /// <summary>
        /// Ends a docking with the minigame forced to Completed. It re-enables physics through the
        /// driver's rigidbody and shows the receiver's tips. The receiver stays hidden, which
        /// Disconnect would have undone.
        /// </summary>
        public void Completed(Receiver receiver)
        {
            Debug.Log(sender.name + " disconnected with " + receiver.name);
            status = Status.Normal;
            driver.Freeze();
            driver.rigidbody.isKinematic = false;
            receiver.minigame.status = Minigame.Status.Completed;
            receiver.sender.vertified = false;
            receiver.tips.visible = true;
        }

        /// <summary>
        /// Creates only the empty "Minigames" container at identity local transform; RemoveMinigame
        /// looks it up by that name.
        /// </summary>
        public virtual void AddMinigames()
        {
            var _minigames = new GameObject("Minigames");
            _minigames.transform.parent = transform;
            _minigames.transform.localPosition = Vector3.zero;
            _minigames.transform.localEulerAngles = Vector3.zero;
            _minigames.transform.localScale = Vector3.one;
        }
        /// <summary>
        /// Terminates the minigame, removes it from the list, and destroys both the component and
        /// its GameObject. When the last minigame goes, the "Minigames" container is destroyed too.
        /// </summary>
        public virtual void RemoveMinigame(Minigame.Base minigame)
        {
            minigame.Terminate();
            var gameObject = minigame.gameObject;
            minigames.Remove(minigame);
            Destroy(minigame);
            Destroy(gameObject);
            if(minigames.Count > 0) return;
            Destroy(transform.Find("Minigames").gameObject);
        }

        /// <summary>
        /// The driver is given world and vehicle before Init and only receives its properties
        /// afterwards.
        /// </summary>
        protected virtual void AddDriver(Properties.Driver _propsDriver)
        {
            driver = gameObject.AddComponent<Driver>();
            driver.world = world;
            driver.vehicle = this;
            driver.Init();

            driver.SetProperties(_propsDriver);
        }
        
        /// <summary>
        /// A shared 1x1 white texture is built for the Ray lamp. Each of the five names is looked
        /// up under the "Lamps" child; a missing child only logs a warning and skips that lamp, so
        /// lamps may hold fewer than five entries. Dictionary.Add throws on a repeated name, so
        /// this must run once per vehicle.
        /// </summary>
        protected virtual void SetupLamps()
        {
            Texture2D _blankTexture = new Texture2D(1, 1);
            _blankTexture.SetPixel(0, 0, Color.white);
            _blankTexture.Apply();
            
            string[] nameLampArray = new[] { "Head", "Ray", "Rear", "IndicatorLeft", "IndicatorRight" };
            // Common lamp setup
            for(int i = 0; i < nameLampArray.Length; i++)
            {
                if(transform.Find("Lamps") == null)
                {
                    Debug.LogWarning("Lamps is not existed!");
                    continue;
                }
                if(transform.Find("Lamps").Find(nameLampArray[i]) == null)
                {
                    Debug.LogWarning(nameLampArray[i] + " is not existed!");
                    continue;
                }
                
                // Each lamp gets its own material instance from Instantiate, so changing one
                // lamp's material does not affect the shared asset or the other lamps. colors[0]
                // is the dim colour and colors[1] the bright one in every case below.
                GameObject lampGameObject = transform.Find("Lamps").Find(nameLampArray[i]).gameObject;
                
                Lamp lamp = lampGameObject.AddComponent<Lamp>();
                switch(nameLampArray[i])
                {
                    case "Head":
                        lamp.type = Lamp.Type.Normal;
                        lamp.material = Instantiate(Resources.Load("Materials/Lamp/lamp_material")) as Material;
                        lamp.texture = Resources.Load("Materials/Lamp/Textures/lamp_white") as Texture2D;
                        lamp.colors[0] = new Color(0.25f, 0.25f, 0.25f, 1f);
                        lamp.colors[1] = new Color(0.75f, 0.75f, 0.75f, 1f);
                        break;
                    case "Ray":
                        lamp.type = Lamp.Type.Normal;
                        lamp.material = Instantiate(Resources.Load("Materials/Lamp/ray_material")) as Material;
                        lamp.texture = _blankTexture;
                        // The ray only varies in alpha, from fully transparent to 0.25, over the
                        // white texture.
                        lamp.colors[0] = new Color(1f, 1f, 1f, 0f);
                        lamp.colors[1] = new Color(1f, 1f, 1f, 0.25f);
                        break;
                    case "Rear":
                        lamp.type = Lamp.Type.Normal;
                        lamp.material = Instantiate(Resources.Load("Materials/Lamp/lamp_material")) as Material;
                        lamp.texture = Resources.Load("Materials/Lamp/Textures/lamp_white") as Texture2D;
                        lamp.colors[0] = new Color(0.25f, 0f, 0f, 1f);
                        lamp.colors[1] = new Color(0.75f, 0f, 0f, 1f);
                        break;
                    case "IndicatorLeft":
                    // Both indicators fall through to the same Indicator type and amber colours.
                    case "IndicatorRight":
                        lamp.type = Lamp.Type.Indicator;
                        lamp.material = Instantiate(Resources.Load("Materials/Lamp/lamp_material")) as Material;
                        lamp.texture = Resources.Load("Materials/Lamp/Textures/lamp_white") as Texture2D;
                        lamp.colors[0] = new Color(0.25f, 0.125f, 0f, 1f);
                        lamp.colors[1] = new Color(0.75f, 0.375f, 0f, 1f);
                        break;
                }
                
                lamp.world = world;
                lamp.vehicle = this;
                lamp.Init();
                
                lamps.Add(nameLampArray[i], lamp);
            }
        }
        /// <summary>
        /// Optional part: without a "Wiper" child, wiper stays null, which every caller checks
        /// before use.
        /// </summary>
        protected virtual void SetupWiper()
        {
            if(transform.Find("Wiper") == null)
            {
                Debug.LogWarning("Wiper is not existed!");
                return;
            }
            GameObject wiperGameObject = transform.Find("Wiper").gameObject;
            wiper = wiperGameObject.AddComponent<Wiper>();
            wiper.world = world;
            wiper.vehicle = this;
            wiper.Init();
        }
        /// <summary>
        /// Optional part, like the wiper: steeringWheel stays null when the child is missing.
        /// Unlike the other parts, it is not given the world.
        /// </summary>
        protected void SetupSteeringWheel()
        {
            if(transform.Find("SteeringWheel") == null)
            {
                Debug.LogWarning("SteeringWheel is not existed!");
                return;
            }
            GameObject steeringWheelGameObject = transform.Find("SteeringWheel").gameObject;
            steeringWheel = steeringWheelGameObject.AddComponent<SteeringWheel>();
            steeringWheel.vehicle = this;
            steeringWheel.Init();
        }

        /// <summary>
        /// Creates a named child at the given local pose with unit scale and keeps its transform in
        /// centerOfMass.
        /// </summary>
        protected virtual void AddCenterOfMass(Vector3 localPosition, Vector3 localRotation)
        {
            GameObject centerOfMassGameObject = new GameObject();
            centerOfMassGameObject.name = "CenterOfMass";
            centerOfMassGameObject.transform.parent = transform;
            centerOfMassGameObject.transform.localPosition = localPosition;
            centerOfMassGameObject.transform.localEulerAngles = localRotation;
            centerOfMassGameObject.transform.localScale = Vector3.one;
            
            centerOfMass = centerOfMassGameObject.transform;
        }
        protected virtual void AddLookAtAnchor(Vector3 localPosition, Vector3 localRotation)
        {
            GameObject lookAtAnchorGameObject = new GameObject();
            lookAtAnchorGameObject.name = "LookAtAnchor";
            lookAtAnchorGameObject.transform.parent = transform;
            lookAtAnchorGameObject.transform.localPosition = localPosition;
            lookAtAnchorGameObject.transform.localEulerAngles = localRotation;
            lookAtAnchorGameObject.transform.localScale = Vector3.one;
            
            lookAtAnchor = lookAtAnchorGameObject.transform;
        }
        protected virtual void AddFirstPersonAnchor(Vector3 localPosition, Vector3 localRotation)
        {
            GameObject firstPersonAnchorGameObject = new GameObject();
            firstPersonAnchorGameObject.name = "FirstPersonAnchor";
            firstPersonAnchorGameObject.transform.parent = transform;
            firstPersonAnchorGameObject.transform.localPosition = localPosition;
            firstPersonAnchorGameObject.transform.localEulerAngles = localRotation;
            firstPersonAnchorGameObject.transform.localScale = Vector3.one;
            
            firstPersonAnchor = firstPersonAnchorGameObject.transform;
        }

        /// <summary>
        /// The box size is taken from localScale while the GameObject keeps unit scale, so the
        /// trigger volume is not scaled twice. The hash code in the name separates senders of the
        /// same type, and the Ignore Raycast layer keeps the trigger out of default raycasts. The
        /// sender is parented to the vehicle unless another parent is given.
        /// </summary>
        public virtual void AddSender(Vector3 localPosition, Vector3 localRotation, Vector3 localScale, Vehicle.Type type, Transform parent = null)
        {
            var taskGameObject = new GameObject();
            taskGameObject.name = "Sender[" + type + "] (" + taskGameObject.GetHashCode() + ")";
            taskGameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            taskGameObject.transform.parent = parent == null ? transform : parent;
            taskGameObject.transform.localPosition = localPosition;
            taskGameObject.transform.localEulerAngles = localRotation;
            taskGameObject.transform.localScale = Vector3.one;
            
            var boxCollider = taskGameObject.AddComponent<BoxCollider>();
            boxCollider.isTrigger = true;
            boxCollider.center = Vector3.zero;
            boxCollider.size = localScale;

            sender = taskGameObject.AddComponent<Sender>();
            sender.world = world;
            sender.body = this;
            sender.type = type;
            sender.Init();
        }
        /// <summary>
        /// Each of the three AutoDriver types maps to its own component subclass, which is then
        /// wired to world and vehicle and initialised.
        /// </summary>
        public virtual void AddAutoDriver(AutoDriver.Type type)
        {
            switch(type)
            {
                case AutoDriver.Type.Npc:
                    autoDriver = gameObject.AddComponent<AutoDriverNpc>();
                    break;
                case AutoDriver.Type.FollowMe:
                    autoDriver = gameObject.AddComponent<AutoDriverFollowMe>();
                    break;
                case AutoDriver.Type.Airplane:
                    autoDriver = gameObject.AddComponent<AutoDriverAirplane>();
                    break;
            }
            autoDriver.world = world;
            autoDriver.vehicle = this;
            autoDriver.Init();
        }

        /// <summary>
        /// The "Colliders" container must be created before the loop because AddCollider finds its
        /// parent by that name.
        /// </summary>
        public void AddColliders(List<Properties.Transform> propsTransforms)
        {
            GameObject collidersGameObject = new GameObject("Colliders");
            collidersGameObject.transform.parent = transform;
            collidersGameObject.transform.localPosition = Vector3.zero;
            collidersGameObject.transform.localEulerAngles = Vector3.zero;
            collidersGameObject.transform.localScale = Vector3.one;
            
            foreach (var _propsTransform in propsTransforms)
                AddCollider(_propsTransform.localPosition, _propsTransform.localRotation, _propsTransform.localScale);
        }
        /// <summary>
        /// Expects the "Colliders" child to exist; if Find returns null, the collider is left at
        /// the scene root instead of following the vehicle. Every collider shares the same physic
        /// material loaded from Resources.
        /// </summary>
        public void AddCollider(Vector3 _localPosition, Vector3 _localRotation, Vector3 _localScale)
        {
            GameObject singleColliderGameObject = new GameObject();
            singleColliderGameObject.name = "Collider (" + singleColliderGameObject.GetHashCode() + ")";
            singleColliderGameObject.transform.parent = transform.Find("Colliders");
            singleColliderGameObject.transform.localPosition = _localPosition;
            singleColliderGameObject.transform.localEulerAngles = _localRotation;
            singleColliderGameObject.transform.localScale = _localScale;

            BoxCollider boxCollider = singleColliderGameObject.AddComponent<BoxCollider>();
            boxCollider.sharedMaterial = Resources.Load("PhysicMaterials/abs_plastic") as PhysicMaterial;
            
            colliders.Add(boxCollider);
        }
        /// <summary>
        /// Creates a 20 unit, 90 degree pixel-lit spotlight with a cookie, disabled until
        /// AutomaticHeadlight enables it. For NPC vehicles, the culling mask 1 &lt;&lt; layer
        /// lights only the Ground layer.
        /// </summary>
        public void AddHeadlight(Vector3 _localPosition, Vector3 _localRotation, Vector3 _localScale)
        {
            GameObject headlightGameObject = new GameObject();
            headlightGameObject.name = "Headlight (" + headlightGameObject.GetHashCode() + ")";
            headlightGameObject.transform.parent = transform;
            headlightGameObject.transform.localPosition = _localPosition;
            headlightGameObject.transform.localEulerAngles = _localRotation;
            headlightGameObject.transform.localScale = _localScale;
            
            Light headlight = headlightGameObject.AddComponent<Light>();
            if (isNpc)
                headlight.cullingMask = 1 << LayerMask.NameToLayer("Ground");
            headlight.type = LightType.Spot;
            headlight.range = 20f;
            headlight.spotAngle = 90f;
            headlight.renderMode = LightRenderMode.ForcePixel;
            headlight.cookie = Resources.Load("Materials/Lamp/Textures/cookie") as Texture2D;
            headlight.intensity = 2f;
            headlight.enabled = false;
            
            lights.Add(headlight);
        }        
        /// <summary>
        /// Creates the "LensFlares" container first because AddLensFlare finds its parent by that
        /// name.
        /// </summary>
        public void AddLensFlares(List<Properties.Transform> _propsTransforms)
        {
            GameObject lensFlareGameObject = new GameObject();
            lensFlareGameObject.name = "LensFlares";
            lensFlareGameObject.transform.parent = transform;
            lensFlareGameObject.transform.localPosition = Vector3.zero;
            lensFlareGameObject.transform.localEulerAngles = Vector3.zero;
            lensFlareGameObject.transform.localScale = Vector3.one;
            
            foreach (var _propsTransform in _propsTransforms)
                AddLensFlare(_propsTransform.localPosition, _propsTransform.localRotation, _propsTransform.localScale);
        }
        /// <summary>
        /// Builds a disabled flare and then five trigger boxes around it. Iterations 0 to 3 place
        /// thin plates 0.1 units from the centre at 90 degree steps; for example, i = 1 gives
        /// rotation z = 90 and position (0, 0.1, 0). Iteration 4 places a plate 0.15 units behind,
        /// turned 90 degrees about y.
        /// </summary>
        public void AddLensFlare(Vector3 _localPosition, Vector3 _localRotation, Vector3 _localScale)
        {
            GameObject singleLensFlareGameObject = new GameObject();
            singleLensFlareGameObject.name = "LensFlare (" + singleLensFlareGameObject.GetHashCode() + ")";
            // Passing false keeps the local values that are set next, rather than keeping the
            // world position.
            singleLensFlareGameObject.transform.SetParent(transform.Find("LensFlares"), false);
            singleLensFlareGameObject.transform.localPosition = _localPosition;
            singleLensFlareGameObject.transform.localEulerAngles = _localRotation;
            singleLensFlareGameObject.transform.localScale = _localScale;
            
            LensFlare lensFlare = singleLensFlareGameObject.AddComponent<LensFlare>();
            lensFlare.brightness = 0.75f;
            lensFlare.flare = Resources.Load("Flares/50mm Zoom") as Flare;
            lensFlare.enabled = false;
            
            lensFlares.Add(lensFlare);
            
            for(int i = 0; i < 5; i++)
            {
                switch(i)
                {
                    default:
                        _localScale = new Vector3(0.001f, 0.2f, 0.3f);
                        _localRotation = new Vector3(0f, 0f, 90f * i);
                        _localPosition = new Vector3(Mathf.Cos(_localRotation.z * Mathf.Deg2Rad) * 0.1f, Mathf.Sin(_localRotation.z * Mathf.Deg2Rad) * 0.1f, 0f);
                        break;
                    case 4:
                        _localScale = new Vector3(0.001f, 0.2f, 0.2f);
                        _localRotation = new Vector3(0f, 90f, 0f);
                        _localPosition = new Vector3(0f, 0f, -0.15f);
                        break;
                }

                GameObject blockGameObject = new GameObject();
                blockGameObject.name = "Block (" + blockGameObject.GetHashCode() + ")";
                blockGameObject.transform.SetParent(singleLensFlareGameObject.transform, false);
                blockGameObject.transform.localPosition = _localPosition;
                blockGameObject.transform.localEulerAngles = _localRotation;
                blockGameObject.transform.localScale = _localScale;
                
                BoxCollider boxCollider = blockGameObject.AddComponent<BoxCollider>();
                boxCollider.isTrigger = true;
            }
        }
        
        // Vehicle Configuration
        public virtual void WiperSwitch(bool flag)
        {
            bool bWiperSwitch = true;
            Transform transformWiper = transform.Find("Wiper");
            
            if(transformWiper == null) return;
            if(transformWiper.animation == null) return;

            if(!flag)
            {
                transformWiper.animation.Stop("wiper_ani");
            }
            else if(flag == bWiperSwitch)
            {
                transformWiper.animation["wiper_ani"].normalizedTime = 0;
                transformWiper.animation.CrossFade("wiper_ani");
            }
        }
        /// <summary>
        /// Turns every lamp, light and lens flare off, switches the wiper off if present, and stops
        /// the engine.
        /// </summary>
        public virtual void Release()
        {
            // Switch off the front wiper
            if(wiper != null)
                wiper.status = Wiper.Status.Off;

            // Switch off the lights and lens flares
            foreach(var lamp in lamps.Values)
                lamp.status = Lamp.Status.Off;
            foreach(var _light in lights)
                _light.enabled = false;
            foreach(var lensFlare in lensFlares)
                lensFlare.enabled = false;

            driver.TurnOffEngine();
        }
        /// <summary>
        /// Resets the horn button, applies the night headlights, and turns the wiper on when the
        /// rain system can emit particles. The speedometer's Lamp and Wiper buttons are synced only
        /// after those changes, so they show the new state. The engine is started last.
        /// </summary>
        public virtual void Take()
        {
            var _speedometer = world.uiManager.speedometer;
            _speedometer.buttons["Horn"].status = Button.Status.Up;

            AutomaticHeadlight();

            if (world.weatherSystem != null &&
                world.weatherSystem.rain.particleSystem.maxParticles > 0f &&
                wiper != null)
                wiper.status = Wiper.Status.On;
            
            if (lamps.ContainsKey("Head"))
                _speedometer.buttons["Lamp"].status = (lamps["Head"].status == Lamp.Status.Off ? Button.Status.Up : Button.Status.Down);
            if (wiper != null)
                _speedometer.buttons["Wiper"].status = (wiper.status == Wiper.Status.Off ? Button.Status.Up : Button.Status.Down);

            driver.TurnOnEngine();
        }
        /// <summary>
        /// Runs only at night and never switches anything off. The Head lamp turns on only for the
        /// selected vehicle, while every headlight and lens flare is enabled for any vehicle.
        /// </summary>
        public void AutomaticHeadlight()
        {
            if (world.isNighttime)
            {
                if (world.vehicle == this && lamps.ContainsKey("Head"))
                    lamps["Head"].status = Lamp.Status.On;
                
                lights.ForEach(delegate(Light _light)
                {
                    _light.enabled = true;
                });
                lensFlares.ForEach(delegate(LensFlare _lensFlare)
                {
                    _lensFlare.enabled = true;
                });
            }
        }

        /// <summary>
        /// Saves the current world position and Euler angles for ResetToOriginal.
        /// </summary>
        public virtual void SetOriginalTransform()
        {
            originalPosition = transform.position;
            originalRotation = transform.eulerAngles;
        }
        public virtual void ResetToOriginal()
        {
            transform.position = originalPosition;
            transform.eulerAngles = originalRotation;
        }

        /// <summary>
        /// Freezes the driver before moving so leftover motion is not carried into the new pose,
        /// then clears the UI warning box.
        /// </summary>
        public virtual void Relocate(Vector3 _position, Vector3 _rotation)
        {
            Freeze();
            position = _position;
            rotation = _rotation;
            world.uiManager.warningBox.ResetAll();
        }
        public virtual void Freeze()
        {
            driver.Freeze();
        }
        public virtual void Unfreeze()
        {
            driver.Unfreeze();
        }

        /// <summary>
        /// Clears sounds registered to this object's root transform before the base teardown.
        /// </summary>
        public override void Terminate()
        {
            world.audioManager.Clear(transform.root);
            base.Terminate();
        }
        #endregion //Core Methods
    }
}
