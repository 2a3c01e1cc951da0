/*
 * Serializable record of one section's vertex data: a centre position with its normal and tangent,
 * left and right positions, an intensity, and an integer index.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	[System.Serializable]
	[RequireComponent(typeof (MeshRenderer))]
	[RequireComponent(typeof (MeshFilter))]
	public class markSection
	{
		public Vector3 pos = Vector3.zero;
		
		public Vector3 normal = Vector3.zero;
		
		public Vector4 tangent = Vector4.zero;
		
		public Vector3 posl = Vector3.zero;
		
		public Vector3 posr = Vector3.zero;

		public float intensity;
		
		public int lastIndex;
	}
}
