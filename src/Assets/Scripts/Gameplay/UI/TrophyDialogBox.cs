/*
 * Shows a banner for a newly unlocked achievement, then removes itself. Init builds a script of
 * steps in two parallel lists, tweens and delays, where the head is the step that is running. Each
 * fixed update, Tweening moves alpha and the extra offsets toward their targets. When the head's
 * delay has passed, NextTween sets exact end values, drops the head and schedules the next step.
 * OnDraw, DrawTitle and DrawName subtract the extra offsets, so the banner slides left and unfolds
 * as those values fall to zero.
 */
using UnityEngine;

using System.Collections.Generic;

using Airport2015.Data;
using Airport2015.Data.XML;

using XmlManager = Airport2015.Data.XML.Manager;

namespace Airport2015.Gameplay.UI
{
	public class TrophyDialogBox : B2Base2D
	{
		public Rect iconRect;
		public Rect titleRect;
		public Rect nameRect;
		public GUIStyle labelStyle;
		public GUIContent titleContent;
		public GUIContent nameContent;
		public Texture2D iconTexture;

		/// <summary>
		/// Each named color gets a 1x1 texture in textures under the same key, and the draw code
		/// looks textures up by those keys.
		/// </summary>
		protected Dictionary<string, Color> colors;
		protected Dictionary<string, Texture2D> textures;

		public List<string> tweens;
		public List<float> delays;
		public float nextTween;
		public float nextTerminate;
		public Achievement achievement;
		public float extraPositionX;
		public float extraTitleWidth;
		public float extraNameHeight;

		public string tween
		{
			// When no steps are left, the step reads as "None" and the delay as float.MaxValue, so
			// nothing more is scheduled.
			get { return tweens.Count == 0? "None" : tweens[0]; }
		}

		public float delay
		{
			get { return delays.Count == 0? float.MaxValue : delays[0]; }
		}

		public Manager manager
		{
			get { return world.uiManager; }
		}

		////

		public override void Awake ()
		{
			tweens = new List<string>();
			delays = new List<float>();
			colors = new Dictionary<string, Color>();
			textures = new Dictionary<string, Texture2D>();
		}

		public override void Init ()
		{
			AddTweening();

			nextTween = Time.time + delay;
			nextTerminate = float.MaxValue;
			alpha = 0;
			visible = true;

			// AddGUIStyles fills textures, which AddTitle and AddName read. The rectangles chain
			// from icon to title to name, and SetTweeningValues needs all three.
			AddGUIStyles();

			AddIcon();
			AddTitle();
			AddName();

			SetTweeningValues();
		}

		////

		public override void OnDraw ()
		{
			if (!isVisible) return;
			if (world.uiManager.hasPopup) return;

			Rect r = new Rect(x + offset.x, y + offset.y, width, height);
			r.x += extraPositionX;
			r = MultipleScreens.Rescale(r);

			GUI.BeginGroup(r);

				GUI.enabled = true;
				// GUI.enabled was just set to true, so the tint is white with the tween's alpha.
				GUI.color = GUI.enabled? new Color(1, 1, 1, alpha) : new Color(0.5f, 0.5f, 0.5f, 2);

				DrawIcon();
				DrawTitle();
				DrawName();

			GUI.EndGroup();
		}

		public override void OnFixedUpdate ()
		{
			if (!visible) return;
			if (world.uiManager.hasPopup) return;

			Tweening();
		}

		public override void OnUpdate ()
		{
			if (!visible) return;
			if (world.uiManager.hasPopup) return;

		}

		////

		public void AddGUIStyles ()
		{
			// Dictionary.Add throws on a repeated key, so this may run only once per instance.
			colors.Add("Grey", new Color(71F / 255F, 84F / 255F, 92F / 255F, 1));
			colors.Add("Grey|0.8", new Color(71F / 255F, 84F / 255F, 92F / 255F, 0.8f));
			colors.Add("Purple", new Color(128F / 255F, 23F / 255F, 56F / 255F, 1));
			colors.Add("Purple|0.8", new Color(128F / 255F, 23F / 255F, 56F / 255F, 0.8f));
			colors.Add("White", new Color(255F / 255F, 255F / 255F, 255F / 255F, 1));
			colors.Add("White|0.8", new Color(255F / 255F, 255F / 255F, 255F / 255F, 0.8f));

			foreach (KeyValuePair<string, Color> kvp in colors)
			{
				Texture2D texture = new Texture2D(1, 1);
				texture.SetPixel(0, 0, kvp.Value);
				texture.Apply();

				textures.Add(kvp.Key, texture);
			}

			iconTexture = (Texture2D)Resources.Load("UI/Trophy/" + achievement.unlockIcon);

			labelStyle = new GUIStyle();
			labelStyle.normal.textColor = Color.white;
			labelStyle.active.textColor = Color.white;
			labelStyle.font = (Font)Resources.Load(@"Font/impact");
			labelStyle.clipping = TextClipping.Overflow;
			labelStyle.alignment = TextAnchor.MiddleCenter;
			labelStyle.border = new RectOffset(20, 20, 15, 15);
		}

		public void AddTweening ()
		{
			tweens = new List<string>();
			delays = new List<float>();

            // The timeline: wait 1 s, fade in over 1 s, wait 1 s, slide and widen over 0.5 s,
            // unfold the name over 0.5 s, hold for 2 s, then fade out. Alpha reaches 0 after 1 s
            // of the 2 s fade-out step.
            tweens.Add(@"Idle");
            delays.Add(1.0F);

            tweens.Add(@"FadeIn");
            delays.Add(1.0F);

            tweens.Add(@"Idle");
            delays.Add(1.0F);

            tweens.Add(@"MoveLeftAndBannerExtendWidth");
            delays.Add(0.5f);

            tweens.Add(@"BannerExtendHeight");
            delays.Add(0.5f);

            tweens.Add(@"Idle");
            delays.Add(2.0F);

            tweens.Add(@"FadeOut");
            delays.Add(2.0F);
		}

		public void SetTweeningValues ()
		{
			alpha = 0F;
			// The box starts shifted right by (148 + 500) / 2 = 324, with the title hidden by 500
			// of its width and the name by 62 of its height.
			extraPositionX = (iconRect.width + titleRect.width) / 2;
			extraTitleWidth = titleRect.width;
			extraNameHeight = nameRect.height;
		}

		public void AddIcon ()
		{
			iconRect = new Rect(0 , 0, 148, 148);
		}

		public void AddTitle ()
		{
			titleContent = new GUIContent();
				titleContent.text = XmlManager.Global.localization["UnlockTrophy_Title"];
				titleContent.image = textures["Purple"];

			titleRect = new Rect(iconRect.x + iconRect.width, 12, 500, 62);
		}

		public void AddName ()
		{
			nameContent = new GUIContent();
				nameContent.text = XmlManager.Global.localization[achievement.steamApiName + "_Title"];
				nameContent.image = textures["Grey|0.8"];

			nameRect = new Rect(titleRect.x, titleRect.y + titleRect.height, 500, 62);
		}

		////

		public void DrawIcon ()
		{
			if ( (iconRect.width * iconRect.height) == 0f ) return;

			Rect r = new Rect(iconRect);
			r = MultipleScreens.Rescale(r);

			GUI.DrawTexture(r, textures["Grey|0.8"]);
			GUI.DrawTexture(r, iconTexture);
		}

		public void DrawTitle ()
		{
			if ( (titleRect.width * titleRect.height) == 0f ) return;

			Rect r = new Rect(titleRect);
				// The title grows from zero width as extraTitleWidth falls, and its text appears
				// only when extraTitleWidth reaches 0.
				r.width -= extraTitleWidth;
			r = MultipleScreens.Rescale(r);

			labelStyle.fontSize = B2Font.Resize(r, titleContent, labelStyle);

			GUI.DrawTexture(r, titleContent.image);

			if (extraTitleWidth > 0F) return;
			GUI.Label(r, titleContent, labelStyle);
		}

		public void DrawName ()
		{
			if ( (nameRect.width * nameRect.height) == 0f ) return;

			Rect r = new Rect(nameRect);
				r.height -= extraNameHeight;
			r = MultipleScreens.Rescale(r);

			labelStyle.fontSize = B2Font.Resize(r, nameContent, labelStyle);

			GUI.DrawTexture(r, nameContent.image);

			if (extraNameHeight > 0F) return;
			GUI.Label(r, nameContent, labelStyle);
		}

		////

		public void Tweening ()
		{
			switch(tweens[0])
			{
				case "FadeIn":
					alpha += (1 * Time.fixedDeltaTime);
					alpha = Mathf.Clamp(alpha, 0F, 1F);
				break;
				case "MoveLeftAndBannerExtendWidth":
					// Each fixed step removes 324 × dt / 0.5, so the offset reaches 0 within the
					// 0.5 s step. The clamp stops it below 0, and the title width shrinks the same
					// way.
					extraPositionX -= ((iconRect.width + titleRect.width) / 2) * Time.fixedDeltaTime / delays[tweens.IndexOf("MoveLeftAndBannerExtendWidth")];
					extraPositionX = Mathf.Clamp(extraPositionX, 0F, extraPositionX);

					extraTitleWidth -= titleRect.width * Time.fixedDeltaTime / delays[tweens.IndexOf("MoveLeftAndBannerExtendWidth")];
					extraTitleWidth = Mathf.Clamp(extraTitleWidth, 0F, extraTitleWidth);
				break;
				case "BannerExtendHeight":
					extraNameHeight -= nameRect.height * Time.fixedDeltaTime / delays[tweens.IndexOf("BannerExtendHeight")];
					extraNameHeight = Mathf.Clamp(extraNameHeight, 0F, extraNameHeight);
				break;
				case "FadeOut":
					alpha -= (1 * Time.fixedDeltaTime);
					alpha = Mathf.Clamp(alpha, 0F, 1F);
				break;
				case "Idle":
				break;
				default:
				break;
			}

			if (Time.time < nextTween)
				return;

			NextTween();
		}

		public void NextTween ()
		{
			// This sets the exact end values, because the per-step increments can stop short of
			// them. FadeIn also plays the popup sound here.
			switch(tweens[0])
			{
				case "FadeIn":
					world.audioManager.Play("achievement_popup");
					alpha = 1F;
				break;
				case "MoveLeftAndBannerExtendWidth":
					extraPositionX = 0F;
					extraTitleWidth = 0F;
				break;
				case "BannerExtendHeight":
					extraNameHeight = 0F;
				break;
				case "FadeOut":
					alpha = 0F;
					Terminate();
				break;
				case "Idle":
				break;
				default:
				break;
			}

			// Both lists shrink together, so tweens[i] and delays[i] stay paired, and the next
			// step's end is counted from now.
			tweens.RemoveAt(0);
			delays.RemoveAt(0);
			nextTween = Time.time + delay;
			Debug.Log("ApplyTween (" + tween + ")");
		}

		public override void Terminate ()
		{
			manager.RemoveTrophyDialogBox(this);
		}
	}
}
