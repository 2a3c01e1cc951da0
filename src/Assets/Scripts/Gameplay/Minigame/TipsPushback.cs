/*
 * Subclass that adds no members to Tips.
 */
using UnityEngine;

namespace Airport2015.Gameplay.Minigame
{
	public class TipsPushback : Tips {
	
	}
}
