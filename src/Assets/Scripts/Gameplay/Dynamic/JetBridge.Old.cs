/*
 * Drives a jet bridge made of nested Head, Body and Tail transforms, so moving one part carries
 * the parts after it. Init finds the parts first, because every later setup step dereferences
 * them, then adds colliders, a trigger point, a first-person point and a head rigidbody. Each
 * fixed step, and only while status is Normal, two horizontal axes yaw the head and the tail and a
 * vertical axis slides the body; any step that would leave its range is cancelled. Setting status
 * to Stabilize tweens all three parts to a fixed pose instead.
 */
using UnityEngine;

namespace Airport2015.Gameplay.Dynamic
{
    public class JetBridge : B2Base
    {
        public enum Status { None, Normal, Stabilize }
        public enum Part { None, Head, Body, Tail }

        private Status _status = Status.None;
        public Status status 
        {
            get { return _status; }
            set 
            {
                _status = value;
                // Every value is stored, but only Stabilize starts motion: three one-second local
                // tweens to head yaw 18.5, body z 4.25 and tail yaw 285, each inside the range
                // HeadYaw, BodyExtend and TailYaw allow.
                switch (value)
                {
                    case Status.Stabilize:
                        iTween.RotateTo(head.gameObject, iTween.Hash(
                            "rotation", new Vector3(0, 18.5f, 0), 
                            "islocal", true, "time", 1.0f));
                        iTween.MoveTo(body.gameObject, iTween.Hash(
                            "position", new Vector3(0, 0, 4.25f), 
                            "islocal", true, "time", 1.0f));
                        iTween.RotateTo(tail.gameObject, iTween.Hash(
                            "rotation", new Vector3(0, 285, 0), 
                            "islocal", true, "time", 1.0f));
                        break;
                }
            }
        }

        public Transform head;
        public Transform body;
        public Transform tail;

        public Gate gate;

        public override void Awake()
        {
            
        }

        public override void Init()
        {
            // Reset to None before setup, so OnFixedUpdate ignores input until something assigns
            // Normal.
            status = Status.None;

            base.Init();

            FindParts();

            AddColliders();

            AddTriggerPoint();
            AddFirstPersonPoint();
            AddRigidbody();
        }

        public override void OnFixedUpdate()
        {
            if (status != Status.Normal) return;

            HeadYaw();
            BodyExtend();
            TailYaw();
        }

        public void HeadYaw()
        {
            // The axis is scaled by 10 and then by the fixed step, so full input with a 0.02 s
            // step gives 0.2. A zero axis returns without touching the rigidbody, and its angular
            // drag of 10 slows any remaining spin.
            float input = InputBase.InputManager.MachineHorizontal1 * 10;
            if (input == 0) return;

            Vector3 velocity = new Vector3(0, input, 0) * Time.fixedDeltaTime;
            // The step is dropped when the predicted local yaw leaves 15 to 30; for example 29.9 +
            // 0.2 = 30.1 sets a zero angular velocity.
            if (head.localEulerAngles.y + velocity.y < 15 || head.localEulerAngles.y + velocity.y > 30)
            {
                velocity.y = 0;
            }
            head.rigidbody.angularVelocity = velocity;
        }

        public void BodyExtend()
        {
            float input = InputBase.InputManager.MachineVertical1;
            if (input == 0) return;

            // Moves along local z by input times the fixed step, dropping any move that would take
            // localPosition.z below 4 or above 8, such as 7.99 + 0.02 = 8.01.
            Vector3 velocity = new Vector3(0, 0, input) * Time.fixedDeltaTime;
            if (body.localPosition.z + velocity.z < 4 || body.localPosition.z + velocity.z > 8)
            {
                velocity.z = 0;
            }

            body.Translate(velocity);
        }

        public void TailYaw()
        {
            float input = InputBase.InputManager.MachineHorizontal2 * 10;
            if (input == 0) return;

            float velocity = input * Time.fixedDeltaTime;
            // Local euler angles read 0 to 360, so the allowed tail yaw wraps through zero. A step
            // is cancelled only when it lands strictly between 60 and 270: 285 + 0.2 passes, while
            // 59.9 + 0.2 = 60.1 is cancelled.
            if (tail.localEulerAngles.y + velocity < 270)
            {
                if (tail.localEulerAngles.y + velocity > 60)
                {
                    velocity = 0;
                }
            }
            // Turns by that many degrees about world up through the tail's Pivot child, so Tail
            // needs a child named Pivot.
            tail.RotateAround(tail.Find("Pivot").position, Vector3.up, velocity);
        }

        public void FindParts()
        {
            // Head must sit under this object, Body under Head and Tail under Body; a missing part
            // throws on the next Find.
            head = transform.Find("Head");
            body = head.Find("Body");
            tail = body.Find("Tail");
        }


        #region Add Elements

        public void AddColliders()
        {
            BoxCollider boxCollider;

            boxCollider = head.gameObject.AddComponent<BoxCollider>();
            boxCollider.center = new Vector3(0, 0, 2.6f);
            boxCollider.size = new Vector3(1, 1, 6.5f);

            boxCollider = body.gameObject.AddComponent<BoxCollider>();
            boxCollider.center = new Vector3(0, 0, 0);
            boxCollider.size = new Vector3(1, 1, 6.5f);

            boxCollider = tail.gameObject.AddComponent<BoxCollider>();
            boxCollider.center = new Vector3(0.18f, 0, 0.5f);
            boxCollider.size = new Vector3(1.5f, 1, 2.5f);
        }

        public void AddRigidbody()
        {
            head.gameObject.AddComponent<Rigidbody>();
            head.rigidbody.useGravity = false;
            // Only Y rotation is left free, so the head swivels in place. Zero sleep thresholds
            // keep slow turns from putting it to sleep, and a centre of mass at Head's Pivot child
            // sets where it turns.
            head.rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY |
                RigidbodyConstraints.FreezePositionZ |
                RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
            head.rigidbody.angularDrag = 10;
            head.rigidbody.drag = 10;
            head.rigidbody.sleepAngularVelocity = 0;
            head.rigidbody.sleepVelocity = 0;
            head.rigidbody.centerOfMass = head.transform.Find("Pivot").localPosition;
        }

        public void AddFirstPersonPoint()
        {
            GameObject obj = new GameObject("FirstPersonPoint");
            obj.transform.parent = tail;
            obj.transform.localPosition = new Vector3(-0.22f, 0, 1.5f);
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;
        }

        public void AddTriggerPoint()
        {
            // This trigger collider rides on the tail at local z 1.5. Its TriggerPoint stores this
            // bridge's game object and the JETBRIDGE type.
            GameObject obj = new GameObject("TriggerPoint");
            obj.transform.parent = tail.transform;
            obj.transform.localPosition = new Vector3(0, 0, 1.5f);
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = new Vector3(1, 1, 1);

            BoxCollider boxCollider = obj.AddComponent<BoxCollider>();
            boxCollider.isTrigger = true;

            TriggerPoint tp = obj.AddComponent<TriggerPoint>();
            tp.obj = gameObject;
            tp.m_PointType = TriggerPoint.Type.JETBRIDGE;
        }

        #endregion
    }
}
