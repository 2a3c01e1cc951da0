/*
 * Drives a snow blower's impeller. OnUpdate turns up/down device input into a target spin rate.
 * OnFixedUpdate eases the actual spin toward that target and rotates the impellerA child. Emit
 * sprays particles from the Nozzle child. Init builds the collider, an Ignore Raycast trigger, the
 * nozzle and the particle effect. Hidden instances skip all updates.
 */
using System;
using UnityEngine;

using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay.AutoParts {
public class Blower : B2Base
{
	public Trigger baseTrigger;

	/// <summary>
	/// Spin limits in degrees per second, set to 360 to 720 by Init.
	/// </summary>
	public B2Range spinRange;
	public float spinRate;
	public float spin;

	public ParticleSystem snowflake;

	public Vehicle vehicle;
	public SnowBlower snowBlower { get { return vehicle as SnowBlower; } }

	public void SlowDown(float value)
	{
		// Brakes by value per second of fixed time, keeping spin between 0 and spinRange.max.
		spin += (-value) * Time.fixedDeltaTime;
		spin = Mathf.Clamp(spin, 0f, spinRange.max);
	}
	
	public override void Awake() { base.Awake(); }

	public override void Init()
	{
		base.Init();

		spinRange = new B2Range(360f, 720f);
		spinRate = 0f;
		spin = 0f;

		AddCollider();
		AddTriggers();
		AddNozzle();
		AddSnowflake();

		visible = true;
	}

	public override void OnDraw() { if(!isVisible) { return; } base.OnDraw(); }
	public override void OnFixedUpdate()
	{
		if(!isVisible) { return; }
		base.OnFixedUpdate();

		CalculateSpeed();
		Rotate();
	}

	protected void CalculateSpeed()
	{
		float diff = spinRate - spin;
		// Moves spin toward spinRate by at most 120 per second each step. Example: with a 0.02 s
		// step the limit is 2.4, so going from 0 to 360 takes 150 steps, about 3 s.
		spin += Mathf.Abs(diff) > (120f * Time.fixedDeltaTime) ? (120f * Time.fixedDeltaTime) * Mathf.Sign(diff) : diff;
	}

	protected void Rotate()
	{
		GameObject go = transform.Find("impellerA").gameObject;
		// Turns the impeller about its own X axis by spin times the step, in degrees, with a
		// negative sign. The child is looked up by name on every step.
		go.transform.Rotate(new Vector3(-spin * Time.fixedDeltaTime, 0f, 0f), Space.Self);
	}

	public override void OnUpdate()
	{
		if(!isVisible) { return; }
		base.OnUpdate();

		GetInput();
	}

	public void GetInput()
	{
		float min = world.b2Input.values[Key.Down_Device];
		float max = world.b2Input.values[Key.Up_Device];
		// Up minus down input moves the target by up to 40 per second. Example: full up over one
		// 0.02 s step adds 0.8.
		spinRate += (max - min) * 40f * Time.fixedDeltaTime;

		// While the snow blower's status equals its default value, the target is 0. Otherwise the
		// clamp keeps it in 360 to 720, so a target of 0 jumps to 360.
		spinRate = snowBlower.status == default(SnowBlower.Status)
			? 0f : Mathf.Clamp(spinRate, spinRange.min, spinRange.max);
	}

	private void AddCollider()
	{
		GameObject go = new GameObject();
		go.name = "Collider (" + go.GetHashCode() + ")";
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0f, 0.05f, 0f);
		go.transform.localEulerAngles = Vector3.zero;
		// The unit BoxCollider takes its size from this scale.
		go.transform.localScale = new Vector3(1.5f, 0.7f, 0.5f);

		BoxCollider _collider = go.AddComponent<BoxCollider>();
		_collider.center = Vector3.zero; _collider.size = Vector3.one;
	}

	private void AddTriggers() { AddBaseTrigger(); }

	private void AddBaseTrigger()
	{
		GameObject go = new GameObject();
		go.name = "BaseTrigger (" + go.GetHashCode() + ")";
		// The Ignore Raycast layer keeps raycasts from hitting this trigger volume.
		go.layer = LayerMask.NameToLayer("Ignore Raycast");
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0f, 0.3f, 0f);
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localScale = new Vector3(1.5f, 1.2f, 0.8f);
		
		BoxCollider _collider = go.AddComponent<BoxCollider>();
		_collider.isTrigger = true;
		_collider.center = Vector3.zero; _collider.size = Vector3.one;
		
		baseTrigger = go.AddComponent<Trigger>();
		baseTrigger.world = world;
		baseTrigger.Init();
	}

	protected void AddNozzle()
	{
		GameObject go = new GameObject();
		go.name = "Nozzle";
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(-0.25f, 0.85f, -0.36f);
		// Emit fires along this object's forward, so this rotation sets the spray direction.
		go.transform.localEulerAngles = new Vector3(-45f, -90f, 0f);
		go.transform.localScale = Vector3.one;
	}

	protected void AddSnowflake()
	{
		UnityEngine.Object prefab = Resources.Load("Commons/Prefabs/blowerSnowflakeFX");
		GameObject go = Instantiate(prefab) as GameObject;

		go.name = "Snowflake (" + go.GetHashCode() + ")";
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localScale = Vector3.one;

		snowflake = go.GetComponent<ParticleSystem>();
	}

	public void Emit()
	{
		GameObject nozzle = transform.Find("Nozzle").gameObject;

		// Three particles per call. Each starts at the nozzle, moving at 5 along its forward plus
		// a random offset of up to 0.5, with a size from 0.75 to 1.25, a 1 s lifetime and white
		// colour.
		for(int _i = 0; _i < 3; ++_i)
		{
			Vector3 at = nozzle.transform.position;
			Vector3 velocity = nozzle.transform.forward * 5f
				+ UnityEngine.Random.insideUnitSphere * 0.5f;

			snowflake.Emit(at, velocity, UnityEngine.Random.Range(0.75f, 1.25f), 1f, Color.white);
		}
	}
}
}
