/*
 * Each test starts a fresh game with TestGame.Start, advances simulated time with TestGame.Run,
 * and then reads the global managers (Traffic.Global, World.Global and its audio manager) to check
 * NPC cars and the NPC airplane, weather and skybox, music and radio timing, braking on a blocked
 * sensor, removal of cars out of camera range, and spots left out of NPC paths. The helpers NpcCar
 * and RunUntil are shared by most tests. Because every test restarts the same global game, the
 * assertions read state right after the steps they drive rather than keeping objects across tests.
 */
using System.Linq;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Audio;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Visuals;
using UnityEngine;
using Xunit;
using AudioManager = Airport2015.Gameplay.Audio.Manager;
using LoginButton = Airport2015.Gameplay.UI.LoginButton;
using Traffic = Airport2015.Gameplay.Traffic.Manager;
using Weather = Airport2015.Gameplay.Visuals.Weather;

namespace Airport2015.Tests {
  // The living airport: NPC traffic on the roads and the runway, the weather and time of day, the music and the radio.
  public class AirportLifeTests {
    /// <summary>
    /// Single throws unless the traffic manager holds exactly one NPC car, so every test that uses
    /// this also checks that count.
    /// </summary>
    static Vehicle NpcCar { get { return Traffic.Global.npcCars.Single (); } }

    /// <summary>
    /// Drops the height so that distances compare positions on the ground, for example (3, 5, 4)
    /// becomes (3, 0, 4).
    /// </summary>
    static Vector3 Flat (Vector3 v) { return new Vector3 (v.x, 0f, v.z); }

    // Steps the game until the condition holds or the time is up.
    static void RunUntil (System.Func<bool> condition, float seconds) {
      // The condition is checked before each step, so the loop may take no step at all. The limit
      // is rounded up to a quarter second: 1.1 seconds allows steps at t = 0, 0.25, 0.5, 0.75 and
      // 1.0, which is 1.25 seconds of game time.
      for (float t = 0f; t < seconds && !condition (); t += 0.25f) {
        TestGame.Run (0.25f);
      }
    }

    [Fact]
    public void AnNpcCarDrivesFromSpotToSpotWhileAnNpcAirplaneComesInToLand () {
      TestGame.Start ();
      TestGame.Run (4f);
      Vehicle car = NpcCar;
      var driver = (AutoDriverNpc)car.autoDriver;
      // The first queued destination is the spot the car is driving to; on arrival its id becomes
      // the driver's lastSpotId.
      Spot next = driver.destinations[0];

      // The time limit is the distance still to drive divided by top speed, plus 3 seconds of
      // slack. For example, 40 units left at 10 units per second gives 7 seconds, which is at most
      // 28 quarter-second steps.
      RunUntil (() => driver.lastSpotId == next.id, (driver.distanceRequired - driver.distanceMoved) / driver.moveSpeedMax + 3f);

      Assert.Equal (next.id, driver.lastSpotId);
      Assert.True (Vector3.Distance (Flat (car.position), next.position) < 1f);
      // After arriving the driver still has destinations queued, and the same car instance is
      // still the only NPC car, so it drives on rather than being replaced.
      Assert.NotEmpty (driver.destinations);
      Assert.Same (car, NpcCar);
      Vehicle airplane = Traffic.Global.npcAirplanes.Single ();
      // With precision 1, x must round to 428.5 at one decimal place; the ranges keep the airplane
      // above the ground and on the negative-z side.
      Assert.Equal (428.5f, airplane.position.x, 1);
      Assert.InRange (airplane.position.y, 1f, 249f);
      Assert.InRange (airplane.position.z, -799f, -1f);
    }

    [Fact]
    public void OnPcUniStormTakesARandomWeatherAndTimeOfDayOfItsOwnAndItsSoundsFollowTheSfxVolume () {
      TestGame.Start ();
      TestGame.Run (8f);
      World world = World.Global;
      UniStormWeatherSystem_C uniStorm = world.weatherSystem;

      // TestGame.Start with no platform gives the PC path, where the weather system picks the
      // forecaster and start time by itself.
      Assert.Equal (1, world.weatherMode);
      Assert.Contains (uniStorm.weatherForecaster, new[] { 3, 8, 9 });
      // The world's period follows the weather system's start time: below 0.5 it is Night,
      // otherwise Day.
      Assert.Equal (uniStorm.startTime < 0.5f ? World.Period.Night : World.Period.Day, world.period);
      Assert.Contains (uniStorm.startTime, new[] { 0.041666668f, 0.5416667f });
      // The volume is set only through the audio manager; the weather system's own AudioSource and
      // the three weather sound objects, found by name, must all pick it up.
      world.audioManager.SetSFXVolume (0.25f);
      Assert.Equal (0.25f, uniStorm.GetComponent<AudioSource> ().volume);
      foreach (string sound in new[] { "RainSound", "WindRainSound", "WindSnowSound" }) {
        Assert.Equal (0.25f, GameObject.Find (sound).GetComponent<AudioSource> ().volume);
      }
    }

    [Fact]
    public void OnAPhoneTheSkySuitsTheWeatherAndRainFollowsTheCameraWithItsSplashes () {
      TestGame.Start (RuntimePlatform.Android);
      TestGame.Run (8f);
      World world = World.Global;
      // Period is checked before weather, so at night the expected skybox is StarryNight even when
      // it rains.
      string sky = world.period == World.Period.Night ? "StarryNight" : world.weather.type == Weather.Type.Rain ? "sky5X2" : "Sunny2 Skybox";
      Assert.Equal (sky, RenderSettings.skybox.name);

      // AddWeather picks randomly, so this rerolls until rain comes up. RemoveWeather runs before
      // each AddWeather, which is what keeps the single Weather object that the last assertion
      // checks.
      while (world.weather.type != Weather.Type.Rain) {
        world.RemoveWeather ();
        world.AddWeather ();
      }
      // Half a second lets the new rain move to the camera before its position is read.
      TestGame.Run (0.5f);

      Assert.IsType<Rain> (world.weather);
      Assert.NotNull (world.weather.GetComponent<ParticleSystem> ());
      Assert.NotNull (((Rain)world.weather).spitSystem);
      Assert.Equal (Camera.main.transform.position.x, world.weather.position.x, 3);
      Assert.Equal (Camera.main.transform.position.z, world.weather.position.z, 3);
      // The rain matches the camera in x and z to three decimals, but its height stays at 8
      // whatever the camera height.
      Assert.Equal (8f, world.weather.position.y, 3);
      Assert.Single (Object.FindObjectsOfType (typeof (Weather)));
    }

    [Fact]
    public void TheMenuPlaysTheTitleMusicAndTheRadioSpeaksAfterThirtyToNinetySeconds () {
      TestGame.Start ();
      TestGame.Run (8f);
      AudioManager audio = World.Global.audioManager;
      // Single requires exactly one BGM sound on the menu.
      Sound title = audio.FindAll (Sound.Type.BGM).Single ();
      Assert.Equal ("game_title", title.clip.name);
      Assert.True (title.isPlaying);

      // The radio counts as speaking when any playing sound's clip is one of the audio manager's
      // radio clips.
      System.Func<bool> radio = () => audio.sounds.Any (sound => audio.radios.Contains (sound.clip) && sound.isPlaying);
      // About 8 seconds have already passed, so this runs until game time 30 (about 22 more
      // seconds), and the radio must still be silent. The next run allows up to 60 more seconds,
      // so it must speak by 90 seconds.
      RunUntil (radio, 30f - Time.time);
      Assert.False (radio ());
      RunUntil (radio, 60f);
      Assert.True (radio ());
    }

    [Fact]
    public void LeavingTheMenuTurnsToRandomMusicAndTheGaragePlaysItsOwn () {
      TestGame.Start ();
      TestGame.Run (8f);
      // Writing the preferences first lets the login button find a saved player under that id.
      Airport2015.Data.XML.Manager.Global.WritePreferences ("Ann");
      TestGame.Find<LoginButton> ().OnButtonClick ("Ann");
      TestGame.Run (1f);
      AudioManager audio = World.Global.audioManager;
      Assert.StartsWith ("bgm_random_", audio.FindAll (Sound.Type.BGM).Single ().clip.name);

      // The UI manager takes the button's name, so no click on the screen is needed.
      World.Global.uiManager.OnButtonClick ("Garage");
      TestGame.Run (1f);
      Assert.Equal ("garage", audio.FindAll (Sound.Type.BGM).Single ().clip.name);
    }

    [Fact]
    public void AnNpcCarBrakesToAStopWhileItsSensorIsBlockedAndDrivesOnWhenItClears () {
      TestGame.Start ();
      TestGame.Run (8f);
      Vehicle car = NpcCar;
      AutoDriver driver = car.autoDriver;
      // Waiting for top speed makes the later stop a real brake rather than a car that had not yet
      // moved off.
      RunUntil (() => driver.moveSpeed >= driver.moveSpeedMax, 5f);
      // The first vehicle of the world serves as the obstacle; its position is kept so it can be
      // put back.
      Vehicle blocker = World.Global.vehicles.First ();
      Vector3 blockerPosition = blocker.position;
      // The first solid, non-trigger collider stands for the blocker's body; its bounds centre is
      // what gets lined up with the sensor.
      Collider body = blocker.GetComponentsInChildren<Collider> ().First (c => !c.isTrigger);
      // Moves the blocker so that its body centre lies over the sensor on the ground plane; Flat
      // zeroes the height offset, so the blocker keeps its height.
      blocker.transform.position += Flat (driver.sensor.transform.position - body.bounds.center);

      TestGame.Run (2f);
      // The position taken after 2 seconds must equal the one a second later, which shows a full
      // stop rather than slowing.
      Vector3 stopped = car.position;
      TestGame.Run (1f);

      Assert.True (driver.sensor.isBlocked);
      Assert.Equal (0f, driver.moveSpeed);
      Assert.Equal (stopped, car.position);

      // Putting the blocker back must clear the sensor and get the car moving again within a
      // second.
      blocker.transform.position = blockerPosition;
      TestGame.Run (1f);

      Assert.False (driver.sensor.isBlocked);
      Assert.True (driver.moveSpeed > 0f);
      Assert.NotEqual (stopped, car.position);
    }

    [Fact]
    public void AnNpcCarOutOfTheCameraRangeIsRemovedTenSecondsLaterUnlessItComesBack () {
      TestGame.Start ();
      TestGame.Run (8f);
      Vehicle car = NpcCar;

      // A far clip plane of 1 puts the car out of camera range. Returning to 3000 for 0.1 seconds
      // clears isDeviated, and the following 9.5 seconds out of range do not yet remove it, so the
      // ten seconds count from the last time it left.
      Camera.main.farClipPlane = 1f;
      TestGame.Run (1f);
      Assert.True (car.autoDriver.isDeviated);
      Camera.main.farClipPlane = 3000f;
      TestGame.Run (0.1f);
      Assert.False (car.autoDriver.isDeviated);
      Camera.main.farClipPlane = 1f;
      TestGame.Run (9.5f);
      // Assert.True(car) uses UnityEngine.Object's conversion to bool, which turns false once the
      // object is destroyed.
      Assert.True (car);

      TestGame.Run (1f);

      Assert.False (car);
      Assert.DoesNotContain (car, Traffic.Global.npcCars);
      // Besides being destroyed, the car must be gone from the NPC list and from every spot that
      // held it.
      Assert.DoesNotContain (Traffic.Global.spots, spot => spot.Contains (car));
    }

    [Fact]
    public void SpotsBlockedForPushbackAndFollowMeAreLeftOutOfNpcPathsUntilOpened () {
      TestGame.Start ();
      TestGame.Run (4f);
      Traffic traffic = Traffic.Global;
      // Spots 060 and 065 appear in both lists, so they are blocked and opened twice.
      string[] pushback = { "024", "052", "056", "058", "059", "060", "061", "062", "063", "065", "121" };
      string[] followMe = { "026", "029", "060", "065", "118", "123" };
      // Spot 022 leads on to 021, 024 or 026, as the last assertion shows.
      SpotNpc crossing = traffic.FindSpot ("022");

      traffic.BlockSpots (pushback);
      traffic.BlockSpots (followMe);

      Assert.False (traffic.FindSpot ("024").isAvailable);
      // With 024 blocked for pushback and 026 for follow-me, every one of 20 random picks must be
      // 021.
      Assert.All (Enumerable.Range (0, 20), i => Assert.Equal ("021", crossing.GetRandomNext ().id));

      traffic.OpenSpots (pushback);
      traffic.OpenSpots (followMe);

      Assert.False (traffic.FindSpot ("024").blocked);
      // Fifty random picks must between them reach all three next spots once both lists are
      // opened; Distinct and OrderBy make the comparison independent of the order in which they
      // were drawn.
      Assert.Equal (new[] { "021", "024", "026" }, Enumerable.Range (0, 50).Select (i => crossing.GetRandomNext ().id).Distinct ().OrderBy (id => id));
    }
  }
}
