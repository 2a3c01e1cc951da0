/*
 * A receiver whose isVisible simply reports its own visible flag.
 */
using UnityEngine;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay.Minigame
{
	public class TaxiwayBound : Receiver
	{
		public override bool isVisible {
			get {
				if(!visible) {
					return false;
				}
				return true;
			}
		}
	}
}
