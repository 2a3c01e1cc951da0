using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Mission;
using UnityEngine;
using Xunit;
using Minigame = Airport2015.Gameplay.Minigame;

namespace Airport2015.Tests {
  // The minigames of Catering, Cargo, Passengers, Deice and Snow, through the real vehicles, receivers and minigames: the test puts the
  // vehicle in the receiver where a player would have driven it, then plays the minigame with its keys until the task's 100 %.
  public class MinigameTests {
    // A saved player whose career offers just this mission (every other career mission done, career level 0: no random jobs), loaded
    // from the main menu; then the mission begins. The gate's purpose (random) is set first where the minigame depends on it.
    static void Begin (string id, Gate.Purpose purpose = Gate.Purpose.None, int seed = 0) {
      string data = TestGame.Start ();
      World.time = 0f;
      string others = string.Join ("|", Enumerable.Range (1, 30).Select (i => "AB " + i.ToString ("0000")).Append ("IS 0001").Where (m => m != id));
      File.WriteAllText (Path.Combine (data, "preferences.xml"), "<root><Preferences id=\"Pro\"><RequiredCompletedCareerMission>30</RequiredCompletedCareerMission>"
        + "<CompletedCareerMissions>" + others + "</CompletedCareerMissions><Exp>0</Exp><Coin>0</Coin><Cash>0</Cash><MachineLevels>Pushback|1|JetBridge|1|"
        + "CargoLoader|1|CargoTransporter|1|Refuel|1|Catering|1|Deice|1|SnowPlow|1|SnowBlower|1|SnowBroom|1|PassengerStair|1|PassengerBus|1|"
        + "ElectricityTransporter|1|FollowMe|1|Repair|-1</MachineLevels><CareerLevel>0</CareerLevel><ShowPopups>False|False</ShowPopups><Achievements /></Preferences></root>");
      TestGame.Run (8f);
      TestGame.Find<Airport2015.Gameplay.UI.LoginButton> ().OnButtonClick ("Pro");
      TestGame.Run (0.5f);
      Operation terminal = World.Global.missionManager.Find (id).FindOperation (Operation.Location.Terminal);
      if (purpose != Gate.Purpose.None) {
        terminal.gate.purpose = purpose;
      }
      if (seed != 0) {
        UnityEngine.Random.InitState (seed);
      }
      World.Global.BeginMission (id);
      TestGame.Run (0.5f);
    }

    static T Find<T> (Func<T, bool> match = null) where T : Minigame.Base {
      return World.Global.allMinigames.OfType<T> ().Single (m => match == null || match (m));
    }

    static Task TaskOf (Task.Type type) { return World.Global.mission.operations.SelectMany (o => o.tasks).Single (t => t.type == type); }

    // Where the player would have driven: the vehicle (or its dolly) turned as the receiver, its Sender box on the receiver's centre.
    static void Dock (Vehicle vehicle, Minigame.Receiver receiver, Vehicle part = null) {
      vehicle.Relocate (vehicle.transform.position, receiver.transform.eulerAngles);
      vehicle.Relocate (vehicle.transform.position + receiver.transform.position - (part ?? vehicle).sender.transform.position, receiver.transform.eulerAngles);
      TestGame.Run (0.5f);
    }

    static void Hold (string key, float seconds) {
      Input.Press (key);
      TestGame.Run (seconds);
      Input.Release (key);
      TestGame.Run (0.1f);
    }

    static void Stabilize () { Hold ("Space", 0.05f); }

    [Fact]
    public void CateringAtA747RaisesThePlatformAndDeliversTheCarts () {
      Begin ("AB 0003");
      World.Global.Control (Vehicle.Type.Catering);
      TestGame.Run (0.5f);
      var catering = Find<Minigame.Catering> ();
      Dock (World.Global.vehicle, catering.receiver);
      Stabilize ();
      Assert.Equal (Minigame.Catering.Phase.RisePlatform, catering.phase);
      Hold ("UpArrow", 9f);
      Assert.Equal (Minigame.Catering.Phase.DeliverCart, catering.phase);
      Assert.InRange (catering.targetQuantity, 2, 4);
      for (int cart = 0; cart < 4 && catering.phase == Minigame.Catering.Phase.DeliverCart; cart++) {
        Hold ("S", 1.2f);
        TestGame.Run (8f);
      }
      Assert.Equal (catering.targetQuantity, catering.receivedQuantity);
      Assert.Equal (Minigame.Catering.Phase.ExtendPlatformInvert, catering.phase);
      Hold ("DownArrow", 9f);
      Assert.Equal (Minigame.Catering.Phase.TaskCompleted, catering.phase);
      Assert.Equal (100f, TaskOf (Task.Type.Catering).percentage);
      Assert.Equal (0f, TaskOf (Task.Type.JetBridge).percentage);
    }

    // At a C550 (or 737) the truck only loads, for its 10 s (Minigame/Catering.cs:320 waits on Time.time for a deadline made of World.time).
    [Fact]
    public void CateringAtAC550LoadsForTenSeconds () {
      Begin ("AB 0012");
      World.Global.Control (Vehicle.Type.Catering);
      TestGame.Run (0.5f);
      var catering = Find<Minigame.Catering> ();
      Dock (World.Global.vehicle, catering.receiver);
      Stabilize ();
      Assert.Equal (Minigame.Catering.Phase.Loading, catering.phase);
      TestGame.Run (9.5f);
      Assert.Equal (0f, TaskOf (Task.Type.Catering).percentage);
      TestGame.Run (0.7f);
      Assert.Equal (Minigame.Catering.Phase.TaskCompleted, catering.phase);
      Assert.Equal (100f, TaskOf (Task.Type.Catering).percentage);
    }

    // Arrival at a C550: the empty bus boards at the airplane, then drops off at the station; neither the wrong vehicle at the bus's
    // receiver nor the empty bus at the drop-off station connects.
    [Fact]
    public void PassengersOfAC550BoardTheBusAndLeaveItAtTheStation () {
      Begin ("AB 0012", Gate.Purpose.Arrival);
      var atAirplane = Find<Minigame.PassengerBus> (m => m.body is Airplane);
      World.Global.Control (Vehicle.Type.Catering);
      TestGame.Run (0.5f);
      Dock (World.Global.vehicle, atAirplane.receiver);
      Stabilize ();
      Assert.Equal (Vehicle.Status.Normal, World.Global.vehicle.status);
      Assert.Equal (Minigame.PassengerBus.Phase.None, atAirplane.phase);

      World.Global.Control (Vehicle.Type.PassengerBus);
      TestGame.Run (0.5f);
      var bus = (PassengerBus)World.Global.vehicle;
      var atStation = Find<Minigame.PassengerBus> (m => m.body is Airport2015.Gameplay.Dynamic.BusStation);
      Dock (bus, atStation.receiver);
      Stabilize ();
      Assert.Equal (Vehicle.Status.Normal, bus.status);
      Assert.Equal (Minigame.PassengerBus.Phase.None, atStation.phase);

      Dock (bus, atAirplane.receiver);
      Stabilize ();
      Assert.Equal (Minigame.PassengerBus.Phase.Boarding, atAirplane.phase);
      TestGame.Run (9.5f);
      Assert.False (bus.hasPassenger);
      TestGame.Run (0.7f);
      Assert.True (bus.hasPassenger);
      Assert.Equal (Vehicle.Status.Normal, bus.status);

      Dock (bus, atStation.receiver);
      Stabilize ();
      Assert.Equal (Minigame.PassengerBus.Phase.Dropoff, atStation.phase);
      TestGame.Run (9.5f);
      Assert.Equal (0f, TaskOf (Task.Type.Passenger).percentage);
      TestGame.Run (0.7f);
      Assert.False (bus.hasPassenger);
      Assert.Equal (100f, TaskOf (Task.Type.Passenger).percentage);
    }

    // Departure at a 737: the stair docks at the door first, the bus boards at the station and drops off at the stair.
    [Fact]
    public void PassengersOfA737GoByBusToTheStairAtTheDoor () {
      Begin ("AB 0013", Gate.Purpose.Departure);
      World.Global.Control (Vehicle.Type.PassengerStair);
      TestGame.Run (0.5f);
      var atDoor = Find<Minigame.PassengerStair> ();
      Dock (World.Global.vehicle, atDoor.receiver);
      Stabilize ();
      Assert.Equal (Minigame.PassengerStair.Phase.WaitForSignal, atDoor.phase);

      World.Global.Control (Vehicle.Type.PassengerBus);
      TestGame.Run (0.5f);
      var bus = (PassengerBus)World.Global.vehicle;
      Dock (bus, Find<Minigame.PassengerBus> (m => m.body is Airport2015.Gameplay.Dynamic.BusStation).receiver);
      Stabilize ();
      TestGame.Run (10.2f);
      Assert.True (bus.hasPassenger);

      var atStair = Find<Minigame.PassengerBus> (m => m.body is PassengerStair);
      Dock (bus, atStair.receiver);
      Stabilize ();
      Assert.Equal (Minigame.PassengerBus.Phase.Dropoff, atStair.phase);
      TestGame.Run (10.2f);
      Assert.Equal (Minigame.PassengerStair.Phase.TaskCompleted, atDoor.phase);
      Assert.Equal (100f, TaskOf (Task.Type.Passenger).percentage);
    }

    // Arrival: the loader takes each cargo out of the hold onto an empty dolly; the transporter brings them to the unload centre.
    [Fact]
    public void CargoOnArrivalGoesFromTheHoldToTheUnloadCentre () {
      Begin ("AB 0018", Gate.Purpose.Arrival);
      World.Global.Control (Vehicle.Type.CargoLoader);
      TestGame.Run (0.5f);
      var loading = Find<Minigame.CargoLoader> ();
      var loader = (CargoLoader)World.Global.vehicle;
      Dock (loader, loading.receiver);
      Stabilize ();
      Assert.Equal (Minigame.CargoLoader.Phase.RiseFrontPlatform, loading.phase);
      var transporter = (CargoTransporter)World.Global.FindVehicle (Vehicle.Type.CargoTransporter);
      for (int n = 0; n < 3 && loading.deliveredQuantity < loading.targetQuantity; n++) {
        Hold ("UpArrow", 2.5f);
        TestGame.Run (3.2f);
        Hold ("UpArrow", 2.5f);
        TestGame.Run (3.2f);
        Assert.Equal (Minigame.CargoLoader.Phase.DeliverCargo, loading.phase);
        Input.Press ("S");
        Hold ("DownArrow", 3f);
        Input.Release ("S");
        Assert.Equal (Minigame.CargoLoader.Phase.WaitForSignal, loading.phase);
        Assert.Same (transporter, World.Global.vehicle);
        Dock (transporter, loader.minigames.OfType<Minigame.CargoDolly> ().Last ().receiver, transporter.dollies.First (d => !d.hasCargo));
        Stabilize ();
        TestGame.Run (3.5f);
      }
      Assert.Equal (loading.targetQuantity, transporter.dollies.Count (d => d.hasCargo));

      var unloading = (Minigame.CargoTransporter)World.Global.cargoCenters.Single ().FindMinigame (Task.Type.Cargo);
      Dock (transporter, unloading.receiver);
      Stabilize ();
      Assert.Equal (Minigame.CargoTransporter.Phase.ReceiveCargo, unloading.phase);
      TestGame.Run (12.2f);
      Assert.Equal (unloading.targetQuantity, unloading.receivedQuantity);
      Assert.False (transporter.hasCargo);
      Assert.Equal (100f, TaskOf (Task.Type.Cargo).percentage);
    }

    // Departure: the load centre fills as many dollies as the target; each goes onto the loader and into the hold; the counts meet.
    [Fact]
    public void CargoOnDepartureGoesFromTheLoadCentreIntoTheHold () {
      Begin ("AB 0018", Gate.Purpose.Departure);
      // The transporter's load centre pages through the mission's departure operations with a cargo task.
      var loadCentre = new GameObject ("Load centre").AddComponent<CargoCenterLoad> ();
      loadCentre.world = World.Global;
      loadCentre.Init ();
      Assert.Same (World.Global.mission.FindOperation (Operation.Location.Terminal), loadCentre.CurrentOperation);
      UnityEngine.Object.Destroy (loadCentre.gameObject);
      World.Global.Control (Vehicle.Type.CargoTransporter);
      TestGame.Run (0.5f);
      var transporter = (CargoTransporter)World.Global.vehicle;
      var filling = (Minigame.CargoTransporter)World.Global.cargoCenters.Single ().FindMinigame (Task.Type.Cargo);
      Dock (transporter, filling.receiver);
      Stabilize ();
      Assert.Equal (Minigame.CargoTransporter.Phase.DeliverCargo, filling.phase);
      TestGame.Run (12.2f);
      Assert.Equal (filling.targetQuantity, filling.deliveredQuantity);
      Assert.Equal (filling.targetQuantity, transporter.dollies.Count (d => d.hasCargo));

      World.Global.Control (Vehicle.Type.CargoLoader);
      TestGame.Run (0.5f);
      var loading = Find<Minigame.CargoLoader> ();
      var loader = (CargoLoader)World.Global.vehicle;
      Assert.Equal (filling.targetQuantity, loading.targetQuantity);
      Dock (loader, loading.receiver);
      Stabilize ();
      Hold ("UpArrow", 2.5f);
      for (int n = 0; n < 3 && loading.phase == Minigame.CargoLoader.Phase.WaitForSignal; n++) {
        Dock (transporter, loader.minigames.OfType<Minigame.CargoDolly> ().Last ().receiver, transporter.dollies.First (d => d.hasCargo));
        Stabilize ();
        TestGame.Run (3.5f);
        Assert.Equal (Minigame.CargoLoader.Phase.ReceiveCargo, loading.phase);
        Input.Press ("W");
        Hold ("UpArrow", 3f);
        Input.Release ("W");
        TestGame.Run (6.5f);
        if (loading.phase == Minigame.CargoLoader.Phase.FallRearPlatform) {
          Hold ("DownArrow", 2.5f);
        }
      }
      TestGame.Run (4.5f);
      Assert.Equal (filling.targetQuantity, loading.receivedQuantity);
      Assert.False (transporter.hasCargo);
      Assert.Equal (100f, TaskOf (Task.Type.Cargo).percentage);
    }

    // Slews the arm (A/D) until it points from its slewing base at the target, then raises or lowers it (W/S) to the target's height;
    // a key held h > 0.5 s turns the arm by about 390 (h - 0.5)^2 degrees.
    static void Aim (Deice deice, Vector3 target) {
      for (int i = 0; i < 12; i++) {
        Vector3 to = target - deice.slewingBase.position;
        float yaw = Mathf.DeltaAngle (deice.shooter.eulerAngles.y, Mathf.Atan2 (to.x, to.z) * Mathf.Rad2Deg);
        float rise = target.y - deice.shooter.position.y;
        if (Mathf.Abs (yaw) > 2f) {
          Hold (yaw > 0f ? "D" : "A", 0.5f + (float)Math.Sqrt (Mathf.Abs (yaw) / 390f));
        } else if (Mathf.Abs (rise) > 0.25f) {
          Hold (rise > 0f ? "W" : "S", 0.5f + (float)Math.Sqrt (Mathf.Abs (rise) * 20f / 390f));
        } else {
          return;
        }
        TestGame.Run (1f);
      }
    }

    // Beside the 737's right wing the spray reaches that wing and the fuselage: 7 of the 10 pieces of ice. Stopping there (70 %) leaves
    // the task undone; from the left side one more piece makes 80 %, and the arm retracts with the task done.
    [Fact]
    public void DeiceSpraysTheIceOffAndIsDoneAtEightyPercent () {
      Begin ("AB 0022");
      World.Global.Control (Vehicle.Type.Deice);
      TestGame.Run (0.5f);
      var deicing = Find<Minigame.Deice> ();
      var deice = (Deice)World.Global.vehicle;
      Transform airplane = deicing.airplane.transform, ice = airplane.Find ("Ice");
      deice.Relocate (airplane.TransformPoint (new Vector3 (5f, 0f, 5.5f)), airplane.eulerAngles + new Vector3 (0f, -90f, 0f));
      TestGame.Run (0.5f);
      Stabilize ();
      Assert.Equal (Minigame.Deice.Phase.Deice, deicing.phase);
      foreach (string piece in new[] { "Ice9", "Ice8", "Ice7", "Ice0", "Ice1", "Ice2", "Ice3" }) {
        Aim (deice, ice.Find (piece).position);
        Hold ("LeftShift", 0.3f);
        Assert.Null (ice.Find (piece));
      }
      Assert.Equal (3, ice.childCount);
      Stabilize ();
      Assert.Equal (Minigame.Deice.Phase.None, deicing.phase);
      Assert.Equal (Vehicle.Status.Normal, deice.status);
      Assert.Equal (0f, TaskOf (Task.Type.Deice).percentage);

      deice.Relocate (airplane.TransformPoint (new Vector3 (-5f, 0f, 5.5f)), airplane.eulerAngles + new Vector3 (0f, 90f, 0f));
      TestGame.Run (0.5f);
      Stabilize ();
      Aim (deice, ice.Find ("Ice4").position);
      Hold ("LeftShift", 0.3f);
      TestGame.Run (0.5f);
      Assert.Equal (2, ice.childCount);
      Assert.Equal (Minigame.Deice.Phase.TaskCompleted, deicing.phase);
      Assert.Equal (100f, TaskOf (Task.Type.Deice).percentage);
    }

    // The snow is ploughed, blown, swept (each machine driven over the field lane by lane, the blower and the broom switched on with
    // Stabilize) and melts; the phases come in that order. The seed gives a small field that starts deep enough for the plough. The
    // broom rides 0.1 m up, where World.RelocateVehicle sets it down (the engine stand-in has no gravity).
    [Fact]
    public void SnowIsPloughedBlownSweptAndMelts () {
      Begin ("AB 0006", seed: 130);
      var snow = Find<Minigame.Snow> ();
      var phases = new List<Minigame.Snow.Phase> { snow.phase };
      Action watch = () => {
        if (phases.Last () != snow.phase) {
          phases.Add (snow.phase);
        }
      };
      var machines = new Dictionary<Minigame.Snow.Phase, (Vehicle.Type type, float lane)> {
        { Minigame.Snow.Phase.Plow, (Vehicle.Type.SnowPlow, 3f) },
        { Minigame.Snow.Phase.Blower, (Vehicle.Type.SnowBlower, 1.5f) },
        { Minigame.Snow.Phase.Broom, (Vehicle.Type.SnowBroom, 2.2f) }
      };
      Vector3 corner = snow.transform.position;
      float width = snow.width * snow.interval, depth = snow.depth * snow.interval;
      while (machines.ContainsKey (snow.phase)) {
        Minigame.Snow.Phase phase = snow.phase;
        World.Global.Control (machines[phase].type);
        TestGame.Run (0.2f);
        Vehicle machine = World.Global.vehicle;
        if (phase != Minigame.Snow.Phase.Plow) {
          Stabilize ();
        }
        // Lanes along the field, from its middle outwards, until the phase is done.
        float lane = machines[phase].lane;
        var lanes = Enumerable.Range (0, (int)(width / lane) + 1).Select (i => lane / 2f + i * lane).OrderBy (x => Mathf.Abs (x - width / 2f));
        foreach (float x in lanes.Concat (lanes).TakeWhile (x => snow.phase == phase)) {
          machine.Relocate (corner + new Vector3 (x, phase == Minigame.Snow.Phase.Broom ? 0.1f : 0f, -3f), Vector3.zero);
          TestGame.Run (0.1f);
          Input.Press ("W");
          Input.Press ("UpArrow");
          for (int step = 0; step < 60 && machine.transform.position.z < corner.z + depth + 1f && snow.phase == phase; step++) {
            TestGame.Run (0.25f);
            watch ();
          }
          Input.Release ("W");
          Input.Release ("UpArrow");
        }
        Assert.NotEqual (phase, snow.phase);
        if (phase != Minigame.Snow.Phase.Plow) {
          Stabilize ();
        }
      }
      for (int step = 0; step < 12; step++) {
        TestGame.Run (0.5f);
        watch ();
      }
      Assert.Equal (new[] { Minigame.Snow.Phase.Plow, Minigame.Snow.Phase.Blower, Minigame.Snow.Phase.Broom, Minigame.Snow.Phase.Melt,
        Minigame.Snow.Phase.TaskCompleted }, phases);
      Assert.Equal (100f, TaskOf (Task.Type.Snow).percentage);
    }
  }
}
