/*
 * The tests start the Demo or MarkSix scene through TestGame.Start and drive them with host
 * commands (Program.Run with mouse or hold) and TestGame.Click. They find what was drawn through
 * ScreenRecord.LastFrame, whose items carry text, texture and rect. GameMain_Demo keeps MissionID
 * and PopupCount in statics that survive a scene, so these are reset before each demo start. Two
 * tests change the global screen size or Console.Out and put them back in finally blocks, so that
 * later tests see the usual values.
 */
using System;
using System.IO;
using System.Linq;
using Airport2015.Gameplay;
using Airport2015.Host;
using UnityEngine;
using Xunit;

namespace Airport2015.Tests {
  // The demo build's scene (GameMain_Demo driving the snow plough, its popups, the quit to the loading screen), GameMain_Temp in its
  // place, the Mark Six picker, and the MTGui rects and buttons the demo's widgets rest on.
  public class DemoTests {
    // A new run of the demo: its statics as a fresh player has them.
    static void StartDemo () {
      // The quit test leaves MissionID at −1, so without this reset a later demo would not start
      // as a fresh player's.
      GameMain_Demo.MissionID = 0;
      GameMain_Demo.PopupCount = 0;
      TestGame.Start (scene: "Demo");
      TestGame.Run (2f);
    }

    static void ClickOn (string text) {
      // Takes the last item with that text in the last recorded frame and clicks its centre; Last
      // throws if the text was not drawn.
      Rect rect = ScreenRecord.LastFrame.Last (item => item.text == text).rect;
      TestGame.Click (rect.center.x, rect.center.y);
      TestGame.Run (0.1f);
    }

    /// <summary>
    /// The tests read positions straight after a Hold, with no TestGame.Run between them.
    /// </summary>
    static void Hold (string key, float seconds) { Program.Run (new[] { "hold", key, seconds.ToString () }, false); }

    static Transform Plough { get { return TestGame.Find<CarDriver> ().transform; } }

    [Fact]
    public void TheWelcomePopupHoldsTheCarUntilOkThenTheThrottleDrivesIt () {
      StartDemo ();
      Assert.True (TestGame.Shows ("Welcome to Demo Build"));
      Assert.True (TestGame.Shows ("Mission : Clear 100% Snow on gate A"));
      // While the welcome popup shows, holding W for a second leaves the plough at the origin.
      Hold ("W", 1f);
      Assert.Equal (Vector3.zero, Plough.position);

      ClickOn ("OK");
      Assert.False (TestGame.Shows ("Welcome to Demo Build"));
      Assert.Equal (0, GameMain_Demo.PopupCount);
      Hold ("W", 2f);
      Assert.True (Plough.position.z > 1f);
      Assert.True (TestGame.Find<CarBase> ().Speed > 0f);
      // x stays at 0, so the throttle alone drives the plough straight along z.
      Assert.Equal (0f, Plough.position.x, 3);
    }

    // On a phone the plough reads InputBase.InputManager (InputPhone): after OK its snow plough widgets are on, and holding the
    // accelerator pedal drives the car.
    [Fact]
    public void OnAPhoneThePedalDrivesThePlough () {
      // Does the same resets as StartDemo, but StartDemo takes no platform.
      GameMain_Demo.MissionID = 0;
      GameMain_Demo.PopupCount = 0;
      TestGame.Start (platform: RuntimePlatform.Android, scene: "Demo");
      TestGame.Run (2f);
      ClickOn ("OK");
      // The true argument includes inactive children; Single requires exactly one accelerator.
      var pedal = TestGame.Find<InputPhone> ().GetComponentsInChildren<GuiAccelerator> (true).Single ();
      Assert.True (pedal.m_Visible && pedal.m_Enable);
      Rect rect = pedal.GuiTransform.WorldRect;
      Program.Run (new[] { "mouse", rect.center.x.ToString (), rect.center.y.ToString (), "down" }, true);
      TestGame.Run (0.5f);
      Assert.Equal (MTGuiState.Active, pedal.State);
      // Holding the pedal must not lock camera input, and the vertical driving axis must already
      // be above 0.4 after half a second.
      Assert.False (MTGuiElement.CameraInputLock);
      Assert.True (InputBase.InputManager.DrivingVertical > 0.4f);
      TestGame.Run (1.5f);
      Program.Run (new[] { "mouse", rect.center.x.ToString (), rect.center.y.ToString (), "up" }, true);
      TestGame.Run (0.1f);
      Assert.True (Plough.position.z > 1f);
      Assert.True (TestGame.Find<CarBase> ().Speed > 0f);
    }

    [Fact]
    public void TheOptionButtonAsksToQuitNoStaysAndYesLoadsTheLoadingScreenForMainMenuDemo () {
      StartDemo ();
      ClickOn ("OK");
      // The option button lies at the top right corner, as the rect test checks (xMax at the
      // screen width, y at 0).
      TestGame.Click (Screen.width - 1, 1);
      TestGame.Run (2f);
      Assert.True (TestGame.Shows ("Do you want to quit ?"));
      ClickOn ("NO");
      Assert.False (TestGame.Shows ("Do you want to quit ?"));
      Assert.Equal ("Demo", Runtime.LoadedLevel);

      TestGame.Click (Screen.width - 1, 1);
      TestGame.Run (2f);
      // Console output is captured to check the load message and is restored in finally even if
      // the click throws.
      TextWriter console = Console.Out;
      var log = new StringWriter ();
      Console.SetOut (log);
      try {
        ClickOn ("YES");
        TestGame.Run (0.1f);
      } finally {
        Console.SetOut (console);
      }
      Assert.Equal ("Loading", Runtime.LoadedLevel);
      Assert.Equal ("MainMenu_Demo", Loading_Demo.m_NextLevel);
      Assert.Contains ("Level 'MainMenu_Demo' (-1) couldn't be loaded", log.ToString ());
      // The loading screen reaches 100% although the next level could not be loaded, and
      // GameMain_Demo has left the scene.
      Assert.True (TestGame.Shows ("Loading...100%"));
      Assert.Null (TestGame.Find<GameMain_Demo> ());
      Assert.Equal (-1, GameMain_Demo.MissionID);
    }

    [Fact]
    public void GameMainTempDrivesTheSameCarWithoutPopups () {
      StartDemo ();
      // Registers a scene built the same way but with GameMain_Temp in place of GameMain_Demo,
      // then loads it.
      Runtime.RegisterScene ("DemoTemp", () => Scenes.BuildDemo (typeof (GameMain_Temp)));
      Application.LoadLevel ("DemoTemp");
      TestGame.Run (0.5f);
      Assert.Null (TestGame.Find<GameMain_Demo> ());
      // GameMain_Temp's Car is the scene's CarDriver, and the driver has its CarBase set without
      // any popup being shown.
      Assert.Same (TestGame.Find<CarDriver> (), TestGame.Find<GameMain_Temp> ().Car);
      Assert.NotNull (TestGame.Find<CarDriver> ().m_CarBase);
      Hold ("W", 2f);
      Assert.True (Plough.position.z > 1f);
    }

    [Fact]
    public void TheMarkSixPickerMakesSevenBetsOfDifferentBalls () {
      TestGame.Start (scene: "MarkSix");
      MarkSixBet[] bets = TestGame.Find<MarkSixGen> ().m_Bets;
      Assert.Equal (7, bets.Length);
      // Fixed strings for the first and last bets mean the picker gives the same balls on each run
      // in this test.
      Assert.Equal ("[MarkSixBet] ( 6,9,10,22,48,49 )", bets[0].ToString ());
      Assert.Equal ("[MarkSixBet] ( 3,8,12,16,21,43 )", bets[6].ToString ());
      int[] balls = bets.SelectMany (bet => bet.m_Balls).Select (ball => ball.num).ToArray ();
      // Seven bets of six balls are 42 balls; 42 distinct values means no ball repeats across all
      // the bets.
      Assert.Equal (42, balls.Distinct ().Count ());
      Assert.All (balls, num => Assert.InRange (num, 1, 49));
    }

    // MTGuiTransform: sizes and offsets in design units of a 1080-high screen, aligned in the screen.
    [Fact]
    public void GuiRectsAreAlignedAndScaledToTheScreenHeight () {
      // Changes the global screen size; the finally block puts it back to 1920 by 1080 for later
      // tests.
      Screen.width = 1280;
      Screen.height = 720;
      try {
        StartDemo ();
        // A scale of 720/1080 ≈ 0.667: the popup's 1246 design units become 830.67 pixels, x =
        // (1280 − 830.67) / 2 = 224.67, and y = (720 − 188) / 2 − 66.67 = 199.33.
        float scale = 720f / 1080f;
        Rect option = ScreenRecord.LastFrame.First (item => item.texture == "btn_options_n").rect;
        Assert.Equal (1280f, option.xMax, 3);
        Assert.Equal (0f, option.y, 3);
        Assert.Equal (4f * scale, option.width, 3);

        Rect popup = TestGame.Find<Popup_Demo> ().m_BgTrm.CurrRect;
        Assert.Equal (1246f * scale, popup.width, 3);
        Assert.Equal ((1280f - popup.width) / 2f, popup.x, 3);
        Assert.Equal ((720f - 282f * scale) / 2f - 100f * scale, popup.y, 3);
      } finally {
        Screen.width = 1920;
        Screen.height = 1080;
      }
    }

    // MTGuiButton: Active while held on it, Select when released on it, Normal when released off it or pressed elsewhere;
    // the accelerator's axis rises while it is held. (In a scene without the demo's InputHandle, which takes any other press for the camera.)
    [Fact]
    public void AButtonIsActiveWhileHeldAndSelectedWhenReleasedOnIt () {
      TestGame.Start (scene: "MarkSix");
      // The pedal has no parent and is anchored at the bottom left, offset 260 and −50 in design
      // units.
      var pedal = MTGui.CreateObject (null, "Pedal").AddComponent<GuiAccelerator> ();
      pedal.GuiTransform.SetAlignment (MTGuiAlignment.BOTTOM_LEFT);
      pedal.GuiTransform.SetOffset (260, -50);
      Rect rect = pedal.GuiTransform.WorldRect;

      // A press at (600, 600) falls outside the pedal and leaves it Normal.
      Program.Run (new[] { "mouse", "600", "600", "down" }, false);
      TestGame.Run (0.1f);
      Assert.Equal (MTGuiState.Normal, pedal.State);
      Program.Run (new[] { "mouse", "600", "600", "up" }, false);
      TestGame.Run (0.1f);

      Program.Run (new[] { "mouse", rect.center.x.ToString (), rect.center.y.ToString (), "down" }, false);
      TestGame.Run (0.5f);
      Assert.Equal (MTGuiState.Active, pedal.State);
      Assert.InRange (pedal.Value, 0.4f, 0.6f);
      Program.Run (new[] { "mouse", rect.center.x.ToString (), rect.center.y.ToString (), "up" }, false);
      // A single frame shows the Select state before the next run returns the pedal to Normal.
      Program.RunFrames (1f / 60f);
      Assert.Equal (MTGuiState.Select, pedal.State);
      TestGame.Run (0.1f);
      Assert.Equal (MTGuiState.Normal, pedal.State);

      Program.Run (new[] { "mouse", rect.center.x.ToString (), rect.center.y.ToString (), "down" }, false);
      TestGame.Run (0.1f);
      // A press elsewhere while the pedal is held returns the pedal to Normal; once every press is
      // released, no touch id is left in use.
      Program.Run (new[] { "mouse", "600", "600", "down" }, false);
      TestGame.Run (0.1f);
      Assert.Equal (MTGuiState.Normal, pedal.State);
      Program.Run (new[] { "mouse", "600", "600", "up" }, false);
      TestGame.Run (0.1f);
      Assert.Empty (MTGuiElement.UsedTouchID);
    }
  }
}
