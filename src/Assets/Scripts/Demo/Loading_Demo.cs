/*
 * Shows a black full-screen cover with a loading percentage while a scene loads in the background.
 * LoadLevel stores the target scene name in a static field and switches to the scene named
 * "Loading". Start then builds the cover texture and label and starts the async load of the stored
 * name. OnGUI draws until the load is done plus about one second, then destroys the object.
 */
using UnityEngine;

public class Loading_Demo : MonoBehaviour {

	public MTGuiTransform m_LabelTrm;
	public float m_Percent;
	public float m_Timer;
	public AsyncOperation m_Operator;
	public static string m_NextLevel;
	public Texture2D m_Color;
	
	public static void LoadLevel(string str)
	{
		// Must be set before the switch, because Start reads this static value to pick the scene
		// to load.
		m_NextLevel = str;
		Application.LoadLevel("Loading");
	}

	void Start()
	{
		m_Color = new Texture2D(2,2);
		
		Color[] tmp = new Color[4];
		for(int i=0; i<4; i++)
		{
			tmp[i] = Color.black;
		}
		
		m_Color.SetPixels(tmp);
		m_Color.Apply();
		
		m_LabelTrm = new MTGuiTransform();
		m_LabelTrm.SetAlignment(MTGuiAlignment.CENTER);
		
		m_LabelTrm.SetSize(100, 50);
		
		m_Operator = Application.LoadLevelAsync(m_NextLevel);
		// Keeps this object alive across the scene change so the cover stays drawn while the new
		// scene appears.
		DontDestroyOnLoad(gameObject);
	}

	void OnGUI()
	{
		GUI.depth = 0;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_Color);
		
		// The percentage is truncated when displayed, so a progress of 0.456 shows as
		// "Loading...45%".
		m_Percent = m_Operator.progress * 100;
		
		if(m_Operator.isDone)
		{
			// Counts time after the load completes; the cover and label stay up until this reaches
			// one second.
			m_Timer += Time.deltaTime;
			if(m_Timer >= 1f)
			{
				Destroy(gameObject);
			}
			else
			{
				DrawLabel();
			}
		}
		else
		{
			DrawLabel();
		}
	}
	
	private void DrawLabel()
	{
		string pString = "Loading..." + (int)m_Percent + "%";
		GUI.Label(m_LabelTrm.CurrRect, pString);
	}
}
