// Stand-in for Unity's legacy Animation (UnityEngine): named states made from clips, whose time advances by their speed each frame while they play; nothing is posed.
using System;
using System.Collections.Generic;

namespace UnityEngine {
  public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

  public sealed class AnimationCurve {
  }

  public sealed class AnimationClip : Object {
    // Set by the stand-in's prefab reader; a clip's length comes from its curves in Unity.
    public float length { get; internal set; }

    public void SetCurve (string relativePath, Type type, string propertyName, AnimationCurve curve) { }
  }

  public sealed class AnimationState {
    internal bool playing;

    internal AnimationState (string name, AnimationClip clip) {
      this.name = name;
      this.clip = clip;
    }

    public string name { get; }

    public AnimationClip clip { get; }

    public float length { get { return clip.length; } }

    public float time { get; set; }

    public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }

    public float speed { get; set; } = 1f;

    public float weight { get; set; } = 1f;

    public WrapMode wrapMode { get; set; }

    public int layer { get; set; }

    internal void Stop () {
      playing = false;
      time = 0f;
    }

    // A state that plays once stops, back at its start, when its time runs past either end; the others keep counting.
    internal void Advance (float seconds) {
      float step = seconds * speed;
      time += step;
      if ((wrapMode == WrapMode.Default || wrapMode == WrapMode.Once) && ((step > 0f && time >= length) || (step < 0f && time <= 0f))) {
        Stop ();
      }
    }
  }

  public sealed class Animation : Behaviour {
    // The clips by state name (copied with the object); the states are made from them on first use, one set per component.
    List<KeyValuePair<string, AnimationClip>> clips = new List<KeyValuePair<string, AnimationClip>> ();
    [NonSerialized] Dictionary<string, AnimationState> stateTable;

    Dictionary<string, AnimationState> states {
      get {
        if (stateTable == null) {
          stateTable = new Dictionary<string, AnimationState> ();
          foreach (var pair in clips) {
            stateTable[pair.Key] = new AnimationState (pair.Key, pair.Value);
          }
        }
        return stateTable;
      }
    }

    // The state of that name, or null when the object has no such clip.
    public AnimationState this[string name] { get { return states.TryGetValue (name, out AnimationState state) ? state : null; } }

    public bool isPlaying {
      get {
        foreach (AnimationState state in states.Values) {
          if (state.playing) {
            return true;
          }
        }
        return false;
      }
    }

    public void AddClip (AnimationClip clip, string newName) {
      clips.Add (new KeyValuePair<string, AnimationClip> (newName, clip));
      states[newName] = new AnimationState (newName, clip);
    }

    // Plays the named state from where its time stands, stopping (and rewinding) the others of its layer.
    public bool Play (string animation) {
      AnimationState target = this[animation];
      if (target == null) {
        return false;
      }
      foreach (AnimationState state in states.Values) {
        if (state != target && state.playing && state.layer == target.layer) {
          state.Stop ();
        }
      }
      target.playing = true;
      return true;
    }

    // No blending here: the same as Play.
    public void CrossFade (string animation) { Play (animation); }

    public void Stop (string name) { this[name]?.Stop (); }

    internal void Advance (float seconds) {
      foreach (AnimationState state in states.Values) {
        if (state.playing) {
          state.Advance (seconds);
        }
      }
    }
  }
}
