using UnityEngine;

namespace Airport2015.Gameplay.Dynamic
{
	/// <summary>
	/// What a body (an airplane, a cargo centre) holds for a vehicle to come and meet: one of its minigames,
	/// shown or hidden (sender) for the vehicle in control, and its game object.
	/// </summary>
	public class Objects
	{
		public Minigame.Base sender;

		public GameObject gameObject { get { return sender.gameObject; } }

		public Objects(Minigame.Base _minigame)
		{
			sender = _minigame;
		}
	}
}
