/*
 * Common base for ordinary dynamic objects; its only addition to B2Base is making the object
 * visible once base initialisation has finished.
 */
using UnityEngine;
using Airport2015.Gameplay;

namespace Airport2015.Gameplay.Dynamic
{
	/// <summary>
	/// 一切 普通 动态物件 的父类
	/// </summary>
	public class Body : B2Base
	{
		public override void Awake()
		{
			base.Awake();
		}

		public override void Init()
		{
			base.Init();
			visible = true;
		}

		public override void OnFixedUpdate()
		{
			base.OnFixedUpdate();
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
		}
	}
}
