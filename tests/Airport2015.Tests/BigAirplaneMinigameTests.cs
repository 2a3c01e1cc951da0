/*
 * Plays the big-airplane minigames end to end through the TestGame host. BeginMission writes a
 * saved player, logs in, builds a one-operation instance mission at a zone B gate and begins it,
 * returning the operation the mission runs. DriveInto, Steer, Drag and the key helpers then act
 * for the player, each advancing game time with TestGame.Run. The assertions read phases, statuses
 * and task percentages from the shared World.Global. BeginMission must come first, because the
 * other helpers find each minigame through the operation's airplane; one test drives a B2Tween on
 * its own.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.UI;
using Airport2015.Host;
using UnityEngine;
using Xunit;
using Minigame = Airport2015.Gameplay.Minigame;
using MissionType = Airport2015.Gameplay.Mission.Type;
using Object = UnityEngine.Object;
using SpotFollow = Airport2015.Gameplay.Dynamic.SpotFollow;

namespace Airport2015.Tests {
  // The minigames at the big airplanes (FollowMe, JetBridge, Refuel, Electricity, Pushback) and the protocol they share:
  // the vehicle's Sender in the minigame's Receiver, Stabilize to connect, the steps, Operation.CompleteTask.
  public class BigAirplaneMinigameTests {
    /// <summary>
    /// One frame at 60 frames per second, the smallest step used for taps and holds.
    /// </summary>
    const float Frame = 1f / 60f;

    // A saved player at the start of her career (the level map offers AB 0001) who owns every machine at level 1.
    static string Player () {
      // Pairs each machine with level 1, as in "Pushback|1|JetBridge|1|..."; Repair is appended
      // with its own value in the string below.
      string machines = string.Join ("|", new[] { "Pushback", "JetBridge", "CargoLoader", "CargoTransporter", "Refuel", "Catering", "Deice", "PassengerStair", "PassengerBus", "ElectricityTransporter", "FollowMe", "SnowPlow", "SnowBlower", "SnowBroom" }.Select (m => m + "|1"));
      return "<root><Preferences id=\"Ann\"><RequiredCompletedCareerMission>0</RequiredCompletedCareerMission><CompletedCareerMissions></CompletedCareerMissions><Exp>0</Exp><Coin>0</Coin><Cash>0</Cash><MachineLevels>" + machines + "|Repair|-1</MachineLevels><CareerLevel>0</CareerLevel><ShowPopups>False|False</ShowPopups></Preferences></root>";
    }

    // Loads the player, offers a mission at the gate as Mission.Manager.Refill offers a random one, and begins it from the level map.
    static Operation BeginMission (Vehicle.Type airplane, string gateId, params Task.Type[] tasks) {
      // TestGame.Start returns the game's data folder, and the preferences file must be written
      // there before the 8 s of start-up run.
      string data = TestGame.Start ();
      File.WriteAllText (Path.Combine (data, "preferences.xml"), Player ());
      TestGame.Run (8f);
      // The name matches the Preferences id written by Player.
      TestGame.Find<LoginButton> ().OnButtonClick ("Ann");
      TestGame.Run (1f);
      World world = World.Global;
      var operation = new Operation { location = Operation.Location.Terminal, vehicleType = airplane };
      operation.AddTasks (tasks);
      // Single fails the test unless exactly one zone B gate has this id.
      operation.gate = world.zoneBGates.Single (gate => gate.id == gateId);
      operation.gate.status = Gate.Status.Close;
      world.AddAirplane (operation);
      var mission = new Base { world = world, id = "IS 9999", type = MissionType.Instance, criteria = new Criteria (), counter = 900f };
      mission.operations = new List<Operation> { operation };
      world.missionManager.missions.Add (mission);
      // Must be the same id given to the Base mission above.
      world.BeginMission ("IS 9999");
      TestGame.Run (0.5f);
      // Reads the operation back from the running mission; Single fails unless the mission holds
      // exactly one.
      return world.mission.operations.Single ();
    }

    static Minigame.Base MinigameOf (Operation operation, Task.Type task) { return operation.airplane.FindMinigame (task); }

    // Takes the machine and puts its Sender where the minigame's Receiver is, turned as the receiver plus the given yaw and shifted sideways.
    static Vehicle DriveInto (Operation operation, Vehicle.Type machine, Task.Type task, float yaw = 0f, float sideways = 0f) {
      World.Global.Control (machine);
      // The vehicle switch gets 0.2 s to take effect before World.Global.vehicle is read.
      TestGame.Run (0.2f);
      Vehicle vehicle = World.Global.vehicle;
      Transform receiver = MinigameOf (operation, task).receiver.transform;
      // The heading is set before the next line reads the sender's position, so the shift is
      // worked out from the turned vehicle.
      vehicle.transform.eulerAngles = new Vector3 (0f, receiver.eulerAngles.y + yaw, 0f);
      // Shifts the vehicle by the gap from its sender to the receiver, plus the sideways offset
      // along the receiver's right. For example, a sender at (2, 0, 5) and a receiver at (2, 0, 8)
      // move the vehicle 3 along z.
      Vector3 to = vehicle.transform.position + receiver.position - vehicle.sender.transform.position + receiver.right * sideways;
      // Only x and z change; the vehicle keeps its own height.
      vehicle.transform.position = new Vector3 (to.x, vehicle.transform.position.y, to.z);
      TestGame.Run (0.3f);
      return vehicle;
    }

    static void Press (string key) {
      Input.Press (key);
      // The key is held for 0.1 s, and one frame runs after the release so the release is
      // processed before the next helper.
      TestGame.Run (0.1f);
      Input.Release (key);
      TestGame.Run (Frame);
    }

    static void Stabilize () {
      Press ("Space");
      // Lets 1.2 s pass after the Space tap before the caller checks phases or statuses.
      TestGame.Run (1.2f);
    }

    static void RunUntil (Func<bool> done, float seconds) {
      // Checks done before each 0.25 s step and gives up silently at the limit, leaving the
      // timeout to the caller's own assertion; 60 s allows at most 240 steps.
      for (float t = 0f; t < seconds && !done (); t += 0.25f) {
        TestGame.Run (0.25f);
      }
    }

    static void HoldUntil (string key, Func<bool> done, float seconds) {
      Input.Press (key);
      // Works like RunUntil but frame by frame with the key down; the key is released whether done
      // was reached or the limit ran out.
      for (float t = 0f; t < seconds && !done (); t += Frame) {
        TestGame.Run (Frame);
      }
      Input.Release (key);
      TestGame.Run (Frame);
    }

    // A player's taps on a control whose value ramps up while held and back down after (B2Input): each tap is sized to the error left.
    static void Steer (string increase, string decrease, Func<float> error, float rate, float tolerance) {
      // At most 20 taps. The loop stops once the error is under the tolerance but never asserts,
      // so the caller checks the outcome.
      for (int i = 0; i < 20 && Mathf.Abs (error ()) >= tolerance; i++) {
        float e = error ();
        // The tap length grows with the square root of the error and is clamped between one frame
        // and 1.5 s. An error of 14 at rate 14 gives a 1 s tap; an error of 56 would give 2 s and
        // is cut to 1.5 s.
        float seconds = Mathf.Clamp ((float)Math.Sqrt (Mathf.Abs (e) / rate), Frame, 1.5f);
        Input.Press (e > 0f ? increase : decrease);
        TestGame.Run (seconds);
        Input.Release (e > 0f ? increase : decrease);
        // The wait is the tap length plus 0.3 s, so the control has ramped back down before the
        // error is measured again.
        TestGame.Run (seconds + 0.3f);
      }
    }

    static Vector2 OnScreen (Vector3 point) {
      Vector3 screen = Camera.main.WorldToScreenPoint (point);
      // Unity counts screen y from the bottom and the drag command counts it from the top, so y is
      // flipped with the screen height.
      return new Vector2 (screen.x, UnityEngine.Screen.height - screen.y);
    }

    // A mouse drag between two screen points (origin top left), as the host's drag command.
    static void Drag (Vector2 from, Vector2 to) {
      // The numbers are written with the invariant culture, so the decimal separator is a dot
      // whatever the machine's locale.
      Program.Run (new[] { "drag" }.Concat (new[] { from.x, from.y, to.x, to.y, 0.5f }.Select (n => n.ToString (CultureInfo.InvariantCulture))).ToArray (), false);
      TestGame.Run (0.2f);
    }

    static float Percentage (Operation operation, Task.Type task) { return operation.GetTaskPercentage (task); }

    [Fact]
    public void TheFollowMeCarLeadsTheAirplaneThroughItsMarkersToTheGateAndTheOtherMinigamesThenShow () {
      Operation operation = BeginMission (Vehicle.Type.Jumbo747, "B14", Task.Type.FollowMe, Task.Type.JetBridge);
      Airplane airplane = operation.airplane;
      World.Global.Control (Vehicle.Type.JetBridge);
      TestGame.Run (0.2f);
      Assert.False (MinigameOf (operation, Task.Type.JetBridge).visible);

      Vehicle car = DriveInto (operation, Vehicle.Type.FollowMe, Task.Type.FollowMe);
      Assert.True (car.sender.vertified);
      Stabilize ();
      var followMe = (Minigame.FollowMe)MinigameOf (operation, Task.Type.FollowMe);
      Assert.Equal (Minigame.FollowMe.Phase.Moving, followMe.phase);
      // The car drives through each marker in turn; the airplane follows two markers behind.
      for (SpotFollow spot; (spot = Object.FindObjectsOfType (typeof (SpotFollow)).Cast<SpotFollow> ().FirstOrDefault (s => s.visible && s.collider.enabled)) != null;) {
        car.transform.position = new Vector3 (spot.position.x, car.transform.position.y, spot.position.z);
        car.transform.eulerAngles = spot.rotation;
        TestGame.Run (0.1f);
      }
      RunUntil (() => followMe.status == Minigame.Status.Completed, 60f);

      Assert.Equal (100f, Percentage (operation, Task.Type.FollowMe));
      Vector3 parked = operation.gate.position + new Vector3 (0f, 0f, -3f);
      Assert.True (Vector3.Distance (parked, airplane.position) < 1f, "airplane at " + airplane.position);
      // Its passenger door was opened (OpenDoor sets the door's layer; CloseDoor would also turn its speed round).
      Assert.Equal (3, airplane.animation["passenger"].layer);
      Assert.Equal (1f, airplane.animation["passenger"].speed);
      Assert.Equal (Vehicle.Status.Normal, car.status);
      World.Global.Control (Vehicle.Type.JetBridge);
      TestGame.Run (0.2f);
      Assert.True (MinigameOf (operation, Task.Type.JetBridge).visible);
    }

    // The tween that turns the follow-me spot's images: a run starts at the original; once it stops at the target, ping-pong comes back.
    [Fact]
    public void ATweenRunsFromItsOriginalToItsTargetThenStopsOrComesBack () {
      TestGame.Start ();
      // Fields are set after AddComponent, whose Awake creates target, and before Init, which
      // computes the speeds from target and duration.
      B2Tween Tween (WrapMode wrapMode) {
        B2Tween tween = new GameObject ("Tween").AddComponent<B2Tween> ();
        tween.type = B2Tween.Type.Translate;
        tween.transition = B2Tween.Transition.Linear;
        tween.wrapMode = wrapMode;
        tween.target.position = new Vector3 (10f, 0f, 0f);
        tween.duration = 1f;
        tween.Init ();
        return tween;
      }
      B2Tween once = Tween (WrapMode.Once), pingPong = Tween (WrapMode.PingPong);
      // Init has put the transform at the original, which this assertion expects to be zero.
      Assert.Equal (Vector3.zero, once.transform.position);
      TestGame.Run (1.5f);
      // After 1.5 s the Once run has stopped; the 9.7 lower bound allows for the run ending about
      // one fixed step short of the target.
      Assert.InRange (once.transform.position.x, 9.7f, 10.1f);
      // At the end of its first run, PingPong snapped to the target and is heading back at 10
      // units per second, so it is near 5 half a second later.
      Assert.InRange (pingPong.transform.position.x, 4f, 6f);
      TestGame.Run (1f);
      // A second later the Once tween has not moved, because its velocity and acceleration were
      // zeroed.
      Assert.InRange (once.transform.position.x, 9.7f, 10.1f);
    }

    [Fact]
    public void TheJetBridgeIsSteeredToTheDoorAndBoardsForTenSeconds () {
      Operation operation = BeginMission (Vehicle.Type.AirbusA380, "B14", Task.Type.JetBridge, Task.Type.Refuel);
      World.Global.Control (Vehicle.Type.JetBridge);
      TestGame.Run (0.5f);
      Airport2015.Gameplay.Dynamic.JetBridge bridge = operation.gate.jetBridge;
      var jetBridge = (Minigame.JetBridge)MinigameOf (operation, Task.Type.JetBridge);
      Transform door = jetBridge.receiver.transform;
      Vector3 tailAtDoor = door.position - door.forward * 0.56f;
      // Head (A/D) towards the door, body (W/S) out to it, tail (arrow keys) along the door.
      Steer ("D", "A", () => { Vector3 p = bridge.head.InverseTransformPoint (tailAtDoor); return Mathf.Atan2 (p.x, p.z) * Mathf.Rad2Deg; }, 14f, 0.3f);
      // The gap along the head's local forward axis between tailAtDoor and the tail.
      Steer ("W", "S", () => bridge.head.InverseTransformPoint (tailAtDoor).z - bridge.head.InverseTransformPoint (bridge.tail.position).z, 0.25f, 0.05f);
      // DeltaAngle gives the signed shortest turn, so DeltaAngle(350, 10) is 20, not -340.
      Steer ("RightArrow", "LeftArrow", () => Mathf.DeltaAngle (bridge.tail.eulerAngles.y, door.eulerAngles.y), 14f, 0.5f);
      Assert.True (bridge.sender.vertified);

      Press ("Space");
      Assert.Equal (Minigame.JetBridge.Phase.Boarding, jetBridge.phase);
      // Boarding is still under way at 9.5 s with the task at 0 %, and one more second finishes
      // it, so the ten seconds end in between.
      TestGame.Run (9.5f);
      Assert.Equal (Minigame.JetBridge.Phase.Boarding, jetBridge.phase);
      Assert.Equal (0f, Percentage (operation, Task.Type.JetBridge));
      TestGame.Run (1f);
      Assert.Equal (Minigame.JetBridge.Phase.TaskCompleted, jetBridge.phase);
      Assert.Equal (100f, Percentage (operation, Task.Type.JetBridge));
      Assert.Equal (Vehicle.Status.Normal, bridge.status);
    }

    // Raises the platform and drags both pipes into their slots and round (Refuel.cs), as the player does on the screen.
    static void FitPipes (Minigame.Refuel refuel) {
      HoldUntil ("UpArrow", () => refuel.phase != Minigame.Refuel.Phase.RisePlatform, 5f);
      TestGame.Run (1f);
      for (int i = 0; i < 2; i++) {
        Transform pipe = GameObject.Find ("Pipe_" + i).transform;
        // Grips 0.25 above the pipe's origin. The sideways move is sized from the pipe's local x
        // so that pipe 0 goes towards -0.12 and pipe 1 towards +0.12.
        Vector3 grip = new Vector3 (0f, 0.25f, 0f), slot = new Vector3 ((i == 0 ? -0.12f : 0.12f) - pipe.localPosition.x, 0f, 0f);
        Drag (OnScreen (pipe.position + grip), OnScreen (pipe.position + grip + slot));
        // pipe.position is read again, so this drag starts where the first one left the pipe; the
        // next drag sweeps 700 px to the right to turn it.
        Drag (OnScreen (pipe.position + grip), OnScreen (pipe.position + grip + new Vector3 (0f, 0.25f, 0f)));
        Vector2 turn = OnScreen (pipe.position + grip);
        Drag (turn, turn + new Vector2 (700f, 0f));
      }
    }

    [Fact]
    public void TheFuelTruckRaisesItsPlatformFitsBothPipesRefuelsTenSecondsAndLowersAgain () {
      Operation operation = BeginMission (Vehicle.Type.Jumbo747, "B14", Task.Type.Refuel);
      Vehicle truck = DriveInto (operation, Vehicle.Type.Refuel, Task.Type.Refuel);
      Stabilize ();
      var refuel = (Minigame.Refuel)MinigameOf (operation, Task.Type.Refuel);
      Assert.Equal (Minigame.Refuel.Phase.RisePlatform, refuel.phase);

      FitPipes (refuel);
      Assert.Equal (Minigame.Refuel.Phase.Refuel, refuel.phase);
      TestGame.Run (9f);
      Assert.Equal (Minigame.Refuel.Phase.Refuel, refuel.phase);
      RunUntil (() => refuel.status == Minigame.Status.Completed, 8f);

      Assert.Equal (100f, Percentage (operation, Task.Type.Refuel));
      // The arrow animation is back at its start once the platform has come down.
      Assert.Equal (0f, truck.animation["arrow"].normalizedTime);
      Assert.Equal (Vehicle.Status.Normal, truck.status);
      Assert.Null (GameObject.Find ("RefuelTools"));
    }

    [Fact]
    public void ThePowerCartsPlugIsDraggedIntoItsSlotAndChargesTheAirplane () {
      Operation operation = BeginMission (Vehicle.Type.Jumbo747, "B14", Task.Type.Electricity);
      Vehicle cart = DriveInto (operation, Vehicle.Type.ElectricityTransporter, Task.Type.Electricity);
      Stabilize ();
      var electricity = (Minigame.ElectricityTransporter)MinigameOf (operation, Task.Type.Electricity);
      Assert.Equal (Minigame.ElectricityTransporter.Phase.LocatePlug, electricity.phase);

      PlugIn ();
      Assert.Equal (Minigame.ElectricityTransporter.Phase.Charge, electricity.phase);
      RunUntil (() => electricity.status == Minigame.Status.Completed, 20f);

      Assert.Equal (100f, Percentage (operation, Task.Type.Electricity));
      Assert.Equal (Vehicle.Status.Normal, cart.status);
      Assert.Null (GameObject.Find ("ChargeTools"));
    }

    // Aborted from the option box mid-job, the follow-me car's route spots open again for the traffic and the charging hum stops.
    [Fact]
    public void AbortingMidJobReopensTheFollowMeSpotsAndStopsTheChargingHum () {
      Operation operation = BeginMission (Vehicle.Type.Jumbo747, "B14", Task.Type.FollowMe);
      DriveInto (operation, Vehicle.Type.FollowMe, Task.Type.FollowMe);
      Stabilize ();
      // While the follow-me car is connected, route spot 026 stays blocked to traffic.
      Assert.True (Airport2015.Gameplay.Traffic.Manager.Global.FindSpot ("026").blocked);
      Abort ();
      Assert.False (Airport2015.Gameplay.Traffic.Manager.Global.FindSpot ("026").blocked);

      // BeginMission calls TestGame.Start again, so the second job starts in a freshly started
      // game.
      operation = BeginMission (Vehicle.Type.Jumbo747, "B14", Task.Type.Electricity);
      DriveInto (operation, Vehicle.Type.ElectricityTransporter, Task.Type.Electricity);
      Stabilize ();
      PlugIn ();
      Assert.True (World.Global.audioManager.IsPlaying ("electricity_02"));
      Abort ();
      Assert.False (World.Global.audioManager.IsPlaying ("electricity_02"));
    }

    // Drags the power cart's plug over its slot, then up into it.
    static void PlugIn () {
      Transform plug = GameObject.Find ("ChargeTools").transform.Find ("Plug");
      Vector3 grip = new Vector3 (0f, 0.8f, 0f);
      Drag (OnScreen (plug.position + grip), OnScreen (plug.position + grip + new Vector3 (-0.12f - plug.localPosition.x, 0f, 0f)));
      Drag (OnScreen (plug.position + grip), OnScreen (plug.position + grip + new Vector3 (0f, 0.25f, 0f)));
    }

    static void Abort () {
      // The three clicks hit fixed screen coordinates for Option, Abort job and OK, each followed
      // by time for the UI to respond.
      TestGame.Click (1850, 40);    // Option
      TestGame.Run (2f);
      TestGame.Click (960, 805);    // Abort job
      TestGame.Run (1f);
      TestGame.Click (1366, 690);   // OK
      TestGame.Run (1f);
      Assert.Null (World.Global.mission);
    }

    [Fact]
    public void TheTugPushesTheAirplaneBackIntoTheTaxiwayAndTheMissionEndsWithItsResult () {
      Operation operation = BeginMission (Vehicle.Type.Jumbo747, "B14", Task.Type.Pushback);
      Airplane airplane = operation.airplane;
      Vehicle tug = DriveInto (operation, Vehicle.Type.Pushback, Task.Type.Pushback);
      Stabilize ();
      var pushback = (Minigame.Pushback)MinigameOf (operation, Task.Type.Pushback);
      Assert.Equal (Minigame.Pushback.Phase.TaskBegin, pushback.phase);

      // W pushes (the tug's controls turn round): the joint carries the airplane back with the tug.
      float before = airplane.position.z;
      Input.Press ("W");
      TestGame.Run (3f);
      Input.Release ("W");
      TestGame.Run (2f);
      Assert.True (airplane.position.z < before - 1f, "airplane at " + airplane.position);
      // The tug-to-airplane distance must equal the adjustAnchor-to-airplane distance to one
      // decimal place, which is the precision argument of Assert.Equal.
      Assert.Equal (Vector3.Distance (tug.position, airplane.position), Vector3.Distance (pushback.adjustAnchor.position, airplane.position), 1);
      // A Stabilize before the airplane is in place leaves the task at 0 %.
      Stabilize ();
      Assert.Equal (0f, Percentage (operation, Task.Type.Pushback));

      // Where the player turns it: facing the taxiway (west), its box inside the taxiway bound; the tug still at its nose.
      Vector3 bound = pushback.taxiwayBound.transform.position;
      airplane.transform.eulerAngles = new Vector3 (0f, 270f, 0f);
      airplane.transform.position = new Vector3 (bound.x - 7.2f, 0f, bound.z);
      tug.transform.eulerAngles = airplane.transform.eulerAngles;
      // Puts the tug on the airplane's forward axis, 4.2 + 3.35 ahead of its origin, facing the
      // same way.
      tug.transform.position = airplane.transform.TransformPoint (0f, 0f, 4.2f + 3.35f);
      TestGame.Run (0.5f);
      // Here the airplane itself carries the sender that the taxiway bound checks.
      Assert.True (airplane.sender.vertified);
      Stabilize ();

      Assert.Equal (100f, Percentage (operation, Task.Type.Pushback));
      Assert.Equal (Minigame.Status.Completed, pushback.status);
      // With its only task done, the mission moves to its result.
      Assert.Equal (World.Phase.Result, World.Global.phase);
    }

    [Fact]
    public void AReceiverTakesTheSenderOnlyWhenItsAngleIsInRangeAndAllItsCornersAreInside () {
      Operation operation = BeginMission (Vehicle.Type.Jumbo747, "B14", Task.Type.Refuel, Task.Type.Electricity);
      var refuel = MinigameOf (operation, Task.Type.Refuel);
      Vehicle truck = DriveInto (operation, Vehicle.Type.Refuel, Task.Type.Refuel, yaw: 15f);
      // The receiver lists the sender even at 15° off, so being inside the receiver and being
      // verified are separate conditions.
      Assert.Contains (truck.sender, refuel.receiver.senders);
      Assert.False (truck.sender.vertified);
      // Stabilize with an unverified sender neither connects the minigame nor changes the truck's
      // status.
      Stabilize ();
      Assert.Equal (Minigame.Status.Standby, refuel.status);
      Assert.Equal (Vehicle.Status.Normal, truck.status);

      // Redocking selects the Refuel machine again, and the same truck object is asserted on
      // below.
      DriveInto (operation, Vehicle.Type.Refuel, Task.Type.Refuel, yaw: 8f);
      Assert.True (truck.sender.vertified);
      DriveInto (operation, Vehicle.Type.Refuel, Task.Type.Refuel, sideways: 0.4f);
      Assert.False (truck.sender.vertified);
      DriveInto (operation, Vehicle.Type.Refuel, Task.Type.Refuel, yaw: 180f);
      Assert.False (truck.sender.vertified);

      // The power cart's receiver is bilateral: the cart may come in either way round.
      Vehicle cart = DriveInto (operation, Vehicle.Type.ElectricityTransporter, Task.Type.Electricity, yaw: 180f);
      Assert.True (cart.sender.vertified);
    }

    [Fact]
    public void StabilizeWhileThePlatformRisesDisconnectsAndTheTruckCanConnectAgain () {
      Operation operation = BeginMission (Vehicle.Type.Jumbo747, "B14", Task.Type.Refuel);
      Vehicle truck = DriveInto (operation, Vehicle.Type.Refuel, Task.Type.Refuel);
      Stabilize ();
      var refuel = (Minigame.Refuel)MinigameOf (operation, Task.Type.Refuel);
      Assert.Equal (Minigame.Status.Connected, refuel.status);

      // A second Stabilize during RisePlatform disconnects, leaving Standby with no phase.
      Stabilize ();
      Assert.Equal (Minigame.Status.Standby, refuel.status);
      Assert.Equal (Minigame.Refuel.Phase.None, refuel.phase);
      Assert.Equal (Vehicle.Status.Normal, truck.status);

      DriveInto (operation, Vehicle.Type.Refuel, Task.Type.Refuel);
      Stabilize ();
      Assert.Equal (Minigame.Status.Connected, refuel.status);
      Assert.Equal (Minigame.Refuel.Phase.RisePlatform, refuel.phase);
    }

    [Fact]
    public void ATaskCannotBeCompletedOnceTheMissionsTimeIsUp () {
      Operation operation = BeginMission (Vehicle.Type.Jumbo747, "B14", Task.Type.Electricity);
      DriveInto (operation, Vehicle.Type.ElectricityTransporter, Task.Type.Electricity);
      Stabilize ();
      // With half a second left, one second of play runs the clock out.
      World.Global.mission.remainingTime = 0.5f;
      TestGame.Run (1f);
      Assert.True (World.Global.mission.isTimesUp);
      Assert.Equal (World.Phase.Result, World.Global.phase);

      operation.CompleteTask (Task.Type.Electricity);
      Assert.Equal (0f, Percentage (operation, Task.Type.Electricity));
    }

    [Fact]
    public void ThePushbackShowsOnlyWhenEveryOtherTaskIsDone () {
      Operation operation = BeginMission (Vehicle.Type.Jumbo747, "B14", Task.Type.Electricity, Task.Type.Pushback);
      // The tasks keep the order in which they were added.
      Assert.Equal (new[] { Task.Type.Electricity, Task.Type.Pushback }, operation.tasks.Select (task => task.type));
      var pushback = MinigameOf (operation, Task.Type.Pushback);
      Vehicle tug = DriveInto (operation, Vehicle.Type.Pushback, Task.Type.Pushback);
      Assert.False (pushback.visible);
      Assert.False (operation.airplane.readyForDeparture);
      // While the pushback minigame is hidden, Stabilize does not connect the tug, and its status
      // stays Normal.
      Stabilize ();
      Assert.Equal (Vehicle.Status.Normal, tug.status);

      // The task is completed directly rather than through the electricity minigame, and that
      // alone makes the airplane ready for departure.
      operation.CompleteTask (Task.Type.Electricity);
      Assert.True (operation.airplane.readyForDeparture);
      DriveInto (operation, Vehicle.Type.Pushback, Task.Type.Pushback);
      Assert.True (pushback.visible);
      Stabilize ();
      Assert.Equal (Minigame.Status.Connected, pushback.status);
    }
  }
}
