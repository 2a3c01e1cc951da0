/*
 * Debug overlay that prints the driving and camera values read from an InputBase on the same
 * GameObject on every GUI pass.
 */
using UnityEngine;
namespace Airport2015.Gameplay{
	public class KeyboardTest : MonoBehaviour {
		InputBase m_InputBase;
		// Use this for initialization
		void Start () {
			// Requires an InputBase on this GameObject, since OnGUI reads the field without
			// checking it.
			m_InputBase = transform.GetComponent<InputBase>();
		}
		
		// Update is called once per frame
		void Update () {
		
		}
		void OnGUI()
		{
			GUILayout.Label("DrivingVertical : " + m_InputBase.DrivingVertical);
			GUILayout.Label("DrivingHorizontal : " + m_InputBase.DrivingHorizontal);
			GUILayout.Label("CameraRotation : " + m_InputBase.CameraRotation);
			GUILayout.Label("CameraZoom : " + m_InputBase.CameraZoom);
		}
	}
}
