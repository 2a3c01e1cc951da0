/*
 * Runs the cargo minigame at a gate. On arrival gates the connected cargo transporter unloads its
 * dollies, and on departure gates it loads them. Init picks a target of one to three units and
 * attaches the receiver and anchors. TaskBegin chooses the ReceiveCargo or DeliverCargo phase from
 * the gate purpose and starts a 10 to 12 second timer. While connected, OnFixedConnected routes to
 * the phase handler, which shows a progress popup and, once the timer expires, moves cargo and
 * raises the received or delivered count. Those count setters decide completion, so the phase,
 * sounds, hints, visibility and vehicle control all change through property setters.
 */
using UnityEngine;

using Airport2015.Gameplay;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Tutorial;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.UI.Dialog;

namespace Airport2015.Gameplay.Minigame
{
    public class CargoTransporter : Base
    {
        #region Properties

        /// <summary>
        /// Changing the phase first stops the looping mechanical sound if the old phase was
        /// ReceiveCargo or DeliverCargo. It then starts the sound again if the new phase is one of
        /// those, so the loop plays only during the transfer phases. When hints are enabled, every
        /// assignment shows a hint keyed as the vehicle type and phase name, such as
        /// CargoTransporter_ReceiveCargo, even if the value is unchanged.
        /// </summary>
        public Phase phase
        {
            get { return _phase; }
            set
            {
                switch (phase)
                {
                    case Phase.ReceiveCargo:
                    case Phase.DeliverCargo:
                        world.audioManager.Stop("mechanical_03", cargoTransporter.transform.root);
                        break;
                }
                Debug.Log("Phase["+value+"] ("+name+")");
                _phase = value;
                switch (phase)
                {
                    case Phase.ReceiveCargo:
                    case Phase.DeliverCargo:
                        world.audioManager.Play("mechanical_03", cargoTransporter.transform.root, true, 128);
                        break;
                }
                if (Airport2015.Data.Preferences.Global.hintEnabled)
                {
                    string hint = Vehicle.Type.CargoTransporter.ToString() + "_" + _phase.ToString();
                    world.uiManager.AddDialogBox(Box.Alignment.Right, Data.XML.Manager.Global.ReadHint(hint));
                }
            }
        }

        /// <summary>
        /// Showing the minigame is refused, with a timed notice, while the airplane is still being
        /// marshalled. On arrival gates it is also refused unless the cargo transporter found in
        /// the world already carries cargo; departure gates add no condition. The local variable
        /// here shadows the cargoTransporter property and comes from world.FindVehicle, not from
        /// the receiver.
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
                Dynamic.CargoTransporter cargoTransporter = world.FindVehicle(Vehicle.Type.CargoTransporter) as Dynamic.CargoTransporter;
                switch (operation.gate.purpose)
                {
                    case Gate.Purpose.Arrival:
                        if (!cargoTransporter.hasCargo)
                        {
                            value = false;
                        }
                        break;
                    case Gate.Purpose.Departure:
                        break;
                }
                _visible = value;
            }
        }

        /// <summary>
        /// True only when the minigame is shown and the player currently drives a cargo
        /// transporter; OnFixedUpdate uses this to skip the info box otherwise.
        /// </summary>
        public override bool isVisible
        {
            get
            {
                if (!visible) { return false; }
                if (world.vehicle == null) { return false; }
                if (world.vehicle.type != Vehicle.Type.CargoTransporter) { return false; }
                return true;
            }
        }

        /// <summary>
        /// Each assignment plays the dolly sound and checks progress. Below targetQuantity the task
        /// goes back to Standby and WaitForSignal. At or above it the task completes, the
        /// transporter is disconnected, both this minigame and the receiver are hidden, and control
        /// returns to the cargo transporter. Unlike receivedQuantity, this path does not call
        /// operation.CompleteTask.
        /// </summary>
        public int deliveredQuantity
        {
            get { return _deliveredQuantity; }
            set 
            {
                _deliveredQuantity = value;
                Debug.Log("DeliveredQuantity: " + deliveredQuantity + "| TargetQuantity: " + targetQuantity + " (" + name + ")");
                world.audioManager.Play("dolly_01", cargoTransporter.transform.root, false, 128);
                if (deliveredQuantity < targetQuantity)
                {
                    status = Status.Standby;
                    phase = Phase.WaitForSignal;
                }
                else
                {
                    status = Status.Completed;
                    phase = Phase.TaskCompleted;
                    cargoTransporter.Disconnect(receiver);
                    visible = false;
                    receiver.visible = false;

                    world.Control(Vehicle.Type.CargoTransporter);
                }
            }
        }

        /// <summary>
        /// Works like deliveredQuantity, but for unloading. On reaching the target it also
        /// completes the Cargo task on the operation, queues every cargo center for trash and adds
        /// the received count to all three cargo achievements. Example: with target 2 and two
        /// loaded dollies, the first increment gives 1 and WaitForSignal, and the second gives 2
        /// and completes the task.
        /// </summary>
        public int receivedQuantity
        {
            get { return _receivedQuantity; }
            set
            {
                _receivedQuantity = value;
                Debug.Log("ReceivedQuantity: " + receivedQuantity + "| TargetQuantity: " + targetQuantity + " (" + name + ")");
                world.audioManager.Play("04CPT_crash", cargoTransporter.transform.root, false, 128);
                if (receivedQuantity < targetQuantity)
                {
                    status = Status.Standby;
                    phase = Phase.WaitForSignal;
                }
                else
                {
                    status = Status.Completed;
                    phase = Phase.TaskCompleted;
                    operation.CompleteTask(Mission.Task.Type.Cargo);
                    cargoTransporter.Disconnect(receiver);
                    visible = false;
                    receiver.visible = false;

                    foreach (Dynamic.CargoCenter cargoCenter in world.cargoCenters)
                    {
                        world.trash.Add(cargoCenter);
                    }

                    Data.Preferences.Global.AddAchievementValues(Data.Achievement.Type.ACH_CARGO_BRONZE, receivedQuantity);
                    Data.Preferences.Global.AddAchievementValues(Data.Achievement.Type.ACH_CARGO_SILVER, receivedQuantity);
                    Data.Preferences.Global.AddAchievementValues(Data.Achievement.Type.ACH_CARGO_GOLD, receivedQuantity);

                    world.Control(Vehicle.Type.CargoTransporter);
                }
            }
        }

        /// <summary>
        /// Timer progress from 0 to 100. Example: totalTime 10 with 4 seconds left gives (1 - 4/10)
        /// * 100 = 60. Before TaskBegin or after nextFinish, the clamp keeps the value in range.
        /// </summary>
        public float percentage
        {
            get
            {
                float value = (1 - ((nextFinish - World.time) / totalTime)) * 100.0f;
                value = Mathf.Clamp(value, 0.0f, 100.0f);
                return value;
            }
        }

        private CargoTransporter.Phase _phase;
        /// <summary>
        /// The vehicle connected to this minigame's receiver; the as cast yields null if that
        /// vehicle is not a Dynamic.CargoTransporter.
        /// </summary>
        protected Dynamic.CargoTransporter cargoTransporter
        {
            get { return receiver.sender.vehicle as Dynamic.CargoTransporter; }
        }

        #endregion

        #region Member

        private int _deliveredQuantity;
        private int _receivedQuantity;

        /// <summary>
        /// Number of cargo units to move; Init sets it to 1, 2 or 3.
        /// </summary>
        public int targetQuantity;
        /// <summary>
        /// Length of the transfer timer in seconds, set by TaskBegin.
        /// </summary>
        public float totalTime;
        /// <summary>
        /// The World.time at which the current transfer finishes; the phase handlers compare
        /// against it and percentage derives from it.
        /// </summary>
        public float nextFinish;

        #endregion

        #region MonoBehaviour Functions

        public override void Awake()
        {
            base.Awake();
            _phase = Phase.None;
        }

        public override void Init()
        {
            // Unity's integer Random.Range excludes the maximum, so this yields 1, 2 or 3.
            targetQuantity = Random.Range(1, 4);
            switch (operation.gate.purpose)
            {
                case Gate.Purpose.Arrival:
                    status = Status.None;
                    _deliveredQuantity = 0;
                    break;
                case Gate.Purpose.Departure:
                    status = Status.Standby;
                    _receivedQuantity = 0;
                    break;
            }
            AddReceiver(new Vector3(0.0f, 0.4f, 0.0f), Vector3.zero, new Vector3(0.6f, 0.8f, 1.0f) * 1.5f, 
                Vehicle.Type.CargoTransporter, new B2Range(-15.0f, 15.0f), true, null);
            AddFixedAnchor(new Vector3(6.2f, 2.7f, -7.2f), new Vector3(14.0f, 320.0f, 0f));
            AddAdjustAnchor(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));
            // This goes through the visible setter, which on arrival gates queries the world's
            // cargo transporter.
            visible = false;
        }

        public override void OnDraw()
        {
        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
            // Info boxes are written only while this minigame is active and the mission time has
            // not run out.
            if (!isVisible) { return; }
            if (world.mission.isTimesUp) { return; }
            InfoBoxFixedUpdate();
        }

        protected override void OnFixedConnected()
        {
            // Only the two transfer phases do work; in None, WaitForSignal and TaskCompleted a
            // connection does nothing.
            switch(phase)
            {
                case Phase.ReceiveCargo:
                    OnReceiveCargo();
                    break;
                case Phase.DeliverCargo:
                    OnDeliverCargo();
                    break;
            }
        }

        private void OnReceiveCargo()
        {
            // The popup text is refreshed on every call so the percentage counts up while waiting;
            // the format "###." drops the decimals.
            world.uiManager.FindPopupBox(gameObject).content.text = Data.XML.Manager.Global.localization["Popup_Cargo_Unloading_Content"] +
                "\n(" + percentage.ToString("###.") + "%)";
            // Cargo moves only after the timer set in TaskBegin has expired.
            if (World.time < nextFinish) { return; }

            world.uiManager.RemovePopupBoxes(gameObject as GameObject);
            // Each loaded dolly is emptied and counted through the receivedQuantity setter, so
            // completion fires on the increment that reaches targetQuantity. Once any dolly is
            // counted, the phase leaves ReceiveCargo and this handler is no longer dispatched.
            foreach (Dynamic.CargoDolly cargoDolly in cargoTransporter.dollies)
            {
                if (!cargoDolly.hasCargo) { continue; }
                cargoDolly.RemoveCargo();
                this.receivedQuantity++;
            }
        }

        private void OnDeliverCargo()
        {
            world.uiManager.FindPopupBox(gameObject).content.text = Data.XML.Manager.Global.localization["Popup_Cargo_Loading_Content"]
                + "\n(" + percentage.ToString("###.") + "%)";
            if (World.time < nextFinish) { return; }

            world.uiManager.RemovePopupBoxes(gameObject as GameObject);
            // Loads the first targetQuantity dollies in order, so the transporter needs at least
            // that many dollies. Each earlier increment leaves the phase at WaitForSignal, and the
            // last one completes the task.
            for (int i = 0; i < targetQuantity; i++)
            {
                cargoTransporter.dollies[i].AddCargo(new Vector3(0.0f, 0.3f, 0.0f), new Vector3(0.0f, 90f, 0.0f), Vector3.one);
                deliveredQuantity++;
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Starts a transfer. The gate purpose picks the phase and the popup. The counters are
        /// reset through their fields, so no sound or completion check runs. A timer of 10 to 12
        /// seconds then begins.
        /// </summary>
        public override void TaskBegin()
        {
            base.TaskBegin();
            switch (operation.gate.purpose)
            {
                case Gate.Purpose.Arrival:
                    phase = Phase.ReceiveCargo;
                    world.uiManager.AddPopupBox(PopupBox.Type.None,
                        Data.XML.Manager.Global.localization["Popup_Cargo_Title"],
                        new GUIContent(Data.XML.Manager.Global.localization["Popup_Cargo_Unloading_Content"]), null,
                        gameObject, string.Empty);
                    break;
                case Gate.Purpose.Departure:
                    phase = Phase.DeliverCargo;
                    world.uiManager.AddPopupBox(PopupBox.Type.None,
                        Data.XML.Manager.Global.localization["Popup_Cargo_Title"],
                        new GUIContent(Data.XML.Manager.Global.localization["Popup_Cargo_Loading_Content"]), null,
                        gameObject, string.Empty);
                    break;
            }
            _deliveredQuantity = 0;
            _receivedQuantity = 0;
            totalTime = Random.Range(10f, 12f);
            nextFinish = World.time + totalTime;
        }

        /// <summary>
        /// Writes the gate instruction into the first info box and clears the second. The localized
        /// templates take the gate id and its first character in opposite orders for arrival and
        /// departure, and Substring(0, 1) needs a non-empty gate id.
        /// </summary>
        public void InfoBoxFixedUpdate()
        {
            string infoBoxString = string.Empty;
            if (operation.gate.purpose == Gate.Purpose.Arrival)
            {
                infoBoxString = string.Format(Data.XML.Manager.Global.localization["InfoBox_CargoTransporter_Arrival"], operation.gate.id, operation.gate.id.Substring(0, 1));
            }
            if (operation.gate.purpose == Gate.Purpose.Departure)
            {
                infoBoxString = string.Format(Data.XML.Manager.Global.localization["InfoBox_CargoTransporter_Departure"], operation.gate.id.Substring(0, 1), operation.gate.id);
            }
            world.uiManager.infoBoxes[0].infoBoxString = infoBoxString;
            world.uiManager.infoBoxes[1].infoBoxString = string.Empty;
        }

        public override void Terminate()
        {
            base.Terminate();
        }

        #endregion

        #region Enum

        /// <summary>
        /// Awake sets None. WaitForSignal follows a transfer that fell short of the target, and
        /// TaskCompleted follows one that reached it.
        /// </summary>
        public enum Phase
        { 
            None,
            WaitForSignal,
            ReceiveCargo,
            DeliverCargo,
            TaskCompleted
        }


        #endregion
    }
}
