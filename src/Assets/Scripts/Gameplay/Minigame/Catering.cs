/*
 * Runs the catering minigame, which supplies an airplane in one of two ways chosen by airplane
 * type in TaskBegin. For 747 and A380 types the player drives each step. Up/Down device input
 * scrubs the "ws747" animation to raise the platform and the "space" animation to extend it. Each
 * trolley cart is steered forward until a tween carries it along the transit anchors, and after
 * the last cart the player retracts and lowers the platform again. For 737 and C550 types a ten
 * second timed load runs behind a popup. OnFixedConnected dispatches to the phase handler and
 * refreshes the info boxes, and OnUpdate drives the motor sounds.
 */
using UnityEngine;
using System.Collections.Generic;

using Airport2015.Gameplay;
using Airport2015.Gameplay.Tutorial;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.UI.Dialog;

namespace Airport2015.Gameplay.Minigame
{
    public class Catering : Base
    {
        #region Enum

        /// <summary>
        /// The manual flow runs RisePlatform and ExtendPlatform, then DeliverCart and TransitCart
        /// once per cart, then ExtendPlatformInvert and RisePlatformInvert. The timed flow runs
        /// Loading, then LoadingFinished. Both flows end in TaskCompleted.
        /// </summary>
        public enum Phase
        {
            None,
            RisePlatform,
            ExtendPlatform,
            DeliverCart,
            TransitCart,
            ExtendPlatformInvert,
            RisePlatformInvert,
            Loading,
            LoadingFinished,
            TaskCompleted
        }

        #endregion

        #region Properties

        /// <summary>
        /// Leaving a platform phase stops its motor loop if it is playing, so no sound carries into
        /// the next phase; SoundPlay is what starts the sounds. In the tutorial the hint is
        /// skipped; otherwise, with hints enabled, a hint keyed like Catering_RisePlatform is
        /// shown.
        /// </summary>
        public Phase phase
        {
            get { return _phase; }
            set
            {
                switch (phase)
                {
                    case Phase.RisePlatform:
                    case Phase.RisePlatformInvert:
                        if (world.audioManager.IsPlaying("mechanical_01", catering.transform.root))
                            world.audioManager.Stop("mechanical_01", catering.transform.root);
                        break;
                    case Phase.ExtendPlatform:
                    case Phase.ExtendPlatformInvert:
                        if (world.audioManager.IsPlaying("mechanical_03", catering.transform.root))
                            world.audioManager.Stop("mechanical_03", catering.transform.root);
                        break;
                }
                Debug.Log("Phase[" + value + "] (" + name + ")");
                _phase = value;
                if (world.isTutorial) { return; }
                if (Airport2015.Data.Preferences.Global.hintEnabled)
                {
                    string hint = Vehicle.Type.Catering.ToString() + "_" + _phase.ToString();
                    world.uiManager.AddDialogBox(Box.Alignment.Right, Data.XML.Manager.Global.ReadHint(hint));
                }
            }
        }

        /// <summary>
        /// Refuses to show the minigame, with a five second notice, while the airplane is being
        /// marshalled.
        /// </summary>
        public override bool visible
        {
            get { return _visible; }
            set
            {
                if (value && airplane != null && airplane.isMarshalling)
                {
                    Message message = new Message(Message.Emotion.Gentle, Data.XML.Manager.Global.localization["Popup_FollowmeFirst"],
                   5f, Message.EventType.Timer);
                    world.uiManager.AddDialogBox(Box.Alignment.Center, new System.Collections.Generic.List<Message>() { message });
                    value = false;
                }
                _visible = value;
            }
        }

        /// <summary>
        /// True only while the minigame is shown and the player is driving a catering vehicle;
        /// OnUpdate uses this to gate all sound updates.
        /// </summary>
        public override bool isVisible
        {
            get
            {
                if (!visible) { return false; }
                if (world.vehicle == null) { return false; }
                if (world.vehicle.type != Vehicle.Type.Catering) { return false; }
                return true;
            }
        }

        /// <summary>
        /// Loading progress from 0 to 100 for the timed flow. Example: loadingTime 10 with 2.5
        /// seconds left gives (1 - 2.5/10) * 100 = 75.
        /// </summary>
        public float percentage
        {
            get
            {
                float value = (1 - ((nextLoading - World.time) / loadingTime)) * 100.0f;
                value = Mathf.Clamp(value, 0.0f, 100.0f);
                return value;
            }
        }

        private Catering.Phase _phase;
        protected Dynamic.Catering catering
        {
            // The explicit cast throws if the body of the receiver's sender is not a
            // Dynamic.Catering.
            get { return (Dynamic.Catering)receiver.sender.body; }
        }

        #endregion

        #region Member

        /// <summary>
        /// Waypoints for each cart's tween, in path order; AddTransitAnchors creates them once,
        /// from Init.
        /// </summary>
        public List<Transform> transitAnchors;

        /// <summary>
        /// Carts delivered so far; it is compared with targetQuantity after each tween.
        /// </summary>
        public int receivedQuantity;
        public int targetQuantity;


        /// <summary>
        /// Duration in seconds of the timed load used by 737 and C550 types.
        /// </summary>
        private float loadingTime;
        private float loadingRate;
        /// <summary>
        /// The World.time at which the timed load reaches 100 percent.
        /// </summary>
        private float nextLoading;

        #endregion

        #region MonoBehaviour Functions

        public override void Awake()
        {
            base.Awake();
            _phase = Phase.None;
            // The list must exist before Init calls AddTransitAnchors.
            transitAnchors = new List<Transform>();
        }

        public override void Init()
        {
            base.Init();
            AddReceiver(new Vector3(0.0f, 0.75f, 0.0f), Vector3.zero, new Vector3(1.1f, 1.5f, 3.5f) * 1.5f,
                Vehicle.Type.Catering, new B2Range(-15.0f, 15.0f), false, null);
            AddFixedAnchor(new Vector3(6.2f, 2.7f, -7.2f), new Vector3(14.0f, 320.0f, 0f));
            AddAdjustAnchor(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));
            // Four anchor positions local to this minigame, in path order; the second and third
            // are the same point.
            AddTransitAnchors(new Vector3(0.0f, 2.15f, 1.3f), new Vector3(0.0f, 2.15f, 2.5f), new Vector3(0.0f, 2.15f, 2.5f), new Vector3(-2.0f, 2.15f, 2.5f));
            visible = false;
        }

        public override void OnDraw()
        {
        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
        }

        /// <summary>
        /// The info boxes refresh after the handler, so they show any phase change made in this
        /// step. TransitCart has no handler, so input is ignored while a cart is tweening.
        /// </summary>
        protected override void OnFixedConnected()
        {
            switch(phase)
            {
                case Phase.RisePlatform:
                    OnRisePlatform();
                    break;
                case Phase.ExtendPlatform:
                    OnExtendPlatform();
                    break;
                case Phase.DeliverCart:
                    OnDeliverCart();
                    break;
                case Phase.ExtendPlatformInvert:
                    OnExtendPlatformInvert();
                    break;
                case Phase.RisePlatformInvert:
                    OnRisePlatformInvert();
                    break;
                case Phase.Loading:
                    OnLoading();
                    break;
                case Phase.LoadingFinished:
                    OnLoadingFinished();
                    break;
            }
            InfoBoxFixedUpdate();
        }

        private void OnRisePlatform()
        {
            // Up minus Down device input gives a signed rate, and at 0.25 per second full input
            // covers the whole animation in four seconds. Example: fixedDeltaTime 0.02 and
            // amplitude 1 add 0.005 per step, so 200 steps reach 1. TaskBegin set the animation
            // speed to 0, so only this scrub moves it.
            float amplitude = world.b2Input.values[Key.Up_Device] - world.b2Input.values[Key.Down_Device];
            float percentage = catering.animation["ws747"].normalizedTime;
            percentage += 0.25f * amplitude * Time.fixedDeltaTime;
            percentage = Mathf.Clamp(percentage, 0.0f, 1.0f);
            catering.animation["ws747"].normalizedTime = percentage;
            catering.animation.Play("ws747");
            // At the top, the "space" animation is rewound so extension starts from zero. The
            // camera is then locked to a fixed close view of the container for cart delivery.
            if (percentage >= 1.0f)
            {
                phase = Phase.ExtendPlatform;
                catering.animation["space"].normalizedTime = 0f;

                world.b2Camera.mode = Capture.B2Camera.Mode.Fixed;
                world.b2Camera.yawRange = new B2Range(90.0f, 270.0f);
                world.b2Camera.yaw = 210f;
                world.b2Camera.pitchRange = new B2Range(25.0f, 40.0f);
                world.b2Camera.pitch = 25f;
                world.b2Camera.distanceRange = new B2Range(3.0f, 3.0f);
                world.b2Camera.distance = 3f;
                world.b2Camera.Focus(catering.container.gameObject, true, true);

                world.audioManager.Stop("mechanical_01", catering.transform.root);
            }
        }

        private void OnExtendPlatform()
        {
            float amplitude = world.b2Input.values[Key.Up_Device] - world.b2Input.values[Key.Down_Device];
            float percentage = catering.animation["space"].normalizedTime;
            percentage += 0.25f * amplitude * Time.fixedDeltaTime;
            percentage = Mathf.Clamp(percentage, 0.0f, 1.0f);
            catering.animation["space"].normalizedTime = percentage;
            catering.animation.Play("space");
            // Full extension adds the first cart and completes the platform-raising step for the
            // tutorial.
            if (percentage >= 1.0f)
            {
                phase = Phase.DeliverCart;

                world.audioManager.Play("mechanical_02", catering.transform.root, false, 128);
                catering.AddCart();
                world.tutorialManager.Complete(Step.Type.Catering_RaisePlatform);

                world.audioManager.Stop("mechanical_03", catering.transform.root);
            }
        }

        private void OnDeliverCart()
        {
            // Input becomes a movement direction relative to the camera. The direction is
            // flattened to the ground plane so the camera's pitch does not push the cart
            // vertically.
            float forwardAxis = world.b2Input.values[Key.Up] - world.b2Input.values[Key.Down];
            float rightAxis = world.b2Input.values[Key.Right] - world.b2Input.values[Key.Left];
            Vector3 globalDirection = new Vector3(0.0f, 0.0f, 0.0f);
            globalDirection += forwardAxis * world.b2Camera.transform.forward;
            globalDirection += rightAxis * world.b2Camera.transform.right;
            globalDirection.y = 0.0f;
            catering.cart.Move(globalDirection);
            // Once the cart reaches local z 0.75, a five second linear iTween moves it along
            // transitAnchors. When the tween ends, iTween calls OnTransitCartComplete by name on
            // this gameObject.
            if (catering.cart.localPosition.z >= 0.75f)
            {
                phase = Phase.TransitCart;
                iTween.MoveTo(catering.cart.gameObject, iTween.Hash("path", transitAnchors.ToArray(), "time", 5f, "oncomplete", "OnTransitCartComplete", "oncompletetarget", gameObject, "easetype", iTween.EaseType.linear));
            }
        }

        /// <summary>
        /// Runs when a cart's tween ends. It counts and removes the cart, credits the catering
        /// achievements, then either adds the next cart or starts the retraction. Large types add 1
        /// per cart; any other type adds 0.
        /// </summary>
        private void OnTransitCartComplete()
        {
            receivedQuantity++;
            catering.RemoveCart(catering.cart);

            int trolleys = 0;
            switch (airplane.type)
            {
                case Vehicle.Type.Jumbo747:
                case Vehicle.Type.AirbusA380:
                case Vehicle.Type.AirbusA380F:
                    trolleys = 1;
                    break;
                case Vehicle.Type.Jumbo737:
                case Vehicle.Type.JetC550:
                default: break;
            }
            Data.Preferences.Global.AddAchievementValues(Data.Achievement.Type.ACH_CATER_BRONZE, trolleys);
            Data.Preferences.Global.AddAchievementValues(Data.Achievement.Type.ACH_CATER_SILVER, trolleys);
            Data.Preferences.Global.AddAchievementValues(Data.Achievement.Type.ACH_CATER_GOLD, trolleys);

            // Example: with target 3, the first two completions each add a new cart here. The
            // third moves on to ExtendPlatformInvert with the "space" animation set to fully
            // extended.
            if (receivedQuantity < targetQuantity)
            {
                phase = Phase.DeliverCart;
                catering.AddCart();
            }
            else
            {
                phase = Phase.ExtendPlatformInvert;
                catering.animation["space"].normalizedTime = 1f;
                world.tutorialManager.Complete(Step.Type.Catering_TransitCarts);
            }
        }

        private void OnExtendPlatformInvert()
        {
            // Same scrub as OnExtendPlatform, but the player must drive the animation down to 0.
            float amplitude = world.b2Input.values[Key.Up_Device] - world.b2Input.values[Key.Down_Device];
            float percentage = catering.animation["space"].normalizedTime;
            percentage += 0.25f * amplitude * Time.fixedDeltaTime;
            percentage = Mathf.Clamp(percentage, 0.0f, 1.0f);
            catering.animation["space"].normalizedTime = percentage;
            catering.animation.Play("space");
            if (percentage <= 0.0f)
            {
                phase = Phase.RisePlatformInvert;
                // Lowering starts from the top of the "ws747" animation.
                catering.animation["ws747"].normalizedTime = 1f;
            }
        }

        private void OnRisePlatformInvert()
        {
            float amplitude = world.b2Input.values[Key.Up_Device] - world.b2Input.values[Key.Down_Device];
            float percentage = catering.animation["ws747"].normalizedTime;
            percentage += 0.25f * amplitude * Time.fixedDeltaTime;
            percentage = Mathf.Clamp(percentage, 0.0f, 1.0f);
            catering.animation["ws747"].normalizedTime = percentage;
            catering.animation.Play("ws747");
            if (percentage <= 0.0f)
            {
                // If mission time has run out at the bottom, nothing completes and the phase stays
                // RisePlatformInvert, so this check repeats on each later call.
                if (world.mission.isTimesUp) { return; }
                phase = Phase.TaskCompleted;
                status = Status.Completed;
                operation.CompleteTask(Mission.Task.Type.Catering);
                catering.Disconnect(receiver);
                visible = false;
                receiver.visible = false;
                world.tutorialManager.Complete(Step.Type.Catering_RaisePlatformInvert);
            }
        }

        private void OnLoading()
        {
            // Format "0" rounds the percentage to a whole number. At 100 the phase moves to
            // LoadingFinished, which closes the task.
            world.uiManager.FindPopupBox(gameObject).content.text = Data.XML.Manager.Global.localization["Popup_Catering_Loading_Content"] + "\n(" + percentage.ToString("0") + "%)";
            if (percentage >= 100.0f) { phase = Phase.LoadingFinished; }
        }

        private void OnLoadingFinished()
        {
            // Waits until Unity's Time.time reaches nextLoading before closing the popup and
            // finishing.
            if (Time.time < nextLoading) { return; }

            world.uiManager.RemovePopupBoxes(gameObject as GameObject);
            phase = Phase.TaskCompleted;
            status = Status.Completed;
            operation.CompleteTask(Mission.Task.Type.Catering);
            catering.Disconnect(receiver);
            visible = false;
            receiver.visible = false;

            // A 737 credits 2 trolleys and a C550 credits 1; other types add 0.
            int trolleys = 0;
            switch (airplane.type)
            {
                case Vehicle.Type.Jumbo737:
                    trolleys = 2;
                    break;
                case Vehicle.Type.JetC550:
                    trolleys = 1;
                    break;
                default: break;
            }
            Data.Preferences.Global.AddAchievementValues(Data.Achievement.Type.ACH_CATER_BRONZE, trolleys);
            Data.Preferences.Global.AddAchievementValues(Data.Achievement.Type.ACH_CATER_SILVER, trolleys);
            Data.Preferences.Global.AddAchievementValues(Data.Achievement.Type.ACH_CATER_GOLD, trolleys);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // Sound is driven only while this minigame is active and time remains.
            if (!isVisible) { return; }
            if (world.mission.isTimesUp) { return; }

            SoundPitch();
            SoundPlay();
        }

        /// <summary>
        /// While an Up/Down device key is held in a platform phase, the matching loop starts if it
        /// is not already playing, and it stops on the frame the key is released. The rise phases
        /// use mechanical_01 and the extend phases use mechanical_03.
        /// </summary>
        public void SoundPlay()
        {
            switch(phase)
            {
                case Phase.RisePlatform:
                case Phase.RisePlatformInvert:
                    if (world.b2Input.GetKey(Key.Up_Device) || world.b2Input.GetKey(Key.Down_Device))
                    {
                        if (!world.audioManager.IsPlaying("mechanical_01", catering.transform.root)) { world.audioManager.Play("mechanical_01", catering.transform.root, true, 128); }
                    }
                    else if (world.b2Input.GetKeyUp(Key.Up_Device) || world.b2Input.GetKeyUp(Key.Down_Device))
                    {
                        if (world.audioManager.IsPlaying("mechanical_01", catering.transform.root)) { world.audioManager.Stop("mechanical_01", catering.transform.root); }
                    }
                    break;
                case Phase.ExtendPlatform:
                case Phase.ExtendPlatformInvert:
                    if (world.b2Input.GetKey(Key.Up_Device) || world.b2Input.GetKey(Key.Down_Device))
                    {
                        if (!world.audioManager.IsPlaying("mechanical_03", catering.transform.root)) { world.audioManager.Play("mechanical_03", catering.transform.root, true, 128); }
                    }
                    else if (world.b2Input.GetKeyUp(Key.Up_Device) || world.b2Input.GetKeyUp(Key.Down_Device))
                    {
                        if (world.audioManager.IsPlaying("mechanical_03", catering.transform.root)) { world.audioManager.Stop("mechanical_03", catering.transform.root); }
                    }
                    break;
            }
        }

        /// <summary>
        /// Sets the motor loop's pitch to the absolute input amplitude, so stronger input plays it
        /// faster. Only RisePlatform and ExtendPlatform adjust the pitch; the invert phases keep
        /// whatever pitch was last set.
        /// </summary>
        public void SoundPitch()
        {
            Airport2015.Gameplay.Audio.Sound sound;
            float pitch;
            switch (phase)
            {
                case Phase.RisePlatform:
                    sound = world.audioManager.Find("mechanical_01", catering.transform.root);
                    if (sound != null)
                    {
                        float amplitude = world.b2Input.values[Key.Up_Device] - world.b2Input.values[Key.Down_Device];
                        pitch = Mathf.Abs(amplitude);
                        world.audioManager.SetPitch(sound, pitch);
                    }
                    break;
                case Phase.ExtendPlatform:
                    sound = world.audioManager.Find("mechanical_03", catering.transform.root);
                    if (sound != null)
                    {
                        float amplitude = world.b2Input.values[Key.Up_Device] - world.b2Input.values[Key.Down_Device];
                        pitch = Mathf.Abs(amplitude);
                        world.audioManager.SetPitch(sound, pitch);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a root object under this minigame with an identity local transform. It then adds
        /// one child per position, in argument order, and appends each to transitAnchors, so that
        /// order becomes the tween path. Hash codes in the names keep each set distinct in the
        /// hierarchy.
        /// </summary>
        public void AddTransitAnchors(params Vector3[] localPositions)
        {
            GameObject root = new GameObject();
            root.name = "TransitAnchors (" + root.GetHashCode() + ")";
            root.transform.parent = this.transform;
            root.transform.localPosition = Vector3.zero;
            root.transform.localEulerAngles = Vector3.zero;
            root.transform.localScale = Vector3.one;
            for (int i = 0; i < localPositions.Length; i++)
            {
                GameObject anchor = new GameObject();
                anchor.name = "TransitAnchor[" + i + "] (" + root.GetHashCode() + ")";
                anchor.transform.parent = root.transform;
                anchor.transform.localPosition = localPositions[i];
                anchor.transform.localEulerAngles = Vector3.zero;
                anchor.transform.localScale = Vector3.one;
                transitAnchors.Add(anchor.transform);
            }
        }

        public override void TaskBegin()
        {
            base.TaskBegin();
            // The airplane type picks the flow; any type not listed leaves the phase as it was.
            switch (airplane.type)
            {
                case Vehicle.Type.Jumbo747:
                case Vehicle.Type.AirbusA380:
                case Vehicle.Type.AirbusA380F:
                    phase = Phase.RisePlatform;
                    receivedQuantity = 0;
                    // Integer Random.Range excludes 5, giving 2 to 4 carts.
                    targetQuantity = Random.Range(2, 5);
                    // Speed 0 stops the animations from advancing on their own, so only the phase
                    // handlers move them, through normalizedTime.
                    catering.animation["ws747"].speed = 0;
                    catering.animation["space"].speed = 0;
                    break;
                case Vehicle.Type.Jumbo737:
                case Vehicle.Type.JetC550:
                    phase = Phase.Loading;
                    loadingTime = 10.0f;
                    loadingRate = loadingTime / 3.0f;
                    nextLoading = World.time + loadingTime;
                    world.uiManager.AddPopupBox(PopupBox.Type.None,
                        Data.XML.Manager.Global.localization["Popup_Catering_Loading_Title"],
                        new GUIContent(Data.XML.Manager.Global.localization["Popup_Catering_Loading_Content"]), null,
                        gameObject, string.Empty);
                    break;
            }
        }

        /// <summary>
        /// The timed phases and TaskCompleted clear both boxes. Otherwise box 0 shows platform
        /// height. During the rise phases it is 3.0 plus 4.5 times the "ws747" progress, so 3.0 at
        /// the bottom, 7.5 at the top and 4.8 at progress 0.4. Other manual phases show the top
        /// value 7.5, and box 1 shows delivered against target carts.
        /// </summary>
        public void InfoBoxFixedUpdate()
        {
            switch(phase)
            {
                case Catering.Phase.Loading:
                case Catering.Phase.LoadingFinished:
                case Catering.Phase.TaskCompleted:
                    world.uiManager.infoBoxes[0].infoBoxString = string.Empty;
                    world.uiManager.infoBoxes[1].infoBoxString = string.Empty;
                    break;
                default:
                    switch (phase)
                    {
                        case Catering.Phase.RisePlatform:
                        case Catering.Phase.RisePlatformInvert:
                            float height = 3.0f + catering.animation["ws747"].normalizedTime * 4.5f;
                            world.uiManager.infoBoxes[0].infoBoxString = Data.XML.Manager.Global.localization["InfoBox_Catering_PlatformHeight"] + "\n" + height.ToString("0.0");
                            break;
                        default:
                            world.uiManager.infoBoxes[0].infoBoxString = Data.XML.Manager.Global.localization["InfoBox_Catering_PlatformHeight"] + "\n7.5";
                            break;
                    }
                    switch (phase)
                    {
                        default:
                            // The newline is prefixed to the received count before both numbers
                            // are passed to the localized template.
                            world.uiManager.infoBoxes[1].infoBoxString = string.Format(Data.XML.Manager.Global.localization["InfoBox_Catering_TrolleyCount"],
                                "\n" + receivedQuantity, targetQuantity);
                            break;
                    }
                    break;
            }
        }

        public override void Terminate()
        {
            base.Terminate();
        }

        #endregion
    }
}
