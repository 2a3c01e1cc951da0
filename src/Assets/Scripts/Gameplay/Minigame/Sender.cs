/*
 * Makes a trigger's visibility also switch its collider and, for cargo and electricity
 * transporters, the senders of every dolly in the vehicle's list, so one assignment covers the
 * whole group.
 */
using UnityEngine;
using Airport2015.Gameplay.Dynamic;

namespace Airport2015.Gameplay.Minigame
{
	public class Sender : Trigger
	{
		// Public variables
		public Receiver	receiver;
        public bool		vertified;
		
		// Properties
		public override bool visible
		{
			get
			{
				return _visible;
			}
			
			set
			{
				_visible = value;
				
				collider.enabled = visible;
				switch(type)
				{
				case Vehicle.Type.CargoTransporter:
					Dynamic.CargoTransporter	cargoTransporter	= vehicle as Dynamic.CargoTransporter;
					cargoTransporter.dollies.ForEach(delegate(Dynamic.CargoDolly _dolly)
					{
						_dolly.sender.visible = visible;
					});
					break;
				case Vehicle.Type.ElectricityTransporter:
					Dynamic.ElectricityTransporter	electricityTransporter	= vehicle as Dynamic.ElectricityTransporter;
					electricityTransporter.dollies.ForEach(delegate(ElectricityDolly _dolly)
					{
						_dolly.sender.visible = visible;
					});
					break;
				}
			}
		}
		
		// Functions
		public override void Awake(){}
		
		public override void Init()
		{
			
			// Cleared before base.Init, then visible = false disables the collider and any dolly
			// senders.
			vertified	= false;
			base.Init();
			visible = false;
		}
		
		public override void OnFixedUpdate()
		{
			if(!isVisible) return;
		}
		
		public override void OnUpdate()
		{
		}
	}
}
