/*
 * Detects a two-point pinch and reports how the distance between the points changes from one
 * Update call to the next. While idle, Update waits for at least two touches, or for Left Control
 * held with the left mouse button, which pairs a point built from Vector3.zero with the mouse
 * position; it then records start positions and IDs. While active, each Update refreshes positions
 * and distance from the same source until neither input is present, and then Reset clears
 * everything. GetDeltaDistance returns the change worked out by the last Update.
 */
using System;
using UnityEngine;

namespace Airport2015.Gameplay
{
    [Serializable]
    public class MultiTouchScan
    {
        public const int MAX_TOUCH = 2;
        /// <summary>
        /// Finger IDs captured at activation, -1 when idle; UpdateTouchData matches on them to
        /// follow the same two fingers even if their order in Input.touches changes.
        /// </summary>
        public int[] m_TouchIds;
        public Vector2[] m_StartPos;
        public Vector2[] m_CurrPos;
        public Vector2[] m_PrevPos;
        public Vector2[] m_DeltaPos;

        public float m_StartDistance;
        public float m_CurrDistance;
        public float m_PrevDistance;
        public float m_DeltaDistance;

        public bool m_Active;

        public MultiTouchScan()
        {
            this.m_TouchIds = new int[MAX_TOUCH];
            this.m_StartPos = new Vector2[MAX_TOUCH];
            this.m_CurrPos = new Vector2[MAX_TOUCH];
            this.m_PrevPos = new Vector2[MAX_TOUCH];
            this.m_DeltaPos = new Vector2[MAX_TOUCH];
            this.Reset();
        }

        public void Update()
        {
            if (m_Active)
            {
                if (Input.touchCount >= MAX_TOUCH)
                {
                    this.UpdateTouchData(Input.touches);
                    this.UpdateDistance();
                }
                else if (Input.GetKey(KeyCode.LeftControl) && Input.GetMouseButton(0))
                {
                    this.UpdateTouchData(Vector3.zero, Input.mousePosition);
                    this.UpdateDistance();
                }
                else
                {
                    // Losing the second touch without the mouse combination ends the gesture and
                    // zeroes all state, so the next pinch starts fresh.
                    this.Reset();
                }
            }
            else
            {
                if (Input.touchCount >= MAX_TOUCH)
                {
                    this.m_Active = true;
                    // The activation call only stores start data, so distance changes first appear
                    // on the next call.
                    this.SaveActiveData(Input.touches);
                }
                else if (Input.GetKey(KeyCode.LeftControl) && Input.GetMouseButton(0))
                {
                    this.m_Active = true;
                    this.SaveActiveData(Vector3.zero, Input.mousePosition);
                }
            }
        }
        public void Reset()
        {
            for (int i = 0; i < MAX_TOUCH; i++)
            {
                this.m_TouchIds[i] = -1;
                this.m_StartPos[i] = Vector2.zero;
                this.m_CurrPos[i] = Vector2.zero;
                this.m_PrevPos[i] = Vector2.zero;
                this.m_DeltaPos[i] = Vector2.zero;
            }
            this.m_StartDistance = 0f;
            this.m_CurrDistance = 0f;
            this.m_PrevDistance = 0f;
            this.m_DeltaDistance = 0f;
            this.m_Active = false;
        }

        private void UpdateDistance()
        {
            this.m_CurrDistance = Vector2.Distance(this.m_CurrPos[0], this.m_CurrPos[1]);
            // Positive when the points move apart, negative when they close: distances of 200 then
            // 230 give 30.
            this.m_DeltaDistance = this.m_CurrDistance - this.m_PrevDistance;
            this.m_PrevDistance = this.m_CurrDistance;
        }

        private void UpdateTouchData(Touch[] touchs)
        {
            Touch[] actives = new Touch[MAX_TOUCH];
            // Matches the current touches to the stored finger IDs by value; a stored finger that
            // is no longer present leaves its slot as a default Touch.
            for (int i = 0; i < touchs.Length; i++)
            {
                for (int j = 0; j < MAX_TOUCH; j++)
                {
                    if (touchs[i].fingerId == this.m_TouchIds[j])
                    {
                        actives[j] = touchs[i];
                    }
                }
            }
            for (int i = 0; i < MAX_TOUCH; i++)
            {
                this.m_CurrPos[i] = myMaths.GetTouchPos(actives[i]);
                // The delta is taken against the previous call's position before that position is
                // overwritten.
                this.m_DeltaPos[i] = this.m_CurrPos[i] - this.m_PrevPos[i];
                this.m_PrevPos[i] = this.m_CurrPos[i];
            }
        }
        private void UpdateTouchData(Vector3 v1, Vector3 v2)
        {
            Vector2[] actives = new Vector2[MAX_TOUCH];
            actives[0] = myMaths.GetMousePos(v1);
            actives[1] = myMaths.GetMousePos(v2);
            for (int i = 0; i < MAX_TOUCH; i++)
            {
                this.m_CurrPos[i] = actives[i];
                this.m_DeltaPos[i] = this.m_CurrPos[i] - this.m_PrevPos[i];
                this.m_PrevPos[i] = this.m_CurrPos[i];
            }
        }

        private void SaveActiveData(Touch[] touchs)
        {
            // Takes the first two touches in the order Input.touches lists them.
            for (int i = 0; i < touchs.Length && i < MAX_TOUCH; i++)
            {
                this.m_StartPos[i] = myMaths.GetTouchPos(touchs[i]);
                this.m_CurrPos[i] = this.m_StartPos[i];
                this.m_PrevPos[i] = this.m_StartPos[i];
                this.m_DeltaPos[i] = Vector2.zero;
                this.m_TouchIds[i] = touchs[i].fingerId;
            }
            this.m_StartDistance = Vector2.Distance(this.m_CurrPos[0], this.m_CurrPos[1]);
            this.m_CurrDistance = this.m_StartDistance;
            this.m_PrevDistance = this.m_StartDistance;
            this.m_DeltaDistance = 0f;
        }
        private void SaveActiveData(Vector3 v1, Vector3 v2)
        {
            Vector2[] actives = new Vector2[MAX_TOUCH];
            actives[0] = myMaths.GetMousePos(v1);
            actives[1] = myMaths.GetMousePos(v2);
            for (int i = 0; i < MAX_TOUCH; i++)
            {
                this.m_StartPos[i] = actives[i];
                this.m_CurrPos[i] = this.m_StartPos[i];
                this.m_PrevPos[i] = this.m_StartPos[i];
                this.m_DeltaPos[i] = Vector2.zero;
                // Mouse mode uses the slot indices as IDs because there are no fingers to track.
                this.m_TouchIds[i] = i;
            }
            this.m_StartDistance = Vector2.Distance(this.m_CurrPos[0], this.m_CurrPos[1]);
            this.m_CurrDistance = this.m_StartDistance;
            this.m_PrevDistance = this.m_StartDistance;
            this.m_DeltaDistance = 0f;
        }

        /// <summary>
        /// Only meaningful while m_Active is set; after Reset it is 0.
        /// </summary>
        public float GetDeltaDistance()
        {
            return this.m_DeltaDistance;
        }
    }
}
