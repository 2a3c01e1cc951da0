/*
 * Runs the passenger bus minigame for one gate operation. TaskBegin compares whether the bus
 * vehicle already carries passengers with the havePassenger flag. It then starts a timed boarding,
 * starts a timed dropoff, or shows a popup pointing the player elsewhere and disconnects the bus.
 * While the bus stays connected, OnFixedConnected dispatches on phase: a 10-second progress popup
 * runs, then a finish step. Boarding marks the bus as loaded and leaves the task open. Dropoff
 * unloads it, completes the Passenger task, adds achievement values and queues the bus stations
 * for trash.
 */
namespace Airport2015.Gameplay.Minigame {
  using Type = Airport2015.Data.Achievement.Type;
  using static Airport2015.Data.Preferences;
  using Airport2015.Data.XML;
  using XML = Airport2015.Data.XML;
  using Airport2015.Gameplay.Dynamic;
  using Airport2015.Gameplay.Mission;
  using Airport2015.Gameplay.UI;
  using Airport2015.Gameplay.UI.Dialog;
  using UnityEngine;

  public class PassengerBus : Base {
    public enum Phase {
      None,
      TaskBegin,
      Boarding,
      BoardingFinished,
      Dropoff,
      DropoffFinished,
      TaskCompleted
    }

    /// <summary>
    /// Awake writes this field directly so the initial None phase skips the logging and hint dialog
    /// of the phase setter.
    /// </summary>
    private Phase _phase;
    /// <summary>
    /// Length of a boarding or dropoff in seconds; percentage divides by it.
    /// </summary>
    private float boardingTime;
    /// <summary>
    /// World.time at which the current boarding or dropoff reaches 100 percent.
    /// </summary>
    private float nextBoarding;
    /// <summary>
    /// Both finish handlers return early while Unity's Time.time is below this, whereas progress is
    /// measured against World.time.
    /// </summary>
    public float nextFinish;

    /// <summary>
    /// Compared with the bus's hasPassenger in TaskBegin: true with an empty bus starts boarding,
    /// false with a loaded bus starts dropoff.
    /// </summary>
    public bool havePassenger;

    /// <summary>
    /// Looked up again on every access; the as-cast yields null if the found vehicle is not a
    /// Dynamic.PassengerBus.
    /// </summary>
    protected Dynamic.PassengerBus passengerBus {
      get { return world.FindVehicle(Vehicle.Type.PassengerBus) as Dynamic.PassengerBus; }
    }

    protected Dynamic.PassengerStair passengerStair {
      get { return world.FindVehicle(Vehicle.Type.PassengerStair) as Dynamic.PassengerStair; }
    }

    public Phase phase {
      get { return _phase; }
      // Every assignment through this property logs and, when hints are on, shows the hint keyed
      // by vehicle type and phase, for example "PassengerBus_Boarding".
      set {
        Debug.Log("Phase[" + value + "] (" + name + ")");
        _phase = value;
        if (Global.hintEnabled) {
          var msg = Vehicle.Type.PassengerBus.ToString() + "_" + _phase;
          world.uiManager.AddDialogBox(Box.Alignment.Right, XML.Manager.Global.ReadHint(msg));
        }
      }
    }

    public override bool visible {
      get { return _visible; }
      set {
        // While the airplane is still being marshalled, showing is refused and a 5-second message
        // is shown instead.
        if (value == true && airplane != null && airplane.isMarshalling == true) {
          var message = new Message(Message.Emotion.Gentle,
            XML.Manager.Global.localization["Popup_FollowmeFirst"],
            5.0f, Message.EventType.Timer);
          world.uiManager.AddDialogBox(
            Box.Alignment.Right, new System.Collections.Generic.List<Message>{ message });
          value = false;
        }
        // Once the Passenger task is completed the receiver stays hidden whatever was requested.
        if (operation.IsTaskCompleted(Task.Type.Passenger) == true)
          value = false;

        var bus = world.FindVehicle(Vehicle.Type.PassengerBus) as Dynamic.PassengerBus;
        // At the airplane or stair, an arrival needs an empty bus and a departure a loaded one; at
        // a bus station it is the reverse. Example: arrival gate, body is an Airplane, bus already
        // loaded, so it is hidden.
        if (body as Airplane != null|| body as Dynamic.PassengerStair != null) {
          switch (operation.gate.purpose) {
            case Gate.Purpose.Arrival:
              if (bus. hasPassenger == true)
                value = false;
              break;
            case Gate.Purpose.Departure:
              if (bus.hasPassenger == false)
                value = false;
              break;
          }
        } else if (body as BusStation != null) {
          switch (operation.gate.purpose) {
            case Gate.Purpose.Arrival:
              if (bus.hasPassenger == false)
                value = false;
              break;
            case Gate.Purpose.Departure:
              if (bus.hasPassenger == true)
                value = false;
              break;
          }
        }
        // Stores the request only after all the overrides above have had their say.
        _visible = value;
      }
    }

    /// <summary>
    /// Adds to visible the requirement that the player is currently driving the passenger bus.
    /// </summary>
    public override bool isVisible {
      get {
        if (!visible) return false;
        if (world.vehicle == null) return false;
        if (world.vehicle.type != Vehicle.Type.PassengerBus)
          return false;
        return true;
      }
    }

    public float percentage {
      get {
        // Example: boardingTime 10, started at t0 so nextBoarding is t0+10; at World.time t0+4
        // this gives (1 - 6/10) * 100 = 40, and the clamp holds it at 100 after t0+10.
        var percentage = (1.0f - (nextBoarding - World.time) / boardingTime) * 100;
        percentage = Mathf.Clamp(percentage, 0, 100);
        return percentage;
      }
    }

    public override void Awake() {
      base.Awake();

      _phase = Phase.None;
    }

    public override void Init() {
      base.Init();

      // Receiver box is the base size scaled by 1.5, that is 1.5 by 1.89 by 6.
      AddReceiver(new Vector3(0.0f, 0.63f, 0.0f), Vector3.zero, new Vector3(1.0f, 1.26f, 4.0f) * 1.5f,
                  Vehicle.Type.PassengerBus,
                  new B2Range(-10, 10));

      AddFixedAnchor(new Vector3(6.2f, 2.7f, -7.2f), new Vector3(14f, 320f, 0f));
      AddAdjustAnchor(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));
      visible = false;
    }

    public override void OnDraw() { }

    public override void OnFixedUpdate() {
      base.OnFixedUpdate();

      // The info box text is refreshed only while the bus is the active vehicle and mission time
      // remains.
      if (!isVisible) return;
      if (world.mission.isTimesUp) return;

      InfoBoxFixedUpdate();
    }

    /// <summary>
    /// Only the four timed phases have handlers; None, TaskBegin and TaskCompleted do nothing while
    /// connected.
    /// </summary>
    protected override void OnFixedConnected() {
      switch (phase) {
        case Phase.Boarding:
          OnBoarding();
          break;
        case Phase.BoardingFinished:
          OnBoardingFinish();
          break;
        case Phase.Dropoff:
          OnDropoff();
          break;
        case Phase.DropoffFinished:
          OnDropoffFinish();
          break;
      }
    }

    public override void OnUpdate() {
      base.OnUpdate();
    }

    public override void TaskBegin() {
      Debug.Log("Task (PassengerBus) Begin");
      phase = Phase.TaskBegin;

      var airplane = vehicle as Airplane;
      // Neither start method changes hasPassenger, so at most one of these two branches runs.
      if (passengerBus.hasPassenger == false && havePassenger == true)
        OnBoardingStart();
      if (passengerBus.hasPassenger == true && havePassenger == false)
        OnDropoffStart();

      // Neither side has passengers to exchange: an arrival sends the player to the airplane, a
      // departure to the bus station.
      if (passengerBus.hasPassenger == false && havePassenger == false) {
        switch (operation.gate.purpose) {
          case Gate.Purpose.Arrival:
            world.uiManager.AddPopupBox(PopupBox.Type.Confirm,
              XML.Manager.Global.localization["Popup_Passenager_Notice_Title"],
              new GUIContent(XML.Manager.Global.localization["Popup_Passenager_Notice_GoToAirplane"]),
              new[] { XML.Manager.Global.localization["Popup_OK"] },
              gameObject, string.Empty);
            break;
          case Gate.Purpose.Departure:
            world.uiManager.AddPopupBox(PopupBox.Type.Confirm, 
              XML.Manager.Global.localization["Popup_Passenager_Notice_Title"],
              new GUIContent(XML.Manager.Global.localization["Popup_Passenager_Notice_GoToBusStation"]),
              new[] { XML.Manager.Global.localization["Popup_OK"] },
              gameObject, string.Empty);
            break;
        }

        var bus = world.FindVehicle(Vehicle.Type.PassengerBus) as Dynamic.PassengerBus;
        bus.Disconnect(receiver);
      }

      // Both sides are loaded: an arrival sends the player to the bus station, a departure to the
      // airplane.
      if (passengerBus.hasPassenger == true && havePassenger == true) {
        switch (operation.gate.purpose) {
          case Gate.Purpose.Arrival:
            world.uiManager.AddPopupBox(PopupBox.Type.Confirm,
              XML.Manager.Global.localization["Popup_Passenager_Notice_Title"],
              new GUIContent(XML.Manager.Global.localization["Popup_Passenager_Notice_GoToBusStation"]),
              new[] { XML.Manager.Global.localization["Popup_Passenager_Notice_Confirm"] },
              gameObject, string.Empty);
            break;
          case Gate.Purpose.Departure:
            world.uiManager.AddPopupBox(PopupBox.Type.Confirm,
              XML.Manager.Global.localization["Popup_Passenager_Notice_Title"],
              new GUIContent(XML.Manager.Global.localization["Popup_Passenager_Notice_GoToAirplane"]),
              new[] { XML.Manager.Global.localization["Popup_Passenager_Notice_Confirm"] },
              gameObject, string.Empty);
            break;
        }

        var bus = world.FindVehicle(Vehicle.Type.PassengerBus) as Dynamic.PassengerBus;
        bus.Disconnect(receiver);
      }
    }


    public void InfoBoxFixedUpdate() {
      string infoBoxString = string.Empty;
      // On PC the first character of the gate id is used, elsewhere the fixed "C"; arrival and
      // departure pass the two ids to their formats in opposite order.
      string gateID = world.platform == Platform.PC ? operation.gate.id.Substring(0,1) : "C";
      if (operation.gate.purpose == Gate.Purpose.Arrival) {
        infoBoxString = string.Format(XML.Manager.Global.localization["InfoBox_Passenager_Arrival"], operation.gate.id, gateID);
      }
      if (operation.gate.purpose == Gate.Purpose.Departure) {
        infoBoxString = string.Format(XML.Manager.Global.localization["InfoBox_Passenager_Departure"], gateID, operation.gate.id);
      }

      // Only the first two info boxes are written; the second is cleared.
      world.uiManager.infoBoxes[0].infoBoxString = infoBoxString;
      world.uiManager.infoBoxes[1].infoBoxString = string.Empty; 
    }

    private void OnBoardingStart() {
      phase = Phase.Boarding;
      world.uiManager.machineMenu.visible = false;
      boardingTime = 10.0f;
      nextBoarding = World.time + boardingTime;
      world.uiManager.AddPopupBox(PopupBox.Type.None,
        XML.Manager.Global.localization["Popup_Passenager_Boarding_Title"],
        new GUIContent(string.Empty,Resources.Load("GUI/PopupBusStop/loading_boarding") as Texture2D),
        null,
        gameObject, string.Empty);
      // The popup is registered under this gameObject so OnBoarding can find it and later remove
      // it.
      passengerBus.OpenDoor();
    }

    private void OnBoarding() {
      // One dot per started 20 percent, from 0 to 5: 40 percent gives 2 dots, 41 percent gives 3.
      var aura = Mathf.CeilToInt(percentage/ 20);
      var number = string.Empty;
      for (var i = 0; i < aura ; i++) {
        number += ". ";
      }
      number += "\n" + percentage.ToString("0") + "%";
      world.uiManager.FindPopupBox(gameObject).content.text = number;
      if (percentage < 100) return;
      // The next connected tick runs OnBoardingFinish instead of this method.
      phase = Phase.BoardingFinished;
    }

    private void OnBoardingFinish() {
      if (Time.time < nextFinish) return;
      if (world.mission.isTimesUp) return;

      world.uiManager.machineMenu.visible = true;

      passengerBus.CloseDoor();
      Debug.Log("Phase (BoardingFinished)");
      world.uiManager.RemovePopupBoxes(gameObject);
      // Phase stays BoardingFinished here, so the task remains open; visible is passed through the
      // setter, which rechecks it now that the bus is loaded.
      passengerBus.hasPassenger = true;
      passengerBus.Disconnect(receiver);
      visible = true;

    }

    private void OnDropoffStart() {
      phase = Phase.Dropoff;
      world.uiManager.machineMenu.visible = false;
      boardingTime = 10.0f;
      // Same 10-second timer and popup as boarding, but with the dropoff title.
      nextBoarding = World.time + boardingTime;
      world.uiManager.AddPopupBox(PopupBox.Type.None,
        XML.Manager.Global.localization["Popup_Passenager_DropOff_Title"],
        new GUIContent(string.Empty, Resources.Load("GUI/PopupBusStop/loading_boarding") as Texture2D),
        null,
        gameObject, string.Empty);
      passengerBus.OpenDoor();
    }

    private void OnDropoff() {
      var aura = Mathf.CeilToInt(percentage/ 20);
      var number = string.Empty;
      for (var i = 0; i < aura ; i++) {
        number += ". ";
      }
      number += "\n" + percentage.ToString("0") + "%";
      world.uiManager.FindPopupBox(gameObject).content.text = number;
      if (percentage < 100) return;
      phase = Phase.DropoffFinished;
    }

    /// <summary>
    /// Completes the task, so it waits on nextFinish and remaining time like the boarding finish.
    /// </summary>
    private void OnDropoffFinish() {
      if (Time.time < nextFinish) return;
      if (world.mission.isTimesUp) return;

      world.uiManager.machineMenu.visible = true;

      passengerBus.CloseDoor();
      passengerBus.hasPassenger = false;
      Debug.Log("Phase (Arrival_DropoffFinished)");
      phase = Phase.TaskCompleted;
      // The task is marked completed before visible is set, so the setter's completed-task check
      // also forces hidden.
      status = Status.Completed;
      operation.CompleteTask(Task.Type.Passenger);
      world.uiManager.RemovePopupBoxes(gameObject);
      passengerBus.Disconnect(receiver);
      visible = false;
      receiver.visible = false;

      // JetC550 adds 0 stair and 220 bus points; Jumbo737 adds 70 and 220 and also finishes the
      // stair minigame on the terminal operation's airplane; other types add 0 to each.
      var stairScore = 0;
      var scBusScore = 0;
      switch (operation.airplane.type) {
        case Vehicle.Type.JetC550:
          stairScore = 0;
          scBusScore = 220;
          break;
        case Vehicle.Type.Jumbo737:
          var terminal = world.mission.FindOperation(Operation.Location.Terminal);
          PassengerStair ps = terminal.airplane.FindMinigame(Vehicle.Type.PassengerStair) as PassengerStair;
          ps.OnFinished();
          stairScore = 70;
          scBusScore = 220;
          break;
      }
      Global.AddAchievementValues(Type.ACH_STAIR_BRONZE, stairScore);
      Global.AddAchievementValues(Type.ACH_STAIR_SILVER, stairScore);
      Global.AddAchievementValues(Type.ACH_STAIR_GOLD, stairScore);
      Global.AddAchievementValues(Type.ACH_BUS_BRONZE, scBusScore);
      Global.AddAchievementValues(Type.ACH_BUS_SILVER, scBusScore);
      Global.AddAchievementValues(Type.ACH_BUS_GOLD, scBusScore);

      // Every bus station is queued in world.trash once the dropoff ends.
      foreach (var station in world.busStations) {
        world.trash.Add(station);
      }
    }

    public override void Terminate() {
      base.Terminate();
    }
  }
}
