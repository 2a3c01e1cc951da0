/*
 * Scripted driving sessions: each test starts a game through TestGame, runs BeginJob to give the
 * global Preferences a player past training who owns the chosen machines, begins the first offered
 * job, then picks a machine with Pick. Input is fed as clicks, key presses, touches and scrolls,
 * and it only acts over the simulated time passed to TestGame.Run, so each action is followed by a
 * Run before anything is asserted. Results are read from World.Global: the current vehicle and its
 * driver, the camera, the phase, the parking lots, the minimap and what ScreenRecord saw drawn.
 * Every test calls BeginJob before Pick.
 */
using System.Linq;
using Airport2015.Data;
using Airport2015.Gameplay;
using Airport2015.Gameplay.AutoParts;
using Airport2015.Gameplay.Capture;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Minigame;
using Airport2015.Gameplay.UI;
using Mission = Airport2015.Gameplay.Mission;
using Minimap = Airport2015.Gameplay.UI.Minimap;
using Object = UnityEngine.Object;
using UnityEngine;
using Xunit;

namespace Airport2015.Tests {
  // Choosing and driving a vehicle: the machine menu, the keys and the speedometer (PC), the phone's control panel, the camera,
  // ResetCar and the minimap.
  public class DrivingTests {
    // The machine menu's toggles (column at x 0..80) and the entries they open (at x 98.., 100 apart), PC 1920x1080.
    const float AircraftY = 300, ResourceY = 570, IceY = 660, FirstEntryX = 138, SecondEntryX = 238;

    // A player past the two training missions (the map offers random jobs, no tutorial runs) who owns just the given machines
    // (so the random jobs are jobs for them): the menu's Start (free play), then the first offered job begun as the mission box's
    // Play begins it.
    static Mission.Base BeginJob (params string[] machines) { return BeginJob (RuntimePlatform.WindowsPlayer, 0, machines); }

    /// <summary>
    /// The 8 s run lets start-up reach the main menu. The preferences are set after that run and
    /// before Start is clicked, so they are in place when the map chooses its jobs.
    /// </summary>
    static Mission.Base BeginJob (RuntimePlatform platform, int language, params string[] machines) {
      TestGame.Start (platform, savedLanguage: language);
      TestGame.Run (8f);
      Preferences.Global.completedCareerMissions.AddRange (new[] { "AB 0001", "IS 0001" });
      Preferences.Global.exp = 150;
      foreach (string machine in machines) {
        Preferences.Global.machineLevels[machine] = 1;
      }
      World.Global.uiManager.menu.OnButtonClick ("Start");
      // The first offered job is taken and begun by its id, the same call the mission box's Play
      // makes; the 1 s run lets the job's scene come up.
      Mission.Base job = World.Global.missionManager.missions[0];
      World.Global.BeginMission (job.id);
      TestGame.Run (1f);
      return job;
    }

    /// <summary>
    /// Clicks the toggle at x 40, the middle of the 0..80 column, waits 1 s for its entries to
    /// open, then clicks the entry on the same row. Example: Pick (AircraftY, FirstEntryX) clicks
    /// (40, 300), then (138, 300).
    /// </summary>
    static void Pick (float toggleY, float entryX) {
      TestGame.Click (40, toggleY);
      TestGame.Run (1f);
      TestGame.Click (entryX, toggleY);
      TestGame.Run (0.5f);
    }

    /// <summary>
    /// The short run after the release lets one frame see the key go up before the caller asserts.
    /// </summary>
    static void Hold (string key, float seconds) {
      Input.Press (key);
      TestGame.Run (seconds);
      Input.Release (key);
      TestGame.Run (0.02f);
    }

    /// <summary>
    /// Euler y runs from 0 to 360, so callers compare headings with Mathf.DeltaAngle; a turn from
    /// 350 to 10 then reads +20 rather than -340.
    /// </summary>
    static float Heading (Vehicle vehicle) { return vehicle.transform.eulerAngles.y; }

    [Fact]
    public void PickingAMachineFromTheMenuTakesControlOfIt () {
      BeginJob ("Pushback", "FollowMe");
      Pick (AircraftY, FirstEntryX);
      Vehicle tug = World.Global.vehicle;
      Assert.Equal (Vehicle.Type.Pushback, tug.type);
      Assert.True (tug.driver.isEngineOn);
      Assert.Same (tug.lookAtAnchor.gameObject, World.Global.b2Camera.target);

      // Picking a second machine hands control to it and switches the first machine's engine off.
      Pick (AircraftY, SecondEntryX);
      Assert.Equal (Vehicle.Type.FollowMe, World.Global.vehicle.type);
      Assert.False (tug.driver.isEngineOn);
    }

    [Fact]
    public void AMachineAtLevelZeroOrBelowCannotBePicked () {
      BeginJob ("Catering");
      // The only level Pushback ever had is replaced by 0, and the entry on the Ice row belongs to
      // a machine this player was never given, so neither pick yields a vehicle.
      Preferences.Global.machineLevels["Pushback"] = 0;
      Pick (AircraftY, FirstEntryX);
      Pick (IceY, SecondEntryX);
      Assert.Null (World.Global.vehicle);
    }

    [Fact]
    public void TheTowerButtonSwitchesToTheTowerView () {
      BeginJob ("Pushback");
      Pick (AircraftY, FirstEntryX);
      // (40, 750) is the tower toggle in the same column: the vehicle is dropped and the camera
      // becomes fixed on the tower's LookAt child.
      TestGame.Click (40, 750);
      TestGame.Run (1f);
      Assert.Equal (World.Phase.Tower, World.Global.phase);
      Assert.Null (World.Global.vehicle);
      Assert.Equal (B2Camera.Mode.Fixed, World.Global.b2Camera.mode);
      Assert.Same (World.Global.tower.transform.Find ("LookAt").gameObject, World.Global.b2Camera.target);
    }

    [Fact]
    public void WDrivesTheTugForwardUnderItsTopSpeedAndATurnsItLeft () {
      BeginJob ("Pushback");
      Pick (AircraftY, FirstEntryX);
      Vehicle tug = World.Global.vehicle;
      Vector3 start = tug.transform.position, forward = tug.transform.forward;
      float heading = Heading (tug);

      // W stays pressed through the turn below. After 3 s the distance along the starting forward
      // must lie between 3 and 15 m, and the speed must lie between half the top speed and the top
      // speed plus a 0.01 float margin.
      Input.Press ("W");
      TestGame.Run (3f);
      float speed = tug.rigidbody.velocity.magnitude;
      Assert.InRange (Vector3.Dot (tug.transform.position - start, forward), 3f, 15f);
      Assert.InRange (speed, 0.5f * tug.driver.topSpeed, tug.driver.topSpeed + 0.01f);
      Assert.True (World.Global.uiManager.speedometer.pointer.rotation > 0f);

      // A left turn shows as a negative DeltaAngle: after 1 s of A the heading must have changed
      // by between -40 and -5 degrees.
      Hold ("A", 1f);
      Input.Release ("W");
      Assert.InRange (Mathf.DeltaAngle (heading, Heading (tug)), -40f, -5f);
    }

    [Fact]
    public void TheSpeedometerButtonsAndKeysWorkTheLampWiperAndHorn () {
      BeginJob ("Pushback");
      Pick (AircraftY, FirstEntryX);
      Vehicle tug = World.Global.vehicle;
      var buttons = World.Global.uiManager.speedometer.buttons;
      // Each toggle shows (Down = lit) what the tug's lamp and wiper do, from the moment the tug is taken.
      System.Action matches = () => {
        Assert.Equal (tug.lamps["Head"].status == Lamp.Status.On, buttons["Lamp"].status == Button.Status.Down);
        Assert.Equal (tug.wiper.status == Wiper.Status.On, buttons["Wiper"].status == Button.Status.Down);
      };
      matches ();

      Lamp.Status lamp = tug.lamps["Head"].status;
      // (1655, 922) is the lamp button and (1700, 907) the wiper button on the speedometer; each
      // click must flip its status.
      TestGame.Click (1655, 922);
      Assert.NotEqual (lamp, tug.lamps["Head"].status);
      Wiper.Status wiper = tug.wiper.status;
      TestGame.Click (1700, 907);
      Assert.NotEqual (wiper, tug.wiper.status);
      matches ();

      // X flips the head lamp back to its state before the click, so a single press toggles it
      // once.
      Hold ("X", 0.1f);
      Assert.Equal (lamp, tug.lamps["Head"].status);
      // The horn sound plays only while V is held and stops within 0.1 s of the release.
      Input.Press ("V");
      TestGame.Run (0.2f);
      Assert.True (World.Global.audioManager.IsPlaying ("truck-horn-004"));
      Input.Release ("V");
      TestGame.Run (0.1f);
      Assert.False (World.Global.audioManager.IsPlaying ("truck-horn-004"));
    }

    [Fact]
    public void InFrenchTheTugDrivesWithZ () {
      // Language 5 goes to TestGame.Start as the saved language. With it, W leaves the tug exactly
      // in place while Z moves it forward.
      BeginJob (RuntimePlatform.WindowsPlayer, 5, "Pushback");
      Pick (AircraftY, FirstEntryX);
      Vehicle tug = World.Global.vehicle;
      Vector3 start = tug.transform.position;
      Hold ("W", 1f);
      Assert.Equal (start, tug.transform.position);
      Hold ("Z", 2f);
      Assert.True (Vector3.Dot (tug.transform.position - start, tug.transform.forward) > 1f);
    }

    [Fact]
    public void OnAPhoneTheThrottleAndSteeringWheelDriveTheTug () {
      // On Android the touch panel shows the throttle, the wheel and the Stabilize button, while
      // both analog sticks stay hidden.
      BeginJob (RuntimePlatform.Android, 0, "Pushback");
      Pick (AircraftY, FirstEntryX);
      Vehicle tug = World.Global.vehicle;
      ControlPanel panel = World.Global.uiManager.controlPanel;
      Assert.True (panel.buttons["Throttle"].isVisible && panel.buttons["SteeringWheel"].isVisible && panel.buttons["Stabilize"].isVisible);
      Assert.False (panel.analogControllers[0].isVisible || panel.analogControllers[1].isVisible);
      Vector3 start = tug.transform.position, forward = tug.transform.forward;
      float heading = Heading (tug);

      // Finger 1 on the throttle pedal, then finger 0 turns the wheel a quarter to the left (screen points, origin bottom left).
      Input.SetTouch (1, new Vector2 (1770, 200), true);
      TestGame.Run (2f);
      // Finger 0 lands on the wheel at (250, 360) and then slides to (100, 200), which must give a
      // negative steer.
      Input.SetTouch (0, new Vector2 (250, 360), true);
      TestGame.Run (0.1f);
      Input.SetTouch (0, new Vector2 (100, 200), true);
      TestGame.Run (1f);
      Assert.True (tug.driver.steer < 0f);
      // Both fingers are lifted before the checks; the tug must have gone more than 5 m forward
      // and turned by more than 2 degrees to the left.
      Input.SetTouch (0, new Vector2 (100, 200), false);
      Input.SetTouch (1, new Vector2 (1770, 200), false);
      TestGame.Run (0.1f);

      Assert.True (Vector3.Dot (tug.transform.position - start, forward) > 5f);
      Assert.True (Mathf.DeltaAngle (heading, Heading (tug)) < -2f);
    }

    [Fact]
    public void TheCameraOrbitsZoomsAndGoesFirstPersonPastTheNearestZoom () {
      BeginJob ("Pushback");
      Pick (AircraftY, FirstEntryX);
      B2Camera camera = World.Global.b2Camera;
      float yaw = camera.yaw, pitch = camera.pitch;

      // A right-mouse drag, then the E key.
      Input.MoveMouse (new Vector2 (900, 500));
      // Mouse1 is the right button; a drag of (+100, +50) must change both the yaw and the pitch.
      Input.Press ("Mouse1");
      TestGame.Run (0.1f);
      Input.MoveMouse (new Vector2 (1000, 550));
      TestGame.Run (0.1f);
      Input.Release ("Mouse1");
      TestGame.Run (0.1f);
      Assert.NotEqual (yaw, camera.yaw);
      Assert.NotEqual (pitch, camera.pitch);
      yaw = camera.yaw;
      // Holding E for 1 s must raise the yaw.
      Hold ("E", 1f);
      Assert.True (camera.yaw > yaw);

      // The mouse wheel: in to 3 m, past the nearest distance into the driver's seat, and out again.
      Input.Scroll (2f);
      TestGame.Run (0.1f);
      // Two wheel steps bring the distance to 3 m, checked to 3 decimals; a further step passes
      // the nearest zoom into first person, and one step back out restores the normal orbit and
      // its target.
      Assert.Equal (3f, camera.distance, 3);
      Input.Scroll (2f);
      TestGame.Run (0.1f);
      Assert.Equal (B2Camera.Mode.FirstPerson, camera.mode);
      Assert.Same (World.Global.vehicle.firstPersonAnchor.gameObject, camera.target);
      Input.Scroll (-1f);
      TestGame.Run (0.1f);
      Assert.Equal (B2Camera.Mode.Normal, camera.mode);
      Assert.Same (World.Global.vehicle.lookAtAnchor.gameObject, camera.target);
    }

    [Fact]
    public void ResetCarPutsTheTugOnAFreeParkingLotWhereItStays () {
      BeginJob ("Pushback");
      Pick (AircraftY, FirstEntryX);
      Vehicle tug = World.Global.vehicle;
      // W stays pressed through the reset and the second that follows, so a zero velocity and a
      // lot within 0.2 m mean the tug stays parked under throttle.
      Input.Press ("W");
      TestGame.Run (2f);

      // (1830, 1030) is the reset button. The popup's text is the localized variant with save, and
      // (1366, 641) is its confirm button.
      TestGame.Click (1830, 1030);
      TestGame.Run (0.5f);
      Assert.True (TestGame.Shows (Data.XML.Manager.Global.localization["Popup_ResetCar_Content_WithSave"]));
      TestGame.Click (1366, 641);
      TestGame.Run (1f);
      Input.Release ("W");

      Assert.Contains (World.Global.parkingLots, lot => lot.isOccupied && Vector3.Distance (lot.position, tug.position) < 0.2f);
      Assert.Equal (Vector3.zero, tug.rigidbody.velocity);
    }

    [Fact]
    public void ResetCarOnAConnectedTugOffersToAbortTheJob () {
      Mission.Base job = BeginJob ("Pushback");
      Pick (AircraftY, FirstEntryX);
      Vehicle tug = World.Global.vehicle;
      // Parked where the player drives it: its sender box on the receiver at the airplane's nose, then Space.
      Receiver receiver = Object.FindObjectsOfType (typeof (Receiver)).Cast<Receiver> ().First (r => r.isVisible && r.name.StartsWith ("Receiver[Pushback]"));
      // Moves the tug by the gap between the receiver and its sender box. Example: tug at (0,0,0),
      // sender at (0,0,2), receiver at (10,0,10) gives (10,0,8). y is then kept so the tug stays
      // on the ground.
      Vector3 place = tug.transform.position + receiver.transform.position - tug.sender.transform.position;
      tug.transform.position = new Vector3 (place.x, tug.transform.position.y, place.z);
      tug.transform.rotation = receiver.transform.rotation;
      TestGame.Run (0.5f);
      // Space, then 1.5 s, must leave the tug Stabilized, which is the connected state the reset
      // popup checks for.
      Hold ("Space", 0.1f);
      TestGame.Run (1.5f);
      Assert.Equal (Vehicle.Status.Stabilized, tug.status);

      // While connected, the reset popup shows the variant without save. Confirming returns to the
      // map and removes the job from the world's missions.
      TestGame.Click (1830, 1030);
      TestGame.Run (0.5f);
      Assert.True (TestGame.Shows (Data.XML.Manager.Global.localization["Popup_ResetCar_Content_WithoutSave"]));
      TestGame.Click (1366, 641);
      TestGame.Run (1f);
      Assert.Equal (World.Phase.LevelMap, World.Global.phase);
      Assert.DoesNotContain (World.Global.missions, m => m.id == job.id);
    }

    [Fact]
    public void AStabilizedTruckIgnoresTheThrottle () {
      BeginJob ("Catering");
      // The second entry on the resource row opens the catering truck. Its status is set directly,
      // and 2 s of W must then leave its position unchanged.
      Pick (ResourceY, SecondEntryX);
      Vehicle truck = World.Global.vehicle;
      Assert.Equal (Vehicle.Type.Catering, truck.type);
      truck.status = Vehicle.Status.Stabilized;
      Vector3 start = truck.transform.position;
      Hold ("W", 2f);
      Assert.Equal (start, truck.transform.position);
    }

    [Fact]
    public void TheMinimapFollowsTheTugAndItsButtonsZoom () {
      BeginJob ("Pushback");
      Pick (AircraftY, FirstEntryX);
      Vehicle tug = World.Global.vehicle;
      Minimap.Body minimap = World.Global.minimap;
      // The tug's mark must move more than 1 unit in its anchored position after 2 s of W and a
      // further 0.5 s.
      Minimap.Mark mark = minimap.FindMark (tug.gameObject);
      Vector2 at = mark.rectTransform.anchoredPosition;
      Hold ("W", 2f);
      TestGame.Run (0.5f);
      Assert.True (Vector2.Distance (at, mark.rectTransform.anchoredPosition) > 1f);
      // The map scrolls under it: the tug's mark stays at the centre of the 250x250 minimap.
      ScreenRecord.Item shown = ScreenRecord.LastFrame.Single (item => item.texture == "minimap_player_h");
      // The centre of the 250x250 minimap is 125, so the drawn player mark must lie within 10 of
      // it on each axis.
      Assert.InRange (shown.rect.center.x, 115f, 135f);
      Assert.InRange (shown.rect.center.y, 115f, 135f);

      // (266, 74) zooms the map to 3000 wide; two clicks on (240, 29) bring it back to 1000.
      TestGame.Click (266, 74);
      Assert.Equal (3000f, minimap.map.rectTransform.sizeDelta.x);
      TestGame.Click (240, 29);
      TestGame.Click (240, 29);
      Assert.Equal (1000f, minimap.map.rectTransform.sizeDelta.x);
    }
  }
}
