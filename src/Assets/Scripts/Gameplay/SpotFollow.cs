/*
 * A follow-me spot that hands itself to a CarMachine_Follow driving into it and then hides itself.
 * Init adds the floating tip object, which SetEnabled and SetVisible toggle together with the
 * collider.
 */
using UnityEngine;
using Airport2015.Gameplay.Traffic;

namespace Airport2015.Gameplay
{
	public class SpotFollow : Spot
	{
		public SpotFollow prev;
		public SpotFollow next;
		TipsFollow tipsFollow;
		void OnTriggerEnter (Collider other)
		{
			// Reacts only to a collider named Body whose root has a CarMachine_Follow. Hiding
			// disables the collider, so the spot fires once until it is shown again.
			if (other.name != "Body") {
				return;
			}
			GameObject rootObj = other.transform.root.gameObject;
			CarMachine_Follow machine = rootObj.GetComponent<CarMachine_Follow>();
			if( machine == null ) {
				return;
			}
			machine.Lead (this);

			// collider, tips 제거
			SetVisible(false);

		}
		public override void Init ()
		{
			base.Init ();
			AddTips ();
		}
		public void AddTips ()
		{
			GameObject obj = (GameObject)Instantiate (ResourcesManager.GetPrefab (PrefabsType.FOLLOW_ME_TIPS));
			obj.transform.parent = gameObject.transform;
			obj.transform.localPosition = new Vector3(0f, 0.01f, 0f);
			obj.transform.localEulerAngles = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			tipsFollow = obj.AddComponent<TipsFollow> ();
			tipsFollow.Init ();
		}
		public void SetEnabled (bool flag)
		{
			collider.enabled = flag;
			tipsFollow.SetEnabled (flag);
		}
		public void SetVisible (bool flag)
		{
			collider.enabled = flag;
			tipsFollow.SetVisible (flag);
		}
	}
}
