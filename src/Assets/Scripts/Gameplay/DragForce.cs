/*
 * Tracks a drag by one touch or the left mouse button and turns it into a scalar force along the
 * axis set in m_DragAxis. Update must run once per frame. While idle it waits for a press to start
 * a drag and lets any leftover force decay. While a drag is active it records the change in
 * position each frame. On release it stores the drag vector, computes the force as distance
 * divided by duration, then clears the positions. GetMoveValue returns the speed per second during
 * a drag and the signed, decaying force after the drag ends.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	[System.Serializable]
	public class DragForce
	{
		public DragAxis m_DragAxis;
		public float m_StartTime;
		public float m_Direction;
		public float m_Force;
		public float m_ForceReduce;
		public bool  m_Active;
		public bool m_OnRelease;
		public Vector2 m_StartPos;
		public Vector2 m_CurrPos;
		public Vector2 m_PrevPos;
		public Vector2 m_DeltaPos;
		public Vector2 m_Vector;
		public Vector2 m_UnitVector;
		
		public DragForce()
		{
			// ForceUpdate takes this amount off the force each second.
			m_ForceReduce = 1000;
		}
		
		public void Reset()
		{
			m_StartPos = Vector2.zero;
			m_CurrPos = Vector2.zero;
			m_PrevPos = Vector2.zero;
			m_DeltaPos = Vector2.zero;
			m_StartTime = 0;
			m_Direction = 0;
			m_Force = 0;
			m_Active = false;
		}
		
		public void Update()
		{
			// Stays true only for the single frame in which the release is detected.
			m_OnRelease = false;
			if( !m_Active )
			{
				InactiveTouchUpdate();
				InactiveMouseUpdate();
				ForceUpdate();
			}
			else
			{
				ActiveTouchUpdate();
				ActiveMouseUpdate();
				ReleaseUpdate();
			}	
		}
		
		private void InactiveTouchUpdate()
		{
			// Any touch count other than exactly one is ignored here, and the mouse path below
			// skips exactly the one-touch case, so the two paths never both start a drag.
			if( Input.touchCount != 1 )
			{
				return;
			}
			m_CurrPos = myMaths.GetTouchPos( Input.touches[0] );
			// Setting the previous position equal to the current one makes the first delta of a
			// drag zero.
			m_PrevPos = m_CurrPos;
			SaveStartActiveData( m_CurrPos  );
			m_Active = true;
			ResetForce();
		}
		
		private void ActiveTouchUpdate()
		{
			if( Input.touchCount != 1 )
			{
				return;
			}
			m_CurrPos = myMaths.GetTouchPos( Input.touches[0] );
			m_DeltaPos = m_CurrPos - m_PrevPos;
			m_PrevPos = m_CurrPos;
		}
		
		private void InactiveMouseUpdate()
		{
			if( Input.touchCount == 1 )
			{
				return;
			}
			if( !(Input.GetMouseButton(0)) )
			{
				return;
			}
			m_CurrPos = myMaths.GetMousePos( Input.mousePosition );
			m_PrevPos = m_CurrPos;
			SaveStartActiveData( m_CurrPos );
			m_Active = true;
			ResetForce();
		}
		
		private void ActiveMouseUpdate()
		{
			if( Input.touchCount == 1 )
			{
				return;
			}
			if( !(Input.GetMouseButton(0)) )
			{
				return;
			}
			m_CurrPos = myMaths.GetMousePos( Input.mousePosition );
			m_DeltaPos = m_CurrPos - m_PrevPos;
			m_PrevPos = m_CurrPos;
		}
		
		private void ReleaseUpdate()
		{
			// The drag goes on while exactly one touch is held, or while the mouse button is held
			// with no touches; any other state ends it.
			if( Input.touchCount == 1 )
			{
				return;
			}
			if( Input.GetMouseButton(0) 
			   && Input.touchCount == 0 )
			{
				return;
			}
			m_OnRelease = true;
			m_Active = false;
			// SaveVector and CaculateForce must read the positions before ClearActiveData zeroes
			// them.
			SaveVector();
			CaculateForce();
			ClearActiveData();
		}
		
		private void InputUpdate()
		{
			if(!m_Active)
			{
				SaveStartActiveData(  m_CurrPos );
				m_Active = true;
				ResetForce();
			}
			else
			{
				m_DeltaPos = m_CurrPos - m_PrevPos;
			}
			m_PrevPos = m_CurrPos;
		}
		
		private void ForceUpdate()
		{
			if( m_Force <= 0 )
			{
				return;
			}
			// For example, with a force of 500 and deltaTime 0.02, reduce is 20 and the force
			// drops to 480. Once a step would bring it to zero or below, the force and the
			// direction reset.
			float reduce = m_ForceReduce*Time.deltaTime;
			if( m_Force - reduce > 0 )
			{
				m_Force -= reduce;
			}
			else
			{
				ResetForce();
			}
		}
		
		/// <summary>
		/// ONLY_X and OBLY_Y give a signed difference on one axis; any other value gives the
		/// unsigned straight-line distance.
		/// </summary>
		private float GetDistance()
		{
			switch( m_DragAxis )
			{
			case DragAxis.ONLY_X:
				return m_CurrPos.x - m_StartPos.x;
			case DragAxis.OBLY_Y:
				return m_CurrPos.y - m_StartPos.y;
			}
			return Vector2.Distance( m_CurrPos, m_StartPos );
		}
		
		public void SetForce( float distance, float duration )
		{
			// A zero distance or zero duration keeps the current force, which was reset to zero
			// when the drag started.
			if( distance != 0 && duration != 0 )
			{
				m_Force = Mathf.Abs( distance / duration );
				// The direction is the opposite of the drag's sign. A drag of +200 over 0.5 s
				// gives a force of 400 and a direction of -1, so GetForce returns -400.
				m_Direction = distance > 0 ? -1 : 1;
			}
		}
		
		public void CaculateForce()
		{
			float distance = GetDistance();
			float duration = (Time.time - m_StartTime);
			SetForce( distance, duration );
		}
		
		public void SaveVector()
		{
			float distance = Vector2.Distance( m_CurrPos, m_StartPos );
			m_UnitVector = m_CurrPos - m_StartPos;
			// Each component is the distance divided by that component, not a normalized vector. A
			// drag of (3,4) gives a distance of 5, m_UnitVector (3,4) and m_Vector (5/3, 5/4).
			m_Vector.x = m_UnitVector.x != 0 ? distance / m_UnitVector.x : 0;
			m_Vector.y = m_UnitVector.y != 0 ? distance / m_UnitVector.y : 0;
		}
		
		public void ClearActiveData()
		{
			m_CurrPos = Vector2.zero;
			m_PrevPos = Vector2.zero;
			m_DeltaPos = Vector2.zero;
			m_StartPos = Vector2.zero;
			m_StartTime = 0;
		}
		
		public void SaveStartActiveData( Vector2 pos )
		{
			m_StartPos = pos;
			m_StartTime = Time.time;
		}
		
		public float GetMoveValue()
		{
			if(m_Active)
			{
				// Dividing by deltaTime turns the per-frame delta into units per second. Its sign
				// is negated so that it matches the sign convention of GetForce.
				return GetDeltaValue()/Time.deltaTime;
			}
			return GetForce();
		}
		
		public float GetDeltaValue()
		{
			switch( m_DragAxis )
			{
			case DragAxis.ONLY_X:
				return -m_DeltaPos.x;
			case DragAxis.OBLY_Y:
				return -m_DeltaPos.y;
			}
			return m_DeltaPos.magnitude;
		}
		
		public Vector2 GetUnitVector()
		{
			return m_UnitVector;
		}
		
		public Vector2 GetVector()
		{
			return m_Vector;
		}
		
		public Vector2 GetForceVector()
		{
			// m_Force is unsigned, so the direction is not applied here.
			return m_Vector * m_Force;
		}
		
		public float GetForce()
		{
			return m_Force * m_Direction;
		}
		
		public void ResetForce()
		{
			m_Force = 0;
			m_Direction = 0;
		}	
}
}
