/*
 * Drives the game through the test host, starting from a fresh data folder that can hold saved
 * players written as XML. Tests click at screen coordinates or on element centres and step frames
 * between inputs before checking results. Most tests start at the main menu, then load or create a
 * player. They assert on the saved preferences file, the World phase, the UI manager's boxes and
 * the mission and tutorial managers. The last test works on an Operation alone, with no game
 * started.
 */
using System.IO;
using System.Linq;
using Airport2015.Data;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.UI;
using UnityEngine;
using Xunit;
using Button = Airport2015.Gameplay.UI.Button;
using Localization = Airport2015.Data.XML.Manager;
using UIManager = Airport2015.Gameplay.UI.Manager;
using MissionType = Airport2015.Gameplay.Mission.Type;

namespace Airport2015.Tests {
  // Profiles in the main menu, the level map and its mission box, beginning a mission, and the tutorial steps.
  public class ProfileAndMissionTests {
    // The login box of the main menu (PC, 1920x1080): opening it, the new player's name field, its tick and the first saved player's cross.
    const float BoxX = 1700, BoxY = 100, NameX = 1650, NameY = 175, TickX = 1825, TickY = 175, FirstCrossX = 1855, FirstCrossY = 235;

    /// <summary>
    /// Builds one saved player's Preferences element. Each of the eleven named machines gets
    /// machineLevel, so the default -1 gives "Pushback|-1|JetBridge|-1|..." and 1 gives
    /// "Pushback|1|JetBridge|1|...". The four snow and repair machines stay at -1. completed is a
    /// "|"-separated list of mission ids, written as given.
    /// </summary>
    static string Player (string id, int required = 0, string completed = "", int coin = 0, int careerLevel = 0, int machineLevel = -1) {
      string machines = string.Join ("|", new[] { "Pushback", "JetBridge", "CargoLoader", "CargoTransporter", "Refuel", "Catering", "Deice", "PassengerStair", "PassengerBus", "ElectricityTransporter", "FollowMe" }.Select (m => m + "|" + machineLevel));
      return "<Preferences id=\"" + id + "\"><RequiredCompletedCareerMission>" + required + "</RequiredCompletedCareerMission><CompletedCareerMissions>" + completed + "</CompletedCareerMissions><Exp>0</Exp><Coin>" + coin + "</Coin><Cash>0</Cash><MachineLevels>" + machines + "|SnowPlow|-1|SnowBlower|-1|SnowBroom|-1|Repair|-1</MachineLevels><CareerLevel>" + careerLevel + "</CareerLevel><ShowPopups>True|True</ShowPopups></Preferences>";
    }

    // Starts the game on a data folder holding the given saved players and runs it to the main menu.
    static string StartAtMenu (params string[] players) {
      string data = TestGame.Start ();
      if (players.Length > 0) {
        // The players' elements are wrapped in one root and written before any frame runs; with no
        // players, nothing is written here.
        File.WriteAllText (Path.Combine (data, "preferences.xml"), "<root>" + string.Concat (players) + "</root>");
      }
      // Eight seconds of frames take the game from its start to the main menu, the same span
      // StartTests waits before asserting the Menu phase.
      TestGame.Run (8f);
      return data;
    }

    static void ClickOn (B2Base2D element) {
      // Clicks the centre of the element's rectangle: left 100, right 300, top 50 and bottom 90
      // give a click at (200, 70).
      TestGame.Click ((element.left + element.right) / 2f, (element.top + element.bottom) / 2f);
    }

    static LoginButton Login { get { return TestGame.Find<LoginButton> (); } }

    static UIManager UI { get { return World.Global.uiManager; } }

    // Opens the login box and picks a saved player: the level map follows.
    static void LoadPlayer (string id) {
      TestGame.Click (BoxX, BoxY);
      TestGame.Run (0.5f);
      // Fails early if the player's name is not on screen, before the login buttons are indexed by
      // that id.
      Assert.True (TestGame.Shows (id));
      ClickOn (Login.buttons[id]);
      TestGame.Run (4f);
    }

    static string Saved (string data) { return File.ReadAllText (Path.Combine (data, "preferences.xml")); }

    [Fact]
    public void ANewPlayerIsCreatedSavedAndTakenToTheLevelMapWithTheFirstTutorialSteps () {
      string data = StartAtMenu ();
      // Opens the login box, focuses the name field, types, then confirms with the tick; the tick
      // raises a single popup, and its Yes creates the player.
      TestGame.Click (BoxX, BoxY);
      TestGame.Run (0.2f);
      TestGame.Click (NameX, NameY);
      TestGame.Run (0.2f);
      Input.Type ("Ann");
      TestGame.Run (0.2f);
      TestGame.Click (TickX, TickY);
      TestGame.Run (1f);
      ClickOn (UI.popupBoxes.Single ().buttons["Yes"]);
      TestGame.Run (0.5f);

      // The new player is written to the file, becomes the global profile and reaches the level
      // map with the tutorial steps B1, C2 and C3.
      Assert.Contains ("<Preferences id=\"Ann\">", Saved (data));
      Assert.Equal ("Ann", Preferences.Global.id);
      Assert.Equal (World.Phase.LevelMap, World.Global.phase);
      Assert.NotNull (UI.levelMap);
      Assert.Equal (new[] { "B1", "C2", "C3" }, World.Global.tutorialManager.steps.Select (step => step.id));
    }

    [Fact]
    public void OnAPhoneTheNameIsTypedOnTheTouchKeyboard () {
      string data = TestGame.Start (RuntimePlatform.Android);
      TestGame.Run (8f);
      TestGame.Click (BoxX, BoxY);
      TestGame.Run (0.3f);
      TestGame.Click (NameX, NameY);
      TestGame.Run (0.3f);
      // On Android the name is submitted by pressing Return, holding it for a tenth of a second
      // and releasing it, instead of clicking the tick.
      Input.Type ("Ann");
      Input.Press ("Return");
      TestGame.Run (0.1f);
      Input.Release ("Return");
      TestGame.Run (1f);
      ClickOn (UI.popupBoxes.Single ().buttons["Yes"]);
      TestGame.Run (0.5f);

      Assert.Contains ("<Preferences id=\"Ann\">", Saved (data));
      Assert.Equal (World.Phase.LevelMap, World.Global.phase);
    }

    [Fact]
    public void TheTickRefusesTheDefaultOrAnEmptyName () {
      string data = StartAtMenu ();
      TestGame.Click (BoxX, BoxY);
      TestGame.Run (0.2f);
      // The field still holds its default text, so the tick must not accept it.
      Assert.True (TestGame.Shows ("New player"));
      TestGame.Click (TickX, TickY);
      TestGame.Run (0.5f);
      Assert.False (UI.hasPopup);

      // Clicking the field clears the default and leaves an empty id, which the tick must also
      // refuse.
      TestGame.Click (NameX, NameY);
      TestGame.Run (0.2f);
      Assert.Equal (string.Empty, Login.playerId);
      TestGame.Click (TickX, TickY);
      TestGame.Run (0.5f);
      Assert.False (UI.hasPopup);
      // Neither refusal writes a player or leaves the menu.
      Assert.DoesNotContain ("<Preferences", Saved (data));
      Assert.Equal (World.Phase.Menu, World.Global.phase);
    }

    [Fact]
    public void ASavedPlayerIsLoadedWithHerValues () {
      StartAtMenu (Player ("Ann", coin: 500), Player ("Bob"));
      LoadPlayer ("Ann");

      Assert.Equal ("Ann", Preferences.Global.id);
      // coin is compared as a float; a loaded player, unlike a new one, gets no tutorial steps.
      Assert.Equal (500f, Preferences.Global.coin);
      Assert.Equal (World.Phase.LevelMap, World.Global.phase);
      Assert.Empty (World.Global.tutorialManager.steps);
    }

    [Fact]
    public void ASavedPlayerIsDeletedAfterTheQuestion () {
      string data = StartAtMenu (Player ("Ann"), Player ("Bob"));
      TestGame.Click (BoxX, BoxY);
      TestGame.Run (0.5f);
      // The first cross is on the row of the first player in the file, here Ann; the deletion
      // happens only after Yes on the popup.
      TestGame.Click (FirstCrossX, FirstCrossY);
      TestGame.Run (1f);
      ClickOn (UI.popupBoxes.Single ().buttons["Yes"]);
      TestGame.Run (0.5f);

      Assert.DoesNotContain ("id=\"Ann\"", Saved (data));
      Assert.Contains ("id=\"Bob\"", Saved (data));
      Assert.False (TestGame.Shows ("Ann"));
      Assert.True (TestGame.Shows ("Bob"));
    }

    [Fact]
    public void WithThreeSavedPlayersNoNewOneCanBeMade () {
      StartAtMenu (Player ("Ann"), Player ("Bob"), Player ("Cyd"));
      TestGame.Click (BoxX, BoxY);
      TestGame.Run (0.5f);

      Assert.True (TestGame.Shows ("Ann") && TestGame.Shows ("Bob") && TestGame.Shows ("Cyd"));
      // Three saved players fill the list, so the new-player row is not offered.
      Assert.False (TestGame.Shows ("New player"));
    }

    [Fact]
    public void TheMapOffersAB0001AndItsMarkOpensTheMissionBox () {
      StartAtMenu (Player ("Ann"));
      LoadPlayer ("Ann");
      // A player with nothing required or completed is offered AB 0001 and nothing else.
      Gameplay.Mission.Base mission = World.Global.missionManager.missions.Single ();
      Assert.Equal ("AB 0001", mission.id);

      ClickOn (UI.levelMap.buttons["AB 0001"]);
      TestGame.Run (3f);
      Assert.True (UI.levelMap.missionBoxes.ContainsKey ("AB 0001"));
      Assert.True (TestGame.Shows ("AB 0001"));
      // The box shows the flight, the gate of the terminal operation, the aircraft, the time and
      // the task.
      Assert.True (TestGame.Shows (mission.FindOperation (Operation.Location.Terminal).gate.id));
      Assert.True (TestGame.Shows ("Boeing 747"));
      Assert.True (TestGame.Shows ("10:00"));
      Assert.True (TestGame.Shows ("Catering"));

      ClickOn (UI.levelMap.missionBoxes["AB 0001"].buttons["Cancel"]);
      TestGame.Run (1f);
      // Cancel closes the box and removes it from missionBoxes.
      Assert.Empty (UI.levelMap.missionBoxes);
      Assert.False (TestGame.Shows ("Boeing 747"));
    }

    [Fact]
    public void PrevAndNextStepThroughTheOfferedMissions () {
      StartAtMenu (Player ("Bea", required: 2, completed: "AB 0001|IS 0001", careerLevel: 1, machineLevel: 1));
      LoadPlayer ("Bea");
      var ids = UI.levelMap.ids;
      // Opening the first mark selects ids[0]. Next moves the selection to ids[1], and the second
      // Prev wraps from the first mission to the last, so with three ids the selection runs 0, 1,
      // 0, 2.
      ClickOn (UI.levelMap.buttons[ids[0]]);
      TestGame.Run (2f);
      ClickOn (UI.levelMap.buttons["Next"]);
      TestGame.Run (2f);
      Assert.Equal (ids[1], UI.levelMap.selected);
      Assert.True (TestGame.Shows (ids[1]));
      ClickOn (UI.levelMap.buttons["Prev"]);
      TestGame.Run (2f);
      ClickOn (UI.levelMap.buttons["Prev"]);
      TestGame.Run (2f);
      Assert.Equal (ids[ids.Count - 1], UI.levelMap.selected);
    }

    [Fact]
    public void PlayBeginsTheMissionWithItsOperationAirplaneAndTaskList () {
      StartAtMenu (Player ("Ann"));
      LoadPlayer ("Ann");
      // Play is called directly rather than through the mission box's button.
      UI.levelMap.Play ("AB 0001");
      TestGame.Run (3f);

      InProgress mission = World.Global.mission;
      Operation operation = mission.operations.Single ();
      Assert.Equal (World.Phase.Mission, World.Global.phase);
      Assert.Equal ("AB 0001", mission.id);
      // After three seconds the clock must have counted down by at least two seconds and must not
      // have run out.
      Assert.InRange (mission.remainingTime, 1f, mission.timeLimit - 2f);
      Assert.Equal (Task.Type.Catering, operation.tasks.Single ().type);
      // The airplane is placed within 5 units of its gate and carries the catering minigame.
      Assert.True (Vector3.Distance (operation.airplane.transform.position, operation.gate.position) < 5f);
      Assert.NotEmpty (operation.airplane.GetComponentsInChildren<Gameplay.Minigame.Catering> ());
      Assert.True (TestGame.Shows ("AB 0001") && TestGame.Shows ("Gate " + operation.gate.id) && TestGame.Shows ("Catering"));
      Assert.Equal ("D1", World.Global.tutorialManager.step.id);

      // Clicking the only task in the operation tab's dropdown leaves the machine menu's Resource
      // button pressed.
      ClickOn (UI.operationTabs.Single ().taskDropdown.taskItems.Single ());
      TestGame.Run (0.5f);
      Assert.Equal (Button.Status.Down, UI.machineMenu.buttons["Resource"].status);
    }

    [Fact]
    public void TutorialStepsAdvanceOnTheirEventsOnly () {
      StartAtMenu ();
      // Sets the name and answers Yes in code, skipping the clicks in the login box.
      Login.playerId = "Ann";
      Login.OnNewGameClick ("Yes");
      TestGame.Run (4f);
      Assert.Equal ("B1", World.Global.tutorialManager.step.id);
      // Each click at the middle of the screen dismisses one message, and three clicks take B1 to
      // C2.
      for (int message = 0; message < 3; message++) {
        TestGame.Click (960, 600);
        TestGame.Run (4f);
      }
      Assert.Equal ("C2", World.Global.tutorialManager.step.id);

      // An event of a different type must not complete C2.
      World.Global.tutorialManager.Complete (Gameplay.Tutorial.Step.Type.LevelMap_Accept);
      TestGame.Run (1f);
      Assert.Equal ("C2", World.Global.tutorialManager.step.id);

      // Clicking the AB 0001 mark is C2's event and moves the tutorial to C3.
      ClickOn (UI.levelMap.buttons["AB 0001"]);
      TestGame.Run (1f);
      Assert.Equal ("C3", World.Global.tutorialManager.step.id);
    }

    [Fact]
    public void RefillOffersTheCareerMissionsTheProgressAllowsAndRandomOnesUpToTheLevelsSlots () {
      StartAtMenu (Player ("Bea", required: 2, completed: "AB 0001|IS 0001", careerLevel: 1, machineLevel: 1));
      LoadPlayer ("Bea");
      var missions = World.Global.missionManager.missions;

      // The player has two required career missions, has completed AB 0001 and IS 0001 and is at
      // career level 1. That gives three missions: the career ones AB 0002 and AB 0003, plus one
      // Instance.
      Assert.Equal (3, missions.Count);
      Assert.Equal (new[] { "AB 0002", "AB 0003" }, missions.Where (m => m.type == MissionType.Career).Select (m => m.id));
      Assert.Single (missions, m => m.type == MissionType.Instance);
      // The ?. turns a missing terminal operation into a null airplane, so the assertion fails
      // instead of throwing.
      Assert.All (missions, m => Assert.NotNull (m.FindOperation (Operation.Location.Terminal)?.airplane));
    }

    [Fact]
    public void WhenEveryRandomMissionHasExpiredTheRefreshPopupRefillsTheMap () {
      StartAtMenu (Player ("Cyd", required: 1, completed: "AB 0001|IS 0001", careerLevel: 1, machineLevel: 1));
      LoadPlayer ("Cyd");
      var expired = World.Global.missionManager.missions.ToList ();
      // With only one required mission, already completed, all three slots hold random Instance
      // missions.
      Assert.Equal (3, expired.Count);
      Assert.All (expired, m => Assert.Equal (MissionType.Instance, m.type));
      // A counter of 0.05 runs out within the following second of frames, so all three expire
      // together.
      expired.ForEach (m => m.counter = 0.05f);
      TestGame.Run (1f);
      // The popup's title is looked up in the localization table for the current language.
      Assert.True (TestGame.Shows (Localization.Global.localization["Refresh_Title"]));

      ClickOn (UI.popupBoxes.Single ().buttons["Yes"]);
      TestGame.Run (1f);
      var missions = World.Global.missionManager.missions;
      Assert.Equal (3, missions.Count);
      // Yes replaces all three with new missions whose counters are running again.
      Assert.All (missions, m => Assert.DoesNotContain (m, expired));
      Assert.All (missions, m => Assert.True (m.counter > 0f));
      Assert.Equal (World.Phase.LevelMap, World.Global.phase);
    }

    [Fact]
    public void AddTaskPutsFollowMeFirstAndKeepsPushbackLast () {
      var operation = new Operation ();
      operation.AddTasks (Task.Type.Pushback, Task.Type.Catering, Task.Type.FollowMe, Task.Type.Refuel);
      // AddTasks orders the list: given Pushback, Catering, FollowMe and Refuel, the result is
      // FollowMe, Catering, Refuel, Pushback, and the middle two keep their given order.
      Assert.Equal (new[] { Task.Type.FollowMe, Task.Type.Catering, Task.Type.Refuel, Task.Type.Pushback }, operation.tasks.Select (task => task.type));
    }
  }
}
