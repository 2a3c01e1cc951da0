/*
 * Plays a random radio clip through the audio manager at random intervals drawn from radioRate.
 */
using System;
using UnityEngine;


namespace Airport2015.Gameplay.Audio {
public class RadioPlayer : B2Base
{
	float nextRadio;

	public B2Range radioRate;
	public float radioRateMax;

	public override void Init()
	{
		nextRadio = Time.time + UnityEngine.Random.Range(radioRate.min, radioRate.max);
	}

	public void OnFixedUpdate() { TimeFlow(); }

	void TimeFlow()
	{
		// Before Init, nextRadio is 0, so the first tick plays at once.
		if(Time.time < nextRadio) { return; }
		nextRadio = Time.time + UnityEngine.Random.Range(radioRate.min, radioRate.max);

		AudioClip _clip = world.audioManager.RandomRadio();
		world.audioManager.Play(_clip);
	}
}
}
