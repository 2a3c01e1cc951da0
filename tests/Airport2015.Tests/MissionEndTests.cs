/*
 * Drives the whole game through TestGame: a new player (Ann) or the saved player Bob logs in,
 * plays a mission from the level map, and the mission then ends by its last task, by time, by
 * abort or by resetting the tug. Each test checks the result box, the level map's offer in the
 * mission manager, Preferences.Global and the preferences.xml written to the data folder that
 * TestGame.Start returns. After a result, SkipResultBox has to run before the centre click that
 * leaves the box. BackOnTheMapWithNothingCredited compares against Bob's saved 2000 coins, so it
 * fits the tests that start from Bob.
 */
using System.IO;
using System.Linq;
using Airport2015.Data;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.UI;
using Airport2015.Host;
using UnityEngine;
using Xunit;
using Vehicle = Airport2015.Gameplay.Dynamic.Vehicle;

namespace Airport2015.Tests {
  // Ending a mission: the result box, career progress, unlocks, failure by time, abort, and the saved preferences.
  public class MissionEndTests {
    // A saved player past the two tutorial missions (AB 0001, IS 0001): the map offers AB 0002, AB 0003 and a random mission.
    const string Bob = "<root><Preferences id=\"Bob\"><RequiredCompletedCareerMission>2</RequiredCompletedCareerMission>"
      + "<CompletedCareerMissions>AB 0001|IS 0001</CompletedCareerMissions><Exp>150</Exp><Coin>2000</Coin><Cash>0</Cash>"
      + "<MachineLevels>Pushback|-1|JetBridge|1|CargoLoader|-1|CargoTransporter|-1|Refuel|-1|Catering|1|Deice|-1|SnowPlow|-1|SnowBlower|-1|SnowBroom|-1|PassengerStair|-1|PassengerBus|-1|ElectricityTransporter|-1|FollowMe|-1|Repair|-1</MachineLevels>"
      + "<CareerLevel>1</CareerLevel><ShowPopups>True|True</ShowPopups></Preferences></root>";

    [Fact]
    public void CompletingTheLastTaskShowsTheResultCreditsItAndMovesTheCareerOn () {
      string data = NewPlayerBegins ("AB 0001");
      InProgress mission = World.Global.mission;
      // Completing the task moves the world to the Result phase at once, and coin and exp are
      // credited before the box is clicked through.
      mission.operations[0].CompleteTask (Task.Type.Catering);
      ResultBox box = World.Global.uiManager.resultBox;
      Assert.Equal (World.Phase.Result, World.Global.phase);
      // For example, with 95.6 s left the seconds count as 95, so the total is 701 + 95 + 20 =
      // 816.
      float total = 701 + Mathf.FloorToInt (mission.remainingTime) + 20;   // Catering 525 x 1.3334 for a trainee; the seconds left; the level-1 truck's bonus
      Assert.Equal (total, box.totalProfit);
      Assert.Equal (total, Preferences.Global.coin);
      Assert.Equal (100f, Preferences.Global.exp);

      // Once the tweens are skipped, the box shows its final text and sum; the next centre click
      // leaves it.
      SkipResultBox ();
      Assert.True (TestGame.Shows ("Job done!"));
      Assert.True (TestGame.Shows ("€ " + total));
      TestGame.Click (960, 540);
      TestGame.Run (1f);

      Assert.Equal (World.Phase.LevelMap, World.Global.phase);
      Assert.NotNull (World.Global.uiManager.levelMap);
      Assert.Null (World.Global.mission);
      // The finished career mission raises the required count to 1 and the career level to 1; that
      // level unlocks the jet bridge with its UnlockBox and leaves IS 0001 as the only offer.
      Assert.Contains ("AB 0001", Preferences.Global.completedCareerMissions);
      Assert.Equal (1, Preferences.Global.requiredCompletedCareerMission);
      Assert.Equal (1, Preferences.Global.careerLevel);
      Assert.Equal (1, Preferences.Global.machineLevels["JetBridge"]);
      Assert.Equal (Vehicle.Type.JetBridge, TestGame.Find<UnlockBox> ().vehicleType);
      Assert.True (TestGame.Shows ("New vehicle!"));
      Assert.Equal (new[] { "IS 0001" }, World.Global.missionManager.missions.Select (m => m.id));
      // The credited coins are already in the file on disk, not just in memory.
      Assert.Contains ("<Coin>" + total + "</Coin>", File.ReadAllText (Path.Combine (data, "preferences.xml")));
    }

    [Fact]
    public void RunningOutOfTimeShowsTheFailureAndCreditsNothing () {
      // This takes the first offered mission whose type is Instance, here a random one.
      SavedPlayerBegins (m => m.type == Type.Instance);
      string id = World.Global.mission.id;
      World.Global.mission.remainingTime = 1f;   // as if the rest of its time limit had passed
      // Two seconds of play use up the one second left, which ends the mission as timed out.
      TestGame.Run (2f);
      Assert.Equal (World.Phase.Result, World.Global.phase);
      Assert.True (World.Global.mission.isTimesUp);
      Assert.Equal (0f, World.Global.uiManager.resultBox.totalProfit);

      SkipResultBox ();
      Assert.True (TestGame.Shows ("Job failed"));
      TestGame.Click (960, 540);
      TestGame.Run (1f);

      BackOnTheMapWithNothingCredited (id);
      // Bob's saved 150 exp is unchanged, so a failure gives no experience either.
      Assert.Equal (150f, Preferences.Global.exp);
    }

    [Fact]
    public void AbortingFromTheOptionBoxGoesBackToTheMapWithNothingCredited () {
      SavedPlayerBegins (m => m.type == Type.Instance);
      string id = World.Global.mission.id;
      TestGame.Click (1850, 40);    // Option
      TestGame.Run (2f);
      TestGame.Click (960, 805);    // Abort job
      TestGame.Run (1f);
      Assert.True (TestGame.Shows ("Abort this job? You lose the pay for it."));
      TestGame.Click (1366, 690);   // OK
      TestGame.Run (1f);

      BackOnTheMapWithNothingCredited (id);
      // The abort has to leave the game running at normal speed.
      Assert.Equal (1f, Time.timeScale);
    }

    [Fact]
    public void ThePlayerLeftByAFinishedMissionLoadsBackInTheNextStart () {
      string data = NewPlayerBegins ("AB 0001");
      World.Global.mission.operations[0].CompleteTask (Task.Type.Catering);
      float coin = Preferences.Global.coin;
      SkipResultBox ();
      TestGame.Click (960, 540);
      TestGame.Run (1f);
      // Quitting and starting the scene again on the same data folder is how the test checks what
      // was saved.
      Application.Quit ();

      Scenes.Start ("World", data, RuntimePlatform.WindowsPlayer, SystemLanguage.English, 1);
      TestGame.Run (8f);
      // Nothing is loaded until a player is chosen, so the coin count starts at 0.
      Assert.Equal (0f, Preferences.Global.coin);
      TestGame.Find<LoginButton> ().OnButtonClick ("Ann");
      TestGame.Run (1f);
      Assert.Equal (coin, Preferences.Global.coin);
      Assert.Equal (100f, Preferences.Global.exp);
      Assert.Equal (1, Preferences.Global.careerLevel);
      Assert.Equal (1, Preferences.Global.requiredCompletedCareerMission);
      Assert.Contains ("AB 0001", Preferences.Global.completedCareerMissions);
      Assert.Equal (1, Preferences.Global.machineLevels["JetBridge"]);
      Assert.Equal (new[] { "IS 0001" }, World.Global.missionManager.missions.Select (m => m.id));
    }

    // Rules the jobs rest on

    [Fact]
    public void QuittingWhileAMissionRunsSavesWhatTheResultBoxCredited () {
      string data = NewPlayerBegins ("AB 0001");
      World.Global.mission.operations[0].CompleteTask (Task.Type.Catering);
      float coin = Preferences.Global.coin;
      // With the file deleted first, anything read back can only come from the save that Quit
      // writes.
      File.Delete (Path.Combine (data, "preferences.xml"));
      Application.Quit ();
      string saved = File.ReadAllText (Path.Combine (data, "preferences.xml"));
      Assert.Contains ("<Coin>" + coin + "</Coin>", saved);
      Assert.Contains ("<Exp>100</Exp>", saved);
    }

    [Theory]
    [InlineData (0f)]
    [InlineData (300f)]
    [InlineData (1000000f)]
    public void TheTotalIsTaskPayPlusSecondsLeftPlusVehicleBonusLessDamagesAndNeverBelowZero (float damages) {
      // The damages are set before the last task completes, so the result box takes them into its
      // total.
      NewPlayerBegins ("AB 0001");
      InProgress mission = World.Global.mission;
      mission.compensation = damages;
      mission.operations[0].CompleteTask (Task.Type.Catering);
      ResultBox box = World.Global.uiManager.resultBox;
      Assert.Equal (701f, box.taskProfit);
      // The time bonus holds the unfloored seconds, while the total uses the floored ones.
      Assert.Equal (mission.remainingTime, box.timeBonus);
      Assert.Equal (20f, box.vehicleBonus);
      float earned = 701 + Mathf.FloorToInt (mission.remainingTime) + 20;
      // The damages shown are capped at the earnings: with 1000000 in damages and 816 earned, the
      // box shows 816 and a total of 0.
      Assert.Equal (Mathf.Min (damages, earned), box.compensation);
      Assert.Equal (Mathf.Max (earned - damages, 0f), box.totalProfit);
      Assert.Equal (box.totalProfit, Preferences.Global.coin);
    }

    [Fact]
    public void CareerProgressUnlocksEachMachineOnceWithItsUnlockBox () {
      TestGame.Start ();
      TestGame.Run (8f);
      NewPlayer ("Ann");
      Assert.Equal (1, Preferences.Global.machineLevels["Catering"]);
      Assert.Empty (Object.FindObjectsOfType (typeof (UnlockBox)));

      // Setting the count alone creates the unlock boxes; no frame is run in between.
      Preferences.Global.requiredCompletedCareerMission = 4;
      Assert.Equal (new[] { Vehicle.Type.JetBridge, Vehicle.Type.Refuel }, UnlockBoxes ());
      Assert.Equal (1, Preferences.Global.machineLevels["Refuel"]);
      Assert.Equal (-1, Preferences.Global.machineLevels["SnowBroom"]);

      Preferences.Global.requiredCompletedCareerMission = 5;
      // From 4 to 5 no new box appears and none goes away, so a machine unlocked before is not
      // unlocked again.
      Assert.Equal (2, UnlockBoxes ().Length);

      Preferences.Global.requiredCompletedCareerMission = 18;
      // At 18 there are ten boxes in all. A level of 1 marks an unlocked machine and -1 one still
      // locked.
      Assert.Equal (10, UnlockBoxes ().Length);
      Assert.Equal (1, Preferences.Global.machineLevels["CargoLoader"]);
      Assert.Equal (1, Preferences.Global.machineLevels["CargoTransporter"]);
      Assert.Equal (-1, Preferences.Global.machineLevels["Deice"]);
      Assert.Equal (-1, Preferences.Global.machineLevels["Pushback"]);
    }

    [Theory]
    [InlineData (0, Type.Career, 525f * 1.3334f)]
    [InlineData (1, Type.Instance, 525f * 0.65f * 1.2f)]
    [InlineData (6, Type.Interrupt, 525f * 1.9f * 1.3f)]
    public void ATaskPaysByCareerLevelAndMissionType (int careerLevel, Type type, float reward) {
      TestGame.Start ();
      TestGame.Run (8f);
      NewPlayer ("Ann");
      Preferences.Global.careerLevel = careerLevel;
      var operation = new Operation ();
      operation.AddTask (Task.Type.Catering);
      var mission = new Base { type = type, operations = new System.Collections.Generic.List<Operation> { operation } };
      // The mission is built without the world, so its reward depends only on its type, its tasks
      // and the player's career level; it is compared to three decimals.
      Assert.Equal (reward, mission.reward, 3);
    }

    [Fact]
    public void ACareerMissionThatRunsOutOfTimeStaysOnOffer () {
      SavedPlayerBegins (m => m.id == "AB 0002");
      World.Global.mission.remainingTime = 1f;
      TestGame.Run (2f);
      SkipResultBox ();
      TestGame.Click (960, 540);
      TestGame.Run (1f);
      Assert.Equal (World.Phase.LevelMap, World.Global.phase);
      Base offered = World.Global.missionManager.Find ("AB 0002");
      Assert.NotNull (offered);
      // The failed career mission stays on offer with its task reset to 0 %, and the career count
      // stays at 2.
      Assert.Equal (0f, offered.operations[0].tasks[0].percentage);
      Assert.DoesNotContain ("AB 0002", Preferences.Global.completedCareerMissions);
      Assert.Equal (2, Preferences.Global.requiredCompletedCareerMission);
    }

    [Fact]
    public void ResettingTheTugAbortsTheMissionOnlyWhenItIsStabilizedAtItsTask () {
      string data = TestGame.Start ();
      // Bob as saved, with the pushback tug unlocked.
      File.WriteAllText (Path.Combine (data, "preferences.xml"), Bob.Replace ("Pushback|-1", "Pushback|1"));
      TestGame.Run (8f);
      TestGame.Find<LoginButton> ().OnButtonClick ("Bob");
      TestGame.Run (1f);
      // A pushback job at gate B14, offered as Mission.Manager.Refill offers a random one.
      var operation = new Operation { location = Operation.Location.Terminal, vehicleType = Vehicle.Type.Jumbo747 };
      operation.AddTask (Task.Type.Pushback);
      operation.gate = World.Global.zoneBGates.Single (gate => gate.id == "B14");
      operation.gate.status = Gate.Status.Close;
      World.Global.AddAirplane (operation);
      var job = new Base { world = World.Global, id = "IS 9999", type = Type.Instance, criteria = new Criteria (), counter = 900f };
      job.operations = new System.Collections.Generic.List<Operation> { operation };
      World.Global.missionManager.missions.Add (job);
      // The job is started from the level map in the same way as an offered mission.
      World.Global.uiManager.levelMap.Play ("IS 9999");
      TestGame.Run (1f);

      World.Global.Control (Vehicle.Type.Pushback);
      TestGame.Run (0.5f);
      TestGame.Click (1830, 1030);   // ResetCar
      TestGame.Run (1f);
      Assert.True (TestGame.Shows ("Move this vehicle back to its parking spot?"));
      // The tug is not yet at its task, so this reset only moves it back.
      TestGame.Click (1366, 690);    // OK: back to the parking lot, the mission goes on
      TestGame.Run (1f);
      Assert.Equal ("IS 9999", World.Global.mission.id);

      // Drive it to the airplane's nose (placed there as a player would have driven it) and stabilize.
      Vehicle tug = World.Global.vehicle;
      Transform receiver = World.Global.mission.operations[0].airplane.FindMinigame (Task.Type.Pushback).receiver.transform;
      // Only the yaw is copied and the tug keeps its own height; the position shift puts its
      // Sender on the receiver in x and z.
      tug.transform.eulerAngles = new Vector3 (0f, receiver.eulerAngles.y, 0f);
      Vector3 position = tug.transform.position + receiver.position - tug.sender.transform.position;
      tug.transform.position = new Vector3 (position.x, tug.transform.position.y, position.z);
      TestGame.Run (0.5f);
      // A short tap of Space stabilizes the tug; the 1.2 s wait lets its status reach Stabilized.
      Input.Press ("Space");
      TestGame.Run (0.1f);
      Input.Release ("Space");
      TestGame.Run (1.2f);
      Assert.Equal (Vehicle.Status.Stabilized, tug.status);

      // The same button now asks to abort, because the tug is stabilized at its task.
      TestGame.Click (1830, 1030);   // ResetCar
      TestGame.Run (1f);
      Assert.True (TestGame.Shows ("Move this vehicle back to its parking spot? The job is aborted and you lose the pay for it."));
      TestGame.Click (1366, 690);    // OK: the mission is abandoned
      TestGame.Run (1f);
      BackOnTheMapWithNothingCredited ("IS 9999");
    }

    // A new player (the name typed, the tick's popup answered Yes) takes the mission from the level map's mission box.
    static string NewPlayerBegins (string id) {
      string data = TestGame.Start ();
      TestGame.Run (8f);
      // Each call makes a fresh start, so "Ann" is always a new player here.
      NewPlayer ("Ann");
      World.Global.uiManager.levelMap.Play (id);
      TestGame.Run (1f);
      return data;
    }

    static void NewPlayer (string name) {
      LoginButton login = TestGame.Find<LoginButton> ();
      login.playerId = name;
      // The "Yes" answers the popup that follows the new game.
      login.OnNewGameClick ("Yes");
      TestGame.Run (1f);
    }

    // Bob, saved in the data folder, is loaded from the login box and takes the first offered mission that matches.
    static void SavedPlayerBegins (System.Func<Base, bool> which) {
      string data = TestGame.Start ();
      File.WriteAllText (Path.Combine (data, "preferences.xml"), Bob);
      TestGame.Run (8f);
      TestGame.Find<LoginButton> ().OnButtonClick ("Bob");
      TestGame.Run (1f);
      // First throws if no offered mission matches.
      World.Global.uiManager.levelMap.Play (World.Global.missionManager.missions.First (which).id);
      TestGame.Run (1f);
    }

    // Each click on the result box skips its running tween.
    static void SkipResultBox () {
      ResultBox box = World.Global.uiManager.resultBox;
      // Clicks go on at most 20 times, 0.1 s apart; if tweens remain after that, the Assert.Empty
      // fails. The 2 s run afterwards lets the box settle.
      for (int i = 0; i < 20 && box.tweens.Count > 0; i++) {
        TestGame.Click (960, 540);
        TestGame.Run (0.1f);
      }
      Assert.Empty (box.tweens);
      TestGame.Run (2f);
    }

    // Back on the level map, the mission gone from the offer and Bob's 2000 coins untouched.
    static void BackOnTheMapWithNothingCredited (string id) {
      Assert.Equal (World.Phase.LevelMap, World.Global.phase);
      Assert.NotNull (World.Global.uiManager.levelMap);
      Assert.Null (World.Global.mission);
      Assert.Null (World.Global.missionManager.Find (id));
      // These 2000 coins are Bob's saved amount, so any credit would change this value.
      Assert.Equal (2000f, Preferences.Global.coin);
    }

    static Vehicle.Type[] UnlockBoxes () {
      // Boxes are sorted by vehicle type value, so tests can compare them with arrays written in
      // that order.
      return Object.FindObjectsOfType (typeof (UnlockBox)).Cast<UnlockBox> ().Select (box => box.vehicleType).OrderBy (type => type).ToArray ();
    }
  }
}
