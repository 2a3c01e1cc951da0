/*
 * Builds and runs the iOS options panel, which has rows for effects volume, music volume, hints
 * and language. Init sets the row spacing and the Off/On labels before calling into the base
 * setup. AddContents stacks each row 30 units under the previous one, adds the language button and
 * loads the current values through Reset. Each OnDraw pass draws every row inside one rescaled GUI
 * group. A changed control writes its value straight to the audio manager or to the global hint
 * preference.
 */
using UnityEngine;

using Airport2015.Data;
using static Airport2015.Data.XML.Manager;

using Airport2015.Gameplay.UI;
using Airport2015.Gameplay.UI.Dialog;

namespace Airport2015.Gameplay {
/// <summary>
/// iOS version of OptionBox with volume, hint and language rows.
/// </summary>
public class OptionBoxiOS : OptionBox 
{
	
	/// <summary>
	/// Off at index 0 and On at index 1, so the toolbar index maps directly to hintInt.
	/// </summary>
	private string[] toolbarTexts;
	
	private float sfxSliderValue;
	private float bgmSliderValue;
	private int hintInt;
	
	/// <summary>
	/// Vertical gap between rows, read by every Add* layout method.
	/// </summary>
	private float interval;
	
	/// <summary>
	/// Unscaled row areas; each stays all-zero until its Add* method runs, which makes the matching
	/// Draw method return early.
	/// </summary>
	private Rect sfxRect;
	private Rect sfxToolbarRect;
	private Rect bgmRect;
	private Rect bgmToolbarRect;
	private Rect hintRect;
	private Rect languageRect;
	
    private string sfxText;
	private string bgmText;
	private string hintText;
	private string languageText;
	
	private GUIStyle toolbarStyle;
	public GUIStyle sliderStyle;
	public GUIStyle thumbStyle;

	/// <summary>
	/// The fields are set before base.Init() so they already hold values when layout and drawing
	/// use them.
	/// </summary>
	public override void Init() {
		interval = 30.0f;
		toolbarTexts = new string[] { Global.localization["Option_Off"],
									  Global.localization["Option_On"] };
		
		base.Init();
	}
	
	/// <summary>
	/// Each Add* reads the previous row's yMax, so this call order sets the vertical stacking;
	/// Reset then loads the current settings.
	/// </summary>
	protected override void AddContents() {
		base.AddContents();
		AddSFX();
		AddBGM();
		AddHint();
		AddLanguage();
		Reset();
	}
	
	/// <summary>
	/// Child rectangles are relative to this group; controls take input only while the box is on
	/// top.
	/// </summary>
	public override void OnDraw() {
		if(!visible) return;
		
		Rect bounds = new Rect(x + offset.x, y + offset.y, width, height);
		bounds = MultipleScreens.Rescale(bounds);
		GUI.BeginGroup(bounds);
		GUI.enabled = onTop;
		GUI.color = GUI.enabled? new Color(1.0f, 1.0f, 1.0f , alpha) : new Color(0.5f, 0.5f, 0.5f , 2.0f);
		DrawBg();
		DrawTop();
		DrawSFX();
		DrawBGM();
		DrawHint();
		DrawLanguage();
		DrawButtons();
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Label in the left 1% to 40% of the row and slider from 41% to 70%. For a 400-wide row: label
	/// x 4, width 156; slider x 164, width 116.
	/// </summary>
	private void DrawSFX() {
		if(sfxRect.width * sfxRect.height == 0) return;
		
		Rect bounds = new Rect(sfxRect.x + sfxRect.width * 0.1f / 10, sfxRect.y, sfxRect.width * 3.9f / 10, sfxRect.height);
		bounds = MultipleScreens.Rescale(bounds);
		
		labelStyle.normal.textColor = colors["White"];
		labelStyle.alignment = TextAnchor.MiddleRight;
		labelStyle.fontSize = B2Font.Resize(bounds, new GUIContent(sfxText), labelStyle);
		GUI.Label(bounds, sfxText, labelStyle);
		
		bounds = new Rect(sfxRect.x + sfxRect.width * 4.1f / 10, sfxRect.y + 10f, sfxRect.width * 2.9f / 10, 30f);
		bounds = MultipleScreens.Rescale(bounds);
		// The thumb is as wide as the bar is high, so it stays square after rescaling.
		thumbStyle.fixedWidth = (int)bounds.height;
		
		sfxSliderValue = GUI.HorizontalSlider(bounds, sfxSliderValue, 0f, 1f, sliderStyle, thumbStyle);
		
		// The audio manager receives the value only in passes where GUI.changed is set.
		if(!GUI.changed) return;
		world.audioManager.SetSFXVolume(sfxSliderValue);
	}
	
	/// <summary>
	/// Same flow as DrawSFX for the music volume.
	/// </summary>
	private void DrawBGM() {
		if(bgmRect.width * bgmRect.height == 0) return;
		
		Rect bounds = new Rect(bgmRect.x + bgmRect.width * 0.1f / 10, bgmRect.y, bgmRect.width * 3.9f / 10, bgmRect.height);
		bounds = MultipleScreens.Rescale(bounds);
		
		labelStyle.normal.textColor = colors["White"];
		labelStyle.alignment = TextAnchor.MiddleRight;
		labelStyle.fontSize = B2Font.Resize(bounds, new GUIContent(bgmText), labelStyle);
		GUI.Label(bounds, bgmText, labelStyle);
		
		bounds = new Rect(bgmRect.x + bgmRect.width * 4.1f / 10, bgmRect.y + 10, bgmRect.width * 2.9f / 10, 30);
		bounds = MultipleScreens.Rescale(bounds);
		thumbStyle.fixedWidth = (int)bounds.height;
		
		bgmSliderValue = GUI.HorizontalSlider(bounds, bgmSliderValue, 0f, 1f, sliderStyle, thumbStyle);
		
		if(!GUI.changed) return;
		world.audioManager.SetBGMVolume(bgmSliderValue);
	}
	
	/// <summary>
	/// Label plus an Off/On toolbar whose index is also the value of hintInt.
	/// </summary>
	private void DrawHint() {
		if(hintRect.width * hintRect.height == 0) return;
		
		Rect bounds = new Rect(hintRect.x + hintRect.width * 0.1f / 10, hintRect.y, hintRect.width * 3.9f / 10, hintRect.height);
		bounds = MultipleScreens.Rescale(bounds);
		
		labelStyle.normal.textColor = colors["White"];
		labelStyle.alignment = TextAnchor.MiddleRight;
		labelStyle.fontSize = B2Font.Resize(bounds, new GUIContent(hintText), labelStyle);
		GUI.Label(bounds, hintText, labelStyle);

		bounds = new Rect(hintRect.x + hintRect.width * 4.1f / 10, hintRect.y, hintRect.width * 2.9f / 10, hintRect.height);
		bounds = MultipleScreens.Rescale(bounds);
		
		// The margin is a tenth of one segment. For a 116-wide bar: 116 / 2 / 10 = 5.8, floored to
		// 5.
		toolbarStyle.margin = new RectOffset(Mathf.FloorToInt(bounds.width / toolbarTexts.Length / 10.0f), 0, 0, 0);
		// Keeps the smallest fitting font size across both labels so the segments match.
		int fontSize = int.MaxValue;
		foreach(string text in toolbarTexts) {
			fontSize = Mathf.Min(fontSize, B2Font.Resize(bounds, new GUIContent(text), labelStyle));
		}
		toolbarStyle.fontSize = fontSize;
		
		hintInt = GUI.Toolbar(bounds, hintInt, toolbarTexts, toolbarStyle);
		
		if(!GUI.changed) return;
		// Off also calls Eliminate on every dialog box in the UI manager's list; On only sets the
		// flag.
		switch(hintInt) {
		case 0:
			Airport2015.Data.Preferences.Global.hintEnabled = false;
			world.uiManager.dialogBoxes.ForEach((_dialogBox) => {
				_dialogBox.Eliminate();
			});
			break;
		case 1:
			Airport2015.Data.Preferences.Global.hintEnabled = true;
			break;
		}
	}
	
	/// <summary>
	/// Only the label is drawn here; the clickable part is the Button registered in AddLanguage.
	/// </summary>
	private void DrawLanguage() {
		if(languageRect.width * languageRect.height == 0) return;
		
		Rect bounds = new Rect(languageRect.x + languageRect.width * 0.1f / 10.0f , languageRect.y, languageRect.width * 3.9f / 10.0f, languageRect.height);
		bounds = MultipleScreens.Rescale(bounds);
		
		labelStyle.normal.textColor = colors["White"];
		labelStyle.alignment = TextAnchor.MiddleRight;
		labelStyle.fontSize = B2Font.Resize(bounds, new GUIContent(languageText), labelStyle);
		GUI.Label(bounds, languageText, labelStyle);
	}
	
	/// <summary>
	/// base.AddGUIStyles() runs first because the toolbar style copies labelStyle's font and uses
	/// the base textures.
	/// </summary>
	protected override void AddGUIStyles() {
		base.AddGUIStyles();
	
		thumbStyle = new GUIStyle();
		thumbStyle.normal.background = Resources.Load("GUI/Options/options_slider_thumb") as Texture2D;
		
		sliderStyle = new GUIStyle();
		sliderStyle.normal.background = Resources.Load("GUI/Options/options_slider") as Texture2D;
		
		toolbarStyle = new GUIStyle();
		toolbarStyle.alignment = TextAnchor.MiddleCenter;
		toolbarStyle.normal.textColor = Color.white;
		toolbarStyle.normal.background = textures["Grey"];
		toolbarStyle.onNormal.textColor = Color.white;
		toolbarStyle.onNormal.background = textures["Purple"];
		toolbarStyle.font = labelStyle.font;
		toolbarStyle.fontSize = 20;
		toolbarStyle.fontStyle = FontStyle.Bold;
	}

	/// <summary>
	/// Full-width 50-high rows; with topRect.yMax at 100, SFX covers 130 to 180, BGM 210 to 260,
	/// hint 290 to 340 and language 370 to 420.
	/// </summary>
	private void AddSFX() {
		sfxText = Global.localization["Option_SFX"];
		sfxRect = new Rect(0, topRect.yMax + interval, width, 50);
	}
	
	private void AddBGM() {
		bgmText = Global.localization["Option_BGM"];
		bgmRect = new Rect(0, sfxRect.yMax + interval, width, 50);
	}
	
	
	private void AddHint() {
		hintText = Global.localization["Option_Hint"];
		hintRect = new Rect(0, bgmRect.yMax + interval, width, 50);
	}
	
	/// <summary>
	/// Creates a child object with a Button whose click calls OnButtonClick on this GameObject, and
	/// stores it under "Language" in buttons.
	/// </summary>
	private void AddLanguage() {
		languageText = Global.localization["Language_Title"];
		languageRect = new Rect(0, hintRect.yMax + interval, width, 50);
		
		GameObject children = new GameObject();
		children.name = "Button[Language] (" + children.GetHashCode() + ")";
		children.transform.SetParent(transform, false);
		
		GUIStyle guiStyle = new GUIStyle();
		guiStyle.normal.background = Resources.Load("UI/Basic/dark_grey_with_border") as Texture2D;
		guiStyle.active.background = Resources.Load("UI/Basic/purple_with_border") as Texture2D;
		guiStyle.normal.textColor = colors["White"];
		guiStyle.active.textColor = colors["White"];
		guiStyle.font = Resources.Load("Font/Font_officina") as Font;
		guiStyle.alignment = TextAnchor.MiddleCenter;
		guiStyle.border = new RectOffset(5, 5, 1, 1);
		guiStyle.padding = new RectOffset(5, 5, 1, 1);
		
		// 41% in, 29% wide and 50 high from 10 units below the row top, so the button reaches 10
		// units below its 50-high row.
		Rect bounds = new Rect(languageRect.x + languageRect.width * 4.1f / 10.0f , languageRect.y + 10.0f, languageRect.width * 2.9f / 10.0f, 50.0f);
		Button button_component = children.AddComponent<Button>();
		button_component.world = world;
		button_component.parent = this;
		button_component.label = "Language";
		button_component.position = new Vector2(bounds.x, bounds.y);
		button_component.size = new Vector2(bounds.width, bounds.height);
		button_component.rotation = 0.0f;
		string name = Global.localization["Language_Name"];
		button_component.content = new GUIContent(name);
		button_component.style = guiStyle;
		button_component.pivot = SpriteAlignment.TopLeft;
		button_component.dropShadow = false;
		button_component.isFontResize = false;
		button_component.callback = "OnButtonClick";
		button_component.callbackObj = gameObject;
		button_component.Init();
		buttons.Add("Language", button_component);
	}
	
	/// <summary>
	/// Only loads the current volumes and the hint flag into the control fields; nothing is
	/// applied.
	/// </summary>
	public override void Reset() {
		sfxSliderValue = world.audioManager.sfxVolume;
		bgmSliderValue = world.audioManager.bgmVolume;
		hintInt = Airport2015.Data.Preferences.Global.hintEnabled? 1 : 0;
	}
	
	/// <summary>
	/// Resets only the volumes (SFX 1.0, BGM 0.5) and leaves the hint preference as it is, then
	/// refreshes the controls.
	/// </summary>
	public override void Default() {
		world.audioManager.SetSFXVolume(1.0f);
		world.audioManager.SetBGMVolume(0.5f);
		Reset();
	}
	
	/// <summary>
	/// "Yes" stores -2 under the "Language" key, reloads the World scene and unloads unused assets.
	/// Any other label does nothing.
	/// </summary>
	private void OnLanguagePopupClick(string _label) {
		switch(_label) {
		case "No":
			break;
		case "Yes":
			PlayerPrefs.SetInt("Language", -2);
			Application.LoadLevel("World");
			Resources.UnloadUnusedAssets();
			break;
		}
	}
}



}
