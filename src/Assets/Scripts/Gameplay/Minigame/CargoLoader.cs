/*
 * Runs the cargo-loader minigame as a phase machine that advances once per physics step while the
 * loader vehicle is connected and under control. On arrival gates it spawns cargo, carries each
 * piece across the loader and has the player lower it for delivery. On departure the player raises
 * cargo from the rear platform so it can travel to the warehouse and be counted. Hand-driven
 * phases move the loader's "start" and "arrow" animations from Up_Device/Down_Device input, and
 * iTween moves cargo between three transit anchors. Tween callbacks and the quantity setters pick
 * the next phase, and control passes to the cargo transporter while the loader waits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Airport2015.Gameplay;
using Airport2015.Gameplay.AutoParts;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Minigame;
using Airport2015.Gameplay.UI;
using Airport2015.Gameplay.UI.Dialog;
using Airport2015.Data;
using Airport2015.Data.XML; 
using XMLManager = Airport2015.Data.XML.Manager;

namespace Airport2015.Gameplay.Minigame
{
    using Cargo = Airport2015.Gameplay.AutoParts.Cargo;
    using CargoCenter = Airport2015.Gameplay.Dynamic.CargoCenter;
    /// <summary>
    /// Phase handlers read the loader body, operation and world on every call, so a task must have
    /// begun (TaskBegin) with a connected receiver before the phase leaves None.
    /// </summary>
    public class CargoLoader : Base
    {
        #region Public Variable

        /// <summary>
        /// Phases with a per-step handler in OnFixedConnected are driven by input or timed motion;
        /// the Transit phases have none and end only through tween callbacks.
        /// </summary>
        public enum Phase { None, RiseFrontPlatform, TransitCargoToFront, RiseRearPlatform, FallRearPlatform, TransitCargoToRear, ReceiveCargo, DeliverCargo, TransitCargoToWarehouse, WaitForSignal, RiseRearPlatformInvert, RiseFrontPlatformInvert, TaskCompleted }

        #endregion

        #region Private Variable

        /// <summary>
        /// Backing field for phase; Awake and TaskBegin set it, and nearly all other changes go
        /// through the setter so that sound and hints follow.
        /// </summary>
        private Phase _phase;
        /// <summary>
        /// Arrival counter; TaskBegin writes it directly so the setter's phase logic is skipped on
        /// reset.
        /// </summary>
        private int _deliveredQuantity;
        /// <summary>
        /// Departure counter; reset the same way as the delivered count.
        /// </summary>
        private int _receivedQuantity;

        #endregion

        #region Public Variable

        /// <summary>
        /// Filled by AddTransitAnchors in call order: index 0 is the far end (z = 3), 1 the front
        /// platform (z = 1), 2 the rear platform (z = 0).
        /// </summary>
        public List<Transform> transitAnchors;
        /// <summary>
        /// Cargo pieces that this object still owns, meaning pieces in transit that are not
        /// attached to the loader platform.
        /// </summary>
        public List<Cargo> cargoes;

        #endregion

        #region Public Property (Get/Set)

        /// <summary>
        /// Getter returns the stored phase; the setter also handles sound, logging and hint
        /// dialogs.
        /// </summary>
        public Phase phase
        {
            get { return _phase; }
            set
            {
                // Switches on the old phase before assigning, so the looping mechanical sound is
                // stopped when leaving any phase that could have started it.
                switch (phase)
                {
                    case Phase.RiseFrontPlatform:
                    case Phase.RiseRearPlatform:
                    case Phase.FallRearPlatform:
                    case Phase.ReceiveCargo:
                    case Phase.DeliverCargo:
                    case Phase.RiseRearPlatformInvert:
                    case Phase.RiseFrontPlatformInvert:
                        world.audioManager.Stop("mechanical_03", cargoLoader.transform.root);
                        break;
                }

                Debug.Log("Phase[" + value + "] (" + name + ")");

                _phase = value;

                // The two Invert phases move without input, so the loop starts here instead of in
                // SoundPlay.
                switch (phase)
                {
                    case Phase.RiseRearPlatformInvert:
                    case Phase.RiseFrontPlatformInvert:
                        world.audioManager.Play("mechanical_03", cargoLoader.transform.root, true, 128);
                        break;
                }

                if (Preferences.Global.hintEnabled)
                {
                    // The key joins the vehicle type name and the phase name, for example
                    // "CargoLoader_RiseFrontPlatform".
                    string hintkey = Gameplay.Dynamic.Vehicle.Type.CargoLoader.ToString() + "_" + _phase.ToString();

                    world.uiManager.AddDialogBox(Box.Alignment.Right, XMLManager.Global.ReadHint(hintkey));
                }
            }
        }

        public override bool visible
        {
            get { return _visible; }
            set
            {
                // Showing is refused while the airplane is still marshalling: a popup that lasts 5
                // seconds appears and value is forced to false.
                if (value)
                {
                    // Display hint message
                    if (airplane.isMarshalling)
                    {
                        List<Message> messages = new List<Message>();
                        Message message = new Message(Message.Emotion.Gentle, XMLManager.Global.localization["Popup_FollowmeFirst"], 5f, Message.EventType.Timer);

                        messages.Add(message);

                        world.uiManager.AddDialogBox(Box.Alignment.Center, messages);

                        value = false;
                    }
                }

                _visible = value;
            }
        }

        /// <summary>
        /// True only when visible is set and the player is controlling a CargoLoader-type vehicle;
        /// it gates OnFixedUpdate.
        /// </summary>
        public override bool isVisible
        {
            get
            {
                if (!visible)
                {
                    return false;
                }

                if (world.vehicle == null)
                {
                    return false;
                }

                if (world.vehicle.type != Gameplay.Dynamic.Vehicle.Type.CargoLoader)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Returns the last element of cargoes, or null when the list is empty.
        /// </summary>
        public Cargo cargo
        {
            get
            {
                if (cargoes.Count == 0)
                {
                    return null;
                }

                // Cache last index
                int index = cargoes.Count - 1;

                return cargoes[index];
            }
            // Replaces the whole list with one element. Assigning null leaves a list holding a
            // single null entry.
            set
            {
                // Clear old data
                cargoes.Clear();

                // Add new data
                cargoes.Add(value);
            }
        }

        /// <summary>
        /// Assigning this runs the arrival flow. For example, with a target of 3, a value of 1 or 2
        /// starts the next cargo cycle, and a value of 3 starts lowering the loader.
        /// </summary>
        public int deliveredQuantity
        {
            get
            {
                return _deliveredQuantity;
            }
            set
            {
                _deliveredQuantity = value;

                Debug.Log("DeliveredQuantity: " + deliveredQuantity + "| TargetQuantity: " + targetQuantity + " (" + name + ")");

                if (deliveredQuantity < targetQuantity)
                {
                    phase = Phase.TransitCargoToFront;

                    // The new cargo starts at anchor 0, and AddCargo's tween brings it to anchor
                    // 1.
                    AddCargo(transitAnchors[0].localPosition, Vector3.zero, Vector3.one);
                }
                else
                {
                    phase = Phase.RiseRearPlatformInvert;
                }
            }
        }

        /// <summary>
        /// Assigning this runs the departure flow. Below the target the rear platform must be
        /// lowered for the next piece; at the target the loader retracts.
        /// </summary>
        public int receivedQuantity
        {
            get
            {
                return _receivedQuantity;
            }
            set
            {
                _receivedQuantity = value;

                Debug.Log("ReceivedQuantity: " + receivedQuantity + "| TargetQuantity: " + targetQuantity + " (" + name + ")");

                if (receivedQuantity < targetQuantity)
                {
                    phase = Phase.FallRearPlatform;
                }
                else
                {
                    phase = Phase.RiseRearPlatformInvert;
                }
            }
        }

        public int targetQuantity
        {
            get
            {
                // The target is read from the Cargo-type minigame in the cargo center that matches
                // the gate, cast to CargoTransporter, each time it is read.
                CargoTransporter cargoTransporter = cargoCenter.FindMinigame(Task.Type.Cargo) as CargoTransporter;

                return cargoTransporter.targetQuantity;
            }
        }

        /// <summary>
        /// True when either counter exactly equals the target. Because a count is compared with
        /// equality, a count that passes the target without matching it reads as false.
        /// </summary>
        public bool isTargetSatisfied
        {
            get
            {
                if (receivedQuantity == targetQuantity)
                {
                    return true;
                }

                if (deliveredQuantity == targetQuantity)
                {
                    return true;
                }

                return false;
            }
        }

        #endregion

        #region Protected Property (Get Only)

        protected CargoCenter cargoCenter
        {
            get
            {
                // Arrival gates use the unloading center and departure gates the loading center.
                // Any other purpose logs a warning and yields null.
                switch (operation.gate.purpose)
                {
                    case Gate.Purpose.Arrival:
                        return world.FindCargoCenter(CargoCenter.Type.Unload);
                    case Gate.Purpose.Departure:
                        return world.FindCargoCenter(CargoCenter.Type.Load);
                    default:
                        Debug.LogWarning("Cargo center is not existed!");
                        return null;
                }
            }
        }

        protected Gameplay.Dynamic.CargoLoader cargoLoader
        {
            // The loader body is reached through the receiver's connected sender; the cast yields
            // null if that body is not a Dynamic.CargoLoader.
            get { return receiver.sender.body as Gameplay.Dynamic.CargoLoader; }
        }

        #endregion

        #region Public Function (Event Handler)

        /// <summary>
        /// Creates both lists here because Init fills transitAnchors and must run after Awake.
        /// </summary>
        public override void Awake()
        {
            base.Awake();

            _phase = Phase.None;

            transitAnchors = new List<Transform>();
            cargoes = new List<Cargo>();
        }

        /// <summary>
        /// Sets up the connection zone, the camera-style anchors and the three transit anchors,
        /// then starts hidden.
        /// </summary>
        public override void Init()
        {
            base.Init();

            #region Receiver

            AddReceiver(
                new Vector3(0f, 0.5f, 0f),
                Vector3.zero,
                new Vector3(1.4f, 1f, 2.7f) * 1.5f,
                Gameplay.Dynamic.Vehicle.Type.CargoLoader,
                new B2Range(-15f, 15f),
                false
            );

            AddFixedAnchor(new Vector3(6.2f, 2.7f, -7.2f), new Vector3(14f, 320f, 0f));
            AddAdjustAnchor(new Vector3(0f, 0f, 0.5f), new Vector3(0f, 0f, 0f));

            #endregion

            // Anchor order matters: handlers index these as 0, 1 and 2, so inserting or reordering
            // positions changes every transit path.
            AddTransitAnchors(
                new Vector3(0f, 1.06f, 3f),
                new Vector3(0f, 1.06f, 1f),
                new Vector3(0f, 1.06f, 0f)
            );

            // Goes through the visible setter, which only checks marshalling when the value is
            // true, so this simply hides the loader.
            visible = false;
        }

        public override void OnDraw()
        {
        }
        /// <summary>
        /// Skips the base fixed update unless the loader is shown and is the controlled vehicle.
        /// </summary>
        public override void OnFixedUpdate()
        {
            if (!isVisible)
            {
                return;
            }

            base.OnFixedUpdate();
        }

        /// <summary>
        /// Dispatches the current phase's per-step handler. A handler may change the phase, so the
        /// second switch sees the new phase.
        /// </summary>
        protected override void OnFixedConnected()
        {
            switch (phase)
            {
                case Phase.RiseFrontPlatform:
                    OnRiseFrontPlatform();
                    break;
                case Phase.RiseRearPlatform:
                    OnRiseRearPlatform();
                    break;
                case Phase.FallRearPlatform:
                    OnFallRearPlatform();
                    break;
                case Phase.RiseRearPlatformInvert:
                    OnRiseRearPlatformInvert();
                    break;
                case Phase.RiseFrontPlatformInvert:
                    OnRiseFrontPlatformInvert();
                    break;
                case Phase.ReceiveCargo:
                    OnReceiveCargo();
                    break;
                case Phase.DeliverCargo:
                    OnDeliverCargo();
                    break;
            }

            // The info boxes are not refreshed while waiting for the transporter's signal.
            switch (phase)
            {
                case Phase.WaitForSignal:
                    break;
                default:
                    InfoBoxFixedUpdate();
                    break;
            }
        }

        #endregion

        #region Private Function

        /// <summary>
        /// Net input is Up_Device minus Down_Device. At 0.5 per second, full input with a 0.02 s
        /// fixed step adds 0.01 per step, so raising the platform from 0 to 1 takes 2 seconds.
        /// </summary>
        private void OnRiseFrontPlatform()
        {
            // Set x
            float x = world.b2Input.values[Key.Up_Device] - world.b2Input.values[Key.Down_Device];

            // Set y
            float animationY = x == 0f ? 0f : Mathf.Sign(x);

            // Next animation position
            float value = cargoLoader.animation["start"].normalizedTime;

            value += 0.5f * x * Time.fixedDeltaTime;
            value = Mathf.Clamp(value, 0f, 1f);

            // Update to new animation position
            cargoLoader.animation["start"].normalizedTime = value;
            cargoLoader.animation.Play("start");

            // Only when the front platform is fully raised does the flow branch by gate purpose.
            if (value >= 1f)
            {
                switch (operation.gate.purpose)
                {
                    case Gate.Purpose.Arrival:
                        phase = Phase.TransitCargoToFront;
                        AddCargo(transitAnchors[0].localPosition, Vector3.zero, Vector3.one);
                        break;
                    // On departure the loader waits and control passes to the cargo transporter,
                    // which supplies the cargo.
                    case Gate.Purpose.Departure:
                        phase = Phase.WaitForSignal;
                        cargoLoader.AddMinigames();
                        world.Control(Gameplay.Dynamic.Vehicle.Type.CargoTransporter);
                        break;
                }
            }
        }
        /// <summary>
        /// Called by name through iTween's oncomplete message, so renaming it stops the flow after
        /// the tween.
        /// </summary>
        private void OnTransitCargoToFrontComplete()
        {
            switch (operation.gate.purpose)
            {
                // On arrival the cargo waits at the front anchor, and the rear platform is raised
                // from its lowest point by hand.
                case Gate.Purpose.Arrival:
                    phase = Phase.RiseRearPlatform;

                    // Reset animation position
                    cargoLoader.animation["arrow"].normalizedTime = 0f;
                    break;
                // On departure the platform's cargo is moved under this object, becomes the only
                // tracked cargo, and is removed from the platform before it is tweened to anchor
                // 0.
                case Gate.Purpose.Departure:
                    phase = Phase.TransitCargoToWarehouse;

                    // Detach cargo from platform
                    cargoLoader.platform.cargo.transform.parent = transform;
                    cargo = cargoLoader.platform.cargo;
                    cargoLoader.platform.cargo = null;

                    // Auto transit to destination
                    iTween.MoveTo(cargo.gameObject, iTween.Hash(
                        "position", transitAnchors[0].position,
                        "time", 3f,
                        "oncomplete", "OnTransitCargoToWarehouseComplete",
                        "oncompletetarget", gameObject,
                        "easetype", iTween.EaseType.linear
                    ));
                    break;
            }
        }
        /// <summary>
        /// Another iTween callback found by name. On arrival it does nothing; on departure it
        /// destroys the cargo and increments receivedQuantity, whose setter picks the next phase.
        /// </summary>
        private void OnTransitCargoToWarehouseComplete()
        {
            switch (operation.gate.purpose)
            {
                case Gate.Purpose.Arrival:
                    break;
                case Gate.Purpose.Departure:
                    // Destory cargo
                    RemoveCargo(cargo);

                    // Plus one
                    receivedQuantity += 1;
                    break;
            }
        }
        /// <summary>
        /// Raises or lowers the "arrow" animation by hand at the same 2-second full-range rate as
        /// the front platform.
        /// </summary>
        private void OnRiseRearPlatform()
        {
            // Set y
            float y = world.b2Input.values[Key.Up_Device] - world.b2Input.values[Key.Down_Device];

            // Next animation position
            float value = cargoLoader.animation["arrow"].normalizedTime;

            value += 0.5f * y * Time.fixedDeltaTime;
            value = Mathf.Clamp(value, 0f, 1f);

            // Update to new animation position
            cargoLoader.animation["arrow"].normalizedTime = value;
            cargoLoader.animation.Play("arrow");

            // At the top, the current cargo is tweened from the front anchor to the rear anchor
            // (index 2) over 3 seconds.
            if (value >= 1f)
            {
                phase = Phase.TransitCargoToRear;

                // Auto transit to destination
                iTween.MoveTo(cargo.gameObject, iTween.Hash(
                    "position", transitAnchors[2].position,
                    "time", 3f,
                    "oncomplete", "OnTransitCargoToRearComplete",
                    "oncompletetarget", gameObject,
                    "easetype", iTween.EaseType.linear
                ));
            }
        }
        /// <summary>
        /// Departure only: after each received piece the rear platform must be lowered back to 0
        /// before the transporter is given control again.
        /// </summary>
        private void OnFallRearPlatform()
        {
            // Set y
            float y = world.b2Input.values[Key.Up_Device] - world.b2Input.values[Key.Down_Device];

            // Next animation position
            float value = cargoLoader.animation["arrow"].normalizedTime;

            value += 0.5f * y * Time.fixedDeltaTime;
            value = Mathf.Clamp(value, 0f, 1f);

            // Update to new animation position
            cargoLoader.animation["arrow"].normalizedTime = value;
            cargoLoader.animation.Play("arrow");

            if (value <= 0f)
            {
                phase = Phase.WaitForSignal;
                cargoLoader.AddMinigames();
                world.Control(Gameplay.Dynamic.Vehicle.Type.CargoTransporter);
            }
        }
        /// <summary>
        /// Callback after cargo reaches the rear anchor; the player then has to deliver it using
        /// the platform.
        /// </summary>
        private void OnTransitCargoToRearComplete()
        {
            phase = Phase.DeliverCargo;

            // Attach cargo to platform
            cargo.transform.parent = cargoLoader.platform.transform;
            cargoLoader.platform.cargo = cargo;

            // Remove reference
            cargo = null;
            // Setting cargo to null leaves cargoes as [null]; removing null then empties the list,
            // so the piece is now owned only by the platform.
            cargoes.Remove(cargo);
        }

        /// <summary>
        /// Departure receive step: Up and Down slide the cargo along the platform's local z axis,
        /// while Up_Device and Down_Device raise the rear platform.
        /// </summary>
        private void OnReceiveCargo()
        {
            // Set x
            float x = world.b2Input.values[Key.Up] - world.b2Input.values[Key.Down];
            Vector3 localMovement = new Vector3(0f, 0f, x);

            cargoLoader.platform.cargo.Move(localMovement);

            // Set y
            float y = world.b2Input.values[Key.Up_Device] - world.b2Input.values[Key.Down_Device];

            // Next animation position
            float value = cargoLoader.animation["arrow"].normalizedTime;

            value += 0.5f * y * Time.fixedDeltaTime;
            value = Mathf.Clamp(value, 0f, 1f);

            // Update to new animation position
            cargoLoader.animation["arrow"].normalizedTime = value;
            cargoLoader.animation.Play("arrow");

            // Both conditions must hold in the same step: the cargo reports that it is ready to
            // receive and the platform is fully raised.
            if (cargoLoader.platform.cargo.isReceiveReady && value >= 1f)
            {
                phase = Phase.TransitCargoToFront;

                // Auto transit to destination
                iTween.MoveTo(cargoLoader.platform.cargo.gameObject, iTween.Hash(
                    "position", transitAnchors[1].position,
                    "time", 3f,
                    "oncomplete", "OnTransitCargoToFrontComplete",
                    "oncompletetarget", gameObject,
                    "easetype", iTween.EaseType.linear
                ));
            }
        }
        /// <summary>
        /// Arrival delivery step: same controls as receiving, but the platform must be lowered to 0
        /// with the cargo in its deliver-ready spot.
        /// </summary>
        private void OnDeliverCargo()
        {
            // Set x
            float x = world.b2Input.values[Key.Up] - world.b2Input.values[Key.Down];
            Vector3 localMovement = new Vector3(0f, 0f, x);

            cargoLoader.platform.cargo.Move(localMovement);

            // Set y
            float y = world.b2Input.values[Key.Up_Device] - world.b2Input.values[Key.Down_Device];

            // Next animation position
            float value = cargoLoader.animation["arrow"].normalizedTime;

            value += 0.5f * y * Time.fixedDeltaTime;
            value = Mathf.Clamp(value, 0f, 1f);

            // Update to new animation position
            cargoLoader.animation["arrow"].normalizedTime = value;
            cargoLoader.animation.Play("arrow");

            // Once a piece is delivered the transporter takes control. The next step comes when
            // deliveredQuantity is assigned, which either spawns another cargo or starts the
            // retraction.
            if (cargoLoader.platform.cargo.isDeliverReady && value <= 0f)
            {
                phase = Phase.WaitForSignal;
                cargoLoader.AddMinigames();
                world.Control(Gameplay.Dynamic.Vehicle.Type.CargoTransporter);
            }
        }

        private void OnWaitForSignal()
        {

        }

        /// <summary>
        /// Lowers the "arrow" animation without input at 0.5 per second. From 1 this takes 2
        /// seconds; from 0 (as after delivery) it finishes on the first step.
        /// </summary>
        private void OnRiseRearPlatformInvert()
        {
            // Next animation position
            float value = cargoLoader.animation["arrow"].normalizedTime;

            value += -0.5f * Time.fixedDeltaTime;
            value = Mathf.Clamp(value, 0f, 1f);

            // Update to new animation position
            cargoLoader.animation["arrow"].normalizedTime = value;
            cargoLoader.animation.Play("arrow");

            if (value <= 0f)
            {
                phase = Phase.RiseFrontPlatformInvert;
                // Sets "start" to 1 so the front platform lowers from the fully raised position,
                // whatever the value was left at.
                cargoLoader.animation["start"].normalizedTime = 1f;
            }
        }

        /// <summary>
        /// Lowers the front platform without input over up to 2 seconds, then ends the task.
        /// </summary>
        private void OnRiseFrontPlatformInvert()
        {
            // Next animation position
            float value = cargoLoader.animation["start"].normalizedTime;

            value += -0.5f * Time.fixedDeltaTime;
            value = Mathf.Clamp(value, 0f, 1f);

            // Update to new animation position
            cargoLoader.animation["start"].normalizedTime = value;
            cargoLoader.animation.Play("start");

            if (value <= 0f)
            {
                phase = Phase.TaskCompleted;
                // Setting TaskCompleted first also makes InfoBoxFixedUpdate return early from now
                // on.
                status = Status.Completed;

                switch (operation.gate.purpose)
                {
                    case Gate.Purpose.Arrival:
                        break;
                    case Gate.Purpose.Departure:
                        // Only departure completes the Cargo task here and adds the received count
                        // to all three cargo achievements.
                        operation.CompleteTask(Task.Type.Cargo);

                        Preferences.Global.AddAchievementValues(Data.Achievement.Type.ACH_CARGO_BRONZE, receivedQuantity);
                        Preferences.Global.AddAchievementValues(Data.Achievement.Type.ACH_CARGO_SILVER, receivedQuantity);
                        Preferences.Global.AddAchievementValues(Data.Achievement.Type.ACH_CARGO_GOLD, receivedQuantity);

                        // Every cargo center in the world is queued in world.trash once departure
                        // loading ends.
                        foreach (CargoCenter cargoCenter in world.cargoCenters)
                        {
                            world.trash.Add(cargoCenter);
                        }

                        break;
                }

                // Whatever the gate purpose, the loader is disconnected and both this minigame and
                // its receiver are hidden.
                cargoLoader.Disconnect(receiver);
                visible = false;
                receiver.visible = false;
            }
        }

        #endregion

        #region Public Function

        /// <summary>
        /// Pitch is set before play/stop each frame, so a sound found by SoundPitch gets the pitch
        /// for the current input.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            SoundPitch();
            SoundPlay();
        }

        /// <summary>
        /// During hand-driven phases the looping mechanical sound plays while Up_Device or
        /// Down_Device is held and stops on the frame one of them is released.
        /// </summary>
        public void SoundPlay()
        {
            switch (phase)
            {
                case Phase.RiseFrontPlatform:
                case Phase.RiseRearPlatform:
                case Phase.FallRearPlatform:
                case Phase.ReceiveCargo:
                case Phase.DeliverCargo:
                    if (world.b2Input.GetKey(Key.Up_Device) || world.b2Input.GetKey(Key.Down_Device))
                    {
                        if (!world.audioManager.IsPlaying("mechanical_03", cargoLoader.transform.root))
                        {
                            world.audioManager.Play("mechanical_03", cargoLoader.transform.root, true, 128);
                        }
                    }
                    else if (world.b2Input.GetKeyUp(Key.Up_Device) || world.b2Input.GetKeyUp(Key.Down_Device))
                    {
                        if (world.audioManager.IsPlaying("mechanical_03", cargoLoader.transform.root))
                        {
                            world.audioManager.Stop("mechanical_03", cargoLoader.transform.root);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets pitch to the absolute net input, so holding both keys or neither gives pitch 0 and
        /// full input gives 1. Each branch returns if its sound is not found on the loader's root.
        /// </summary>
        public void SoundPitch()
        {
            switch (phase)
            {
                // Lifting platform
                case Phase.RiseFrontPlatform:
                case Phase.RiseRearPlatform:
                case Phase.FallRearPlatform:
                {
                    float movement = world.b2Input.values[Key.Up_Device] - world.b2Input.values[Key.Down_Device];
                    Gameplay.Audio.Sound sound = world.audioManager.Find("mechanical_03", cargoLoader.transform.root);

                    if (sound == null)
                    {
                        return;
                    }

                    float value = Mathf.Abs(movement);

                    world.audioManager.SetPitch(sound, value);
                }
                break;

                case Phase.ReceiveCargo:
                case Phase.DeliverCargo:
                {
                    float movement = world.b2Input.values[Key.Up] - world.b2Input.values[Key.Down];
                    // The cargo-sliding phases use the rolling sound and the Up/Down keys instead
                    // of the device keys.
                    Gameplay.Audio.Sound sound = world.audioManager.Find("rolling_001", cargoLoader.transform.root);

                    if (sound == null)
                    {
                        return;
                    }

                    float value = Mathf.Abs(movement);

                    world.audioManager.SetPitch(sound, value);
                }
                break;
            }
        }

        /// <summary>
        /// A new group child is placed at identity under this object, so each anchor's local
        /// position is also its position in this object's space. Each call appends to
        /// transitAnchors and does not replace it.
        /// </summary>
        public void AddTransitAnchors(params Vector3[] localPositions)
        {
            GameObject group = new GameObject();
            // The hash code only makes the group and point names unique in the hierarchy.
            group.name = "TransitAnchors" + " (" + group.GetHashCode() + ")";

            group.transform.parent = transform;
            group.transform.localPosition = Vector3.zero;
            group.transform.localEulerAngles = Vector3.zero;
            group.transform.localScale = Vector3.one;

            for (int index = 0; index < localPositions.Length; index++)
            {
                GameObject point = new GameObject();
                point.name = "TransitAnchor" + "[" + index + "] (" + group.GetHashCode() + ")";

                point.transform.parent = group.transform;
                point.transform.localPosition = localPositions[index];
                point.transform.localEulerAngles = Vector3.zero;
                point.transform.localScale = Vector3.one;

                transitAnchors.Add(point.transform);
            }
        }

        /// <summary>
        /// Starts a run: the phase goes through its setter (sound and hint), the counters are reset
        /// without their side effects, and both animations are set to speed 0 so only the handlers
        /// move them.
        /// </summary>
        public override void TaskBegin()
        {
            base.TaskBegin();

            phase = Phase.RiseFrontPlatform;
            _deliveredQuantity = 0;
            _receivedQuantity = 0;
            // Zero speed freezes the clips at whatever normalizedTime the handlers write.
            cargoLoader.animation["start"].speed = 0f;
            cargoLoader.animation["arrow"].speed = 0f;
            cargoLoader.animation["start"].normalizedTime = 0f;
        }

        /// <summary>
        /// Writes two info box lines each connected step: platform height and a count of done
        /// versus target.
        /// </summary>
        public void InfoBoxFixedUpdate()
        {
            if (phase == Phase.TaskCompleted)
            {
                return;
            }

            float height = 0f;

            switch (phase)
            {
                case Phase.RiseFrontPlatform:
                case Phase.RiseFrontPlatformInvert:
                    // Height goes linearly from 2.3 to 7.5 as "start" goes from 0 to 1, for
                    // example 4.9 at 0.5. Other phases show the top value of 7.5.
                    height = 2.3f + cargoLoader.animation["start"].normalizedTime * 5.2f;
                    break;
                default:
                    height = 7.5f;
                    break;
            }

            world.uiManager.infoBoxes[0].infoBoxString = XMLManager.Global.localization["InfoBox_CargoLoader_PlatformHeight"] + "\n" + height.ToString("0.0");

            int quantity = 0;

            // The count shown depends on the gate purpose: delivered pieces on arrival, received
            // pieces on departure.
            switch (operation.gate.purpose)
            {
                case Gate.Purpose.Arrival:
                    quantity = deliveredQuantity;
                    break;
                case Gate.Purpose.Departure:
                    quantity = receivedQuantity;
                    break;
            }

            world.uiManager.infoBoxes[1].infoBoxString = XMLManager.Global.localization["InfoBox_CargoLoader_CargoCount"] + "\n" + quantity + "/" + targetQuantity;
        }

        /// <summary>
        /// Spawns one cargo chosen at random, adds it to cargoes and starts the 3-second tween to
        /// the front anchor. When that tween finishes it calls OnTransitCargoToFrontComplete.
        /// </summary>
        public void AddCargo(Vector3 _localPosition, Vector3 _localRotation, Vector3 _localScale)
        {
            List<Cargo.Type> types = new List<Cargo.Type>() { Cargo.Type.Small, Cargo.Type.Large };
            // Random.Range with int bounds excludes the upper bound, so this picks index 0 or 1
            // with equal chance.
            int index = UnityEngine.Random.Range(0, types.Count);
            Cargo.Type type = types[index];
            string path = world.platform == Platform.PC ? "PC" : "iOS";

            path += "/Prefabs/13ELE_PalletDolly";

            // Small cargo loads the "CargoS" resource and large cargo loads "CargoL", both under
            // world.directory.
            UnityEngine.Object resource = (type == Cargo.Type.Small) ? Resources.Load(world.directory + "CargoS") : Resources.Load(world.directory + "CargoL");
            GameObject gameObject = Instantiate(resource) as GameObject;

            gameObject.name = "Cargo" + " (" + gameObject.GetHashCode() + ")";
            gameObject.transform.parent = transform;

            #region Cargo

            Cargo cargo;

            cargo = gameObject.AddComponent<Cargo>();
            // The cargo is tied to the body this minigame belongs to, not to the connected loader.
            cargo.vehicle = body as Gameplay.Dynamic.Vehicle;
            cargo.type = type;
            cargo.Init();

            cargo.localPosition = _localPosition;
            cargo.localRotation = _localRotation;
            cargo.localScale = _localScale;

            // The piece becomes the current cargo because the cargo getter returns the last list
            // element.
            cargoes.Add(cargo);

            // Auto transit to destination
            iTween.MoveTo(cargo.gameObject, iTween.Hash(
                "position", transitAnchors[1].position,
                "time", 3f,
                "oncomplete", "OnTransitCargoToFrontComplete",
                "oncompletetarget", base.gameObject,
                "easetype", iTween.EaseType.linear
            ));

            #endregion
        }

        /// <summary>
        /// Removes the cargo from tracking, then destroys its component and its GameObject.
        /// </summary>
        public void RemoveCargo(Cargo cargo)
        {
            GameObject gameObject = cargo.gameObject;

            cargoes.Remove(cargo);

            Destroy(cargo);
            Destroy(gameObject);
        }

        public override void Terminate()
        {
            base.Terminate();
        }

        #endregion
    }
}
