/*
 * Sets up the A380 model after the shared airplane setup. It builds a PhysicCollider hierarchy
 * with Body, Engines and Wheels groups, which hold one mesh collider and five hand-placed box
 * colliders. It then regroups the front wheels under a new pivot. Init runs these steps in a fixed
 * order. AddPhysicCollider fills the Transform fields before the Add...Collider methods read them.
 */
using UnityEngine;

using Airport2015;

namespace Airport2015.Gameplay {
public class Airplane_A380 : AirplaneBackup
{
	/// <summary>
	/// Child named body on the airplane; AddBodyCollider reuses its MeshFilter and local position
	/// for the body collider.
	/// </summary>
	private Transform m_MeshTrm;
	private Transform m_BodyTrm;
	private Transform m_EnginesTrm;
	private Transform m_WheelsTrm;
	private Transform m_MinigamesTrm;

	public Airplane_A380() {}

	public override void Init()
	{
		base.Init();

		m_Type = AirplaneType.A380;
		// Must run before anything reads m_BodyTrm, m_EnginesTrm or m_WheelsTrm, because it
		// creates and stores them.
		AddPhysicCollider();
		FindWheelRoofFront();
	}

	private void AddPhysicCollider()
	{
		GameObject goPhysicCollider = new GameObject("PhysicCollider");
		GameObject goBody = new GameObject("Body");
		GameObject goEngines = new GameObject("Engines");
		GameObject goWheels = new GameObject("Wheels");

		// Every group sits at the airplane's origin with zero rotation, so the offsets in the
		// Add...Collider methods are in the airplane's own local space.
		goPhysicCollider.transform.parent = transform;
		goPhysicCollider.transform.localPosition = Vector3.zero;
		goPhysicCollider.transform.localEulerAngles = Vector3.zero;

		goBody.transform.parent = goPhysicCollider.transform;
		goBody.transform.localPosition = Vector3.zero;
		goBody.transform.localEulerAngles = Vector3.zero;

		goEngines.transform.parent = goPhysicCollider.transform;
		goEngines.transform.localPosition = Vector3.zero;
		goEngines.transform.localEulerAngles = Vector3.zero;

		goWheels.transform.parent = goPhysicCollider.transform;
		goWheels.transform.localPosition = Vector3.zero;
		goWheels.transform.localEulerAngles = Vector3.zero;

		// If there is no body child, m_MeshTrm is null and AddBodyCollider fails when it reads it.
		m_MeshTrm = transform.FindChild("body");
		m_BodyTrm = goBody.transform;
		m_EnginesTrm = goEngines.transform;
		m_WheelsTrm = goWheels.transform;

		AddBodyCollider();
		AddEnginesCollider();
		AddWheelsCollider();
}

	private void AddBodyCollider()
	{
		GameObject goMesh = new GameObject("Mesh");
		goMesh.transform.parent = m_BodyTrm;
		goMesh.transform.localPosition = m_MeshTrm.transform.localPosition;
		// Placed at body's local position under Body, which is at the airplane origin, and turned
		// 270 degrees about X.
		goMesh.transform.localEulerAngles = new Vector3(270, 0, 0);

		MeshFilter meshFilter = goMesh.AddComponent<MeshFilter>();
		meshFilter.mesh = m_MeshTrm.GetComponent<MeshFilter>().mesh;

		// Added after the MeshFilter already holds body's mesh, so the collider can take that
		// shape.
		MeshCollider meshCollider = goMesh.AddComponent<MeshCollider>();
}

	private void AddEnginesCollider()
	{
		GameObject goLeft = new GameObject("Left");
		GameObject goRight = new GameObject("Right");

		goLeft.transform.parent = m_EnginesTrm;
		goRight.transform.parent = m_EnginesTrm;

		// BoxCollider keeps its default unit size, so localScale gives each box its size. Here
		// that is 0.5 wide, 0.5 high and 3 long, centred 1.9 left of the axis and 0.6 behind the
		// origin.
		BoxCollider colLeft = goLeft.AddComponent<BoxCollider>();
		goLeft.transform.localPosition = new Vector3(-1.9f, 0.55f, -0.6f);
		goLeft.transform.localEulerAngles = Vector3.zero;
		goLeft.transform.localScale = new Vector3(0.5f, 0.5f, 3.0f);

		BoxCollider colRight = goRight.AddComponent<BoxCollider>();
		goRight.transform.localPosition = new Vector3(1.9f, 0.55f, -0.6f);
		goRight.transform.localEulerAngles = Vector3.zero;
		goRight.transform.localScale = new Vector3(0.5f, 0.6f, 3.0f);
	}

	private void AddWheelsCollider()
	{
		GameObject goFront = new GameObject("Front");
		GameObject goBackLeft = new GameObject("Rear Left");
		GameObject goBackRight = new GameObject("Rear Right");

		goFront.transform.parent = m_WheelsTrm; 
		goBackLeft.transform.parent = m_WheelsTrm; 
		goBackRight.transform.parent = m_WheelsTrm; 

		// Same unit-box scheme: the nose box is 0.3 by 0.5 by 0.3 at 3.65 forward, and the two
		// rear boxes mirror each other at x = -1.05 and 1.05.
		BoxCollider colFront = goFront.AddComponent<BoxCollider>();
		goFront.transform.localPosition = new Vector3(0, 0.25f, 3.65f);
		goFront.transform.localEulerAngles = Vector3.zero;
		goFront.transform.localScale = new Vector3(0.3f, 0.5f, 0.3f);

		BoxCollider colBackLeft = goBackLeft.AddComponent<BoxCollider>();
		goBackLeft.transform.localPosition = new Vector3(-1.05f, 0.4f, -0.65f);
		goBackLeft.transform.localEulerAngles = Vector3.zero;
		goBackLeft.transform.localScale = new Vector3(0.4f, 0.8f, 0.4f);

		BoxCollider colBackRight = goBackRight.AddComponent<BoxCollider>();
		goBackRight.transform.localPosition = new Vector3(1.05f, 0.4f, -0.65f);
		goBackRight.transform.localEulerAngles = Vector3.zero;
		goBackRight.transform.localScale = new Vector3(0.4f, 0.8f, 0.4f);
	}

	/// <summary>
	/// Wraps wheelF in a new pivot at the wheel's old local position, then hangs wheelFL and
	/// wheelFR under wheelF. Moving or turning the pivot then carries all three wheels.
	/// </summary>
	private void FindWheelRoofFront()
	{
		Transform wheelFront = FindChild("wheelF");
		GameObject wheelF = new GameObject("wheel Roof F");
		wheelF.transform.parent = transform;
		wheelF.transform.localPosition = wheelFront.localPosition;  
		// Assigning parent keeps the world position, so the next line is needed to snap wheelF
		// onto the pivot origin.
		wheelFront.parent = wheelF.transform;
		wheelFront.localPosition = Vector3.zero;

		Transform wheelL = FindChild("wheelFL");
		Transform wheelR = FindChild("wheelFR");
		// These keep their world positions and only change parent, so they stay in place but now
		// follow wheelF.
		wheelL.parent = wheelFront;
		wheelR.parent = wheelFront;
	}
}
}
