/*
 * Builds the 737's runtime setup on top of AirplaneBackup. Init runs the base setup, sets the
 * type, then builds a "PhysicCollider" hierarchy: a mesh collider copied from the model's "body"
 * child, plus box colliders for the engines and wheels. It also moves the front wheel under a new
 * pivot. AddMinigames creates a "Minigames" child holding one stair minigame, and RemoveMinigames
 * destroys that child by name, so the two are called as a pair. GetAniName maps animation types to
 * the name strings this airplane uses.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
public class Airplane_737 : AirplaneBackup
{
	//------ Dat --------
    private Transform m_MeshTrm;   
    private Transform m_BodyTrm;
    private Transform m_EnginesTrm;
    private Transform m_WheelsTrm;

    // SPECIAL MINIGAMES
    private Transform m_MinigamesTrm;

	//------ Begin --------
	public Airplane_737 ()
	{
	}

	override public void Init ()
	{
		// The base setup runs first. The later steps look up model children named "body",
		// "wheelF", "wheelFL" and "wheelFR", and each call adds new objects, so running Init twice
		// would duplicate the collider hierarchy and the wheel pivot.
		base.Init ();

        m_Type = AirplaneType.JUMBO_737;

        AddPhysicCollider();
        FindWheelRoofFront();
	}

    private void AddPhysicCollider()
    {
        // Each group is zeroed in position and rotation under its parent, so the collider offsets
        // below are measured in the airplane's own local space.
        GameObject physicColliderGO = new GameObject("PhysicCollider");
        GameObject bodyGO = new GameObject("Body");
        GameObject enginesGO = new GameObject("Engines");
        GameObject wheelsGO = new GameObject("Wheels");

        physicColliderGO.transform.parent = this.transform;
        physicColliderGO.transform.localPosition = Vector3.zero;
        physicColliderGO.transform.localEulerAngles = Vector3.zero;

        bodyGO.transform.parent = physicColliderGO.transform;
        bodyGO.transform.localPosition = Vector3.zero;
        bodyGO.transform.localEulerAngles = Vector3.zero;

        enginesGO.transform.parent = physicColliderGO.transform;
        enginesGO.transform.localPosition = Vector3.zero;
        enginesGO.transform.localEulerAngles = Vector3.zero;

        wheelsGO.transform.parent = physicColliderGO.transform;
        wheelsGO.transform.localPosition = Vector3.zero;
        wheelsGO.transform.localEulerAngles = Vector3.zero;

        // "body" (lowercase) is the existing model child, not the "Body" group created above. The
        // four fields are assigned before the Add calls because those methods parent their objects
        // to these transforms.
        m_MeshTrm = this.transform.FindChild("body");
        m_BodyTrm = bodyGO.transform;
        m_EnginesTrm = enginesGO.transform;
        m_WheelsTrm = wheelsGO.transform;

        AddBodyCollider();
        AddEnginesCollider();
        AddWheelsCollider();
    }

    private void AddBodyCollider()
    {
        GameObject meshGO = new GameObject("Mesh");
        meshGO.transform.parent = m_BodyTrm;
        // Only the model's position is copied. The rotation is fixed at 270 degrees on x rather
        // than taken from the model.
        meshGO.transform.localPosition = m_MeshTrm.transform.localPosition;
        meshGO.transform.localEulerAngles = new Vector3(270f, 0f, 0f);
        MeshFilter meshFilter = meshGO.AddComponent<MeshFilter>();
        meshFilter.mesh = m_MeshTrm.GetComponent<MeshFilter>().mesh;

        MeshCollider meshCollider = meshGO.AddComponent<MeshCollider>();         
    }

    private void AddEnginesCollider()
    {
        GameObject leftGO = new GameObject("Left");
        GameObject rightGO = new GameObject("Right");

        leftGO.transform.parent = m_EnginesTrm;
        rightGO.transform.parent = m_EnginesTrm;

        // A default BoxCollider is a unit cube, so the scale sets its size. The left engine is 0.5
        // x 0.5 x 3, centred 1.9 units left and 0.6 back.
        leftGO.AddComponent<BoxCollider>();;
        leftGO.transform.localPosition = new Vector3(-1.9f, 0.55f, -0.6f);
        leftGO.transform.localEulerAngles = Vector3.zero;
        leftGO.transform.localScale = new Vector3(0.5f, 0.5f, 3f);

        rightGO.AddComponent<BoxCollider>();;
        rightGO.transform.localPosition = new Vector3(1.9f, 0.55f, -0.6f);
        rightGO.transform.localEulerAngles = Vector3.zero;
        // The right engine mirrors the left in x, but its y scale is 0.6 against the left's 0.5.
        rightGO.transform.localScale = new Vector3(0.5f, 0.6f, 3f);
    }

    private void AddWheelsCollider()
    {
        GameObject frontGO = new GameObject("Front");
        GameObject rearLeftGO = new GameObject("Rear Left");
        GameObject rearRightGO = new GameObject("Rear Right");

        frontGO.transform.parent = m_WheelsTrm;
        rearLeftGO.transform.parent = m_WheelsTrm;
        rearRightGO.transform.parent = m_WheelsTrm;

        frontGO.AddComponent<BoxCollider>();;
        frontGO.transform.localPosition = new Vector3(0f, 0.25f, 3.65f);
        frontGO.transform.localEulerAngles = Vector3.zero;
        frontGO.transform.localScale = new Vector3(0.3f, 0.5f, 0.3f);

        rearLeftGO.AddComponent<BoxCollider>();;
        rearLeftGO.transform.localPosition = new Vector3(-1.05f, 0.4f, -0.65f);
        rearLeftGO.transform.localEulerAngles = Vector3.zero;
        rearLeftGO.transform.localScale = new Vector3(0.4f, 0.8f, 0.4f);

        rearRightGO.AddComponent<BoxCollider>();;
        rearRightGO.transform.localPosition = new Vector3(1.05f, 0.4f, -0.65f);
        rearRightGO.transform.localEulerAngles = Vector3.zero;
        rearRightGO.transform.localScale = new Vector3(0.4f, 0.8f, 0.4f);
    }

    private void FindWheelRoofFront()
    {
        Transform wheelF = FindChild("wheelF");

        // The new pivot takes wheelF's local position, and wheelF then sits at the pivot's origin.
        // Turning the pivot therefore turns the front gear about that point.
        GameObject wheelRoofF = new GameObject("wheel Roof F");
        wheelRoofF.transform.parent = this.transform;
        wheelRoofF.transform.localPosition = wheelF.localPosition;

        wheelF.parent = wheelRoofF.transform;
        wheelF.localPosition = Vector3.zero;

        Transform wheelFL = FindChild("wheelFL");
        Transform wheelFR = FindChild("wheelFR");

        // wheelFL and wheelFR become children of wheelF, so they follow its movement and the
        // pivot's.
        wheelFL.parent = wheelF;
        wheelFR.parent = wheelF;
    }

    //------ SPECIAL MINIGAME --------
    public override void AddMinigames()
    {
        GameObject minigamesGO = new GameObject("Minigames");
        minigamesGO.transform.parent = this.transform;
        
        minigamesGO.transform.localPosition = Vector3.zero;
        minigamesGO.transform.localEulerAngles = Vector3.zero;

        m_MinigamesTrm = minigamesGO.transform;

        // One stair, near the front on the left (x = -1) and turned 90 degrees about y.
        AddStair(new Vector3(-1f, 0.5f, 3.3f), new Vector3(0f, 90f, 0f), Vector3.one);
    }

    public override void RemoveMinigames()
    {
        // If AddMinigames was never called, FindChild returns null and .gameObject throws. Destroy
        // is deferred to the end of the frame, so the old child still exists until then.
        GameObject minigamesGO = this.transform.FindChild("Minigames").gameObject;
        Destroy(minigamesGO);
    }

    private void AddStair
    (
        Vector3 position,
        Vector3 rotation,
        Vector3 scale
    )
    {
        GameObject stairGo = new GameObject("Stair");
        GameObject fixCamGO = new GameObject("FixCam");
        GameObject lookAtGO = new GameObject("LookAt");
        GameObject skinPosGo = new GameObject("SkinPos");
        GameObject tipsPosGo = new GameObject("TipsPos");
        GameObject triggerGo = new GameObject("Trigger");

        stairGo.transform.parent = m_MinigamesTrm.transform;
        fixCamGO.transform.parent = stairGo.transform;
        lookAtGO.transform.parent = stairGo.transform;
        skinPosGo.transform.parent = stairGo.transform;
        tipsPosGo.transform.parent = stairGo.transform;
        triggerGo.transform.parent = stairGo.transform;

        fixCamGO.transform.localPosition = new Vector3(6.2f, 2.7f, -7.2f);
        fixCamGO.transform.localEulerAngles = new Vector3(14f, 320f, 0f);
        // These counter-rotate the stair's yaw. With rotation.y = 90 they get 270 locally, which
        // gives 360 in total, back to the airplane's heading. tipsPos below does the same.
        lookAtGO.transform.localEulerAngles = new Vector3(0f, 360f - rotation.y, 0f);
        skinPosGo.transform.localPosition = new Vector3(0.6f, -0.5f, 0f);
        skinPosGo.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
        tipsPosGo.transform.localEulerAngles = new Vector3(0f, 360f - rotation.y, 0f);

        triggerGo.AddComponent<BoxCollider>();

        stairGo.transform.localPosition = position;
        stairGo.transform.localEulerAngles = rotation;
        stairGo.transform.localScale = scale;

        // The trigger is given an angle check with 10 as its meet-angle range.
        MinigameTrigger trigger = triggerGo.AddComponent<MinigameTrigger>();
        trigger.m_Target = TriggerPoint.Type.STAIR;
        trigger.m_CheckAngle = true;
        trigger.m_MeetAngleRange = 10f;

        MinigameStair stair = stairGo.AddComponent<MinigameStair>();
        stair.airplane = this;
        stair.m_FixCam = fixCamGO.transform;
        stair.m_LookAt = lookAtGO.transform;
        stair.m_SkinPos = skinPosGo.transform;
        stair.m_TipsPos = tipsPosGo.transform;
        stair.m_Trigger = trigger;
        stair.operation = this.operation;
        // Init runs last, after every reference and the operation have been assigned.
        stair.Init();
    }

    public override string GetAniName(AirplaneAniType type)
    {
        // The returned strings must match exactly. "passenger" is lowercase while the others are
        // capitalised. Any other type yields an empty string.
        switch (type)
        {
            case AirplaneAniType.CARGO:
                return "Cargo";
            case AirplaneAniType.CATERING:
                return "Catering";
            case AirplaneAniType.PASSENGER:
                return "passenger";
            default:
                break;
        }

        return string.Empty;
    }
}
}
