/*
 * Shows a popup announcing a newly unlocked vehicle, with a title bar, the vehicle's photo and
 * name, a model number and description panel, and navigation buttons. Init sets up a single
 * combined fade-and-fly tween, loads the medal icon, measures the longest vehicle description,
 * builds the styles and lays out every rect in reference coordinates, then plays the unlock sound.
 * OnDraw rescales each rect at draw time, and Tweening moves the box toward the screen center
 * while raising its alpha. SetVehicle reads vehicleType during Init through AddImage, so
 * vehicleType should be assigned before Init runs. Button clicks close the popup, open the career
 * screen, or start a Facebook share or login.
 */
using static Airport2015.Data.XML.Manager;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Tutorial;
using Airport2015.Gameplay.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class UnlockBox : PopupBox
	{
		public string carModelNumber = null;

		public string carDetail = null;

		public GameObject callbackObj = null;

		public string callback = null;

		public Vehicle.Type vehicleType;

		public Texture2D unlockIconTexture = null;

		public GUIContent carContent;

		public GUIStyle bgStyle;

		public GUIStyle titleStyle;

		public GUIStyle contentStyle;

		public GUIStyle buttonStyle;

		public Rect titleRect = default(Rect);

		public Rect imageRect = default(Rect);

		public Rect detailRect = default(Rect);

		public Rect garageButtonRect = default(Rect);

		public Rect levelmapButtonRect = default(Rect);

		public Rect shareButtonRect = default(Rect);

		/// <summary>
		/// Holds the longest localized description among the listed vehicle types, so the
		/// description font is sized the same for every vehicle.
		/// </summary>
		public string longestDetail = null;

		public override void Awake()
		{
			base.Awake();
		}

		public override void Init()
		{
			inputPhase = InputPhase.Up;
			// Tweens and delays are paired by index, and NextTween removes the head of both
			// together; "FadeIn|FlyIn" runs both effects as one step.
			tweens = new List<string>
			{
				"FadeIn|FlyIn"
			};
			delays = new List<float>
			{
				1f
			};
			nextTween = Time.time + delay;
			// float.MaxValue here means no termination deadline.
			nextTerminate = 3.40282347E+38f;
			// Starts fully transparent; Tweening raises alpha toward opaque.
			alpha = 0f;
			visible = true;
			unlockIconTexture = (Texture2D)Resources.Load("UI/Unlock/unlock_medal");
			// GetLongestDetail must run before any DrawDetail call, and AddImage calls SetVehicle,
			// so the text and photo are loaded before the first draw.
			GetLongestDetail();
			AddGUIStyles();
			AddTitle();
			AddImage();
			AddDetail();
			AddButtons();
			world.audioManager.Play("vehicle_unlocked", null);
		}

		public override void OnDraw()
		{
			if (!isVisible)
			{
				return;
			}
			// The box rect is built from the base position plus the tween offset, then rescaled
			// from reference to screen size.
			Rect position = new Rect(x + offset.x, y + offset.y, width, height);
			position = MultipleScreens.Rescale(position);
			GUI.BeginGroup(position);
			// When another popup is on top, the contents are disabled and tinted grey; otherwise
			// they are drawn white at the current fade alpha.
			GUI.enabled = onTop;
			GUI.color = ((!GUI.enabled) ? new Color(0.5f, 0.5f, 0.5f, 2f) : new Color(1f, 1f, 1f, alpha));
			DrawTitle();
			DrawImage();
			DrawDetail();
			DrawButtons();
			GUI.EndGroup();
		}

		public override void OnFixedUpdate()
		{
			base.OnFixedUpdate();
		}

		protected override void Tweening()
		{
			switch (tween)
			{
			case "FadeIn|FlyIn":
				Fly(MultipleScreens.center);
				// Alpha rises by 1 per second of fixed time, so from 0 it reaches 1 after about
				// one second of fixed updates.
				alpha += 1f * Time.fixedDeltaTime;
				break;
			}
			// Once Time.time reaches nextTween, NextTween drops the current tween and schedules
			// the next one.
			if (!(Time.time < nextTween))
			{
				NextTween();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
		}

		public void SetVehicle()
		{
			carContent = new GUIContent();
			// Keys are built from the enum name, so Pushback reads "UnlockVehicle_Pushback_Name",
			// "_Number" and "_Description".
			carContent.text = Global.localization["UnlockVehicle_" + vehicleType.ToString() + "_Name"];
			carModelNumber = Global.localization["UnlockVehicle_" + vehicleType.ToString() + "_Number"];
			carDetail = Global.localization["UnlockVehicle_" + vehicleType.ToString() + "_Description"];
			switch (vehicleType)
			{
			case Vehicle.Type.Pushback:
				carContent.image = (Texture)Resources.Load("UI/Unlock/photo_01PB");
				break;
			case Vehicle.Type.JetBridge:
				carContent.image = (Texture)Resources.Load("UI/Unlock/photo_02JB");
				break;
			case Vehicle.Type.CargoLoader:
				carContent.image = (Texture)Resources.Load("UI/Unlock/photo_03CL");
				break;
			case Vehicle.Type.CargoTransporter:
				carContent.image = (Texture)Resources.Load("UI/Unlock/photo_04CPT");
				break;
			case Vehicle.Type.Refuel:
				carContent.image = (Texture)Resources.Load("UI/Unlock/photo_05OIL");
				break;
			case Vehicle.Type.Catering:
				carContent.image = (Texture)Resources.Load("UI/Unlock/photo_06FD");
				break;
			case Vehicle.Type.Deice:
				carContent.image = (Texture)Resources.Load("UI/Unlock/photo_07DI");
				break;
			case Vehicle.Type.SnowPlow:
				carContent.image = (Texture)Resources.Load("UI/Unlock/photo_08SP");
				break;
			case Vehicle.Type.SnowBlower:
				carContent.image = (Texture)Resources.Load("UI/Unlock/photo_09SB");
				break;
			case Vehicle.Type.SnowBroom:
				carContent.image = (Texture)Resources.Load("UI/Unlock/photo_10SS");
				break;
			case Vehicle.Type.PassengerStair:
				carContent.image = (Texture)Resources.Load("UI/Unlock/photo_11PS");
				break;
			case Vehicle.Type.PassengerBus:
				carContent.image = (Texture)Resources.Load("UI/Unlock/photo_12BUS");
				break;
			case Vehicle.Type.ElectricityTransporter:
				carContent.image = (Texture)Resources.Load("UI/Unlock/photo_13ELE");
				break;
			case Vehicle.Type.FollowMe:
				carContent.image = (Texture)Resources.Load("UI/Unlock/photo_14FM");
				break;
			// Any type without its own case shows the pushback photo.
			default:
				carContent.image = (Texture)Resources.Load("UI/Unlock/photo_01PB");
				break;
			}
		}

		public virtual void GetLongestDetail()
		{
			List<Vehicle.Type> list = new List<Vehicle.Type>
			{
				Vehicle.Type.Catering,
				Vehicle.Type.JetBridge,
				Vehicle.Type.Refuel,
				Vehicle.Type.SnowBroom,
				Vehicle.Type.FollowMe,
				Vehicle.Type.ElectricityTransporter,
				Vehicle.Type.PassengerBus,
				Vehicle.Type.PassengerStair,
				Vehicle.Type.SnowBlower,
				Vehicle.Type.CargoLoader,
				Vehicle.Type.CargoTransporter,
				Vehicle.Type.Deice,
				Vehicle.Type.Pushback,
				Vehicle.Type.SnowPlow
			};
			// Starting from empty lets the first non-empty description win, and the strict
			// comparison keeps the earlier entry on ties.
			longestDetail = string.Empty;
			foreach (Vehicle.Type item in list)
			{
				string text = Global.localization["UnlockVehicle_" + item.ToString() + "_Description"];
				if (text.Length > longestDetail.Length)
				{
					longestDetail = text;
				}
			}
		}

		protected override void AddGUIStyles()
		{
			base.AddGUIStyles();
			bgStyle = new GUIStyle();
			bgStyle.normal.background = textures["Grey"];
			// The 24-pixel borders keep the grey texture's corners unstretched when the box is
			// scaled.
			bgStyle.border = new RectOffset(24, 24, 24, 24);
			titleStyle = new GUIStyle();
			titleStyle.font = (Font)Resources.Load("Font/impact");
			titleStyle.wordWrap = true;
			titleStyle.clipping = TextClipping.Clip;
			contentStyle = new GUIStyle();
			contentStyle.normal.textColor = Color.white;
			// Horizontal padding is 7 reference units rescaled and rounded up, with no vertical
			// padding.
			contentStyle.padding = new RectOffset(Mathf.CeilToInt(MultipleScreens.Rescale(7f)), Mathf.CeilToInt(MultipleScreens.Rescale(7f)), 0, 0);
			contentStyle.font = (Resources.Load("Font/Font_officina") as Font);
			contentStyle.wordWrap = true;
			contentStyle.clipping = TextClipping.Clip;
			buttonStyle = new GUIStyle();
			buttonStyle.normal.background = textures["Grey"];
			buttonStyle.active.background = textures["Purple"];
			buttonStyle.font = (Font)Resources.Load("Font/impact");
			buttonStyle.normal.textColor = Color.white;
			buttonStyle.active.textColor = Color.yellow;
			buttonStyle.alignment = TextAnchor.MiddleCenter;
		}

		protected override void AddTitle()
		{
			// All rects are in reference units and are rescaled only when drawn; the title spans
			// the full 765-unit width.
			titleRect = new Rect(0f, 0f, 765f, 85f);
		}

		protected void AddImage()
		{
			SetVehicle();
			imageRect = new Rect(0f, 105f, 475f, 535f);
		}

		protected void AddDetail()
		{
			// x 495 leaves a 20-unit gap after the 475-wide image box, and the 270 width ends at
			// 765, matching the title.
			detailRect = new Rect(495f, 105f, 270f, 535f);
		}

		protected override void AddButtons()
		{
			// Buttons stack under the detail box with 20-unit gaps: garage at y 105+535+20=660,
			// level map at 660+54+20=734, and the mobile-only share button at 808.
			garageButtonRect = new Rect(detailRect.x, detailRect.y + detailRect.height + 20f, 270f, 54f);
			levelmapButtonRect = new Rect(detailRect.x, garageButtonRect.y + garageButtonRect.height + 20f, garageButtonRect.width, garageButtonRect.height);
			AddButton("GoToGarage", garageButtonRect, 0f, new GUIContent(Global.localization["UnlockVehicle_Button_GoToGarage"]), buttonStyle, SpriteAlignment.TopLeft, false);
			AddButton("GoToLevelMap", levelmapButtonRect, 0f, new GUIContent(Global.localization["UnlockVehicle_Button_GoToLevelMap"]), buttonStyle, SpriteAlignment.TopLeft, false);
			switch (world.platform)
			{
			case Platform.Mobile:
				shareButtonRect = new Rect(detailRect.x, levelmapButtonRect.y + levelmapButtonRect.height + 20f, levelmapButtonRect.width, levelmapButtonRect.height);
				AddButton("ShareToFacebook", shareButtonRect, 0f, new GUIContent(Global.localization["UnlockVehicle_Button_ShareFacebook"]), buttonStyle, SpriteAlignment.TopLeft, false);
				break;
			}
		}

		protected override void DrawTitle()
		{
			// A rect with zero area skips drawing entirely.
			if (!(titleRect.width * titleRect.height == 0f))
			{
				Rect rect = MultipleScreens.Rescale(titleRect);
				GUI.Box(rect, string.Empty, bgStyle);
				titleStyle.alignment = TextAnchor.MiddleCenter;
				titleStyle.normal.textColor = Color.white;
				// The font size is fitted to the rescaled rect and the title text before the label
				// is drawn.
				titleStyle.fontSize = B2Font.Resize(rect, new GUIContent(Global.localization["UnlockVehicle_Title"]), titleStyle);
				GUI.Label(rect, Global.localization["UnlockVehicle_Title"], titleStyle);
			}
		}

		protected void DrawImage()
		{
			if (!(imageRect.width * imageRect.height == 0f))
			{
				Rect rect = MultipleScreens.Rescale(imageRect);
				GUI.Box(rect, string.Empty, bgStyle);
				// Nested groups make each inner rect relative to its parent; the photo is inset
				// 23,22 inside the image box.
				GUI.BeginGroup(rect);
				rect = new Rect(23f, 22f, 429f, 491f);
				rect = MultipleScreens.Rescale(rect);
				GUI.DrawTexture(rect, carContent.image);
				GUI.BeginGroup(rect);
				// The name strip covers the bottom 80 units of the 491-tall photo (411+80=491) in
				// black text.
				rect = new Rect(0f, 411f, 429f, 80f);
				rect = MultipleScreens.Rescale(rect);
				titleStyle.alignment = TextAnchor.MiddleCenter;
				titleStyle.normal.textColor = Color.black;
				titleStyle.fontSize = B2Font.Resize(rect, new GUIContent(carContent.text), titleStyle);
				GUI.Label(rect, carContent.text, titleStyle);
				GUI.EndGroup();
				// Drawn after the photo group closes, so the medal sits at the top-left of the
				// image box, over the photo.
				rect = new Rect(0f, 0f, 93f, 175f);
				rect = MultipleScreens.Rescale(rect);
				GUI.DrawTexture(rect, unlockIconTexture);
				GUI.EndGroup();
			}
		}

		protected void DrawDetail()
		{
			if (!(detailRect.width * detailRect.height == 0f))
			{
				Rect rect = MultipleScreens.Rescale(detailRect);
				GUI.Box(rect, string.Empty, bgStyle);
				GUI.BeginGroup(rect);
				rect = new Rect(0f, 20f, 270f, 54f);
				rect = MultipleScreens.Rescale(rect);
				contentStyle.alignment = TextAnchor.MiddleCenter;
				contentStyle.normal.textColor = Color.yellow;
				// The model number is fitted to its own text in yellow.
				contentStyle.fontSize = B2Font.Resize(rect, new GUIContent(carModelNumber), contentStyle);
				GUI.Label(rect, carModelNumber, contentStyle);
				rect = new Rect(0f, 104f, 270f, 400f);
				rect = MultipleScreens.Rescale(rect);
				contentStyle.alignment = TextAnchor.UpperLeft;
				contentStyle.normal.textColor = Color.white;
				// The size is fitted to longestDetail but carDetail is drawn, so every vehicle's
				// description uses the size that fits the longest one.
				contentStyle.fontSize = B2Font.Resize(rect, new GUIContent(longestDetail), contentStyle);
				GUI.Label(rect, carDetail, contentStyle);
				GUI.EndGroup();
			}
		}

		protected virtual void DrawButtons()
		{
			// The previous GUI.enabled value is saved and restored after the loop so later drawing
			// is unaffected.
			bool enabled = GUI.enabled;
			foreach (Button value in buttons.Values)
			{
				bool visbl = true;
				bool flag = true;
				if (!onTop)
				{
					flag = false;
				}
				// During a tutorial, garage is disabled at steps E6 and E7 and level map at E6, E7
				// and E8; the share button has no blocked steps.
				if (world.hasTutorial)
				{
					List<string> list = new List<string>();
					switch (value.label)
					{
					case "GoToGarage":
						list = new List<string>
						{
							"E6",
							"E7"
						};
						break;
					case "GoToLevelMap":
						list = new List<string>
						{
							"E6",
							"E7",
							"E8"
						};
						break;
					}
					if (list.Contains(world.tutorialManager.step.id))
					{
						flag = false;
					}
				}
				GUI.enabled = flag;
				value.visible = visbl;
				value.OnDraw();
			}
			GUI.enabled = enabled;
		}

		public void NextTween()
		{
			// Both lists lose their head together so they stay aligned; nextTween is computed
			// after the removal, using delay.
			tweens.RemoveAt(0);
			delays.RemoveAt(0);
			nextTween = Time.time + delay;
			Debug.Log("ApplyTween (" + tween + ")");
		}

		public override void OnButtonClick(string label)
		{
			switch (label)
			{
			case "GoToGarage":
				// Going to the garage closes the popup, plays a confirm sound, opens the career
				// screen and completes the hangar check-in tutorial step.
				world.uiManager.RemovePopupBox(this);
				world.audioManager.Play("positive_btn", null);
				world.uiManager.OnButtonClick("Career");
				world.tutorialManager.Complete(Step.Type.UI_CheckInHangar);
				break;
			case "GoToLevelMap":
				world.uiManager.RemovePopupBox(this);
				break;
			case "ShareToFacebook":
				// If the user is logged in, the feed dialog opens for this vehicle; otherwise a
				// login is started.
				if (FB.IsLoggedIn)
				{
					world.apiManager.facebookManager.FacebookFeedDialog(vehicleType);
				}
				else
				{
					world.apiManager.facebookManager.FacebookLogin(true);
				}
				break;
			}
		}
	}
}
