/*
 * Wraps one AudioSource and ends it on schedule. Play records when the clip should finish, and the
 * manager's tick calls Terminate once that time passes.
 */
using System;
using UnityEngine;


namespace Airport2015.Gameplay.Audio {
public class Sound : MonoBehaviour
{
	float nextTerminate;

	public AudioSource source;
	public Type type;
	public Transform root;

	public AudioClip clip { get { return source.clip; } set { source.clip = value; } }
	public bool isPlaying { get { return source.isPlaying; } }
	public bool loop { get { return source.loop; } set { source.loop = value; } }
	public float pitch { get { return source.pitch; } set { source.pitch = value; } }
	public float volume { get { return source.volume; } set { source.volume = value; } }
	public int priority { get { return source.priority; } set { source.priority = value; } }

	public Manager manager { get; set; }

	public enum Type { None, SFX, BGM };

	public void OnFixedUpdate() { TimeFlow(); }

	void TimeFlow()
	{
		// A value of -1 marks a looping or paused sound that never ends on its own.
		if(nextTerminate == -1f || Time.time < nextTerminate) { return; }
		Terminate();
	}

	public virtual void Terminate() { manager.Stop(this); }

	/// <summary>
	/// Needs manager and type set first, because the starting volume is read from the manager by
	/// type.
	/// </summary>
	public virtual void Init()
	{
		source = gameObject.AddComponent<AudioSource>();
		source.dopplerLevel = 0.0f;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.maxDistance = 10.0f;
		source.playOnAwake = false;
		source.panLevel = 1.0f;
		source.volume = type == Type.SFX ? manager.sfxVolume : manager.bgmVolume;
		source.priority = 128;
	}

	public virtual void Replay()
	{
		if(!clip) { Debug.LogWarning("Audio Clip is not existed."); return; }
		source.time = 0.0f;
		Play();
	}

	public virtual void Play()
	{
		if(!clip) { Debug.LogWarning("Audio Clip is not existed."); return; }
		source.Play();

		// Example: a 10 s clip resumed at source time 4 ends at now + 6.
		if(loop) { nextTerminate = -1f; }
		else { nextTerminate = Time.time + (clip.length - source.time); }
	}

	public void Pause() { source.Pause(); nextTerminate = -1f; }

	public void Stop() { source.Stop(); }
}
}
