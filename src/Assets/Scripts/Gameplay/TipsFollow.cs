/*
 * Spins three child rings, FM_tip_01 to FM_tip_03, about local Y, with the middle ring turning the
 * opposite way. The rings' shared material switches between an on and an off version. Init must
 * run before SetEnabled or SetVisible, because it finds the rings and loads the materials. Until
 * then Update does nothing, because the ring fields are null.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class TipsFollow : MonoBehaviour {

		private GameObject topRing;
		private GameObject middleRing;
		private GameObject bottomRing;
		private float rotateSpeed;

		private Material materialOn;
		private Material materialOff;

		// Use this for initialization
		void Start () {
		
		}
		
		// Update is called once per frame
		void Update () {

			if(topRing != null)
			{
				// After Init, rotateSpeed is 10 degrees per second; at 0.02 s per frame each ring
				// turns 0.2 degrees.
				Rotate(topRing, new Vector3(0,rotateSpeed,0));
			}
			if(middleRing != null)
			{
				Rotate(middleRing, new Vector3(0,-rotateSpeed,0));
			}
			if(bottomRing != null)
			{
				Rotate(bottomRing, new Vector3(0,rotateSpeed,0));
			}
			
		}

		private void Rotate(GameObject obj, Vector3 rotation){
			Vector3 eulerAngles=obj.transform.localEulerAngles;
			eulerAngles+=rotation*Time.deltaTime;
			obj.transform.localEulerAngles=eulerAngles;
		}
		
		public void Init(){
			FindRings();

			rotateSpeed = 10;

			materialOn = (Material)Resources.Load("PC/Models/Tips_Follow/Materials/FM_point_tips");
			materialOff = (Material)Resources.Load("PC/Models/Tips_Follow/Materials/FM_point_tips_off");
		}

		public void FindRings(){
			topRing = transform.FindChild("FM_tip_01").gameObject;
			middleRing = transform.FindChild("FM_tip_02").gameObject;
			bottomRing = transform.FindChild("FM_tip_03").gameObject;
		}

		public void SetEnabled(bool flag){
			if(flag)
			{
				// Assigning sharedMaterial swaps the referenced material asset without making a
				// per-renderer copy.
				topRing.renderer.sharedMaterial = materialOn;
				middleRing.renderer.sharedMaterial = materialOn;
				bottomRing.renderer.sharedMaterial = materialOn;
			}
			else
			{
				topRing.renderer.sharedMaterial = materialOff;
				middleRing.renderer.sharedMaterial = materialOff;
				bottomRing.renderer.sharedMaterial = materialOff;
			}
		}

		public void SetVisible(bool flag){
			
			// Deactivating this object also stops its Update, so the rings stop spinning.
			this.gameObject.SetActive(flag);
			topRing.SetActive(flag);
			middleRing.SetActive(flag);
			bottomRing.SetActive(flag);
			
		}
		
	}
}
