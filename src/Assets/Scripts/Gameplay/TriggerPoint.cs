/*
 * Tags a GameObject as a point of one service type, with a linked object in obj.
 */
using UnityEngine;

namespace Airport2015.Gameplay {
	public class TriggerPoint : MonoBehaviour {
		public enum Type { NONE, BUS, STAIR, DEICE, LOADER, CARGO_TRANSPORTER, CARGO_DOLLY, OIL, FOLLOW, PUSHBACK, ELECTRICITY_TRANSPORTER, ELECTRICITY_DOLLY, FOOD, JETBRIDGE }
		public Type m_PointType;
		public GameObject obj;
	}
}
