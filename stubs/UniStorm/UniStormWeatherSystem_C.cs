// Stand-in for UniStorm's weather system component (UniStormWeatherSystem_C): draws no sky or weather; it keeps the values set on it and logs them at its start.
using UnityEngine;

public class UniStormWeatherSystem_C : MonoBehaviour {
  // Time of day as a fraction of the day (0.5 = 12:00); startTimeNumber its quarter of the day.
  public float startTime;
  public int startTimeNumber;
  public bool timeStopped;
  public bool staticWeather;
  public float cloudSpeed;
  public float heavyCloudSpeed;
  public int weatherForecaster;
  public int temperature;
  public float hourCounter;
  public float dayCounter;
  public float monthCounter;
  public float yearCounter;

  // Objects of the UniStorm prefab, set on it as in the inspector.
  public GameObject rain;
  public GameObject rainSound;
  public GameObject windSound;
  public GameObject windSnowSound;
  public GameObject horizonObject;

  // The links the UniStorm prefab holds in the inspector, which a placeholder prefab can't: its parts, found by name.
  void Awake () {
    rain = rain ?? transform.Find ("Rain")?.gameObject;
    rainSound = rainSound ?? transform.root.Find ("WeatherSounds/RainSound")?.gameObject;
    windSound = windSound ?? transform.root.Find ("WeatherSounds/WindRainSound")?.gameObject;
    windSnowSound = windSnowSound ?? transform.root.Find ("WeatherSounds/WindSnowSound")?.gameObject;
    horizonObject = horizonObject ?? transform.Find ("Horizon")?.gameObject;
  }

  // It draws nothing, so it says in the log what weather and time of day it would show, as set on it before its first frame.
  void Start () {
    Debug.Log ("UniStorm: weather forecaster " + weatherForecaster + " (month " + monthCounter + ", day " + dayCounter + "), cloud speed " + cloudSpeed
      + ", time of day " + Mathf.Floor (startTime * 24f) + ":00");
  }

  // The hour follows the time of day.
  void Update () {
    hourCounter = Mathf.Floor (startTime * 24f);
  }
}
