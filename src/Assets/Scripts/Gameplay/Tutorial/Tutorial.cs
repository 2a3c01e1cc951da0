/*
 * Runs a scripted tutorial as a queue of steps, and the step at the front of the queue is the
 * active one. Apply loads steps by id and starts the front one through Begin. Begin applies that
 * step's input locks or menu states, replaces the dialog box and may start the repeating
 * WaitAndPoint pulse. Other game code reports player actions through Complete. When the reported
 * type matches the front step, that step's delay is loaded into counter, and CountDown calls Next
 * from the fixed update once the delay runs out. Next stops the pulse, drops the front step and
 * begins the following one, or clears the dialogs when the queue is empty.
 */
using Airport2015;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.UI;
using Airport2015.Gameplay.UI.Dialog;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Airport2015.Gameplay.Tutorial
{
    /// <summary>
    /// Holds the step queue and the countdown that Complete, CountDown and Next share. Awake must
    /// run before Init or Apply, because it creates the list they use.
    /// </summary>
    public class Manager : B2Base
    {
        /// <summary>
        /// a list of tutorial steps
        /// </summary>
        public List<Step> steps;

        /// <summary>
        /// <para>-1 :: none</para>
        /// <para>any other :: counting down seconds</para>
        /// </summary>
        public float counter;

        /// <summary>
        /// The active step is always steps[0], or null when the queue is empty, so any code that
        /// reads step.id needs at least one step queued.
        /// </summary>
        public Step step
        {
            get
            {
                return steps.Count == 0 ? null : steps[0];
            }
        }

        public override void Awake()
        {
            base.Awake();
            steps = new List<Step>();
        }

        public override void Init()
        {
            counter = -1.0f;
            base.Init();
            // Clear empties any steps left from an earlier run; it relies on the list that Awake
            // created.
            Clear();
        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
            CountDown();
        }

        private void CountDown()
        {
            // -1 is the idle marker. It is only ever assigned exactly, so this float equality test
            // is reliable.
            if (counter == -1.0f) return;
            // Clamping at zero makes the equality test below hit exactly. With counter 0.5 and a
            // fixed step of 0.02, counter reaches 0 after about 25 fixed updates instead of
            // stepping past it to a small negative value. A Delay of 0, or any negative value
            // other than -1, therefore advances on the next fixed update.
            counter = Mathf.Max(0.0f, counter - Time.fixedDeltaTime);
            if (counter == 0.0f)
            {
                // The counter goes back to idle before Next runs. If it were not reset, counter
                // would stay at 0 and Next would fire again on every fixed update, running through
                // the whole queue.
                counter = -1.0f;
                Next();
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// clear the step list
        /// </summary>
        public void Clear()
        {
            counter = -1.0f;
            steps.Clear();
        }

        /// <summary>
        /// initialize the tutorial steps
        /// </summary>
        /// <param name="_ids">step identification</param>
        public void Apply(params string[] _ids)
        {
            // Steps are appended, so any steps still queued stay in front, and Clear must be
            // called first to replace a tutorial. Begin runs on the front step, which is the first
            // new step only when the queue was empty.
            foreach (string _id in _ids)
                steps.Add(Data.XML.Manager.Global.ReadTutorialStep(_id));
            Begin(step);
        }

        public void Complete(Step.Type _type)
        {
            // Only the front step can be completed, and a report for any other type is ignored.
            // For example, Complete(UI_Trophy) does nothing while the front step waits for
            // Dialog_Close.
            if (steps.Count == 0) return;
            if (step.type == _type)
            {
                Debug.Log("Complete (" + _type + ")");
                // Setting type to None turns later reports of the same action into no-ops, so the
                // delay is loaded once and is not restarted.
                step.type = Step.Type.None;
                Delay(step.delay);
            }
        }

        public void Delay(float _time)
        {
            // Any value other than -1 starts the countdown, and -1 leaves it idle. Calling this
            // while a countdown runs replaces the remaining time.
            counter = _time;
        }

        public void Next()
        {
            // Next expects a queued step, since step.id reads steps[0]. These ids are the ones
            // whose Begin starts the WaitAndPoint pulse. The pulse starts a fresh copy of itself
            // on every cycle, so it is stopped by name here before its step leaves the queue.
            switch (step.id)
            {
                case "C2":
                case "C3":
                case "D1":
                case "D2":
                case "D5":
                case "G1":
                case "G2":
                case "G3":
                case "H1":
                case "H2":
                    StopCoroutine("WaitAndPoint");
                    break;
            }

            // Removing the front entry makes the following step the active one that Begin
            // receives.
            steps.RemoveAt(0);
            if (steps.Count > 0)
            {
                Debug.Log("Next Step[" + step.id + "]");
                Begin(step);
            }
            else
            {
                Debug.Log("Tutorial Completed");
                // With no steps left, every open dialog box is handed to world.trash, including
                // the dialog of the step that just finished.
                foreach (Box _box in world.uiManager.dialogBoxes)
                    world.trash.Add(_box);
            }
        }

        public void Begin(Step _step)
        {
            // Per-step setup runs before the dialog is replaced. D1 turns off the movement,
            // stabilize, brake and camera keys. D3 turns the camera keys back on, D4 the movement
            // keys and brake, and E2 stabilize, so a tutorial run as D1, D3, D4, E2 unlocks the
            // controls in stages.
            switch (_step.id)
            {
                case "C2":
                case "C3":
                case "G1":
                case "G2":
                case "H1":
                    StartCoroutine("WaitAndPoint");
                    break;
                case "D1":
                    // These keys stay off until a later step sets them true again; Clear does not
                    // restore them.
                    List<Key> _keys = new List<Key>()
                    {
                        Key.Up,
                        Key.Down,
                        Key.Left,
                        Key.Right,
                        Key.Stabilize,
                        Key.Brake,
                        Key.Left_Camera,
                        Key.Right_Camera,
                    };
                    foreach (Key _key in _keys)
                        world.b2Input.actives[_key] = false;
                    StartCoroutine("WaitAndPoint");
                    break;
                case "D2":
                    // The Resource menu is forced open by marking its button Down and raising its
                    // toggle. This exposes the Catering entry that the D2 case of WaitAndPoint
                    // points at.
                    world.uiManager.machineMenu.buttons["Resource"].status = Button.Status.Down;
                    world.uiManager.machineMenu.OnToggleDown("Resource");
                    StartCoroutine("WaitAndPoint");
                    break;
                case "D3":
                    _keys = new List<Key>() { Key.Left_Camera, Key.Right_Camera };
                    foreach (Key _key in _keys)
                        world.b2Input.actives[_key] = true;
                    break;
                case "D4":
                    _keys = new List<Key>()
                    {
                        Key.Up,
                        Key.Down,
                        Key.Left,
                        Key.Right,
                        Key.Brake,
                    };
                    foreach (Key _key in _keys)
                        world.b2Input.actives[_key] = true;
                    break;
                case "D5":
                    StartCoroutine("WaitAndPoint");
                    break;
                case "E2":
                    _keys = new List<Key>(){ Key.Stabilize };
                    foreach (Key _key in _keys)
                        world.b2Input.actives[_key] = true;
                    break;
                case "G3":
                    // This works like D2 but for the Passenger menu, exposing the JetBridge entry
                    // that the G3 case of WaitAndPoint points at.
                    world.uiManager.machineMenu.buttons["Passenger"].status = Button.Status.Down;
                    world.uiManager.machineMenu.OnToggleDown("Passenger");
                    StartCoroutine("WaitAndPoint");
                    break;
                case "H2":
                    // The trophy board is moved to entry 42. The H2 case of WaitAndPoint looks up
                    // the same entry to place the pulse on its reward button.
                    world.uiManager.trophy.GoTo(42);
                    StartCoroutine("WaitAndPoint");
                    break;
            }
            // Every existing dialog box is trashed on each step change, so only the new step's
            // dialog remains. A step with no messages leaves no dialog at all.
            foreach (Box _box in world.uiManager.dialogBoxes)
                world.trash.Add(_box);
            if (_step.propsDialog.messages.Count == 0) return;
            world.uiManager.AddDialogBox(_step.propsDialog);
        }

        /// <summary>
        /// Each case waits, then starts a fresh copy of itself before doing its work. The pulse
        /// therefore repeats about once a second, or every 0.2 s for D3, until Next stops it by
        /// name. Because the successor starts before the early breaks, a missing target only skips
        /// one pulse while the loop keeps polling. step.id is read on every cycle, so the pulse
        /// follows whichever step is at the front.
        /// </summary>
        private IEnumerator WaitAndPoint()
        {
            switch (step.id)
            {
                case "C2":
                case "G1":
                    yield return new WaitForSeconds(1.0f);
                    StartCoroutine("WaitAndPoint");
                    // This points at the gate of the first mission's terminal operation; when
                    // there is no such operation, this cycle emits nothing.
                    Operation _operation = world.missionManager.missions[0].FindOperation(Operation.Location.Terminal);
                    if (_operation == null) break;
                    Vector2 _point = Camera.main.WorldToScreenPoint(_operation.gate.position);
                    // WorldToScreenPoint measures y from the bottom of the screen, while GUI
                    // drawing measures it from the top, so y is flipped. For example, a gate at
                    // screen y 100 on a 1080-high screen gives 980.
                    _point.y = Screen.height - _point.y;
                    _point = MultipleScreens.Rescale(_point, true);
                    world.uiManager.particleSystem.Emit(Resources.Load("UI/Particles/ripple") as Texture2D, _point, 1.0f, 2.0f, 1.0f, 0.0f, 0.0f, false, Vector2.zero, 0.0f);
                    break;
                case "C3":
                case "G2":
                    yield return new WaitForSeconds(1.0f);
                    StartCoroutine("WaitAndPoint");
                    string _id = world.missionManager.missions[0].id;
                    // Both the mission box and its Play button must exist before the pulse is
                    // placed.
                    if (!world.uiManager.levelMap.missionBoxes.ContainsKey(_id)) break;
                    if (!world.uiManager.levelMap.missionBoxes[_id].buttons.ContainsKey("Play")) break;
                    MissionBox _missionBox = world.uiManager.levelMap.missionBoxes[_id];
                    // The point uses fixed offsets from the mission box's corner: a box at left
                    // 100, top 50 gives (175, 485).
                    _point = new Vector2(_missionBox.left + 75.0f, _missionBox.top + 435.0f);
                    world.uiManager.particleSystem.Emit(Resources.Load("UI/Particles/ripple") as Texture2D, _point, 1.0f, 2.0f, 1.0f, 0.0f, 0.0f, false, Vector2.zero, 0.0f);
                    break;
                case "D1":
                    yield return new WaitForSeconds(1.0f);
                    StartCoroutine("WaitAndPoint");
                    if (world.uiManager.operationTabs.Count == 0) break;
                    TaskItem _item = world.uiManager.operationTabs[0].taskDropdown.taskItems[0];
                    // The pulse goes on the first task item of the first operation tab, 20% across
                    // its width and halfway down its height.
                    _point = new Vector2(_item.left + _item.width * 0.2f, _item.top + _item.height * 0.5f);
                    world.uiManager.particleSystem.Emit(Resources.Load("UI/Particles/ripple") as Texture2D, _point, 1.0f, 2.0f, 1.0f, 0.0f, 0.0f, false, Vector2.zero, 0.0f);
                    break;
                case "D2":
                    yield return new WaitForSeconds(1.0f);
                    StartCoroutine("WaitAndPoint");
                    if (!world.uiManager.machineMenu.buttons.ContainsKey("Resource")) break;
                    MachineDropdown _cateringDropDown = world.uiManager.machineMenu.buttons["Resource"] as MachineDropdown;
                    if (!_cateringDropDown.buttons.ContainsKey("Catering")) break;
                    _point = _cateringDropDown.buttons["Catering"].center;
                    world.uiManager.particleSystem.Emit(Resources.Load("UI/Particles/ripple") as Texture2D, _point, 1.0f, 2.0f, 1.0f, 0.0f, 0.0f, false, Vector2.zero, 0.0f);
                    break;
                case "D3":
                    yield return new WaitForSeconds(0.2f);
                    StartCoroutine("WaitAndPoint");
                    // Here the point comes from a named transition value rather than from a UI
                    // element's rect.
                    _point = B2Transitions.Manager.Find("Drag_1").vector2Value;
                    world.uiManager.particleSystem.Emit(Resources.Load("UI/Particles/ripple") as Texture2D, _point, 1.5f, 0.0f, 0.5f, 0.0f, 0.0f, false, Vector2.zero, 0.0f);
                    break;
                case "D5":
                    yield return new WaitForSeconds(1.0f);
                    StartCoroutine("WaitAndPoint");
                    // Half the mask's size is added to its anchored position.
                    _point = world.uiManager.minimap.mask.rectTransform.anchoredPosition + world.uiManager.minimap.mask.rectTransform.sizeDelta / 2.0f;
                    world.uiManager.particleSystem.Emit(Resources.Load("UI/Particles/ripple") as Texture2D, _point, 2.0f, 4.0f, 1.0f, 0.0f, 0.0f, false, Vector2.zero, 0.0f);
                    break;
                case "G3":
                    yield return new WaitForSeconds(1.0f);
                    StartCoroutine("WaitAndPoint");
                    if (!world.uiManager.machineMenu.buttons.ContainsKey("Passenger")) break;
                    MachineDropdown _passengerDropDown = world.uiManager.machineMenu.buttons["Passenger"] as MachineDropdown;
                    if (!_passengerDropDown.buttons.ContainsKey("JetBridge")) break;
                    _point = _passengerDropDown.buttons["JetBridge"].center;
                    world.uiManager.particleSystem.Emit(Resources.Load("UI/Particles/ripple") as Texture2D, _point, 1.0f, 2.0f, 1.0f, 0.0f, 0.0f, false, Vector2.zero, 0.0f);
                    break;
                case "H1":
                    yield return new WaitForSeconds(1.0f);
                    StartCoroutine("WaitAndPoint");
                    _point = world.uiManager.buttons["Trophy"].center;
                    world.uiManager.particleSystem.Emit(Resources.Load("UI/Particles/ripple") as Texture2D, _point, 1.0f, 2.0f, 1.0f, 0.0f, 0.0f, false, Vector2.zero, 0.0f);
                    break;
                case "H2":
                    yield return new WaitForSeconds(1.0f);
                    StartCoroutine("WaitAndPoint");
                    UI.Trophy.TrophyBox _trophyBox = world.uiManager.trophy.Find(42);
                    // The board origin, plus the box's offset, plus the reward button's own
                    // position and half its size, gives the centre of the reward button in GUI
                    // coordinates.
                    _point = new Vector2(world.uiManager.trophy.trophyBoardRect.x + _trophyBox.x + _trophyBox.rewardButtonRect.x + _trophyBox.rewardButtonRect.width / 2.0f,
                    world.uiManager.trophy.trophyBoardRect.y + _trophyBox.y + _trophyBox.rewardButtonRect.y + _trophyBox.rewardButtonRect.height / 2.0f);
                    world.uiManager.particleSystem.Emit(Resources.Load("UI/Particles/ripple") as Texture2D, _point, 1.0f, 2.0f, 1.0f, 0.0f, 0.0f, false, Vector2.zero, 0.0f);
                    break;
            }
        }
    }

    /// <summary>
    /// A tutorial step. Its id selects the setup in Begin and the pulse in WaitAndPoint, type is
    /// the action that Complete waits for, and delay is the number of seconds between completion
    /// and Next.
    /// </summary>
    public class Step
    {
        /// <summary>
        /// Values run from 0 for Dialog_Close to 17 for Catering_TransitCarts.
        /// Catering_RaisePlatformInvert is set to 25 and Garage_Overview_JetBridge back to 18, so
        /// the garage, jet bridge and trophy members take 18 to 24 and no two members share a
        /// value.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// None marks a step that is already completed; Complete matches it only when it is
            /// called with None itself.
            /// </summary>
            None = -1,
            /// <summary>
            /// waiting for player to click a button to close a dialog
            /// </summary>
            Dialog_Close,
            /// <summary>
            /// waiting for camera panning finished
            /// </summary>
            Camera_Panning,
            /// <summary>
            /// waiting for camera zooming finished
            /// </summary>
            Camera_Zoom,
            /// <summary>
            /// waiting for user to move vehicle
            /// </summary>
            Vehicle_Movement,
            /// <summary>
            /// waiting for vehicle to reach a certain point
            /// </summary>
            Vehicle_HitReceiver,
            /// <summary>
            /// waiting for vehicle to move to a certain point
            /// </summary>
            Vehicle_ReachReceiver,
            /// <summary>
            /// waiting for vehicle to attach with another transporting vehicle
            /// </summary>
            Vehicle_Connect,
            /// <summary>
            /// waiting for user to click next button within the level map
            /// </summary>
            LevelMap_Next,
            /// <summary>
            /// waiting for user to click preview carrer mission marker
            /// </summary>
            LevelMap_CarrerMissionMarker,
            /// <summary>
            /// waiting for user to click random mission marker
            /// </summary>
            LevelMap_RandomMissionMarker,
            /// <summary>
            /// waiting for user to click accept button
            /// </summary>
            LevelMap_Accept,
            /// <summary>
            /// waiting for user to click any operation tab
            /// </summary>
            UI_OperationTab,
            /// <summary>
            /// waiting for user to extend the jetbridge to pull up an airplane
            /// </summary>
            UI_JetBridge,
            /// <summary>
            /// waiting for user to raise catering vehicle's platform
            /// </summary>
            UI_Catering,
            /// <summary>
            /// waiting for user to click on any item within the upgrade panel
            /// </summary>
            UI_CheckInHangar,
            /// <summary>
            /// waiting for user to click the trophy button
            /// </summary>
            UI_Trophy,
            /// <summary>
            /// waiting for player to raise the platform
            /// </summary>
            Catering_RaisePlatform,
            /// <summary>
            /// waiting for player to transit carts to airplane
            /// </summary>
            Catering_TransitCarts,
            /// <summary>
            /// waiting for player to raise the platform
            /// </summary>
            Catering_RaisePlatformInvert = 25,
            /// <summary>
            /// waiting for user to select jetbridge in the upgrade panel
            /// </summary>
            Garage_Overview_JetBridge = 18,
            /// <summary>
            /// waiting for user to click return button
            /// </summary>
            Garage_Overview_Return,
            /// <summary>
            /// waiting for user to click upgrade button
            /// </summary>
            Garage_Individual_Upgrade,
            /// <summary>
            /// waiting for user to click back button
            /// </summary>
            Garage_Individual_Back,
            /// <summary>
            /// waiting for player to confirm upgrade
            /// </summary>
            Garage_UpgradeConfirm,
            /// <summary>
            /// waiting for player to control jetbridge
            /// </summary>
            JetBridge_Control,
            /// <summary>
            /// waiting for user to click reward button
            /// </summary>
            Trophy_Reward,
        }

        public string id;
        public Type type;
        /// <summary>
        /// Begin reads messages from this dialog, so it must be assigned before the step is begun.
        /// </summary>
        public Airport2015.Properties.Dialog propsDialog;
        /// <summary>
        /// Seconds between a matching Complete and Next, counted down in fixed updates.
        /// </summary>
        public float delay;

        /// <summary>
        /// With these defaults, an empty id matches no case in Begin or WaitAndPoint, and a delay
        /// of 0 makes Next run on the fixed update after Complete.
        /// </summary>
        public Step()
        {
            id = string.Empty;
            type = Type.None;
            delay = 0.0f;
        }
    }
}
