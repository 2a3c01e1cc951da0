using UnityEngine;

namespace Airport2015.Gameplay{
public class GameMain_Temp : MonoBehaviour {
	
	/// <summary>
	/// Must be assigned in the inspector. Init runs before the first MainUpdate.
	/// </summary>
	public CarDriver Car;
	
	void Start () {
		Car.Init();
	}
	
	void Update () {
		Car.MainUpdate();
	}
}
}
