/*
 * Builds a one-line build label in Awake from the version and date fields, then draws it each GUI
 * pass in a 300 by 20 box near the lower left of the screen.
 */
using UnityEngine;

namespace Airport2015{
public class Version : MonoBehaviour {
	
	public string version;
	public string date;
	public string text;
	public GUIStyle style;
	
	void Awake(){
		style = new GUIStyle();
		style.alignment = TextAnchor.LowerLeft;
		style.normal.textColor = Color.white;
		text = "Build "+version;
		// The [Debug] tag is added only if an object named DebugConsole exists when Awake runs;
		// the label is not rebuilt later.
		text += GameObject.Find("DebugConsole")==null ? string.Empty : " [Debug]";
		text = text+" ("+date+")";
	}
	
	void OnGUI(){
		Rect area = new Rect(10f, Screen.height-30f, 300f, 20f);
		GUI.Label(area, text, style);
	}
}
}
