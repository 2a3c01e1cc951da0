/*
 * Picks a random time of day and weather, puts the main camera at its start pose, freezes and
 * unfreezes all vehicles, and reacts to popup button labels. AddWeather fills the shared period
 * and weather fields, and RemoveWeather destroys that weather again, so the two are used as a
 * pair. The click handlers switch on the button label string and play a positive or negative
 * sound. Their Yes branches also start an interrupt mission, rebuild the level map or quit the
 * application.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Airport2015.Gameplay
{
	public partial class World : B2Base
	{	
		//----------------------------------------
		// enum
		//----------------------------------------
		public enum UniWeather
		{
			ClearSpring,
			RainySummer,
			WindyAutumn,
			SnowyWinter
		}
		
		/// <summary>
		/// None is the zero default; AddWeather only ever picks Day or Night.
		/// </summary>
		public enum Period
		{
			None = 0,
			Day,
			Night
		}
		
		public enum Phase 
		{
			None = 0,
			Menu,
			FreePlay,
			Mission,
			Garage,
			Trophy,
			LevelMap,
			Option,
			Result,
			Popup,
			Tower,
			Pause,
			IAP
		}

		//----------------------------------------
		// functions
		//----------------------------------------
		public void AddWeather()
		{
			List<Period> periodList = new List<Period>();
			periodList.Add(Period.Day);
			periodList.Add(Period.Night);
			// With int arguments Random.Range excludes the upper bound, so this gives 0 or 1 and
			// each period has an even chance; the same holds for the three weather types below.
			int randomIndex = Random.Range(0, periodList.Count);
			period = periodList[randomIndex];
			
			List<Visuals.Weather.Type> typeList = new List<Visuals.Weather.Type>();
			typeList.Add (Visuals.Weather.Type.None);
			typeList.Add (Visuals.Weather.Type.Rain);
			typeList.Add (Visuals.Weather.Type.Snow);
			randomIndex = Random.Range(0, typeList.Count);
			Visuals.Weather.Type weatherType = typeList[randomIndex];
			
			GameObject weatherObj = null;
			// Rain gets the Rain subclass on its loaded prefab, snow gets the plain Weather
			// component on its prefab, and no weather gets the base component on an empty object,
			// so the weather field is set in all three cases.
			switch( weatherType )
			{
				case Visuals.Weather.Type.Rain:
					weatherObj = Instantiate(Resources.Load("Commons/Weathers/rain")) as GameObject;
					weather = weatherObj.AddComponent<Visuals.Rain>();
					break;
					
				case Visuals.Weather.Type.Snow:
					weatherObj = Instantiate(Resources.Load("Commons/Weathers/snow")) as GameObject;
					weather = weatherObj.AddComponent<Visuals.Weather>();
					break;
					
				case Visuals.Weather.Type.None:
					weatherObj = new GameObject();
					weather = weatherObj.AddComponent<Visuals.Weather>();
					break;
			}

			// The shared setup runs after the switch, and Init is called only after world and type
			// are assigned.
			weatherObj.name = "Weather";
			weather.world = this;
			weather.type = weatherType;
			weather.Init();
		}
		
		public void RemoveWeather()
		{
			// Expects weather to have been created by AddWeather; the GameObject is read before
			// the component is destroyed, then the object is destroyed too.
			GameObject weatherObj = weather.gameObject;
			
			Destroy(weather);
			weather = null;
			
			Destroy(weatherObj);
		}
		
		public void ResetCamera()
		{
			// Both platforms use the same start position; any other platform value leaves the
			// position unchanged, while the clip planes and rotation below still apply.
			switch (platform)
			{
				case Platform.PC:
					Camera.main.transform.position = new Vector3(215f, 3f, 170f);
				break;
					
				case Platform.Mobile:
					Camera.main.transform.position = new Vector3 (215f, 3f, 170f);
				break;
			}
			
			Camera.main.nearClipPlane = 0.01f;
			Camera.main.farClipPlane = 3000f;
			
			Camera.main.transform.eulerAngles = new Vector3(0f, 340f, 0f);
		}
		
		private void ShowFinishPopup()
		{
			// The popup is a component added to this world's GameObject, and its callback is found
			// by the method name string, so renaming FinishPopupCallback would cut that link.
			Popup_Demo popup = gameObject.AddComponent<Popup_Demo>();
			popup.SetPopupContent(PopupIconType.INFO, "Well Done !", "You have finished all tasks on this mission! Let's proceed to the mission map!", "OK", string.Empty);
			popup.SetCallback(gameObject, "FinishPopupCallback");
			
			popup.Show(true);
			
			audioManager.Play("ui_result", null);
		}
		
		/// <summary>
		/// Callback named in ShowFinishPopup; it takes the popup's bool result and does nothing
		/// with it.
		/// </summary>
		private void FinishPopupCallback(bool flag){}
		
		//--------------------------------------------------------
		// On Game Pause
		//--------------------------------------------------------
		public void Pause()
		{
			// Freezes both the active and the decoration vehicle lists; Resume calls Unfreeze on
			// the same two lists.
			vehicles.ForEach (delegate (Dynamic.Vehicle _vehicle) { 
					_vehicle.Freeze();
				}
			);

			decorationVehicles.ForEach (delegate (Dynamic.Vehicle _vehicle) { _vehicle.Freeze(); });
		}
		
		//--------------------------------------------------------
		// On Game Resume
		//--------------------------------------------------------
		public void Resume()
		{
			vehicles.ForEach (delegate (Dynamic.Vehicle _vehicle) { _vehicle.Unfreeze();});
			decorationVehicles.ForEach (delegate (Dynamic.Vehicle _vehicle) { _vehicle.Unfreeze(); });
		}
		
		//--------------------------------------------------------
		// On Popup clicked - Update Info Popup Component
		//--------------------------------------------------------
		public void OnPopupClick(string _label) 
		{ 
			switch (_label)
			{
				case "No":
				{
					audioManager.Play("negative_btn", null);
				}
				break;
					
				case "Yes":
				{
					audioManager.Play("positive_btn", null);
				}
				break;
			}
		}
		
		//--------------------------------------------------------
		// On Interrupt clicked
		//--------------------------------------------------------
		public void OnInterruptClick(string _label)
		{
			Debug.Log("OnInterruptClick ("+_label+")");
			switch (_label)
			{
			case "Yes":
				// If no interrupt mission is found, the method returns before any sound plays.
				Mission.Base _mission = missionManager.Find(Mission.Type.Interrupt);
				if(_mission == null)
				{
					Debug.LogWarning("Interrupt mission is not existed!");
					return;
				}
				
				ApplyInterruptMission(_mission);
				
				audioManager.Play ("positive_btn", null);
				break;
				
			case "No":
				audioManager.Play ("negative_btn", null);
				break;
			}
		}
		
		//--------------------------------------------------------
		// On Refresh clicked - Update Refresh Popup Component
		//--------------------------------------------------------
		private void OnRefreshPopupClick(string _label)
		{
			Debug.Log ("Refresh["+_label+"]");
			switch (_label)
			{
				case "Yes":
				{
					// Removes the level map, refills missions, then adds the map back with
					// argument 0; unlike the other handlers, it plays no button sound.
					uiManager.RemoveLevelMap ();
					missionManager.Refill();
					uiManager.AddLevelMap(0);
				}
				break;
				
				case "No":
				break;
			}
		}
		
		//--------------------------------------------------------
		// On QuitGame clicked - Update Quit Game Popup
		//--------------------------------------------------------
		public void OnQuitGameClick(string _label)
		{
			switch (_label)
			{
				case "Yes":
				{
					Debug.Log ("Quit Game");
					audioManager.Play ("positive_btn", null);
					// The sound starts just before Application.Quit, which has no effect inside
					// the Unity editor.
					Application.Quit();
				}
				break;
				
				case "No":
				{
					Debug.Log ("Cancel Quit Game");
					audioManager.Play ("negative_btn", null);					
				}
				break;
			}
		}
	}
}
