/*
 * Builds the jumbo airplane's runtime hierarchy and its door animations. Init sets the type,
 * creates a PhysicCollider branch with a collider shaped like the "747" model plus box colliders
 * for four engines and two gear sets, then wraps the front gear under an empty pivot.
 * AddMinigames, called separately, fills a "Minigames" node with eleven station nodes, each
 * holding camera, look-at, skin and tips anchors, a trigger collider and a minigame component
 * wired to this airplane and then initialised; RemoveMinigames destroys that node. The station
 * builders read m_MinigamesTrm, so AddMinigames must create it before calling them. OpenDoor and
 * CloseDoor play one clip per task type forward or in reverse.
 */
#region

using UnityEngine;
using Airport2015.Gameplay.Mission;

#endregion

namespace Airport2015.Gameplay
{
    /// <summary>
    /// Overrides Init, AddMinigames, RemoveMinigames, OpenDoor and CloseDoor of AirplaneBackup and
    /// fills them with coordinates fixed for this model.
    /// </summary>
    public class Airplane_747 : AirplaneBackup
    {
        #region MEMBER
        /// <summary>
        /// The model child named "747", found directly under the airplane; AddBodyCollider reads
        /// its MeshFilter.
        /// </summary>
        Transform m_747Trm;
        /// <summary>
        /// Containers under the generated PhysicCollider node, set in AddPhysicCollider and then
        /// filled by the three collider builders.
        /// </summary>
        Transform m_BodyTrm;
        Transform m_EnginesTrm;
        Transform m_WheelsTrm;

        /// <summary>
        /// Set by AddMinigames; every station builder parents its node under it, so it must be
        /// assigned before any of them runs.
        /// </summary>
        Transform m_MinigamesTrm;
        #endregion

        #region CONSTRUCT
        #endregion

        #region PUBLIC

        /// <summary>
        /// Every step after the base call looks up model children by name directly under this
        /// transform, so the prefab needs "747" with a MeshFilter, "wheel Roof F", "wheelFL" and
        /// "wheelFR" as direct children. A missing one makes FindChild return null and the next
        /// member access throws.
        /// </summary>
        public override void Init()
        {
            // Runs first, so the type assignment below wins over any value the base sets.
            base.Init();

            m_Type = AirplaneType.JUMBO_747;

            AddPhysicCollider();
            // Called once here; a second call would wrap the already-wrapped node again.
            FindWheelRoofFront();
        }
        #endregion

        #region PRIVATE
        /// <summary>
        /// Every node is created at the world origin, and parenting through the transform.parent
        /// property keeps that world pose, so each local position and rotation is zeroed after
        /// parenting. Without that the branch would sit offset by the airplane's own placement.
        /// </summary>
        void AddPhysicCollider()
        {
            GameObject physicColliderNode = new GameObject("PhysicCollider");
            GameObject bodyNode = new GameObject("Body");
            GameObject enginesNode = new GameObject("Engines");
            GameObject wheelsNode = new GameObject("Wheels");

            physicColliderNode.transform.parent = transform;
            physicColliderNode.transform.localPosition = Vector3.zero;
            physicColliderNode.transform.localEulerAngles = Vector3.zero;

            bodyNode.transform.parent = physicColliderNode.transform;
            bodyNode.transform.localPosition = Vector3.zero;
            bodyNode.transform.localEulerAngles = Vector3.zero;

            enginesNode.transform.parent = physicColliderNode.transform;
            enginesNode.transform.localPosition = Vector3.zero;
            enginesNode.transform.localEulerAngles = Vector3.zero;

            wheelsNode.transform.parent = physicColliderNode.transform;
            wheelsNode.transform.localPosition = Vector3.zero;
            wheelsNode.transform.localEulerAngles = Vector3.zero;

            // Looked up directly under the airplane, not under PhysicCollider, and assigned before
            // AddBodyCollider runs, since that method reads its mesh.
            m_747Trm = transform.FindChild("747");
            m_BodyTrm = bodyNode.transform;
            m_EnginesTrm = enginesNode.transform;
            m_WheelsTrm = wheelsNode.transform;

            // The three builders rely on the container fields assigned just above.
            AddBodyCollider();
            AddEnginesCollider();
            AddWheelsCollider();
        }

        /// <summary>
        /// Gives the body a collider shaped like the model itself: a "Mesh" child under Body gets
        /// the model's mesh in its own MeshFilter plus a MeshCollider. The 270° X tilt (the same as
        /// -90°) sits on this child only, leaving Body unrotated.
        /// </summary>
        void AddBodyCollider()
        {
            GameObject mesh = new GameObject("Mesh");

            mesh.transform.parent = m_BodyTrm;
            mesh.transform.localPosition = Vector3.zero;
            mesh.transform.localEulerAngles = new Vector3(270, 0, 0);

            MeshFilter meshFilter = mesh.AddComponent<MeshFilter>();
            meshFilter.mesh = m_747Trm.GetComponent<MeshFilter>().mesh;

            // Added only after the MeshFilter holds the mesh, because a MeshCollider added to an
            // object with a filled MeshFilter takes that mesh as its shape; swapping the two steps
            // would leave the collider without one.
            MeshCollider meshCollider = mesh.AddComponent<MeshCollider>();
        }

        /// <summary>
        /// Places four boxes mirrored across the airplane's X axis: the far pair at x ±8.8, z -7.5
        /// and the near pair at x ±5, z -5, all 1.1 up. A BoxCollider on an empty object starts as
        /// a unit cube, so each node's localScale (1, 1, 2.5) is the box's size in Engines' space:
        /// 1 wide, 1 high, 2.5 long along Z.
        /// </summary>
        void AddEnginesCollider()
        {
            GameObject node1 = new GameObject("Left_Far");
            GameObject node2 = new GameObject("Left_Near");
            GameObject node3 = new GameObject("Right_Far");
            GameObject node4 = new GameObject("Right_Near");

            node1.transform.parent = m_EnginesTrm;
            node2.transform.parent = m_EnginesTrm;
            node3.transform.parent = m_EnginesTrm;
            node4.transform.parent = m_EnginesTrm;

            node1.AddComponent<BoxCollider>();
            node1.transform.localPosition = new Vector3(-8.8f, 1.1f, -7.5f);
            node1.transform.localEulerAngles = new Vector3(0, 0, 0);
            node1.transform.localScale = new Vector3(1, 1, 2.5f);

            node2.AddComponent<BoxCollider>();
            node2.transform.localPosition = new Vector3(-5, 1.1f, -5);
            node2.transform.localEulerAngles = new Vector3(0, 0, 0);
            node2.transform.localScale = new Vector3(1, 1, 2.5f);

            node3.AddComponent<BoxCollider>();
            node3.transform.localPosition = new Vector3(8.8f, 1.1f, -7.5f);
            node3.transform.localEulerAngles = new Vector3(0, 0, 0);
            node3.transform.localScale = new Vector3(1, 1, 2.5f);

            node4.AddComponent<BoxCollider>();
            node4.transform.localPosition = new Vector3(5, 1.1f, -5);
            node4.transform.localEulerAngles = new Vector3(0, 0, 0);
            node4.transform.localScale = new Vector3(1, 1, 2.5f);
        }

        /// <summary>
        /// Front box at z 4.4 sized 0.7×1×1 and rear box at z -6.8 sized 4.5×1×1.5, both centred on
        /// x 0 and 0.5 up. As with the engines, localScale is the box size because each BoxCollider
        /// starts as a unit cube.
        /// </summary>
        void AddWheelsCollider()
        {
            GameObject node1 = new GameObject("Front");
            GameObject node2 = new GameObject("Rear");

            node1.transform.parent = m_WheelsTrm;
            node2.transform.parent = m_WheelsTrm;

            node1.AddComponent<BoxCollider>();
            node1.transform.localPosition = new Vector3(0, 0.5f, 4.4f);
            node1.transform.localEulerAngles = new Vector3(0, 0, 0);
            node1.transform.localScale = new Vector3(0.7f, 1, 1);

            node2.AddComponent<BoxCollider>();
            node2.transform.localPosition = new Vector3(0, 0.5f, -6.8f);
            node2.transform.localEulerAngles = new Vector3(0, 0, 0);
            node2.transform.localScale = new Vector3(4.5f, 1, 1.5f);
        }

        /// <summary>
        /// 把wheel roof F轉至空節點的子節點
        /// </summary>
        void FindWheelRoofFront()
        {
            // Must run before the same-named empty node is created below; until the model node is
            // moved, two direct children share this name.
            Transform wheelRoofF = transform.FindChild("wheel Roof F");
            // Shares the model node's name, so once the model node is moved under it, a
            // direct-child lookup for "wheel Roof F" on the airplane finds this wrapper instead.
            GameObject parentTmp = new GameObject("wheel Roof F");

            // The wrapper starts at the world origin and parenting keeps that pose. Only its local
            // position is then copied from the model node, so it stands where the model node stood
            // relative to the airplane; rotation and scale stay as the parenting left them.
            parentTmp.transform.parent = transform;
            parentTmp.transform.localPosition = wheelRoofF.localPosition;

            // Reparenting keeps the model node's world pose. Zeroing its local position then puts
            // it on the wrapper's origin, its former spot, so it doesn't visibly move.
            wheelRoofF.parent = parentTmp.transform;
            wheelRoofF.localPosition = Vector3.zero;

            // Both wheels keep their world pose while being moved under the model node, and from
            // then on they follow any motion of that node.
            Transform FL = transform.FindChild("wheelFL");
            Transform FR = transform.FindChild("wheelFR");
            FL.parent = wheelRoofF;
            FR.parent = wheelRoofF;
        }

        #region MINIGAME
        /// <summary>
        /// Each builder takes a position, Euler rotation and scale in the container's space, which
        /// is aligned with the airplane because the container's local position and rotation are
        /// zeroed. Calling this twice without RemoveMinigames creates a second container and points
        /// m_MinigamesTrm at the new one.
        /// </summary>
        public override void AddMinigames()
        {
            GameObject minigamesNode = new GameObject("Minigames");
            minigamesNode.transform.parent = transform;
            minigamesNode.transform.localPosition = Vector3.zero;
            minigamesNode.transform.localEulerAngles = Vector3.zero;
            m_MinigamesTrm = minigamesNode.transform;

            // The scale (5, 1, 5) scales the whole station, so its trigger box becomes 5×1×5 and
            // its anchors' offsets grow too. The camera's local (6.2, 2.7, -7.2) becomes (31, 2.7,
            // -36) from the node, and with the node at (0, 0.5, 8) and yaw 0 it lands at (31, 3.2,
            // -28).
            AddFollow(
                new Vector3(0f, 0.5f, 8f),
                new Vector3(0, 0, 0),
                new Vector3(5, 1, 5)
                );
            // The four de-icing calls are two pairs with the same inputs and opposite sides. For
            // Left, AddDeice flips x and yaw, so (7.8, 0.5, -5.1) at yaw 40 becomes (-7.8, 0.5,
            // -5.1) at yaw -40. The second pair likewise lands at x ±6.4 with yaw ±30. Scale x 12
            // stretches the trigger 12 long along the node's X.
            AddDeice(
                new Vector3(7.8f, 0.5f, -5.1f),
                new Vector3(0, 40, 0),
                new Vector3(12, 1, 1),
                RelativeDirection.Left
                );
            AddDeice(
                new Vector3(6.4f, 0.5f, -11.3f),
                new Vector3(0, 30, 0),
                new Vector3(8.7f, 1, 1),
                RelativeDirection.Left
                );
            AddDeice(
                new Vector3(7.8f, 0.5f, -5.1f),
                new Vector3(0, 40, 0),
                new Vector3(12f, 1, 1),
                RelativeDirection.Right
                );
            AddDeice(
                new Vector3(6.4f, 0.5f, -11.3f),
                new Vector3(0, 30, 0),
                new Vector3(8.7f, 1, 1),
                RelativeDirection.Right
                );
            // From here on every station uses unit scale, so anchor offsets are in plain units of
            // the container's space.
            AddLoader(
                new Vector3(1.7f, 0.5f, 1.9f),
                new Vector3(0, -90, 0),
                Vector3.one
                );
            AddPushback(
                new Vector3(0f, 0f, 5.5f),
                new Vector3(0, 0, 0),
                Vector3.one
                );
            AddOil(
                new Vector3(6.3f, 0f, -8f),
                new Vector3(0, 40, 0),
                Vector3.one
                );
            AddStair(
                new Vector3(-1.8f, 0.5f, 3.4f),
                new Vector3(0, 90, 0),
                Vector3.one
                );
            AddEleDolly(
                new Vector3(2f, 0f, 5.5f),
                new Vector3(0, 0, 0),
                Vector3.one
                );
            AddFood(
                new Vector3(1.8f, 0f, 3.35f),
                new Vector3(0, -90, 0),
                Vector3.one
                );
            AddJetBridge(
                new Vector3(-1.9f, 2f, 3.35f),
                new Vector3(0, 90, 0),
                Vector3.one
                );
        }

        /// <summary>
        /// Requires a "Minigames" child; without one FindChild returns null and .gameObject throws.
        /// Unity's Destroy takes effect at the end of the frame, so within the same frame FindChild
        /// can still return this node, and m_MinigamesTrm keeps pointing at it afterwards.
        /// </summary>
        public override void RemoveMinigames()
        {
            GameObject minigamesNode = transform.FindChild("Minigames").gameObject;
            GameObject.Destroy(minigamesNode);
        }

        /// <summary>
        /// Sets the pattern every station builder follows: a named node with FixCam, LookAt,
        /// SkinPos, TipsPos and Trigger children, then a component wired to them and initialised.
        /// The children are parented while the station node still sits at the world origin with
        /// identity rotation and unit scale, so a child whose local values are never set, such as
        /// Trigger's position here, stays on the node's origin.
        /// </summary>
        void AddFollow(Vector3 position, Vector3 rotation, Vector3 scale)
        {
            GameObject followNode = new GameObject("Follow");
            GameObject fixCamNode = new GameObject("FixCam");
            GameObject lookAtNode = new GameObject("LookAt");
            GameObject skinPosNode = new GameObject("SkinPos");
            GameObject tipsPosNode = new GameObject("TipsPos");
            GameObject triggerNode = new GameObject("Trigger");
            // Throws if m_MinigamesTrm was never set, so this only works when called from
            // AddMinigames.
            followNode.transform.parent = m_MinigamesTrm.transform;
            fixCamNode.transform.parent = followNode.transform;
            lookAtNode.transform.parent = followNode.transform;
            skinPosNode.transform.parent = followNode.transform;
            tipsPosNode.transform.parent = followNode.transform;
            triggerNode.transform.parent = followNode.transform;

            // FixCam uses fixed local values, so it turns and scales with the node; several
            // stations reuse this same offset and angle pair.
            fixCamNode.transform.localPosition = new Vector3(6.2f, 2.7f, -7.2f);
            fixCamNode.transform.localEulerAngles = new Vector3(14, 320, 0);
            // LookAt and TipsPos get yaw 360 - rotation.y, which cancels the node's own yaw so
            // they keep the airplane's heading; here yaw 0 gives 360, the same as 0.
            lookAtNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);
            skinPosNode.transform.localPosition = new Vector3(0.6f, -0.5f, 0);
            skinPosNode.transform.localEulerAngles = new Vector3(0, 0, 0);
            tipsPosNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);

            // The box sits on the Trigger child and takes the station node's scale as its size.
            triggerNode.AddComponent<BoxCollider>();

            // The node's own transform is set last; because the children hold local values, the
            // order doesn't change where they end up.
            followNode.transform.localPosition = position;
            followNode.transform.localEulerAngles = rotation;
            followNode.transform.localScale = scale;

            MinigameTrigger trigger = triggerNode.AddComponent<MinigameTrigger>();
            trigger.m_Target = TriggerPoint.Type.FOLLOW;
            // Follow turns angle checking off. Loader, Pushback, Stair, Food and JetBridge turn it
            // on with a range of 10; Deice and Oil leave both at the component's defaults.
            trigger.m_CheckAngle = false;

            MinigameFollow follow = followNode.AddComponent<MinigameFollow>();
            follow.airplane = this;
            follow.m_FixCam = fixCamNode.transform;
            follow.m_LookAt = lookAtNode.transform;
            follow.m_SkinPos = skinPosNode.transform;
            follow.m_TipsPos = tipsPosNode.transform;
            follow.m_Trigger = trigger;
            follow.operation = this.operation;
            // Init is called only after every reference above has been assigned.
            follow.Init();
        }

        /// <summary>
        /// One set of coordinates serves both sides: d is -1 for Left and 1 for Right, and both x
        /// and yaw are multiplied by it. Any other direction leaves d at 0, which puts the node at
        /// x 0 with yaw 0 and gives SkinPos yaw 0.
        /// </summary>
        void AddDeice(Vector3 position, Vector3 rotation, Vector3 scale, RelativeDirection direction)
        {
            GameObject deiceNode = new GameObject("Deice");
            GameObject fixCamNode = new GameObject("FixCam");
            GameObject lookAtNode = new GameObject("LookAt");
            GameObject skinPosNode = new GameObject("SkinPos");
            GameObject tipsPosNode = new GameObject("TipsPos");
            GameObject triggerNode = new GameObject("Trigger");
            deiceNode.transform.parent = m_MinigamesTrm.transform;
            fixCamNode.transform.parent = deiceNode.transform;
            lookAtNode.transform.parent = deiceNode.transform;
            skinPosNode.transform.parent = deiceNode.transform;
            tipsPosNode.transform.parent = deiceNode.transform;
            triggerNode.transform.parent = deiceNode.transform;

            int d = 0;

            switch (direction)
            {
                case RelativeDirection.Left:
                    d = -1;
                    break;
                case RelativeDirection.Right:
                    d = 1;
                    break;
            }

            // Vector3 is a struct, so flipping these parameters doesn't touch the caller's values;
            // AddMinigames can pass the same literals for both sides.
            position.x = d * position.x;

            rotation.y = d * rotation.y;


            fixCamNode.transform.localPosition = Vector3.zero;
            // For Left with yaw 40, the node gets -40 and these children get 360 - (-40) = 400,
            // the same as 40, cancelling it. For Right the node gets 40 and the children 320, the
            // same as -40.
            fixCamNode.transform.localEulerAngles = new Vector3(0f, 360 - rotation.y, 0f);
            lookAtNode.transform.localPosition = Vector3.zero;
            lookAtNode.transform.localEulerAngles = new Vector3(0f, 360 - rotation.y, 0f);
            skinPosNode.transform.localPosition = Vector3.zero;
            // Yaw -90·d gives +90 on the Left side and -90 on the Right, so the skin anchor turns
            // opposite ways on the two sides.
            skinPosNode.transform.localEulerAngles = new Vector3(0f, -90f * d, 0f);
            tipsPosNode.transform.localPosition = Vector3.zero;
            tipsPosNode.transform.localEulerAngles = new Vector3(0f, 360 - rotation.y, 0f);
            triggerNode.transform.localPosition = Vector3.zero;

            triggerNode.AddComponent<BoxCollider>();

            deiceNode.transform.localPosition = position;
            deiceNode.transform.localEulerAngles = rotation;
            deiceNode.transform.localScale = scale;

            MinigameTrigger trigger = triggerNode.AddComponent<MinigameTrigger>();
            trigger.m_Target = TriggerPoint.Type.DEICE;

            MinigameDeice deice = deiceNode.AddComponent<MinigameDeice>();
            deice.airplane = this;
            deice.m_FixCam = fixCamNode.transform;
            deice.m_LookAt = lookAtNode.transform;
            deice.m_SkinPos = skinPosNode.transform;
            deice.m_TipsPos = tipsPosNode.transform;
            deice.m_Trigger = trigger;
            deice.operation = this.operation;
            deice.Init();
        }

        /// <summary>
        /// The caller's yaw -90 gives LookAt and TipsPos 360 - (-90) = 450, the same as 90,
        /// cancelling the node's turn. SkinPos sits 0.5 down and 0.7 back along the node's Z.
        /// </summary>
        void AddLoader(Vector3 position, Vector3 rotation, Vector3 scale)
        {
            GameObject loaderNode = new GameObject("Loader");
            GameObject fixCamNode = new GameObject("FixCam");
            GameObject lookAtNode = new GameObject("LookAt");
            GameObject skinPosNode = new GameObject("SkinPos");
            GameObject tipsPosNode = new GameObject("TipsPos");
            GameObject triggerNode = new GameObject("Trigger");
            loaderNode.transform.parent = m_MinigamesTrm.transform;
            fixCamNode.transform.parent = loaderNode.transform;
            lookAtNode.transform.parent = loaderNode.transform;
            skinPosNode.transform.parent = loaderNode.transform;
            tipsPosNode.transform.parent = loaderNode.transform;
            triggerNode.transform.parent = loaderNode.transform;

            fixCamNode.transform.localPosition = new Vector3(6.2f, 2.7f, -7.2f);
            fixCamNode.transform.localEulerAngles = new Vector3(14, 320, 0);
            lookAtNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);
            skinPosNode.transform.localPosition = new Vector3(0f, -0.5f, -0.7f);
            skinPosNode.transform.localEulerAngles = new Vector3(0, 0, 0);
            tipsPosNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);

            triggerNode.AddComponent<BoxCollider>();

            loaderNode.transform.localPosition = position;
            loaderNode.transform.localEulerAngles = rotation;
            loaderNode.transform.localScale = scale;

            MinigameTrigger trigger = triggerNode.AddComponent<MinigameTrigger>();
            trigger.m_Target = TriggerPoint.Type.LOADER;
            trigger.m_CheckAngle = true;
            // MinigameTrigger is what interprets this range value.
            trigger.m_MeetAngleRange = 10;

            MinigameLoader loader = loaderNode.AddComponent<MinigameLoader>();
            loader.airplane = this;
            loader.m_FixCam = fixCamNode.transform;
            loader.m_LookAt = lookAtNode.transform;
            loader.m_SkinPos = skinPosNode.transform;
            loader.m_TipsPos = tipsPosNode.transform;
            loader.m_Trigger = trigger;
            loader.operation = this.operation;
            loader.Init();
        }

        /// <summary>
        /// Unlike the shared offset, the camera sits 1 up at the node's own origin and looks along
        /// its Z. SkinPos is 1.5 ahead along Z, so with the node at (0, 0, 5.5) and yaw 0 it lands
        /// at (0, 0, 7) in the container.
        /// </summary>
        void AddPushback(Vector3 position, Vector3 rotation, Vector3 scale)
        {
            GameObject pushbackNode = new GameObject("Pushback");
            GameObject fixCamNode = new GameObject("FixCam");
            GameObject lookAtNode = new GameObject("LookAt");
            GameObject skinPosNode = new GameObject("SkinPos");
            GameObject tipsPosNode = new GameObject("TipsPos");
            GameObject triggerNode = new GameObject("Trigger");
            pushbackNode.transform.parent = m_MinigamesTrm.transform;
            fixCamNode.transform.parent = pushbackNode.transform;
            lookAtNode.transform.parent = pushbackNode.transform;
            skinPosNode.transform.parent = pushbackNode.transform;
            tipsPosNode.transform.parent = pushbackNode.transform;
            triggerNode.transform.parent = pushbackNode.transform;

            fixCamNode.transform.localPosition = new Vector3(0f, 1f, 0f);
            fixCamNode.transform.localEulerAngles = new Vector3(0, 0, 0);
            lookAtNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);
            skinPosNode.transform.localPosition = new Vector3(0, 0, 1.5f);
            skinPosNode.transform.localEulerAngles = new Vector3(0, 0, 0);
            tipsPosNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);

            triggerNode.AddComponent<BoxCollider>();

            pushbackNode.transform.localPosition = position;
            pushbackNode.transform.localEulerAngles = rotation;
            pushbackNode.transform.localScale = scale;

            MinigameTrigger trigger = triggerNode.AddComponent<MinigameTrigger>();
            trigger.m_Target = TriggerPoint.Type.PUSHBACK;
            trigger.m_CheckAngle = true;
            trigger.m_MeetAngleRange = 10;

            MinigamePushback pushback = pushbackNode.AddComponent<MinigamePushback>();
            pushback.airplane = this;
            pushback.m_FixCam = fixCamNode.transform;
            pushback.m_LookAt = lookAtNode.transform;
            pushback.m_SkinPos = skinPosNode.transform;
            pushback.m_TipsPos = tipsPosNode.transform;
            pushback.m_Trigger = trigger;
            pushback.operation = this.operation;
            pushback.Init();
        }

        /// <summary>
        /// Uses its own camera offset (1.8, 0.3, -1.6) with pitch -7, which tilts it slightly
        /// upward. With the node at yaw 40, the camera's local yaw -50 gives a net -10 from the
        /// airplane's heading; SkinPos's -90 gives a net -50.
        /// </summary>
        void AddOil(Vector3 position, Vector3 rotation, Vector3 scale)
        {
            GameObject oilNode = new GameObject("Oil");
            GameObject fixCamNode = new GameObject("FixCam");
            GameObject lookAtNode = new GameObject("LookAt");
            GameObject skinPosNode = new GameObject("SkinPos");
            GameObject tipsPosNode = new GameObject("TipsPos");
            GameObject triggerNode = new GameObject("Trigger");
            oilNode.transform.parent = m_MinigamesTrm.transform;
            fixCamNode.transform.parent = oilNode.transform;
            lookAtNode.transform.parent = oilNode.transform;
            skinPosNode.transform.parent = oilNode.transform;
            tipsPosNode.transform.parent = oilNode.transform;
            triggerNode.transform.parent = oilNode.transform;

            fixCamNode.transform.localPosition = new Vector3(1.8f, 0.3f, -1.6f);
            fixCamNode.transform.localEulerAngles = new Vector3(-7f, -50, 0f);
            lookAtNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);
            skinPosNode.transform.localPosition = new Vector3(0.6f, -0.5f, 0);
            skinPosNode.transform.localEulerAngles = new Vector3(0, -90, 0);
            tipsPosNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);

            triggerNode.AddComponent<BoxCollider>();

            oilNode.transform.localPosition = position;
            oilNode.transform.localEulerAngles = rotation;
            oilNode.transform.localScale = scale;

            MinigameTrigger trigger = triggerNode.AddComponent<MinigameTrigger>();
            trigger.m_Target = TriggerPoint.Type.OIL;

            MinigameOil oil = oilNode.AddComponent<MinigameOil>();
            // Of the builders in this class, only Oil, Food and JetBridge hand over this
            // airplane's world reference.
            oil.world = this.world;
            oil.airplane = this;
            oil.m_FixCam = fixCamNode.transform;
            oil.m_LookAt = lookAtNode.transform;
            oil.m_SkinPos = skinPosNode.transform;
            oil.m_TipsPos = tipsPosNode.transform;
            oil.m_Trigger = trigger;
            oil.operation = this.operation;
            oil.Init();
        }

        /// <summary>
        /// The node's yaw 90 gives LookAt and TipsPos 270, the same as -90, cancelling it, and
        /// SkinPos's local -90 likewise nets to 0 from the airplane's heading.
        /// </summary>
        void AddStair(Vector3 position, Vector3 rotation, Vector3 scale)
        {
            GameObject stairNode = new GameObject("Stair");
            GameObject fixCamNode = new GameObject("FixCam");
            GameObject lookAtNode = new GameObject("LookAt");
            GameObject skinPosNode = new GameObject("SkinPos");
            GameObject tipsPosNode = new GameObject("TipsPos");
            GameObject triggerNode = new GameObject("Trigger");
            stairNode.transform.parent = m_MinigamesTrm.transform;
            fixCamNode.transform.parent = stairNode.transform;
            lookAtNode.transform.parent = stairNode.transform;
            skinPosNode.transform.parent = stairNode.transform;
            tipsPosNode.transform.parent = stairNode.transform;
            triggerNode.transform.parent = stairNode.transform;

            fixCamNode.transform.localPosition = new Vector3(6.2f, 2.7f, -7.2f);
            fixCamNode.transform.localEulerAngles = new Vector3(14, 320, 0);
            lookAtNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);
            skinPosNode.transform.localPosition = new Vector3(0.6f, -0.5f, 0);
            skinPosNode.transform.localEulerAngles = new Vector3(0, -90, 0);
            tipsPosNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);

            triggerNode.AddComponent<BoxCollider>();

            stairNode.transform.localPosition = position;
            stairNode.transform.localEulerAngles = rotation;
            stairNode.transform.localScale = scale;

            MinigameTrigger trigger = triggerNode.AddComponent<MinigameTrigger>();
            trigger.m_Target = TriggerPoint.Type.STAIR;
            trigger.m_CheckAngle = true;
            trigger.m_MeetAngleRange = 10;

            MinigameStair stair = stairNode.AddComponent<MinigameStair>();
            stair.airplane = this;
            stair.m_FixCam = fixCamNode.transform;
            stair.m_LookAt = lookAtNode.transform;
            stair.m_SkinPos = skinPosNode.transform;
            stair.m_TipsPos = tipsPosNode.transform;
            stair.m_Trigger = trigger;
            stair.operation = this.operation;
            stair.Init();
        }

        /// <summary>
        /// With unit scale and yaw 0, SkinPos's local (0.6, -0.5, 0) lands at (2.6, -0.5, 5.5) in
        /// the container.
        /// </summary>
        void AddEleDolly(Vector3 position, Vector3 rotation, Vector3 scale)
        {
            GameObject eleDollyNode = new GameObject("EleDolly");
            GameObject fixCamNode = new GameObject("FixCam");
            GameObject lookAtNode = new GameObject("LookAt");
            GameObject skinPosNode = new GameObject("SkinPos");
            GameObject tipsPosNode = new GameObject("TipsPos");
            GameObject triggerNode = new GameObject("Trigger");

            eleDollyNode.transform.parent = m_MinigamesTrm.transform;
            fixCamNode.transform.parent = eleDollyNode.transform;
            lookAtNode.transform.parent = eleDollyNode.transform;
            skinPosNode.transform.parent = eleDollyNode.transform;
            tipsPosNode.transform.parent = eleDollyNode.transform;
            triggerNode.transform.parent = eleDollyNode.transform;

            fixCamNode.transform.localPosition = new Vector3(6.2f, 2.7f, -7.2f);
            fixCamNode.transform.localEulerAngles = new Vector3(14, 320, 0);
            lookAtNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);
            skinPosNode.transform.localPosition = new Vector3(0.6f, -0.5f, 0);
            skinPosNode.transform.localEulerAngles = new Vector3(0, 0, 0);
            tipsPosNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);

            triggerNode.AddComponent<BoxCollider>();

            eleDollyNode.transform.localPosition = position;
            eleDollyNode.transform.localEulerAngles = rotation;
            eleDollyNode.transform.localScale = scale;

            MinigameTrigger trigger = triggerNode.AddComponent<MinigameTrigger>();
            trigger.m_Target = TriggerPoint.Type.ELECTRICITY_DOLLY;
            trigger.m_CheckAngle = false;

            MinigameEleDolly eleDolly = eleDollyNode.AddComponent<MinigameEleDolly>();
            eleDolly.airplane = this;
            eleDolly.m_FixCam = fixCamNode.transform;
            eleDolly.m_LookAt = lookAtNode.transform;
            eleDolly.m_SkinPos = skinPosNode.transform;
            eleDolly.m_TipsPos = tipsPosNode.transform;
            eleDolly.m_Trigger = trigger;
            eleDolly.operation = this.operation;
            eleDolly.Init();

            // Moves the station to Unity's built-in Ignore Raycast layer, which raycasts skip
            // under the default layer mask.
            ObjectManager.SetLayer(eleDolly.transform, "Ignore Raycast");
        }

        /// <summary>
        /// Placed on the same side and yaw (-90) as the Loader. SkinPos's local (0, 0, -1.5) turned
        /// by yaw -90 becomes (1.5, 0, 0), so with the node at (1.8, 0, 3.35) it lands at (3.3, 0,
        /// 3.35).
        /// </summary>
        void AddFood(Vector3 position, Vector3 rotation, Vector3 scale)
        {
            GameObject foodNode = new GameObject("Food");
            GameObject fixCamNode = new GameObject("FixCam");
            GameObject lookAtNode = new GameObject("LookAt");
            GameObject skinPosNode = new GameObject("SkinPos");
            GameObject tipsPosNode = new GameObject("TipsPos");
            GameObject triggerNode = new GameObject("Trigger");
            foodNode.transform.parent = m_MinigamesTrm.transform;
            fixCamNode.transform.parent = foodNode.transform;
            lookAtNode.transform.parent = foodNode.transform;
            skinPosNode.transform.parent = foodNode.transform;
            tipsPosNode.transform.parent = foodNode.transform;
            triggerNode.transform.parent = foodNode.transform;

            fixCamNode.transform.localPosition = new Vector3(6.2f, 2.7f, -7.2f);
            fixCamNode.transform.localEulerAngles = new Vector3(14, 320, 0);
            lookAtNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);
            skinPosNode.transform.localPosition = new Vector3(0, 0, -1.5f);
            skinPosNode.transform.localEulerAngles = new Vector3(0, 0, 0);
            tipsPosNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);

            triggerNode.AddComponent<BoxCollider>();

            foodNode.transform.localPosition = position;
            foodNode.transform.localEulerAngles = rotation;
            foodNode.transform.localScale = scale;

            MinigameTrigger trigger = triggerNode.AddComponent<MinigameTrigger>();
            trigger.m_Target = TriggerPoint.Type.FOOD;
            trigger.m_CheckAngle = true;
            trigger.m_MeetAngleRange = 10;

            MinigameFood food = foodNode.AddComponent<MinigameFood>();
            food.world = this.world;
            food.airplane = this;
            food.m_FixCam = fixCamNode.transform;
            food.m_LookAt = lookAtNode.transform;
            food.m_SkinPos = skinPosNode.transform;
            food.m_TipsPos = tipsPosNode.transform;
            food.m_Trigger = trigger;
            food.operation = this.operation;
            food.Init();

            ObjectManager.SetLayer(food.transform, "Ignore Raycast");
        }

        /// <summary>
        /// The only station whose trigger is a MinigameTriggerJetBridge, and it sits 2 up on the
        /// side opposite Food (x -1.9, yaw 90). SkinPos's local (0, 0, -1.5) turned by yaw 90
        /// becomes (-1.5, 0, 0), landing at (-3.4, 2, 3.35).
        /// </summary>
        void AddJetBridge(Vector3 position, Vector3 rotation, Vector3 scale)
        {
            GameObject jetBridgeNode = new GameObject("JetBridge");
            GameObject fixCamNode = new GameObject("FixCam");
            GameObject lookAtNode = new GameObject("LookAt");
            GameObject skinPosNode = new GameObject("SkinPos");
            GameObject tipsPosNode = new GameObject("TipsPos");
            GameObject triggerNode = new GameObject("Trigger");
            jetBridgeNode.transform.parent = m_MinigamesTrm.transform;
            fixCamNode.transform.parent = jetBridgeNode.transform;
            lookAtNode.transform.parent = jetBridgeNode.transform;
            skinPosNode.transform.parent = jetBridgeNode.transform;
            tipsPosNode.transform.parent = jetBridgeNode.transform;
            triggerNode.transform.parent = jetBridgeNode.transform;

            fixCamNode.transform.localPosition = new Vector3(6.2f, 2.7f, -7.2f);
            fixCamNode.transform.localEulerAngles = new Vector3(14, 320, 0);
            lookAtNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);
            skinPosNode.transform.localPosition = new Vector3(0, 0, -1.5f);
            skinPosNode.transform.localEulerAngles = new Vector3(0, 0, 0);
            tipsPosNode.transform.localEulerAngles = new Vector3(0, 360 - rotation.y, 0);

            triggerNode.AddComponent<BoxCollider>();

            jetBridgeNode.transform.localPosition = position;
            jetBridgeNode.transform.localEulerAngles = rotation;
            jetBridgeNode.transform.localScale = scale;

            MinigameTriggerJetBridge trigger = triggerNode.AddComponent<MinigameTriggerJetBridge>();
            trigger.m_Target = TriggerPoint.Type.JETBRIDGE;
            trigger.m_CheckAngle = true;
            trigger.m_MeetAngleRange = 10;

            MinigameJetBridge jetBridge = jetBridgeNode.AddComponent<MinigameJetBridge>();
            jetBridge.world = this.world;
            jetBridge.airplane = this;
            jetBridge.m_FixCam = fixCamNode.transform;
            jetBridge.m_LookAt = lookAtNode.transform;
            jetBridge.m_SkinPos = skinPosNode.transform;
            jetBridge.m_TipsPos = tipsPosNode.transform;
            jetBridge.m_Trigger = trigger;
            jetBridge.operation = this.operation;
            jetBridge.Init();

            ObjectManager.SetLayer(jetBridge.transform, "Ignore Raycast");
        }
        #endregion

        /// <summary>
        /// Not called anywhere in this class. Its node hangs directly under the airplane, not under
        /// Minigames, so RemoveMinigames leaves it in place.
        /// </summary>
        public void AddHumanTrigger()
        {
            GameObject humanTriggerNode = new GameObject("HumanTrigger");
            humanTriggerNode.transform.parent = transform;
            humanTriggerNode.transform.localPosition = new Vector3(0, 0.5f, 3.5f);
            humanTriggerNode.transform.localEulerAngles = Vector3.zero;
            humanTriggerNode.transform.localScale = Vector3.one;

            HumanTrigger humanTrigger = humanTriggerNode.AddComponent<HumanTrigger>();
            humanTrigger.airplane = this;
            humanTrigger.Init();
        }

        /// <summary>
        /// Plays the clip forward from wherever its state's time stands, blending in with
        /// CrossFade. Passenger and JetBridge share one clip. Any other task type leaves the name
        /// empty; the Animation indexer then finds no state and returns null, and setting its speed
        /// throws.
        /// </summary>
        public override void OpenDoor(Task.Type type)
        {
            string animationName = string.Empty;

            switch (type)
            {
                case Task.Type.Cargo:
                    animationName = "Cargo";
                    break;
                case Task.Type.Catering:
                    animationName = "Catering";
                    break;
                case Task.Type.Passenger:
                case Task.Type.JetBridge:
                    animationName = "pessager";
                    break;
            }

            // The speed must be reset to 1 because CloseDoor leaves the state at -1; without this,
            // reopening would run the clip backward.
            animation[animationName].speed = 1.0f;
            animation.CrossFade(animationName);
        }


        /// <summary>
        /// Uses the same type-to-clip mapping and fails the same way on other types as OpenDoor,
        /// but plays the clip backward, so a closed door is the clip's first frame.
        /// </summary>
        public override void CloseDoor(Task.Type type)
        {
            string animationName = string.Empty;

            switch (type)
            {
                case Task.Type.Cargo:
                    animationName = "Cargo";
                    break;
                case Task.Type.Catering:
                    animationName = "Catering";
                    break;
                case Task.Type.Passenger:
                case Task.Type.JetBridge:
                    animationName = "pessager";
                    break;
            }

            // Jumps to the clip's end on every call and then runs it back at speed -1, so closing
            // a door stopped halfway first snaps it fully open.
            animation[animationName].normalizedTime = 1.0f;
            animation[animationName].speed = -1.0f;
            animation.CrossFade(animationName);
        }
        #endregion
    }
}
