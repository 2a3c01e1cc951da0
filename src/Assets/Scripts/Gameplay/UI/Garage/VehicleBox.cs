/*
 * A garage card built in code: Init adds an Image showing the vehicle's photo, a Button that tints
 * that image and fires the onClick event, and a child Text with the localized vehicle name
 * stretched over the card. vehicleType and onClick must be set before Init runs, because AddPhoto
 * and AddButton read them there.
 */
using System.Collections.Generic;
using Airport2015.Gameplay.Dynamic;
using UnityEngine;
using UnityEngine.UI;

namespace Airport2015.Gameplay.UI.Garage 
{
	// A card of the garage overview: the machine's photo and name; a click opens the machine (onClick, given by the overview)
	public class VehicleBox : B2Base2D 
	{
		public Vehicle.Type vehicleType;
		public string label;
		public UnityEngine.UI.Button.ButtonClickedEvent onClick;
		public UnityEngine.UI.Button button;
		public Image photo;
		public Text text;
		public RectTransform rectTransform
		{
			get { return this.gameObject.GetComponent<RectTransform>(); }
		}

		// UI/Garage/photo_<code>
		protected static Dictionary<Vehicle.Type, string> photos = new Dictionary<Vehicle.Type, string>() {
			{ Vehicle.Type.Pushback, "01PB" },
			{ Vehicle.Type.JetBridge, "02JB" },
			{ Vehicle.Type.CargoLoader, "03CL" },
			{ Vehicle.Type.CargoTransporter, "04CPT" },
			{ Vehicle.Type.Refuel, "05OIL" },
			{ Vehicle.Type.Catering, "06FD" },
			{ Vehicle.Type.Deice, "07DI" },
			{ Vehicle.Type.SnowPlow, "08SP" },
			{ Vehicle.Type.SnowBlower, "09SB" },
			{ Vehicle.Type.SnowBroom, "10SS" },
			{ Vehicle.Type.PassengerStair, "11PS" },
			{ Vehicle.Type.PassengerBus, "12BUS" },
			{ Vehicle.Type.ElectricityTransporter, "13ELE" },
			{ Vehicle.Type.FollowMe, "14FM" }
		};

		public override void Init() 
		{
			base.Init();
			// The photo must exist before AddButton, which makes it the button's targetGraphic for
			// the colour tint.
			this.AddPhoto();
			this.AddButton();
			this.AddText();
			this.visible = true;
		}

		protected void AddPhoto()
		{
			this.photo = (Image)this.gameObject.AddComponent( typeof(Image) );
			this.photo.sprite = Resources.Load<Sprite>("UI/Garage/photo_" + photos[this.vehicleType]);
		}

		protected void AddButton()
		{
			this.button = (UnityEngine.UI.Button)this.gameObject.AddComponent( typeof(UnityEngine.UI.Button) );
			this.button.transition = UnityEngine.UI.Selectable.Transition.ColorTint;
			this.button.targetGraphic = this.photo;
			// The button takes the same event object, so listeners added to onClick later still
			// fire on a click.
			this.button.onClick = this.onClick;
		}

		protected void AddText()
		{
			GameObject _gameObj = new GameObject();
			// The hash-code suffix tells apart the text objects of different cards.
			_gameObj.name = "Text " + "(" + _gameObj.GetHashCode() + ")";
			_gameObj.transform.SetParent( this.transform, false );
			this.text = (Text)_gameObj.AddComponent( typeof(Text) );
			// The localization key is "Car_" plus the enum name, for example "Car_SnowPlow".
			this.text.text = Data.XML.Manager.Global.localization["Car_" + this.vehicleType.ToString()];
			this.text.font = Resources.Load("Font/" + "impact") as Font;
			this.text.fontSize = 32;
			this.text.alignment = TextAnchor.LowerCenter;
			this.text.color = Color.black;
			// Anchors at 0 and 1 with a zero sizeDelta stretch the text over the whole card, and
			// LowerCenter puts the words at its bottom edge.
			this.text.rectTransform.anchorMin = new Vector2( 0, 0 );
			this.text.rectTransform.anchorMax = new Vector2( 1, 1 );
			this.text.rectTransform.pivot = new Vector2( 0.5f, 0.5f );
			this.text.rectTransform.anchoredPosition = new Vector2( 0, 0 );
			this.text.rectTransform.sizeDelta = new Vector2( 0, 0 );
		}
	}
}
