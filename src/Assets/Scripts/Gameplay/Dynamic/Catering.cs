/*
 * Runs a catering truck that carries a container, with meal carts brought out from it. Init adds a
 * sender and a Container child one unit up, and AddCart spawns carts under that container and
 * slides them into place. In the physics loop the driver and sender step in Normal status and the
 * container steps in Stabilized status. Connecting swaps the driving controls for the two analog
 * controllers. Disconnecting may reset the minigame phase, plays the "ws747" animation in reverse,
 * takes control back and restores the driving controls.
 */
namespace Airport2015.Gameplay.Dynamic
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;
    using Transform = UnityEngine.Transform;

    using Airport2015;
    using Airport2015.Gameplay.AutoParts;
    using Airport2015.Gameplay.Minigame;
    using Airport2015.Properties;

    public class Catering : Vehicle
    {
        #region Variables
        public Container container;
        public List<Cart> carts;
        /// <summary>
        /// Centre of mass that OnFixedUpdate writes to the rigidbody; SetProperties sets it to
        /// zero.
        /// </summary>
        private Vector3 centerOfMassPos;
        #endregion
        #region Properties
        /// <summary>
        /// The newest cart, which is the last in the list, or null when there are none.
        /// </summary>
        public Cart cart
        {
            get
            {
                if (carts.Count == 0) return null;

                int tailNumber = carts.Count - 1;
                return carts[tailNumber];
            }
        }
        #endregion
        #region Virtual functions
        public override void Awake()
        {
            base.Awake();

            /* 2. Object initialization */
            carts = new List<Cart>();
        }
        public override void Init()
        {
            visible = true;

            base.Init();

            /* 3. Senders */
            AddSender(new Vector3(0.0f, 0.75f, 0.0f),
                      Vector3.zero,
                      new Vector3(1.1f, 1.5f, 3.5f),
                      type);

            /* 6. AutoParts */
            AddContainer();
        }
        public override void SetProperties(global::Airport2015.Properties.Vehicle propsVehicle)
        {
            base.SetProperties(propsVehicle);

            /* CenterOfMass */
            centerOfMassPos = Vector3.zero;
        }
        public override void OnFixedUpdate()
        {
            lastPosition = position;

            /* CenterOfMass */
            rigidbody.centerOfMass = centerOfMassPos;
            
            switch (status)
            {
                case Status.Normal:
                    if (driver != null) driver.OnFixedUpdate();
                    if (sender != null) sender.OnFixedUpdate();
                    break;
                case Status.Stabilized:
                    if (container != null) container.OnFixedUpdate();
                    break;
            }

            // Lamps, wiper and steering wheel step here whether or not the vehicle is selected.
            foreach (var lamp in lamps.Values) lamp.OnFixedUpdate();
            if (wiper != null) wiper.OnFixedUpdate();
            if (steeringWheel != null) steeringWheel.OnFixedUpdate();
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

            var minigame = sender.receiver.minigame as global::Airport2015.Gameplay.Minigame.Catering;
            // Releasing stabilize disconnects only during phases None and RisePlatform; in any
            // other phase the key is ignored.
            switch (minigame.phase)
            {
                case global::Airport2015.Gameplay.Minigame.Catering.Phase.None:
                case global::Airport2015.Gameplay.Minigame.Catering.Phase.RisePlatform:
                    if (world.b2Input.GetKeyUp(Key.Stabilize)) Disconnect(sender.receiver);
                    break;
            }
        }
        public override void Connect(Receiver _receiver)
        {
            base.Connect(_receiver);

            // While connected, only the two analog controllers are shown; throttle, brake,
            // steering and stabilize are hidden.
            world.uiManager.machineMenu.visible = false;
            world.uiManager.speedometer.visible = false;
            world.uiManager.controlPanel.Show(
                string.Format("{0}[0]", Key.AnalogController.ToString()), string.Format("{0}[1]", Key.AnalogController.ToString())
            );
            world.uiManager.controlPanel.Hide(
                Key.Throttle.ToString(), Key.Brake.ToString(), Key.SteeringWheel.ToString(),
                Key.Stabilize.ToString()
            );
        }
        public override void Disconnect(Receiver _receiver)
        {
            var anim = _receiver.minigame as global::Airport2015.Gameplay.Minigame.Catering;
            // The phase is reset to None only while the catering task is unfinished, so a finished
            // task keeps its phase.
            if (world.mission.IsTaskFinished(Mission.Task.Type.Catering) == false)
                anim.phase = global::Airport2015.Gameplay.Minigame.Catering.Phase.None;
            
            // A speed of -1 makes the legacy Animation play "ws747" backwards.
            animation["ws747"].speed = -1;
            animation.Play("ws747");

            // The base disconnect runs after the minigame and animation are handled. After it,
            // control is always given back to the Catering type.
            base.Disconnect(_receiver);
            world.Control(Type.Catering);

            world.uiManager.machineMenu.visible = true;
            world.uiManager.speedometer.visible = true;
            world.uiManager.controlPanel.Show(
                Key.Throttle.ToString(), Key.Brake.ToString(), Key.SteeringWheel.ToString(),
                Key.Stabilize.ToString()
            );
            world.uiManager.controlPanel.Hide(
                string.Format("{0}[0]", Key.AnalogController.ToString()), string.Format("{0}[1]", Key.AnalogController.ToString())
            );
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
        #endregion
        #region Virtual functions (Attachments)
        public override void AddSender(Vector3 localPosition, Vector3 localRotation, Vector3 localScale, Type type, Transform parent = null)
        {
            base.AddSender(localPosition, localRotation, localScale, type, parent);
        }
        #endregion
        #region Virtual functions (Cart)
        /* Container */
        public void AddContainer()
        {
            var gameObject = new GameObject();
            // The object's hash code is added to the name to tell containers apart in the
            // hierarchy.
            gameObject.name = string.Format("Container ({0})", gameObject.GetHashCode());
            gameObject.transform.parent = transform;

            container = gameObject.AddComponent<Container>();
            container.catering = this;
            container.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
            container.localRotation = Vector3.zero;
            container.localScale = Vector3.one;
            container.Init();
        }
        /// <summary>
        /// Spawns a meal cart inside the container and slides it to a local depth of 0.5 over 3
        /// seconds. The prefab path is "PC/Prefabs/MealCart" on PC and "iOS/Prefabs/MealCart" on
        /// any other platform.
        /// </summary>
        public void AddCart()
        {
            string rootPath = world.platform == Platform.PC
                            ? "PC"
                            : "iOS";
            string prefabPath = string.Format("{0}/Prefabs/MealCart", rootPath);
            var loadPrefab = Resources.Load(prefabPath);
            var instObject = Instantiate(loadPrefab) as GameObject;
            instObject.name = string.Format("Cart ({0})", instObject.GetHashCode());

            var cart = instObject.AddComponent<Cart>();
            cart.catering = this;
            cart.Init();

            var localPosition = Vector3.zero;
            // The start offset is 1.2 units back along the angle radian and 0.25 down: radian 0
            // gives (-1.2, -0.25, 0), and it is added to the container's world position.
            localPosition.x += Mathf.Cos(radian) * -1.2f;
            localPosition.y += -0.25f;
            localPosition.z += Mathf.Sin(radian) * -1.2f;

            cart.position = container.position + localPosition;
            cart.rotation = container.rotation;
            cart.localScale = Vector3.one;
            // Parenting comes after world placement, so the cart keeps that pose and its local
            // position becomes relative to the container.
            cart.transform.parent = container.transform;
            carts.Add(cart);

            // Local x and y are kept; only local z moves to 0.5.
            var finalPos = new Vector3(cart.localPosition.x, cart.localPosition.y, 0.5f);
            iTween.MoveTo(instObject, iTween.Hash(
                "islocal", true,
                "position", finalPos,
                "time", 3.0f
            ));
        }
        public void RemoveCart(Cart cart)
        {
            var gameObject = cart.gameObject;
            // Removing the cart from the list first means the cart property returns the previous
            // cart from then on.
            carts.Remove(cart);
            Destroy(cart);
            Destroy(gameObject);
        }
        #endregion
    }
}
