/*
 * Tests of the top bar's screens and the main menu's options. Most start by writing a
 * preferences.xml for a player into the data folder TestGame.Start returns, then log that player
 * in. The tests click by searching ScreenRecord.LastFrame for drawn text or textures and clicking
 * the centre of their rects. Assertions check Preferences.Global, World.Global.phase and the
 * preferences and settings files written back to disk. Where a screen reports only through the
 * console, Console.Out is redirected to a StringWriter and restored in a finally block, so a
 * failing assertion cannot leave the console captured.
 */
using System;
using System.IO;
using System.Linq;
using Airport2015.Data;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.UI;
using Airport2015.Gameplay.UI.Garage;
using Airport2015.Host;
using UnityEngine;
using Xunit;

namespace Airport2015.Tests {
  // The top bar's screens for a saved player: the garage (overview cards, the individual view, upgrades), the trophies, the option box,
  // and on a phone the coin shop and the Facebook sign-in (the billing and sign-in stand-ins give no service).
  public class GarageTrophyOptionTests {
    /// <summary>
    /// Pairs of machine name and level separated by bars: every machine at 1 except Repair at -1,
    /// the level that the costs test shows as locked.
    /// </summary>
    const string EveryMachineAtOne = "Pushback|1|JetBridge|1|CargoLoader|1|CargoTransporter|1|Refuel|1|Catering|1|Deice|1|SnowPlow|1|SnowBlower|1|SnowBroom|1|PassengerStair|1|PassengerBus|1|ElectricityTransporter|1|FollowMe|1|Repair|-1";

    // A saved player "Bob" at the top rank, in the shape WritePreferences writes, picked in the main menu's login box. Loading it unlocks
    // the machines that its count of career missions opens (the requiredCompletedCareerMission setter).
    static string StartWithPlayer (float coin, string machineLevels = EveryMachineAtOne, RuntimePlatform platform = RuntimePlatform.WindowsPlayer, int careerMissions = 30) {
      // The file is written after Start has returned the data folder but before the login box is
      // opened. The 8 s run reaches the menu, and clicking Bob loads that saved player.
      string data = TestGame.Start (platform);
      File.WriteAllText (Path.Combine (data, "preferences.xml"), "<root><Preferences id=\"Bob\"><RequiredCompletedCareerMission>" + careerMissions + "</RequiredCompletedCareerMission>" +
        "<CompletedCareerMissions></CompletedCareerMissions><Exp>12000</Exp><Coin>" + coin + "</Coin><Cash>0</Cash><MachineLevels>" + machineLevels +
        "</MachineLevels><CareerLevel>6</CareerLevel><ShowPopups>False|False</ShowPopups><Achievements /></Preferences></root>");
      TestGame.Run (8f);
      ClickOn ("Start");
      ClickOn ("Bob");
      TestGame.Run (2f);
      Assert.Equal (World.Phase.LevelMap, World.Global.phase);
      return data;
    }

    /// <summary>
    /// An item counts only if its rect's centre lies on screen, so entries drawn off-screen, such
    /// as scrolled-away list items, are not clicked or matched.
    /// </summary>
    static bool Visible (Rect rect) { return rect.center.x >= 0f && rect.center.x < Screen.width && rect.center.y >= 0f && rect.center.y < Screen.height; }

    static bool ShowsOnScreen (Func<string, bool> text) { return ScreenRecord.LastFrame.Any (item => item.text != null && text (item.text) && Visible (item.rect)); }

    static void Click (Rect rect) {
      TestGame.Click (rect.center.x, rect.center.y);
      TestGame.Run (0.1f);
    }

    // The last thing drawn on screen with that text (popups are drawn last).
    static void ClickOn (Func<string, bool> text) { Click (ScreenRecord.LastFrame.Last (item => item.text != null && text (item.text) && Visible (item.rect)).rect); }

    static void ClickOn (string text) { ClickOn (t => t == text); }

    /// <summary>
    /// The last drawn item with that texture is clicked, so a popup drawn over the screen wins.
    /// </summary>
    static void ClickOnImage (string texture) { Click (ScreenRecord.LastFrame.Last (item => item.texture == texture).rect); }

    /// <summary>
    /// The button's left, top, width and height become a Rect, so its centre can be clicked.
    /// </summary>
    static void ClickButton (B2Base2D button) { Click (new Rect (button.left, button.top, button.width, button.height)); }

    static Airport2015.Gameplay.UI.Manager UI { get { return World.Global.uiManager; } }

    /// <summary>
    /// The individual view's index picks the upgrade box now shown, and that box's vehicle type
    /// tells which machine is on screen.
    /// </summary>
    static Vehicle.Type Shown (Individual individual) { return individual.upgradeBoxes[individual.index].vehicleType; }

    [Fact]
    public void ThePushbackCardOpensTheTugWhoseUpgradeSpendsCoinsRaisesItsLevelAndSpeedAndIsSaved () {
      // Worked costs: 5000 coins minus the level-1 upgrade leaves 3500; the level becomes 2, and
      // the top speed becomes the old top speed times 1.1, checked to 3 decimals. Both values must
      // reach the saved file.
      string data = StartWithPlayer (5000f);
      ClickButton (UI.buttons["Career"]);
      TestGame.Run (3f);
      Assert.Equal (World.Phase.Garage, World.Global.phase);
      ClickOn ("Pushback Tug");
      TestGame.Run (2f);
      Assert.Equal (Vehicle.Type.Pushback, Shown (UI.garage.individual));
      float topSpeed = World.Global.FindVehicle (Vehicle.Type.Pushback).driver.topSpeed;

      // Upgrade opens a confirm button whose text begins "Upgrade for"; clicking it spends the
      // coins.
      ClickOn ("Upgrade");
      ClickOn (text => text.StartsWith ("Upgrade for"));
      Assert.Equal (3500f, Preferences.Global.coin);
      Assert.Equal (2, Preferences.Global.machineLevels["Pushback"]);
      Assert.Equal (topSpeed * 1.1f, World.Global.FindVehicle (Vehicle.Type.Pushback).driver.topSpeed, 3);
      string saved = File.ReadAllText (Path.Combine (data, "preferences.xml"));
      Assert.Contains ("<Coin>3500</Coin>", saved);
      Assert.Contains ("Pushback|2|", saved);
    }

    // The overview's cards are laid out in another order than the individual view's list: each must open its own machine.
    [Fact]
    public void EveryOverviewCardOpensItsOwnMachine () {
      StartWithPlayer (0f);
      ClickButton (UI.buttons["Career"]);
      TestGame.Run (0.1f);
      Airport2015.Gameplay.UI.Garage.Body garage = UI.garage;
      // The cards' types are collected from the overview's VehicleBox children. FollowMe is added,
      // and Distinct drops it if a card already has it. After each card the view is rebuilt in a
      // fixed order: remove the individual view, set the phase back to Overview, then add the
      // overview.
      foreach (Vehicle.Type type in garage.overview.GetComponentsInChildren<VehicleBox> ().Select (box => box.vehicleType).Concat (new[] { Vehicle.Type.FollowMe }).Distinct ().ToList ()) {
        garage.overview.OnButtonClicked (type.ToString ());
        Assert.Equal (type, Shown (garage.individual));
        garage.RemoveIndividual ();
        garage.phase = Phase.Overview;
        garage.AddOverview ();
      }
    }

    [Fact]
    public void TooFewCoinsRefuseTheUpgradeWithAnOkPopupOnPc () {
      // With 100 coins, the Garage button opens the individual view on Catering. The upgrade is
      // refused with a popup, and after OK the coins, the level and the saved file all keep 100
      // and 1.
      string data = StartWithPlayer (100f);
      ClickButton (UI.buttons["Garage"]);
      TestGame.Run (2f);
      Assert.Equal (Vehicle.Type.Catering, Shown (UI.garage.individual));
      ClickOn ("Upgrade");
      ClickOn (text => text.StartsWith ("Upgrade for"));
      TestGame.Run (1f);
      Assert.True (UI.hasPopup);
      Assert.True (TestGame.Shows ("Not enough coins"));
      ClickOn ("OK");
      TestGame.Run (1f);
      Assert.False (UI.hasPopup);
      Assert.Equal (100f, Preferences.Global.coin);
      Assert.Equal (1, Preferences.Global.machineLevels["Catering"]);
      Assert.Contains ("<Coin>100</Coin>", File.ReadAllText (Path.Combine (data, "preferences.xml")));
    }

    [Fact]
    public void OnAPhoneTooFewCoinsOfferTheCoinShopWhoseCloseReturnsToTheGarage () {
      // On Android the refusal offers the coin shop instead. Its Close must return to the garage
      // and clear the shop box, leaving coins and level as they were.
      StartWithPlayer (100f, platform: RuntimePlatform.Android);
      ClickButton (UI.buttons["Garage"]);
      TestGame.Run (2f);
      ClickOn ("Upgrade");
      ClickOn (text => text.StartsWith ("Upgrade for"));
      TestGame.Run (1f);
      ClickOn ("Coin Shop");
      TestGame.Run (2f);
      Assert.Equal (World.Phase.IAP, World.Global.phase);
      ClickOn ("Close");
      Assert.Equal (World.Phase.Garage, World.Global.phase);
      Assert.Null (UI.iapBox);
      Assert.Equal (100f, Preferences.Global.coin);
      Assert.Equal (1, Preferences.Global.machineLevels["Catering"]);
    }

    // Level 0 offers Buy at the first cost, level 5 offers nothing more, level -1 names the rank that unlocks it; Prev/Next walk the list.
    [Fact]
    public void UpgradeCostsFollowTheLevelAndStopAtItsLimits () {
      // JetBridge starts at 0, Refuel at -1 and SnowPlow at 5, with no career missions. Prev from
      // Catering lands on SnowPlow, which shows no upgrade button at all.
      StartWithPlayer (5000f, EveryMachineAtOne.Replace ("JetBridge|1", "JetBridge|0").Replace ("Refuel|1", "Refuel|-1").Replace ("SnowPlow|1", "SnowPlow|5"), careerMissions: 0);
      ClickButton (UI.buttons["Garage"]);
      TestGame.Run (2f);
      Individual individual = UI.garage.individual;
      ClickButton (individual.buttons["Prev"]);
      TestGame.Run (1.5f);
      Assert.Equal (Vehicle.Type.SnowPlow, Shown (individual));
      Assert.False (ShowsOnScreen (text => text == "Upgrade" || text == "Buy" || text.StartsWith ("Upgrade for")));

      ClickButton (individual.buttons["Next"]);
      ClickButton (individual.buttons["Next"]);
      TestGame.Run (1.5f);
      Assert.Equal (Vehicle.Type.JetBridge, Shown (individual));
      // Buying JetBridge costs 1000: 5000 drops to 4000, and the level goes from 0 to 1.
      ClickOn ("Buy");
      ClickOn ("Upgrade for " + World.Global.coinSign + "1000");
      Assert.Equal (4000f, Preferences.Global.coin);
      Assert.Equal (1, Preferences.Global.machineLevels["JetBridge"]);

      ClickButton (individual.buttons["Next"]);
      TestGame.Run (1.5f);
      Assert.Equal (Vehicle.Type.Refuel, Shown (individual));
      // Refuel shows the name of career level 1 as its unlock rank, offers no button, and the
      // coins stay at 4000.
      Assert.True (ShowsOnScreen (text => text == "Unlocks at " + Preferences.Global.GetCareerLevelName (1)));
      Assert.False (ShowsOnScreen (text => text == "Upgrade" || text == "Buy"));
      Assert.Equal (4000f, Preferences.Global.coin);
    }

    // The top rank reached with few upgrades unlocks the hidden trophy ACH_CARLV_MIN (1500 coins).
    [Fact]
    public void ATrophyRewardIsCollectedOnceAndSavedAndTheGridScrolls () {
      string data = StartWithPlayer (5000f);
      ClickButton (UI.buttons["Trophy"]);
      TestGame.Run (1f);
      Assert.Equal (World.Phase.Trophy, World.Global.phase);
      // The single Collect button is clicked twice, but the 1500 reward is added only once: 5000 +
      // 1500 = 6500. The button is then gone and the reward flag is saved.
      Rect collect = ScreenRecord.LastFrame.Single (item => item.text != null && item.text.StartsWith ("Collect")).rect;
      Click (collect);
      Click (collect);
      Assert.Equal (6500f, Preferences.Global.coin);
      Assert.True (Preferences.Global.FindAchievement ((int)Achievement.Type.ACH_CARLV_MIN).getReward);
      Assert.False (TestGame.Shows ("Collect " + World.Global.coinSign + "1500"));
      string saved = File.ReadAllText (Path.Combine (data, "preferences.xml"));
      Assert.Contains ("<Coin>6500</Coin>", saved);
      Assert.Matches ("<ID>4</ID>(.|\\s)*?<GetReward>True</GetReward>", saved);

      float first = UI.trophy.trophyBoxes[0].position.y;
      // A 0.5 s drag from (960, 800) to (960, 400) must move the first trophy box more than 100
      // down in its y.
      Program.Run (new[] { "drag", "960", "800", "960", "400", "0.5" }, false);
      TestGame.Run (0.5f);
      Assert.True (UI.trophy.trophyBoxes[0].position.y < first - 100f);
    }

    // Minigames and career events count through AddAchievementValues / SetAchievementValues; a trophy unlocks at its target.
    [Fact]
    public void AchievementsUnlockWhenTheirCountReachesTheTarget () {
      // A fresh start with no player file is enough for the counters. The bronze catering trophy
      // stays locked at 19 and unlocks when 1 more reaches 20, which raises the unlocked count by
      // one.
      TestGame.Start ();
      TestGame.Run (0.1f);
      Achievement cater = Preferences.Global.FindAchievement ((int)Achievement.Type.ACH_CATER_BRONZE);
      int unlocked = Preferences.Global.GetAchievementCount ();
      Preferences.Global.AddAchievementValues (Achievement.Type.ACH_CATER_BRONZE, 19f);
      Assert.False (cater.active);
      Preferences.Global.AddAchievementValues (Achievement.Type.ACH_CATER_BRONZE, 1f);
      Assert.True (cater.active);
      Assert.Equal (unlocked + 1, Preferences.Global.GetAchievementCount ());

      // The coin setter checks money trophies: 9999 leaves the MIN one locked, 10000 unlocks it,
      // and the MID one stays locked.
      Preferences.Global.coin = 9999f;
      Assert.False (Preferences.Global.FindAchievement ((int)Achievement.Type.ACH_MONEY_MIN).active);
      Preferences.Global.coin = 10000f;
      Assert.True (Preferences.Global.FindAchievement ((int)Achievement.Type.ACH_MONEY_MIN).active);
      Assert.False (Preferences.Global.FindAchievement ((int)Achievement.Type.ACH_MONEY_MID).active);
    }

    [Fact]
    public void VolumeAndHintsChangedInTheOptionsAreSavedAndKeptByTheNextStart () {
      string data = TestGame.Start ();
      TestGame.Run (8f);
      ClickOn ("Options");
      TestGame.Run (2f);
      // The first slider thumb drawn is the SFX one. It is dragged 280 px left over 0.3 s, which
      // must leave the volume between 0.3 and 0.7, and Off turns hints off.
      Rect sfx = ScreenRecord.LastFrame.First (item => item.kind == "GUI.HorizontalSliderThumb").rect;
      Program.Run (new[] { "drag", sfx.center.x.ToString (), sfx.center.y.ToString (), (sfx.center.x - 280f).ToString (), sfx.center.y.ToString (), "0.3" }, false);
      ClickOn ("Off");
      ClickOn ("Close");
      TestGame.Run (0.5f);
      Assert.Equal (World.Phase.Menu, World.Global.phase);
      Assert.Null (UI.optionBox);
      float sfxVolume = World.Global.audioManager.sfxVolume;
      Assert.InRange (sfxVolume, 0.3f, 0.7f);
      string settings = File.ReadAllText (Path.Combine (data, "settings.xml"));
      Assert.Contains ("<SFXVolume>" + sfxVolume + "</SFXVolume>", settings);
      Assert.Contains ("<HintEnable>false</HintEnable>", settings);

      // Restarting the scene on the same data folder must read the saved SFX volume and hint
      // setting back, while the BGM volume stays 0.5.
      Scenes.Start ("World", data, RuntimePlatform.WindowsPlayer, SystemLanguage.English, 1);
      TestGame.Run (1f);
      Assert.Equal (sfxVolume, World.Global.audioManager.sfxVolume);
      Assert.Equal (0.5f, World.Global.audioManager.bgmVolume);
      Assert.False (Preferences.Global.hintEnabled);
    }

    // Main menu asks, then restarts the scene; Language asks, then restarts with the language picker.
    [Fact]
    public void MainMenuAndLanguageAskThenRestart () {
      // Main menu is confirmed with OK; after the restart exactly one World object must exist. The
      // language button, confirmed with OK, stores -2 under Language and opens the language box.
      StartWithPlayer (0f);
      ClickButton (UI.buttons["Option"]);
      TestGame.Run (2f);
      ClickOn ("Main menu");
      TestGame.Run (1f);
      ClickOn ("OK");
      TestGame.Run (8f);
      Assert.Equal (World.Phase.Menu, World.Global.phase);
      Assert.Single (UnityEngine.Object.FindObjectsOfType (typeof (World)));

      ClickOn ("Options");
      TestGame.Run (2f);
      ClickOn ("English");
      TestGame.Run (1f);
      ClickOn ("OK");
      TestGame.Run (2f);
      Assert.Equal (-2, PlayerPrefs.GetInt ("Language"));
      Assert.NotNull (TestGame.Find<LanguageBox> ());
    }

    [Fact]
    public void QuitAsksAndOnlyItsConfirmQuits () {
      TestGame.Start ();
      TestGame.Run (8f);
      ClickOn ("Options");
      TestGame.Run (2f);
      ClickOn ("Quit game");
      TestGame.Run (1f);
      // Cancel leaves no quit request; only the OK of a second Quit game sets it.
      ClickOn ("Cancel");
      TestGame.Run (0.5f);
      Assert.False (Runtime.QuitRequested);
      ClickOn ("Quit game");
      TestGame.Run (1f);
      ClickOn ("OK");
      Assert.True (Runtime.QuitRequested);
    }

    // The billing stand-in has no products and answers every purchase unpaid.
    [Fact]
    public void TheCoinShopAsksTheStoreWhichAnswersUnpaidAndCloseReturnsToTheMap () {
      StartWithPlayer (5000f, platform: RuntimePlatform.Android);
      ClickButton (UI.buttons["IAP"]);
      TestGame.Run (2f);
      Assert.Equal (World.Phase.IAP, World.Global.phase);
      Assert.True (TestGame.Shows ("80,000 coins"));
      var log = new StringWriter ();
      TextWriter console = Console.Out;
      Console.SetOut (log);
      try {
        // Each coin pack clicked must log an unpaid purchase under its pack id. Coins stay at
        // 5000, and the shop stays open until Close returns to the map.
        ClickOn ("5,000 coins");
        ClickOn ("80,000 coins");
        TestGame.Run (0.5f);
      } finally {
        Console.SetOut (console);
      }
      Assert.Contains ("AndroidIAP: purchase coins_pack1 not paid", log.ToString ());
      Assert.Contains ("AndroidIAP: purchase coins_pack3 not paid", log.ToString ());
      Assert.Equal (5000f, Preferences.Global.coin);
      Assert.Equal (World.Phase.IAP, World.Global.phase);
      ClickOn ("Close");
      Assert.Equal (World.Phase.LevelMap, World.Global.phase);
      Assert.Null (UI.iapBox);
      Assert.Equal (5000f, Preferences.Global.coin);
    }

    // The sign-in stand-in never signs in: the main menu's icon and the unlock box's Share ask for a login and post nothing.
    [Fact]
    public void SignedOutTheFacebookIconAndShareAskForALoginPostNothingAndBlockNothing () {
      TestGame.Start (RuntimePlatform.Android);
      TestGame.Run (8f);
      var log = new StringWriter ();
      TextWriter console = Console.Out;
      Console.SetOut (log);
      try {
        // The icon only logs a login attempt: the phase stays Menu and no popup opens.
        ClickOnImage ("icon_faceboook");
        TestGame.Run (0.5f);
        Assert.Contains ("FacebookLogin (not signed in)", log.ToString ());
        Assert.Equal (World.Phase.Menu, World.Global.phase);
        Assert.False (UI.hasPopup);

        // Share logs a second login attempt and no feed dialog. Splitting the log on the message
        // gives one more piece than the number of times it appears, hence 2 from Length minus 1.
        UI.AddUnlockBox (Vehicle.Type.JetBridge);
        TestGame.Run (3f);
        ClickOn ("Share");
        TestGame.Run (0.5f);
        Assert.Equal (2, log.ToString ().Split ("FacebookLogin (not signed in)").Length - 1);
        Assert.DoesNotContain ("FacebookFeedDialog", log.ToString ());
        ClickOn ("Later");
        TestGame.Run (0.5f);
        Assert.False (UI.hasPopup);
      } finally {
        Console.SetOut (console);
      }
      // The options box must still open after these sign-in attempts.
      ClickOn ("Options");
      TestGame.Run (2f);
      Assert.NotNull (UI.optionBox);
    }
  }
}
