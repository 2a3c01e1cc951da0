/*
 * Clears ice when the spray hits it. Each particle hit on an object tagged Ice emits one smoke
 * puff at that object, adds to three achievement counters, and destroys the object.
 */
using UnityEngine;
using Airport2015.Data;

/// <summary>
/// 用於偵測除冰機噴出的粒子是否撞擊到帶有「Ice」標籤的物件。
/// 掛在除冰機的噴槍物件上，當粒子撞到 Ice 物件時，會顯示特效、加成就數值並清除該物件。
/// </summary>
public class DeiceGun : MonoBehaviour {
	public ParticleEmitter deiceSmoke;

	// Use this for initialization
	private void Awake () {
		Transform smokeChild = gameObject.transform.FindChild("07DI_ParticleSmoke");

		if (smokeChild == null)
			return;

		if(deiceSmoke == null)
			deiceSmoke = smokeChild.GetComponent<ParticleEmitter>();
	}

	/// <summary>
	/// 粒子碰撞到Ice物件會： 1. 產生特效、2.獎盃加分、3.最後清除物件
	/// </summary>
	/// <param name="other"></param>
	private void OnParticleCollision(GameObject other) {
		if(other.tag == "Ice") {
			Debug.Log(other.tag + "|particle Hit");
			if(deiceSmoke != null) {
				deiceSmoke.Emit(other.transform.position, Vector3.zero, Random.Range(deiceSmoke.minSize, deiceSmoke.maxSize), Random.Range(deiceSmoke.minEnergy, deiceSmoke.maxEnergy), Color.white);
			}
			// All three tiers rise by one for each piece of ice destroyed.
			Preferences.Global.AddAchievementValues(Achievement.Type.ACH_DEICE_BRONZE, 1);
			Preferences.Global.AddAchievementValues(Achievement.Type.ACH_DEICE_SILVER, 1);
			Preferences.Global.AddAchievementValues(Achievement.Type.ACH_DEICE_GOLD, 1);
			Destroy(other);
		}
	}
}
