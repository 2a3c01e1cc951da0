/*
 * Declares a B2Base2D subclass that adds no members of its own.
 */
using UnityEngine;

namespace Airport2015.Gameplay.UI
{
	public class MinimapBackup : B2Base2D
	{
	}
}
