/*
 * Draws one achievement entry in the trophy list: an icon, a title, and either a description or a
 * button for claiming the coin reward. The achievement must be assigned before Init, because
 * AddGUIStyle loads the icons it names. Init then lays out unscaled sub-rectangles, each built
 * from the one before it. OnDraw opens a GUI group at the rescaled bounds of the box, and each
 * Draw method rescales its own sub-rectangle inside that group. Claiming the reward saves the coin
 * total and reports the claim to the tutorial.
 */
using UnityEngine;

using System.Collections.Generic;

using Airport2015.Data;
using Airport2015.Data.XML;

using Airport2015.Gameplay;
using Airport2015.Gameplay.Tutorial;

using XmlManager = Airport2015.Data.XML.Manager;

namespace Airport2015.Gameplay.UI.Trophy
{
	public class TrophyBox : B2Base2D
	{
		public Rect bgRect;
		public Rect iconRect;
		public Rect nameRect;
		public Rect descriptionRect;
		public Rect rewardButtonRect;

		public Texture2D grey;
		public Texture2D backgroundImage;
		public Texture2D lockIcon;
		public Texture2D unlockIcon;
		public Texture2D buttonImage;

		public GUIStyle bgStyle;
		public GUIStyle labelStyle;
		public GUIStyle descriptionStyle;
		public GUIStyle buttonStyle;

		public int index;
		public Achievement achievement;
		public Body body;
		public string longestDescription;

		////

		public override void Awake ()
		{
		}

		/// <summary>
		/// The order matters: the name rectangle is placed after the icon, and the description and
		/// button are placed under the name.
		/// </summary>
		public override void Init ()
		{
			visible = true;

			AddGUIStyle();

			AddBg();
			AddIcon();
			AddName();
			AddDesription();
			AddButton();
		}

		////

		public override void OnDraw ()
		{
			if (!visible) return;

			Rect r = Rect.MinMaxRect(left, top, right, bottom);
			r = MultipleScreens.Rescale(r);

			GUI.BeginGroup(r);
				// While a popup is open, every control in the box is disabled, so the reward
				// button can't be clicked behind the popup.
				GUI.enabled = !world.uiManager.hasPopup;

				DrawBg();
				DrawIcon();
				DrawName();
				DrawDesription();
				DrawButton();

			GUI.EndGroup();
		}

		////

		public void AddGUIStyle ()
		{
			grey = new Texture2D(1, 1);
			grey.SetPixel(0, 0, Color.grey);
			grey.Apply();

			backgroundImage = (Texture2D)Resources.Load("UI/Trophy/btn_white_h");
			lockIcon = (Texture2D)Resources.Load("UI/Trophy/" + achievement.lockIcon);
			unlockIcon = (Texture2D)Resources.Load("UI/Trophy/" + achievement.unlockIcon);
			buttonImage = (Texture2D)Resources.Load("UI/Trophy/btn_white_n");

			bgStyle = new GUIStyle();
			bgStyle.border = new RectOffset(30, 30, 30, 30);
			bgStyle.normal.background = backgroundImage;
			bgStyle.active.background = backgroundImage;

			labelStyle = new GUIStyle();
			labelStyle.font = (Font)Resources.Load(@"Font/impact");
			labelStyle.wordWrap = true;

			descriptionStyle = new GUIStyle();
			descriptionStyle.font = (Font)Resources.Load(@"Font/Font_officina");
			descriptionStyle.wordWrap = true;

			buttonStyle = new GUIStyle();
			buttonStyle.font = (Font)Resources.Load(@"Font/impact");
			buttonStyle.border = new RectOffset(15, 15, 15, 15);
			buttonStyle.normal.background = buttonImage;
			buttonStyle.normal.textColor = Color.white;
			buttonStyle.active.textColor = Color.yellow;
		}

		public void AddBg ()
		{
			bgRect = new Rect(0, 0, width, height);
		}

		public void AddIcon ()
		{
			iconRect = new Rect(20, 26, 148, 148);
		}

		public void AddName ()
		{
			// The name starts at 20 + 148 + 15 = 183, and its width is the box width minus 198, so
			// an 800-wide box gives 602.
			nameRect = new Rect(iconRect.x + iconRect.width + 15, iconRect.y, width - 148 - 40 - 10, 48);
		}

		public void AddDesription ()
		{
			longestDescription = GetLongestDescription();

			descriptionRect = new Rect(nameRect.x, nameRect.y + nameRect.height + 5, nameRect.width, 90);
		}

		public void AddButton ()
		{
			// The button uses the right two thirds of the name's width at the description's top.
			// The two never show together: DrawDesription returns for active unclaimed
			// achievements, and DrawButton draws only for those.
			rewardButtonRect = new Rect();
			rewardButtonRect.width = nameRect.width * 2 / 3;
			rewardButtonRect.height = 100;
			rewardButtonRect.x = nameRect.x + (nameRect.width * 1 / 3);
			rewardButtonRect.y = nameRect.y + nameRect.height + 5;
		}

		////

		public void DrawBg ()
		{
			// A zero-area rectangle is skipped, and every Draw method makes the same check.
			if ( (bgRect.width * bgRect.height) == 0f ) return;

			Rect r = new Rect(bgRect);
			r = MultipleScreens.Rescale(r);

			GUI.Label(r, string.Empty, bgStyle);
		}

		public void DrawIcon ()
		{
			if ( (iconRect.width * iconRect.height) == 0f ) return;

			Texture2D texture = achievement.active ? unlockIcon : lockIcon;
			Rect r = new Rect(iconRect);
			r = MultipleScreens.Rescale(r);

			GUI.DrawTexture(r, grey);
			GUI.DrawTexture(r, texture);
		}

		public void DrawName ()
		{
			if ( (nameRect.width * nameRect.height) == 0f ) return;

			string text = XmlManager.Global.localization[achievement.steamApiName + "_Title"];

			// A hidden achievement that is not yet active shows a generic hidden-trophy title
			// instead of its own.
			if (achievement.hidden && !achievement.active)
			{
				text = XmlManager.Global.localization["Trophy_HiddenTrophy"];
			}

			Rect r = new Rect(nameRect);
			r = MultipleScreens.Rescale(r);

			labelStyle.alignment = TextAnchor.MiddleLeft;
			labelStyle.normal.textColor = new Color32(228, 34, 34, 255);
			labelStyle.fontSize = B2Font.Resize(r, new GUIContent(text), labelStyle);

			GUI.Label(r, text, labelStyle);
		}
		
		public void DrawDesription ()
		{
			if ( (descriptionRect.width * descriptionRect.height) == 0f ) return;

			if (achievement.hidden && !achievement.active) return;
			if (!achievement.getReward && achievement.active) return;

			string text = XmlManager.Global.localization[achievement.steamApiName + "_Content"];
			Rect r = new Rect(descriptionRect);
			r = MultipleScreens.Rescale(r);

			descriptionStyle.alignment = TextAnchor.UpperLeft;
			descriptionStyle.normal.textColor = new Color32(128, 23, 56, 255);
			// The font is fitted to longestDescription rather than to this text, so boxes of equal
			// width share one size.
			descriptionStyle.fontSize = B2Font.Resize(r, new GUIContent(longestDescription), descriptionStyle);

			GUI.Label(r, text, descriptionStyle);
		}
		
		public void DrawButton ()
		{
			bool oldEnabled = GUI.enabled;


			if ( (rewardButtonRect.width * rewardButtonRect.height) == 0f ) return;
			if (!achievement.active) return;
			if (achievement.getReward) return;

			string text = string.Format(XmlManager.Global.localization["Trophy_GetReward"], world.coinSign + achievement.reward.ToString());

			Rect r = new Rect(rewardButtonRect);
			r = MultipleScreens.Rescale(r);

			buttonStyle.alignment = TextAnchor.MiddleCenter;
			// The button uses 90% of the fitted size, floored, so a fitted 30 becomes 27.
			buttonStyle.fontSize = Mathf.FloorToInt(B2Font.Resize(r, new GUIContent(text), buttonStyle) * 0.9f);


			bool enabled = true;

			List<string> block = new List<string>()
			{
				"H1", "H2", "H3", "H4"
			};

			// During tutorial steps H1 to H4, every reward button is disabled except the one for
			// achievement id 42.
			if (achievement.id != 42 && world.tutorialManager.step != null && block.Contains(world.tutorialManager.step.id))
			{
				enabled = false;
			}


			GUI.enabled = enabled;

			if (GUI.Button(r, text, buttonStyle))
			{
				// Once getReward is set, DrawButton returns early, so the reward is paid once.
				// Then the coins are added, the preferences are written and the Trophy_Reward
				// tutorial step is completed.
				if (!achievement.getReward)
				{
					achievement.getReward = true;

					Preferences.Global.coin += achievement.reward;
					XmlManager.Global.WritePreferences(Preferences.Global.id);

					world.tutorialManager.Complete(Step.Type.Trophy_Reward);
				}
			}

			GUI.enabled = oldEnabled;
		}

		public string GetLongestDescription ()
		{
			string result = string.Empty;

			for (int i = 0; i < Preferences.Global.achievements.Count; i++)
			{
				Achievement a = Preferences.Global.achievements[i];

				// The description length is compared, but the stored result is the localized
				// _Content text, and later comparisons use that text's length.
				if (a.description.Length > result.Length)
				{
					result = XmlManager.Global.localization[a.steamApiName + "_Content"];
				}
			}

			return result;
		}
	}
}
