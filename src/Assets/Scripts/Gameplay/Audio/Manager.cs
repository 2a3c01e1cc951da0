/*
 * Central registry and factory for playing sounds. It loads clip lists from Resources and creates
 * a child GameObject with a Sound or BGM component for each playback. It tracks that component in
 * sounds and destroys it again through Stop. Each FixedUpdate it ticks every tracked sound so
 * finished ones can end themselves, which is how BGM chains its next track. The volume setters
 * store a per-type level that new sounds read in Sound.Init, and they push that level to sounds
 * already playing.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Airport2015.Gameplay.Audio {
public class Manager : B2Base 
{
	private static Manager g_Manager = null;
	/// <summary>
	/// Lazily creates one AudioManager GameObject that survives scene loads. AddComponent runs
	/// Awake before Init, so the lists exist when Init fills them.
	/// </summary>
	public static Manager Global
	{
		get
		{
			if(g_Manager == null)
			{
				GameObject goMgr = new GameObject("AudioManager");
				g_Manager = goMgr.AddComponent<Manager>();
				g_Manager.Init();
				DontDestroyOnLoad(goMgr);
			}

			return g_Manager;
		}
	}
	
	// Gets status of background music(BGM) playback
	public bool IsBGMEnabled() { return bgmVolume > 0f; }
	// Switches the background music on or off depending on the specification
	public void SetBGMEnabled(bool flag) {
		// Returns early when nothing would change, so enabling twice does not restart tracks.
		if(flag == IsBGMEnabled()) { return; }
		if(flag)
		{
			// Re-enabling restarts every tracked BGM from its start, then restores the default 0.5
			// volume.
			foreach(Sound sound in sounds) { if (sound.type == Sound.Type.BGM) { sound.Replay(); } }
			SetBGMVolume (0.5f);
		} else {
			SetBGMVolume (0.0f);
		}
	}
	// Sets background music to the specified volume
	public void SetBGMVolume(float _volume) {
		// Sound.Init gives this stored level to BGMs created later; the loop below updates those
		// already tracked.
		bgmVolume = _volume;

		List<Sound> _sounds = sounds.FindAll(
			delegate(Sound sound) { return sound.type == Sound.Type.BGM; }
		);

		_sounds.ForEach(
			delegate(Sound match) { match.volume = _volume; } 
		);
	}

	// Gets status of sound effect playback
	public bool IsSFXEnabled() { return sfxVolume > 0f; }
	// Switches the sound effect on or off depending on the specification
	public void SetSFXEnabled(bool flag) {
		if(flag == IsSFXEnabled()) { return; }
		if(flag) { SetSFXVolume (1.0f); } else { SetSFXVolume (0.0f); }
	}
	// Sets sound effect to the specified volume
	public void SetSFXVolume(float _volume) {
		sfxVolume = _volume;

		List<Sound> _sounds = sounds.FindAll(
			delegate(Sound sound) { return sound.type == Sound.Type.SFX; }
		);

		_sounds.ForEach(
			delegate(Sound match) { match.volume = _volume; } 
		);
		
		// weather sounds
		if(world.weatherSystem == null) { return; }
		if(world.weatherSystem.audio == null) { return; }
		world.weatherSystem.audio.volume = _volume;
		
		Transform rootWeather = world.weatherSystem.transform.root.FindChild("WeatherSounds");
		if(rootWeather == null) { Debug.Log("no weather sound!"); return; }
		
		Transform rainSound = rootWeather.FindChild("RainSound");
		if(rainSound != null && rainSound.audio != null)
		{ rainSound.audio.volume = _volume; }
		
		Transform windRainSound = rootWeather.FindChild("WindRainSound");
		if(windRainSound != null && windRainSound.audio != null)
		{ windRainSound.audio.volume = _volume; }
		
		Transform windSnowSound = rootWeather.FindChild("WindSnowSound");
		if(windSnowSound != null && windSnowSound.audio != null)
		{ windSnowSound.audio.volume = _volume; }
	}

	public List<AudioClip> bgms;
	public List<AudioClip> sfxs;
	public List<AudioClip> radios;
	public List<AudioClip> communications;
	public List<Sound> sounds;

	public float bgmVolume;
	public float sfxVolume;

	public AudioClip GetBgm(string _clipName)
	{
		// Exact match on clip name; returns null when nothing matches, as the three lookups below
		// do.
		AudioClip _a = bgms.Find(
			delegate(AudioClip _bgm) { return _bgm.name == _clipName; } 
		);
		
		return _a == null ? null : _a;
	}

	public AudioClip GetSfx(string _clipName)
	{
		AudioClip _a = sfxs.Find(
			delegate(AudioClip _sfx) { return _sfx.name == _clipName; } 
		);
		
		return _a == null ? null : _a;
	}

	public AudioClip GetRadio(string _clipName)
	{
		AudioClip _a = radios.Find(
			delegate(AudioClip _radio) { return _radio.name == _clipName; } 
		);
		
		return _a == null ? null : _a;
	}

	public AudioClip GetCommunication(string _clipName)
	{
		AudioClip _a = communications.Find(
			delegate(AudioClip _communication) { return _communication.name == _clipName; } 
		);
		
		return _a == null ? null : _a;
	}

	public Sound Find(string _clipName, Transform _root = null)
	{
		// Sounds played without a root are placed under the main camera, so the camera is the
		// default here too. PlayBGM never sets a root on BGM sounds, so this lookup does not reach
		// them.
		if(_root == null) {
			_root = Camera.main.transform;
		}
		
		return sounds.Find(
			delegate(Sound _sound) { return _sound.clip.name == _clipName && _sound.root == _root; }
		);
	}

	public List<Sound> FindAll(Transform root = null)
	{
		if(root == null) {
			root = Camera.main.transform;
		}
		
		return sounds.FindAll(
			delegate(Sound sound) { return sound.root == root; }
		);
	}

	public List<Sound> FindAll(Sound.Type type)
	{
		return sounds.FindAll(
			delegate(Sound sound) { return sound.type == type; }
		);
	}

	public Sound GetVehicleIdle(Transform root)
	{
		foreach(Sound sound in sounds)
		{
			// Skips names shorter than 14 characters, then returns the first sound whose name
			// starts with truck-idle- and that shares the root. Returns null if none does.
			if(sound.name.Length < 14) { continue; }
			if(sound.name.Substring(0,11) == "truck-idle-" && sound.root == root) { return sound; }
		}
		
		return null;
	}

	public Sound GetAirplaneIdle(Transform root)
	{
		foreach(Sound sound in sounds)
		{
			// Same scheme as GetVehicleIdle, with the engine- prefix.
			if(sound.name.Length < 14) { continue; }
			if(sound.name.Substring(0,7) == "engine-" && sound.root == root) { return sound; }
		}
		
		return null;
	}

	public void Clear(Transform _root = null)
	{
		if(_root == null) {
			_root = Camera.main.transform;
		}
		
		Debug.Log(("Clear sounds from " + _root.name));
		
		// Works on a snapshot, because Stop removes each sound from sounds. The count is read
		// first because the snapshot loses element 0 on each pass. Example: three matches give
		// three passes.
		List<Sound> _sounds = FindAll(_root);
		int _count = _sounds.Count;
		for(int _i = 0; _i < _count; _i++)
		{
			Stop(_sounds[0]);
			_sounds.RemoveAt(0);
		}
	}

	public void Clear(Sound.Type type)
	{
		Debug.Log(("Clear sounds of type [" + type + "]"));
		
		// The type-based clear also reaches BGMs, which the root-based overload misses because
		// their root stays null.
		List<Sound> _sounds = FindAll(type);
		int _count = _sounds.Count;
		for(int _i = 0; _i < _count; _i++)
		{
			Stop(_sounds[0]);
			_sounds.RemoveAt(0);
		}
	}

	void FixedUpdate()
	{
		// Walks backwards because a finished sound calls Stop and removes itself from sounds. A
		// BGM appends its successor past the current index, so the new track is first ticked on
		// the next step.
		for(int _i = (sounds.Count - 1); _i >= 0; --_i) { sounds[_i].OnFixedUpdate(); }
	}

	public void Awake()
	{
		bgms = new List<AudioClip>();
		sfxs = new List<AudioClip>();
		radios = new List<AudioClip>();
		communications = new List<AudioClip>();
		sounds = new List<Sound>();
	}

	public void Init()
	{
		bgmVolume = 0.5f;
		sfxVolume = 1.0f;
        LoadAllBgms();
		LoadAllSfxs();
		LoadAllRadios();
		LoadAllCommunications();
	}

	private void LoadAllBgms()
	{
		// Each asset under the folder is cast to AudioClip; any other asset type there makes the
		// cast throw.
		UnityEngine.Object[] _bgms = Resources.LoadAll("Sound/Bgm");
		foreach(UnityEngine.Object _this in _bgms){ bgms.Add((AudioClip)_this); }
	}

	private void LoadAllSfxs()
	{
		UnityEngine.Object[] _sfxs = Resources.LoadAll("Sound/Sfx");
		foreach(UnityEngine.Object _this in _sfxs){ sfxs.Add((AudioClip)_this); }
	}

	private void LoadAllRadios()
	{
		UnityEngine.Object[] _radios = Resources.LoadAll("Sound/Radio");
		foreach(UnityEngine.Object _this in _radios){ radios.Add((AudioClip)_this); }
	}

	private void LoadAllCommunications()
	{
		UnityEngine.Object[] _communications = Resources.LoadAll("Sound/Communication");
		foreach(UnityEngine.Object _this in _communications){ communications.Add((AudioClip)_this); }
	}

	public AudioClip RandomBGM()
	{
		// Only tracks whose names contain random are candidates.
		List<AudioClip> _bgms = bgms.FindAll(
			delegate(AudioClip bgm) { return bgm.name.Contains("random"); }
		);
		// Integer Random.Range excludes the upper bound, so the index runs from 0 to Count-1. An
		// empty list makes the access throw, and the three pickers below behave the same way.
		int _index = UnityEngine.Random.Range(0,_bgms.Count);
		return _bgms[_index];
	}

	public AudioClip RandomSfx()
	{
		int _index = UnityEngine.Random.Range(0,sfxs.Count);
		return sfxs[_index];
	}

	public AudioClip RandomRadio()
	{
		int _index = UnityEngine.Random.Range(0,radios.Count);
		return radios[_index];
	}

	public AudioClip RandomCommunication()
	{
		int _index = UnityEngine.Random.Range(0,communications.Count);
		return communications[_index];
	}

	public bool IsPlaying(string clipName, Transform root = null)
	{
		Sound _sound = Find(clipName, root);
		// An unknown clip name reports false instead of failing.
		if(_sound == null) { return false; }
		return IsPlaying(_sound);
	}

	public bool IsPlaying(Sound sound) { return sound.isPlaying; }

	public void SetPitch(string clipName, Transform root = null, float val = 1f)
	{
		Sound _sound = Find(clipName, root);
		SetPitch(_sound, val);
	}

	public void SetPitch(Sound sound, float val) { sound.pitch = val; }

	public void PlayBGM(AudioClip clip, int repeat = 0)
	{
		// BGM always plays under the main camera's Sounds folder, which is created on first use.
		Transform root = Camera.main.transform;
		Transform folder = root.FindChild("Sounds");

		GameObject sounds = folder == null ? new GameObject("Sounds") : folder.gameObject;
		sounds.transform.parent = root;
		sounds.transform.localPosition = Vector3.zero;

		GameObject go = new GameObject(clip.name);
		go.transform.parent = sounds.transform;
		go.transform.localPosition = Vector3.zero;

		BGM _self = go.AddComponent<BGM>();
		_self.manager = this;
		// Type is set before Init because Init chooses the starting volume by type. Clip and loop
		// need the AudioSource that Init creates. With loop false, the Sound schedules its own
		// end, so BGM.Terminate can chain the next track.
		_self.type = Sound.Type.BGM;
		_self.Init();
		_self.clip = clip;
		_self.loop = false;
		_self.repeat = repeat;
		_self.Play();
		this.sounds.Add(_self);
	}

	public void Play(string _clipName, Transform _root = null, bool _loop = false, int _priority = 128)
	{
		// Name lookup searches only the sfx list.
		AudioClip _clip = GetSfx(_clipName);

		if(_clip == null) {
			Debug.LogWarning(_clipName + "(Audio Clip) is not existed.");
			return;
		}

		Play(_clip, _root, _loop, _priority);
	}

	public void Play(AudioClip _clip, Transform _root = null, bool _loop = false, int _priority = 128)
	{
		if(_root == null) { _root = Camera.main.transform; }
		
		Transform _folder = _root.FindChild("Sounds");

		// The Sounds folder sits at zero offset under the root, so each sound moves with its root.
		GameObject _sounds = _folder == null ? new GameObject("Sounds") : _folder.gameObject;
		_sounds.transform.parent = _root;
		_sounds.transform.localPosition = Vector3.zero;
		
		GameObject _go = new GameObject(_clip.name);
		_go.transform.parent = _sounds.transform;
		_go.transform.localPosition = Vector3.zero;

		Sound _self = _go.AddComponent<Sound>();
		_self.manager = this;
		_self.type = Sound.Type.SFX;
		_self.Init();
		_self.clip = _clip;
		_self.root = _root;
		_self.loop = _loop;
		_self.priority = _priority;
		_self.Play();
		this.sounds.Add(_self);
	}

	public void Pause() {}

	public void Stop(string clipName, Transform root = null)
	{
		Sound _sound = Find(clipName, root);

		if(_sound == null) {
			Debug.LogWarning(clipName + "(Audio Clip) is not existed.");
			return;
		}

		Stop(_sound);
	}

	public void Stop(Sound _sound)
	{
		_sound.Stop();

		// The GameObject is taken before the component is destroyed, and then both are destroyed.
		GameObject _folder = _sound.gameObject;
		sounds.Remove(_sound);
		Destroy(_sound);

		Destroy(_folder);
	}
}
}
