// Stand-in for Unity's AudioSource and AudioListener (UnityEngine): a source plays silently for its clip's length in game time, then stops unless it loops.
using System;

namespace UnityEngine {
  public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

  public sealed class AudioSource : Behaviour {
    [NonSerialized] bool playing;

    public AudioClip clip { get; set; }

    public float volume { get; set; } = 1f;

    public float pitch { get; set; } = 1f;

    public bool loop { get; set; }

    public bool playOnAwake { get; set; } = true;

    public int priority { get; set; } = 128;

    public float dopplerLevel { get; set; } = 1f;

    public float panLevel { get; set; } = 1f;

    public float maxDistance { get; set; } = 500f;

    public AudioRolloffMode rolloffMode { get; set; }

    // The position in the clip, in seconds; kept while paused, back to 0 when stopped or played out.
    public float time { get; set; }

    public bool isPlaying { get { return playing; } }

    // Plays from the current position (0 unless paused or set).
    public void Play () { playing = clip != null; }

    public void Pause () { playing = false; }

    public void Stop () {
      playing = false;
      time = 0f;
    }

    void OnEnable () {
      if (playOnAwake) {
        Play ();
      }
    }

    void OnDisable () { Stop (); }

    // Moves the position on by a frame's game time.
    internal void Advance (float seconds) {
      if (!playing) {
        return;
      }
      if (clip == null) {
        Stop ();
        return;
      }
      time += seconds * pitch;
      if (time >= clip.length) {
        if (loop && clip.length > 0f) {
          time %= clip.length;
        } else {
          Stop ();
        }
      }
    }
  }

  public sealed class AudioListener : Behaviour {
  }
}
