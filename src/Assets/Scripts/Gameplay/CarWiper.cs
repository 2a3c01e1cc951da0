/*
 * Animates windshield wipers with iTween. While the wipers are on, each wiper swings to m_EndAngle
 * and back to m_StartAngle, and the completion callbacks start the next sweep. Turning them off
 * lets the current sweep finish and then stop. Init collects every child as a wiper and fills in
 * defaults for zero settings.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Airport2015.Gameplay
{
	public class CarWiper : MonoBehaviour
	{
		public Transform[] m_Wipers;
		public float m_StartAngle;
		public float m_EndAngle;
		public float m_Time;

		public World world;

		public bool m_WiperOn;
		public bool[] m_WiperMoving;

		public void Init()
		{
			FindWipers();
			// FindWipers already takes every child, so this branch only runs when there are no
			// children, and it then creates empty arrays.
			if (m_Wipers.Length == 0)
			{
				m_Wipers = new Transform[transform.childCount];
				m_WiperMoving = new bool[transform.childCount];
				for (int i = 0; i < transform.childCount; i++)
				{
					m_Wipers[i] = transform.GetChild(i);
				}
			}
			// Zero counts as unset: the end angle defaults to 100 degrees and the cycle time to 1
			// s.
			if (m_EndAngle == 0)
			{
				m_EndAngle = 100f;
			}
			if (m_Time == 0)
			{
				m_Time = 1;
			}
		}

		public void FindWipers()
		{
			int count = transform.GetChildCount();
			List<Transform> listTrmWiper = new List<Transform>();
			for (int i = 0; i < count; i++)
			{
				listTrmWiper.Add(transform.GetChild(i));
			}
			m_Wipers = listTrmWiper.ToArray();
			m_WiperMoving = new bool[m_Wipers.Length];
		}

		public void SwitchWiper()
		{
			SetWiperOn(!m_WiperOn);
		}

		public void SetWiperOn(bool flag)
		{
			m_WiperOn = flag;
			MoveWiper();
		}

		public void MoveWiper()
		{
			if (m_WiperOn)
			{
				for (int i = 0; i < m_Wipers.Length; i++)
				{
					MoveUpWiper(i);
				}
			}
		}

		public void MoveUpWiper(int i)
		{
			// The moving flag stops a second tween from starting mid-sweep, for example when the
			// wipers are switched on again quickly; the sound plays once per sweep.
			if (!m_WiperMoving[i])
			{
				RotateTo(m_EndAngle, "OnWiperMoveUpComplete", i);
				m_WiperMoving[i] = true;

				// Sound
				world.audioManager.Play("car_wiper", transform.root, false, 128);
			}
		}

		private void RotateTo(float angle, string cb, int i)
		{
			// Each half of a sweep takes m_Time / 2 (0.5 s each way for m_Time 1), and the
			// callback is sent to this object with the wiper index.
			iTween.RotateTo(m_Wipers[i].gameObject, iTween.Hash("z", angle, "islocal", true, "time", m_Time / 2f, "easetype", iTween.EaseType.linear, "oncomplete", cb, "oncompletetarget", gameObject, "oncompleteparams", i));
		}

		public void OnWiperMoveUpComplete(int i)
		{
			RotateTo(m_StartAngle, "OnWiperMoveDownComplete", i);
		}

		public void OnWiperMoveDownComplete(int i)
		{
			m_WiperMoving[i] = false;
			// The next sweep starts only if the wipers are still on.
			if (m_WiperOn)
			{
				MoveUpWiper(i);
			}
		}

		public bool IsWiperOn()
		{
			return m_WiperOn;
		}
	}
}
