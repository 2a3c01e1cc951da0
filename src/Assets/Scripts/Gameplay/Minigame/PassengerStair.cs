/*
 * Runs the passenger stair minigame, set up like the bus one with a receiver box, fixed and
 * adjustable anchors and marshalling-gated visibility. TaskBegin enters WaitForSignal unless time
 * is up, and the handler for that phase does nothing while connected. The task ends only when
 * OnFinished is called, as PassengerBus does at dropoff finish for a Jumbo737.
 */
namespace Airport2015.Gameplay.Minigame {
  using Airport2015.Data;
  using XML = Airport2015.Data.XML;
  using Airport2015.Gameplay.Dynamic;
  using Airport2015.Gameplay.Mission;
  using Airport2015.Gameplay.UI;
  using Airport2015.Gameplay.UI.Dialog;
  using UnityEngine;

  public class PassengerStair : Base {
    public enum Phase {
      None,
      WaitForSignal,
      TaskCompleted
    }

    private Phase _phase;
    private float boardingTime;
    private float boardingRate;
    private float nextBoarding;
    public float nextFinish;

    protected Dynamic.PassengerStair passengerStair {
      // A direct cast, so a connected vehicle of another type throws InvalidCastException.
      get { return (Dynamic.PassengerStair)receiver.sender.vehicle; }
    }

    public Phase phase {
      get { return _phase; }
      set {
        Debug.Log("Phase[" + value + "] (" + name + ")");
        _phase = value;
        if (Preferences.Global.hintEnabled) {
          var msg = Vehicle.Type.PassengerStair.ToString() + "_" + _phase;
          world.uiManager.AddDialogBox(Box.Alignment.Right, XML.Manager.Global.ReadHint(msg));
        }
      }
    }

    public override bool visible {
      get { return _visible; }
      set {
        // Showing is refused while the airplane is being marshalled, with a 5-second message
        // instead.
        if (value == true && airplane != null && airplane.isMarshalling == true) {
          var message = new Message(Message.Emotion.Gentle,
            XML.Manager.Global.localization["Popup_FollowmeFirst"],
            5.0f, Message.EventType.Timer);
          world.uiManager.AddDialogBox(
            Box.Alignment.Right, new System.Collections.Generic.List<Message>{ message });
          value = false;
        }
        _visible = value;
      }
    }

    /// <summary>
    /// Also requires that the player is currently driving the passenger stair.
    /// </summary>
    public override bool isVisible {
      get {
        if (!visible) return false;
        if (world.vehicle == null) return false;
        if (world.vehicle.type != Vehicle.Type.PassengerStair)
          return false;
        return true;
      }
    }

    public float percentage {
      get {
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

      // Receiver box is the base size scaled by 1.5, that is 1.5 by 1.2 by 3.
      AddReceiver(new Vector3(0.0f, 0.4f, -0.1f), Vector3.zero, new Vector3(1.0f, 0.8f, 2.0f) * 1.5f,
                  Vehicle.Type.PassengerStair,
                  new B2Range(-10, 10));

      AddFixedAnchor(new Vector3(6.2f, 2.7f, -7.2f), new Vector3(14f, 320f, 0f));
      AddAdjustAnchor(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f));
      visible = false;
    }

    public override void OnDraw() { }

    public override void OnFixedUpdate() {
      base.OnFixedUpdate();
    }

    protected override void OnFixedConnected() {
      switch (phase) {
        case Phase.WaitForSignal:
          OnWaitForSignal();
          break;
      }
    }

    public override void OnUpdate() {
      base.OnUpdate();
    }

    public override void TaskBegin() {
      // Returns before the phase is set, so no hint appears once time is up.
      if (world.mission.isTimesUp) return;
      Debug.Log("Task (PassengerStair) Begin");
      phase = Phase.WaitForSignal;
    }

    public void OnWaitForSignal() {
    }
    
    public void OnFinished() {
      phase = Phase.TaskCompleted;
      status = Status.Completed;

      // Disconnects only when something is connected, because passengerStair reads
      // receiver.sender.
      if (receiver.sender != null)
        passengerStair.Disconnect(receiver);
      visible = false;
      receiver.visible = false;
    }
  }
}
