/*
 * A vehicle lamp whose material color shows its status. Init installs the material and texture and
 * switches the lamp Off. The status setter writes colors[0] for Off and colors[1] for On, but only
 * when the status actually changes. An Indicator lamp that is On alternates between the two colors
 * every half second during fixed steps and plays a tick sound at each switch.
 */
using UnityEngine;

using Airport2015;
using Airport2015.Gameplay;

namespace Airport2015.Gameplay.AutoParts
{
	public class Lamp : B2Base
	{
		public enum Type
		{
			None						= 0,
			Normal						= 1,
			Indicator					= 2
		}
		
		public enum Status
		{
			None						= -1,
			Off							= 0,
			On							= 1
		}
		
		public Type									type					= new Type();
		private Status								_status					= new Status();
		public Texture2D							texture					= null;
		public Material								material				= null;
		public Dynamic.Vehicle vehicle;
		/// <summary>
		/// colors[0] is the off color and colors[1] the on color.
		/// </summary>
		public Color[]								colors					= new Color[2];
		public int nextStatus;
		
		public Status status {
			get {
				return _status;
			}
			set {
				// Repeated assignments of the same status return here without touching the
				// material.
				if(_status == value)
					return;
				
				_status = value;
				
				switch(_status)
				{
				case Status.Off:
					renderer.material.SetColor("_Color", colors[0]);
					break;
				case Status.On:
					renderer.material.SetColor("_Color", colors[1]);
					break;
				}
			}
		}
		
		public override void Awake()
		{
			base.Awake();
			// _status starts at its default value, Off. Setting None here lets Init's Off count as
			// a change, so the off color is actually applied.
			status = Status.None;
		}
		
		public override void Init()
		{
			base.Init ();
			renderer.material = material;
			renderer.material.SetTexture("_MainTex", texture);
			status = Status.Off;
			
			visible = true;
			
			nextStatus = 0;
		}
		
		public override void OnDraw()
		{
		}
		
		public override void OnFixedUpdate()
		{
			if(!isVisible)
				return;
			
			switch(status)
			{
			case Status.Off:
				break;
			case Status.On:
				if(type == Type.Indicator)
					Flash();
				break;
			}
		}
		
		protected void Flash()
		{
			// floor(time*2) changes every half second. At time 0.3 the result is even and shows
			// colors[0]; at 0.7 it is odd and shows colors[1].
			Color flashColor = Mathf.Floor(Time.time * 2f) % 2f == 0f ? colors[0] : colors[1];
			
			// nextStatus alternates between 0 and 1, so each sound plays once per color phase
			// instead of on every fixed step.
			if(flashColor == colors[0] && nextStatus == 0)
			{
				nextStatus = 1;
				world.audioManager.Play("car_indicator_2", null, false, 128);
			}
			
			if(flashColor == colors[1] && nextStatus == 1)
			{
				nextStatus = 0;
				world.audioManager.Play("car_indicator_1", null, false, 128);
			}
			
			// The color is written directly and _status stays On. A later change to Off is
			// therefore still a real change, and the setter restores colors[0].
			renderer.material.SetColor("_Color", flashColor);
		}
	}
}
