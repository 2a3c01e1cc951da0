/*
 * Adds a FOLLOW trigger box before base setup and hands each machine update to the car's
 * CarDriver. Lead sends the minigame airplane's AutoDriver to the spot before the given
 * SpotFollow.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarMachine_Follow : CarMachine
	{
		public override void Init()
		{
			AddTriggerPoint();
			base.Init();
		}
		
		public override void MachineInit()
		{
		}
		
		public override void MachineUpdate()
		{
			CarDriver driver = transform.GetComponent<CarDriver>();
			driver.DrivingUpdate();
		}
		
		void AddTriggerPoint()
		{
			//Point
			GameObject obj = new GameObject("TriggerPoint");
			obj.transform.parent = transform;
			obj.transform.localPosition = new Vector3(0.0f, 0.30f, 0.00f);
			obj.transform.localEulerAngles = Vector3.zero;
			obj.transform.localScale = new Vector3(1f, 0.6f, 1.6f);
			obj.AddComponent<BoxCollider>();
			TriggerPoint pt = obj.AddComponent<TriggerPoint>();
			pt.m_PointType = TriggerPoint.Type.FOLLOW;
		}

		public void Lead(SpotFollow point){
			MinigameFollow game = (MinigameFollow)m_PlayingMinigame;
			// Only a null minigame is caught here; the direct cast throws for a minigame of any
			// other type.
			if(game==null){
				Debug.Log("No Minigame");
				return;
			}
			AutoDriver ad = game.airplane.GetComponent<AutoDriver>();
			ad.SetDestinations(new Spot[]{point.prev});
		}
		
	}
}
