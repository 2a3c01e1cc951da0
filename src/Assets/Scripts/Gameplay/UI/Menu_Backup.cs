using System.Collections.Generic;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Visuals;
using Airport2015.Gameplay.UI;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Airport2015.Gameplay.UI {
/// <summary>
/// Owns the menu bar, option box and level map, and forwards Unity's FixedUpdate and OnGUI to them.
/// </summary>
public class Menu_Backup : MonoBehaviour {

	public enum Phase {

		None,
		Menu

	}

	private Airport2015.Gameplay.UI.LevelMap.Body levelMap;

	private static Dictionary<string, int> valueMap;

	private List<B2Transform> cameraTransforms = new List<B2Transform> ();

	/// <summary>
	/// Static, so one value is shared by every instance.
	/// </summary>
	static Phase jumpToSection = Phase.Menu;

	/// <summary>
	/// Add Transfrom to the section
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="rotation">Rotation.</param>
	public void AddCameraTransform (Vector3 position, Vector3 rotation) {

		B2Transform transform = new B2Transform (position, rotation, Vector3.one);
		cameraTransforms.Add (transform);
		
	}

	/// <summary>
	/// Jumps to section.
	/// </summary>
	/// <param name="section">Section.</param>
	public static void JumpToSection (Phase section) {

		jumpToSection = section;

	}

	public World world { get; set; }

	private Menu menuBox;

	private OptionBox option;

	// Use this for initialization
	public void Init () {

	}

	// Update is called once per frame
	void Update () {


	}

	void FixedUpdate() {

		if (menuBox != null) {

			menuBox.OnFixedUpdate ();
		
		}

		if (levelMap != null) {
		
			levelMap.OnFixedUpdate ();

		}

	}
	/// <summary>
	/// Raises the GUI event.
	/// </summary>
	void OnGUI () {
		// All GUI drawn after this is disabled while a popup is shown.
		GUI.enabled = !PopupManager.HasPopup;
		if (menuBox != null) {

			menuBox.OnDraw ();
		
		}

		if (levelMap != null) {

			levelMap.OnDraw ();

		}

	}

	/// <summary>
	/// Transform Between Gameobjects
	/// </summary>
	/// <param name="section">Section.</param>
	public void GoToSection (Phase section) {

	}

	/// <summary>
	/// Transform to the section of Gates
	/// </summary>
	/// <param name="index">Index.</param>
	public void GoToGate (int index) {

		// index must be within cameraTransforms. The camera moves and turns there over 1 s.
		iTween.MoveTo (Camera.main.gameObject, cameraTransforms[index].position, 1f);
		iTween.RotateTo (Camera.main.gameObject, cameraTransforms[index].rotation, 1f);

	}

		#region MenuBar

		/// <summary>
		/// Adds the main menu bar.
		/// </summary>
		public void AddMenuBar () {

			// world must be set before Init, which reads world.platform.
			menuBox = gameObject.AddComponent<Menu> ();
			menuBox.world = world;
			menuBox.Init ();

		}

		/// <summary>
		/// Removes the main menu bar from the scene and from the memmory
		/// </summary>
		public void RemoveMenuBar () {

			if (menuBox == null) {

				Debug.Log ("MainMenuBar is not existed!");
				return;

			}

			// Removes only the component. A destroyed object compares equal to null in Unity, so
			// the checks in FixedUpdate and OnGUI then skip it.
			Destroy (menuBox);

		}
		#endregion

		#region OptionBox

		/// <summary>
		/// Adds the option box.
		/// </summary>
		public void AddOptionBox () {

			GameObject Option = new GameObject("Option");
			switch (world.platform) 
			{
			case Platform.Mobile:
				option = Option.AddComponent<OptionBox>();
				// The mobile box is 100 shorter than elsewhere.
				option.size = new Vector2(780f, 550f);
				break;
			default:
				option = Option.AddComponent<OptionBox>();
				option.size = new Vector2(780f, 650f);
				break;
			}
			// Set before Init so the box knows its callback target.
			option.callbackObj = gameObject;
			option.Init();

		}
		
		#endregion
		
		#region LevelMap

		/// <summary>
		/// Adds the level map.
		/// </summary>
		/// <param name="index">Index.</param>
		public void AddLevelMap ( int index = 0 ) {

			GameObject LevelMap = new GameObject ("LevelMap");
			levelMap = LevelMap.AddComponent<Airport2015.Gameplay.UI.LevelMap.Body> ();
			levelMap.world = world;
			levelMap.Init ();

		}

		/// <summary>
		/// Removes the level map.
		/// </summary>
		public void RemoveLevelMap () {

			if (levelMap == null) {
				return;
			}
			
			Destroy (levelMap);

		}

		#endregion

		#region Option Event

		/// <summary>
		/// On the button clicked.
		/// </summary>
		/// <param name="btnContent">Button content.</param>
		public void OnOptionButton(string btnContent)
		{
			switch (btnContent)
			{
			case "Default":
				break;
			case "Close":
				break;
			}
		}

		#endregion

	}

}
