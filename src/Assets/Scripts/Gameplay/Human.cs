/*
 * Controls a walking character in the electricity actions. In ElectricityPickup, each physics step
 * turns and moves the character from driving input and bobs its camera anchor. It also lets the
 * player click a plug on a dolly to take it over. In ElectricityPlugIn nothing is applied. The
 * rigidbody keeps the character at a fixed height, heading is set through the transform, and
 * Freeze and Unfreeze pin or free its horizontal position.
 */
using UnityEngine;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Visuals;

namespace Airport2015.Gameplay
{
    public class Human : B2Base
    {
        public enum Action { None, ElectricityPickup, ElectricityPlugIn }

        public float originalHeight;

        public Transform lookAt;
        public CameraInfo normalCamInfo;

        public float linearSpeed;
        public float angularSpeed;

        public float stepCount;

        public Action action = Action.None;

        /// <summary>
        /// Looked up on carBase at each access, so carBase must be set first.
        /// </summary>
        public CarMachine_EleTransporter machine
        {
            get
            {
                return carBase.GetComponent<CarMachine_EleTransporter>();
            }
        }

        public CarBase carBase;

        public AirplaneBackup airplane;
        public Dynamic.Vehicle vehicle;

        public CarEleDolly eleDolly;

        public void OnFixedUpdate()
        {
            switch (action)
            {
                case Action.ElectricityPickup:

                    Rotate();
                    Translate();

                    ElePickupUpdate();

                    break;
                case Action.ElectricityPlugIn:
                    break;
            }
        }

        private void ElePickupUpdate()
        {
            ElePickupMouseDown();
        }

        /// <summary>
        /// While the left button is held, a ray from the mouse must hit within 1 unit of the camera
        /// and land on Plug (Dolly). The plug then moves from that car's dolly to the character,
        /// and the airplane, which must be an Airplane_747, adds its human trigger.
        /// </summary>
        private void ElePickupMouseDown()
        {
            if (!Input.GetMouseButton(0)) return;

            Vector3 position = Input.mousePosition;
            Ray ray = Camera.main.ScreenPointToRay(position);
            RaycastHit hit;

            if (!Physics.Raycast(ray, out hit, 1)) return;
            GameObject obj = hit.collider.gameObject;

            if (obj.name == "Plug (Dolly)")
            {
                Debug.Log("Pickup Plug");

                Transform carObj = obj.transform.root;

                // eleDolly is kept for RemovePlug, which uses it to show the dolly's pipes again.
                eleDolly = carObj.GetComponentInChildren<CarEleDolly>();
                if (eleDolly == null) { Debug.Log("Electricity dolly is not exist!"); return; }

                eleDolly.RemovePlug();
                AddPlug();

                Airplane_747 airplane747 = (Airplane_747)airplane;
                airplane747.AddHumanTrigger();
            }
        }

        private void ElePlugInUpdate()
        {
            ElePickupMouseDown();
        }



        #region Init

        public void Init()
        {
            originalHeight = transform.position.y;

            linearSpeed = 0.5f;
            angularSpeed = 45;

            stepCount = 0;

            action = Human.Action.None;

            AddLookAt();
            SetCameraInfo();

            AddCollider();
        }

        #endregion

        #region Add Elements

        /// <summary>
        /// Rotation is frozen on all axes and position on Y, so physics moves the character only in
        /// the horizontal plane. Rotate sets the heading on the transform instead.
        /// </summary>
        public void AddCollider()
        {
            CapsuleCollider capsuleCollider = gameObject.AddComponent<CapsuleCollider>();
            capsuleCollider.radius = 0.25f;
            capsuleCollider.height = 0.75f;

            gameObject.AddComponent<Rigidbody>();
            rigidbody.useGravity = false;
            rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY |
                RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;
        }

        /// <summary>
        /// The plug is named Plug (Human) so RemovePlug can find it.
        /// </summary>
        public void AddPlug()
        {
            Object piple = ResourcesManager.GetPrefab(PrefabsType.ELECTRICITY_PIPE);

            GameObject obj = (GameObject)Instantiate(piple);
            obj.name = "Plug (Human)";
            obj.transform.parent = transform;

            obj.transform.localPosition = new Vector3(0.2f, -0.8f, 0.3f);
            obj.transform.localEulerAngles = new Vector3(0, 0, 0);
            obj.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// Logs and returns if no plug is attached. It needs eleDolly, which ElePickupMouseDown
        /// sets.
        /// </summary>
        public void RemovePlug()
        {
            Transform trans = transform.FindChild("Plug (Human)");
            if (trans == null) { Debug.Log("Plug is not exitsed!"); return; }

            Destroy(trans.gameObject);

            eleDolly.SetVisible("pipe1", true);
            eleDolly.SetVisible("pipe2", false);
        }

        /// <summary>
        /// Turns the root object at angularSpeed degrees per second times the horizontal input. For
        /// example, input 1 at 45 over a 0.02 s step adds 0.9 degrees. RestrictRotation keeps the
        /// heading within 0..180.
        /// </summary>
        private void Rotate()
        {
            float angle = InputBase.InputManager.DrivingHorizontal;

            GameObject obj = transform.root.gameObject;

            Vector3 angularSpeed = Vector3.zero;
            angularSpeed.y = angle * this.angularSpeed;
            angularSpeed *= Time.deltaTime;

            Vector3 rotation = obj.transform.eulerAngles;

            rotation += angularSpeed;
            rotation = RestrictRotation(rotation);

            obj.transform.eulerAngles = rotation;
        }

        /// <summary>
        /// A step below 0 or above 180 is held at that edge.
        /// </summary>
        private Vector3 RestrictRotation(Vector3 rot)
        {
            rot.y = Mathf.Max(rot.y, 0);
            rot.y = Mathf.Min(rot.y, 180);

            return rot;
        }

        private void Translate()
        {
            float horizontal = InputBase.InputManager.DrivingHorizontal;
            float vertical = InputBase.InputManager.DrivingVertical;
            // With no input the method returns before touching velocity or the camera anchor.
            if (horizontal == 0 && vertical == 0) return;

            GameObject obj = transform.root.gameObject;
            Vector3 linearSpeed = Vector3.zero;
            // Vertical input moves along the heading and horizontal input moves sideways to it. At
            // yaw 0, vertical 1 gives z +0.5 and horizontal 1 gives x +0.5. At yaw 90, vertical 1
            // gives x +0.5 and horizontal 1 gives z -0.5.
            float deg = Mathf.Deg2Rad * (obj.transform.eulerAngles.y - 90);
            linearSpeed.x += Mathf.Cos(deg) * (vertical * this.linearSpeed);
            linearSpeed.z += -Mathf.Sin(deg) * (vertical * this.linearSpeed);

            deg = Mathf.Deg2Rad * (obj.transform.eulerAngles.y);
            linearSpeed.x += Mathf.Cos(deg) * (horizontal * this.linearSpeed);
            linearSpeed.z += -Mathf.Sin(deg) * (horizontal * this.linearSpeed);

            rigidbody.velocity = linearSpeed;

            stepCount += Time.deltaTime;

            // The camera anchor follows the character at its starting height plus a bob of up to
            // 0.01 units. At 7.5 radians per second of walking, one cycle takes about 0.84 s.
            Vector3 position = transform.position;
            position.y = originalHeight;
            position.y += Mathf.Sin((stepCount) * 7.5f) * 0.01f;

            lookAt.position = position;
        }

        public void AddLookAt()
        {
            GameObject obj = new GameObject("LookAt");
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localEulerAngles = Vector3.zero;

            lookAt = obj.transform;
        }

        public void SetCameraInfo()
        {
            normalCamInfo = new CameraInfo();
            normalCamInfo.m_CameraType = CameraType.NORMAL;
            // Each minimum equals its maximum: angles 0 and distance 0.1.
            normalCamInfo.m_MinAngleH = 0;
            normalCamInfo.m_MaxAngleH = 0;
            normalCamInfo.m_MinAngleV = 0;
            normalCamInfo.m_MaxAngleV = 0;
            normalCamInfo.m_MinDisance = 0.1f;
            normalCamInfo.m_MaxDisance = 0.1f;
            normalCamInfo.m_RotSpeed = 0.1f;
            normalCamInfo.m_ZoomSpeed = 1.0f;
            normalCamInfo.m_FlyTo = true;
            normalCamInfo.m_ZeroIsUnlimited = false;
            normalCamInfo.m_LookAt = lookAt;
            normalCamInfo.m_LookTarget = lookAt.gameObject;
        }

        #endregion

        #region Actions

        /// <summary>
        /// Also freezes X and Z position, which pins the character. Unfreeze restores the
        /// constraints that AddCollider set.
        /// </summary>
        public void Freeze()
        {
            rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY |
                RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY |
                RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;
        }

        public void Unfreeze()
        {
            rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY |
                RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;
        }

        #endregion
    }
}
