/*
 * Chains background tracks: when a clip ends, it replays that clip while repeat is above zero,
 * then picks a random one.
 */
using UnityEngine;


namespace Airport2015.Gameplay.Audio {
public class BGM : Sound
{
	public int repeat;

	public override void Init()
	{
		base.Init();
    }

	public override void Terminate()
	{
		AudioClip _clip;
		if(repeat > 0)
		{
			_clip = clip;
			repeat--;
		} else {
			_clip = manager.RandomBGM ();
			repeat = 1;
		}

		base.Terminate();
		manager.PlayBGM(_clip, repeat);
	}
}
}
