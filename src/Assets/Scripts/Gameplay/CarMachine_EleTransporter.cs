/*
 * Holds a CarDolly list set through SetDollies and a minigame type. Init runs base setup and then
 * disables the component, and SetMinigame only defers to the base.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Airport2015.Gameplay
{
	public class CarMachine_EleTransporter : CarMachine
	{
		public TransporterGameType m_MinigameType;
		
		public List<CarDolly> dollies;

		public void SetDollies(List<CarDolly> dollies){
			this.dollies = dollies;
		}

		public override void Init()
		{
			base.Init();
			this.enabled = false;
		}

		public override void SetMinigame(MinigameBackup minigame){
			base.SetMinigame(minigame);
		}
	}
}
