/*
 * Runs the refuel minigame. Platform input drives clip 0 until it finishes; then a lamp wing, two
 * randomly placed pipes and an invisible drag plane are spawned, and the camera is fixed on them.
 * The state then steps through: drag pipe 1 into its slot, rotate it, drag pipe 2, rotate it,
 * fill, finish. MachineUpdate first runs MouseUpdate, which grabs a pipe on press and drops it on
 * release, and then dispatches to the update for the current state. Each completed step lights the
 * next of seven lamps: two per pipe, then three on a timer while filling. The refuel task is
 * completed two seconds after the last lamp.
 */
using UnityEngine;
using System;

namespace Airport2015.Gameplay
{
    public class CarMachine_Oil : CarMachine
    {
        public GameObject m_WingPrefab; 
        public GameObject m_OilPipePrefab;

        private MachineStateOil m_State;
        
        /// <summary>
        /// Camera anchor under OilPipePos that CameraJumpToWing focuses on.
        /// </summary>
        private Transform m_FixCam;
        
        private GameObject m_Wing;
        private GameObject m_RaycastCube;
        /// <summary>
        /// Index 0 is the left pipe (x from -0.3 to 0) and index 1 the right pipe (x from 0 to
        /// 0.3).
        /// </summary>
        private GameObject[] m_OilPipes;

        private Transform m_WingPosTrm;
        private Transform[] m_PipePosTrms;

        /// <summary>
        /// Set to DOWN after a press; ResetControl sets it back to UP. Drag updates act only while
        /// it is DOWN.
        /// </summary>
        private MouseButtonStatus m_leftBtnStatus;

        private Transform[] m_LightTrms;
        /// <summary>
        /// Index of the next lamp to light. It runs from 0 to 7, and reaching 7 ends filling.
        /// </summary>
        private int m_LightIndex;
        private Material m_redLampOff;
        private Material m_yellowLampOn;

        /// <summary>
        /// Root of the pipe being dragged or rotated, or null when nothing is grabbed.
        /// </summary>
        private GameObject m_ControlPipe;

        /// <summary>
        /// Last viewport mouse point. Each drag moves by the difference from it. It is NaN after a
        /// reset and is reassigned on every grab before use.
        /// </summary>
        private Vector3 m_PrevVp;

        private float m_FillingTime;
        private float m_FillingRate;
        private float m_NextFilling;
        private float m_NextFinish;

        private CarAwake awake;

        private void InitTransform()
        {
            // Adds a half-scale trigger box tagged OIL under "Minigame". It then adds OilPipePos
            // under the car, holding the FixCam anchor and two PipePos anchors whose z the pipes
            // reuse.
            awake = transform.GetComponent<CarAwake>();

            Transform minigameTrm = awake.FindChild("Minigame");

            Vector3 triggerPos = new Vector3(0.0f, 0.25f, -1.0f);
            Transform triggerTrm = awake.AddChild("Trigger", minigameTrm, triggerPos, Vector3.zero, Vector3.one * 0.5f);
            triggerTrm.gameObject.AddComponent<BoxCollider>();
            var triggerPoint = triggerTrm.gameObject.AddComponent<TriggerPoint>();
            triggerPoint.m_PointType = TriggerPoint.Type.OIL;

            Vector3 pipePosEuler = new Vector3(0f, 100f, 0f);
            Vector3 fixcamEuler = new Vector3(0f, 0f, 0f);
            Vector3 fixcamPos = new Vector3(0.0f, 0.25f, -0.35f);
            Vector3 pipePos1Euler = new Vector3(-40f, 0f, 0f);
            Vector3 pipePos1Pos = new Vector3(-0.2f, 0.3f, 0.0f);
            Vector3 pipePos2Pos = new Vector3(0.2f, 0.3f, 0.0f);

            Transform pipePosTrm = awake.AddChild("OilPipePos", this.transform, pipePosEuler, fixcamEuler);
            awake.AddChild("FixCam", pipePosTrm, fixcamPos, pipePos1Euler);
            awake.AddChild("PipePos(1)", pipePosTrm, pipePos1Pos);
            awake.AddChild("PipePos(2)", pipePosTrm, pipePos2Pos);
        }
        
        public override void Init()
        {
            InitTransform();

            m_ClipsNames = new string[]
            {
                "arrow"
            };
            m_OilPipes = new GameObject[2];
            m_PipePosTrms = new Transform[2];
            m_LightTrms = new Transform[7];
            m_redLampOff = ResourcesManager.GetLampMat(LampType.RED, false);
            m_yellowLampOn = ResourcesManager.GetLampMat(LampType.YELLOW, true);
            // Ten seconds split across the three filling lamps.
            m_FillingTime = 10f;

            // The prefabs are loaded here, replacing any values assigned in the inspector.
            m_WingPrefab = ResourcesManager.GetPrefab(PrefabsType.OILPIPEWING);
            m_OilPipePrefab = ResourcesManager.GetPrefab(PrefabsType.OILPIPE);

            base.Init();
        }

        public override void MachineInit()
        {
            m_State = MachineStateOil.NONE;

        }

        public override void MachineUpdate()
        {
            MouseUpdate();

            switch (m_State)
            {
                case MachineStateOil.PLATFORM:
                    PlatformUpdate();
                    break;
                case MachineStateOil.FIRST_PIPE_POSITION:
                case MachineStateOil.SECOND_PIPE_POSITION:
                    PipePositionUpdate();
                    break;
                case MachineStateOil.FIRST_PIPE_ROTATION:
                case MachineStateOil.SECOND_PIPE_ROTATION:
                    PipeRotateUpdate();
                    break;
                case MachineStateOil.FILLING:
                    FillingUpdate();
                    break;
                case MachineStateOil.FILLING_FINISH:
                    FinishUpdate();
                    break;
            }
        }

        /// <summary>
        /// The pipes are created before the raycast cube because the cube is placed at their
        /// center. The wing is created before the lights because they are found under it.
        /// </summary>
        private void CreateOilMinigame()
        {
            CreateWing();
            CreateOilPipes();
            CreateRaycastCube();
            FindLights();

        }

        private void CreateWing()
        {
            Transform wingPosTrm = awake.FindChild("OilPipePos", this.transform);
            m_WingPosTrm = wingPosTrm;

            m_FixCam = awake.FindChild("FixCam", wingPosTrm);

            m_Wing = (GameObject)GameObject.Instantiate(m_WingPrefab);
            m_Wing.transform.position = m_WingPosTrm.transform.position;
            m_Wing.transform.rotation = m_WingPosTrm.transform.rotation;
            m_Wing.transform.parent = this.transform;
            // Placed and rotated at the anchor first; the local rotation is then reset to face 180
            // degrees about y under the car.
            m_Wing.transform.localEulerAngles = new Vector3(0f,180f,0f);
        }

        private void CreateOilPipes()
        {
            Transform wingPosTrm = awake.FindChild("OilPipePos", this.transform);

            for (int i = 0; i < 2; i++)
            {
                // The anchor is stored before RandomPipePosition, which reads its z for the pipe
                // depth.
                m_PipePosTrms[i] = awake.FindChild("PipePos(" + (i + 1) + ")" , wingPosTrm);

                Vector3 randomPosition = RandomPipePosition(i);
                m_OilPipes[i] = (GameObject)GameObject.Instantiate(m_OilPipePrefab);
                m_OilPipes[i].name = m_OilPipePrefab.name + "(" + (i + 1) + ")";
                m_OilPipes[i].transform.parent = wingPosTrm;
                m_OilPipes[i].transform.localPosition = randomPosition;
                m_OilPipes[i].transform.localEulerAngles = new Vector3(0f, 180f, 0f);

                Transform colliderTrm = awake.FindChild("PhysicCollider" , m_OilPipes[i].transform);
                // Pipe colliders go on the RaycastMask layer.
                colliderTrm.gameObject.layer = LayerMask.NameToLayer("RaycastMask");
            }
        }

        /// <summary>
        /// Random start spot for a pipe: y between 0.2 and 0.3, which is below the slot height of
        /// 0.5, and x within that pipe's half. Example: index 1 gives x from 0 to 0.3.
        /// </summary>
        private Vector3 RandomPipePosition(int index)
        {
            float limitY1 = 0.3f;
            float limitY2 = 0.2f;
            float limitX1 = float.NaN;
            float limitX2 = float.NaN;

            switch (index)
            {
                case 0:
                    limitX1 = -0.3f;
                    limitX2 = 0.0f;
                    break;
                case 1:
                    limitX1 = 0.0f;
                    limitX2 = 0.3f;
                    break;
            }

            Vector3 pos = Vector3.zero;
            pos.x = UnityEngine.Random.Range(limitX1, limitX2);
            pos.y = UnityEngine.Random.Range(limitY2, limitY1);
            pos.z = m_PipePosTrms[index].localPosition.z;

            return pos;
        }

        private void CreateRaycastCube()
        {
            m_RaycastCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
            m_RaycastCube.name = "OilRaycastCube";
            m_RaycastCube.transform.position = GetPipeCenter();
            // A y scale of zero flattens the cube into a plane. The alpha-zero material hides it.
            // Every drag ray must hit this plane within 5 units.
            m_RaycastCube.transform.localScale = new Vector3(2.0f, 0f, 2.0f);
            m_RaycastCube.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
            m_RaycastCube.transform.parent = this.transform;
            m_RaycastCube.GetComponent<Renderer>().material.shader = Shader.Find("Transparent/Diffuse");
            m_RaycastCube.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);
        }

        private void FindLights()
        {
            Transform lightsTrm = awake.FindChild("Lights", m_Wing.transform);
            // Lamps are children named "1" to "n". The array holds seven entries, so the wing is
            // expected to have at most seven. Every lamp starts red and off.
            int n = lightsTrm.GetChildCount();
            for (int i = 0; i < n; i++)
            {
                string name = string.Empty + (i + 1);
                m_LightTrms[i] = awake.FindChild((i + 1).ToString(), lightsTrm);
                m_LightTrms[i].gameObject.GetComponent<Renderer>().material = m_redLampOff;
            }
        }

        private void CameraJumpToWing()
        {
            CameraInfo cameraInfo = new CameraInfo();
            cameraInfo.m_CameraType = CameraType.FIXED;
            cameraInfo.m_TargetPos = m_FixCam;
            cameraInfo.m_LookAt = base.gameObject.transform;
            cameraInfo.m_LookTarget = base.gameObject;
            cameraInfo.m_MinDisance = m_FixCam ? Vector3.Distance(base.transform.position, m_FixCam.transform.position) : 0;
            cameraInfo.m_MaxDisance = m_FixCam ? Vector3.Distance(base.transform.position, m_FixCam.transform.position) : 0;
            cameraInfo.m_MinAngleV = 0;
            cameraInfo.m_MaxAngleV = 0;
            cameraInfo.m_MinAngleH = 0;
            cameraInfo.m_MaxAngleH = 0;
            cameraInfo.m_FlyTo = false;
            // Switches the global camera to fixed mode focused on the wing anchor.
            World.Global.b2Camera.mode = Capture.B2Camera.Mode.Fixed;
            World.Global.b2Camera.Focus(m_FixCam.gameObject);
        }

        private void PlatformUpdate()
        {
            float machineVer = InputBase.InputManager.MachineVertical2;
            AnimationHandle(machineVer);
            // The minigame is built once, when clip 0 finishes. The state then moves on, so this
            // branch does not run again.
            if (m_MachineAniState[0] == MachineAniState.ANI_FINISHED)
            {
                CreateOilMinigame();
                CameraJumpToWing();
                m_State = MachineStateOil.FIRST_PIPE_POSITION;
                InputBase.InputManager.ChangeSpecialGUI(CarType.REFUEL);
            }
        }

        private void FinishUpdate()
        {
            // Waits until two seconds after the last lamp before completing the Refuel task and
            // handing control back.
            if (Time.time < m_NextFinish)
            {
                return;
            }
            Debug.Log("Task Finished");
            m_State = MachineStateOil.TASK_FINISHED;
            World.Global.m_SwitchCarEnable = true;
            World.Global.ChangeControl(CarType.REFUEL);
            m_PlayingMinigame.operation.CompleteTask(Mission.Task.Type.Refuel);
        }

        private void FillingStart()
        {
            // 10 / 3 is about 3.33 seconds per filling lamp.
            m_FillingRate = m_FillingTime / 3f;
            m_NextFilling = Time.time + m_FillingRate;
            m_State = MachineStateOil.FILLING;
            world.audioManager.Play("05OIL_loading", null, true);
        }

        private void FillingUpdate()
        {
            if (Time.time < m_NextFilling)
            {
                return;
            }
            // The next deadline counts from now, not from the previous deadline, so a late frame
            // pushes back every later lamp.
            m_NextFilling = Time.time + m_FillingRate;
            TurnLightOn(m_LightIndex);
            m_LightIndex++;

            // Index 6 is the last of the seven lamps. After it lights, filling stops, its sound
            // stops, the minigame closes and the two-second finish wait begins.
            if (m_LightIndex > 6)
            {
                m_State = MachineStateOil.FILLING_FINISH;
                m_NextFinish = Time.time + 2f;
                world.audioManager.Stop("05OIL_loading");
                m_PlayingMinigame.Close();
            }

        }

        private void TurnLightOn(int index)
        {
            m_LightTrms[index].gameObject.GetComponent<Renderer>().material = m_yellowLampOn;
            world.audioManager.Play("05OIL_lighton");
        }


        private void PipePositionUpdate()
        {
			// Movement needs a grabbed pipe, a held button and a ray that hits the drag plane.
			if (!m_ControlPipe)
			{
				return;
			}
			if (m_leftBtnStatus != MouseButtonStatus.DOWN)
			{
				return;
			}
			Vector3 mousePos = Input.mousePosition;
			Vector3 vp = Camera.main.ScreenToViewportPoint(mousePos);
			Ray ray = Camera.main.ScreenPointToRay(mousePos);
			
			RaycastHit hit;
			if (m_RaycastCube.GetComponent<Collider>().Raycast(ray, out hit, 5f))
			{
                // The viewport delta, a fraction of the screen, is added directly to the local
                // position. Example: moving up by 0.1 of the screen height raises y by 0.1 before
                // clamping.
                Vector3 distance = vp - m_PrevVp;
				Vector3 localPos = m_ControlPipe.transform.localPosition;
                // Checked before moving, so a pipe that is already in the slot stays locked to the
                // slot's x band.
                bool inSlot = IsPipeInSlot(m_ControlPipe);
				localPos += distance;
				localPos = RestrictPipePosition(localPos, inSlot);
				m_ControlPipe.transform.localPosition = localPos;
				m_PrevVp = vp;
                // Outside the slot band y is capped at 0.4, so reaching 0.5 is possible only
                // inside it. Reaching it moves the state to rotation, drops the grab and lights a
                // lamp.
                if (localPos.y >= 0.5f)
                {
                    switch (m_State)
                    {
                        case MachineStateOil.FIRST_PIPE_POSITION:
                            m_State = MachineStateOil.FIRST_PIPE_ROTATION;
                            localPos.x = -0.125f;
                            localPos.y = 0.5f;
                            break;
                        case MachineStateOil.SECOND_PIPE_POSITION:
                            m_State = MachineStateOil.SECOND_PIPE_ROTATION;
                            localPos.x = 0.125f;
                            localPos.y = 0.5f;
                            break;
                    }
                    ResetControl();
                    TurnLightOn(m_LightIndex);
                    m_LightIndex++;
                    world.audioManager.Play("05OIL_crash");
                }
			}
        }

        /// <summary>
        /// Clamps a dragged pipe. Example for pipe 1: the slot band is -0.125 to -0.115, and a pipe
        /// at (-0.2, 0.45) is outside it, so y becomes 0.4. Inside the slot, x is held to the band;
        /// y never drops below 0.2, and x stays within that pipe's half.
        /// </summary>
        private Vector3 RestrictPipePosition(Vector3 localPos, bool inSlot)
        {
            float limitY1 = 0.4f;
            float limitY2 = 0.2f;
            float limitX1 = float.NaN;
            float limitX2 = float.NaN;
            float slotX = float.NaN;
            float slotX1 = float.NaN;
            float slotX2 = float.NaN;

            switch (m_State)
            {
                case MachineStateOil.FIRST_PIPE_POSITION:
                    limitX1 = -0.3f;
                    limitX2 = 0.0f;
                    slotX = -0.12f;
                    break;
                case MachineStateOil.SECOND_PIPE_POSITION:
                    limitX1 = 0.0f;
                    limitX2 = 0.3f;
                    slotX = 0.12f;
                    break;
            }

            slotX1 = slotX - 0.005f;
            slotX2 = slotX + 0.005f;

            if (inSlot)
            {
                if (localPos.x < slotX1)
                {
                    localPos.x = slotX1;
                }
                else if (localPos.x > slotX2)
                {
                    localPos.x = slotX2;
                }
            }
            if (localPos.y > limitY1)
            {
                if (localPos.x < slotX1 || localPos.x > slotX2)
                {
                    localPos.y = limitY1;
                }
            }
            if (localPos.y < limitY2)
            {
                localPos.y = limitY2;
            }
            if (localPos.x < limitX1)
            {
                localPos.x = limitX1;
            }
            if (localPos.x > limitX2)
            {
                localPos.x = limitX2;
            }
            return localPos;
        }

        /// <summary>
        /// A pipe counts as in the slot when its x is within 0.005 of the slot center and its y is
        /// above 0.4.
        /// </summary>
        private bool IsPipeInSlot(GameObject pipeObj)
        {
            float slotX = float.NaN;
            float slotX1 = float.NaN;
            float slotX2 = float.NaN;
            float limitY1 = 0.4f;

            switch (m_State)
            {
                case MachineStateOil.FIRST_PIPE_POSITION:
                    slotX = -0.12f;
                    break;
                case MachineStateOil.SECOND_PIPE_POSITION:
                    slotX = 0.12f;
                    break;
            }

            slotX1 = slotX - 0.005f;
            slotX2 = slotX + 0.005f;

            if (pipeObj.transform.localPosition.x < slotX1)
            {
                return false;
            }
            if (pipeObj.transform.localPosition.x > slotX2)
            {
                return false;
            }
            if (pipeObj.transform.localPosition.y <= limitY1)
            {
                return false;
            }
            return true;
        }

        private void PipeRotateUpdate()
        {
            if (!m_ControlPipe)
            {
                return;
            }
            if (m_leftBtnStatus != MouseButtonStatus.DOWN)
            {
                return;
            }
            Vector3 mousePos = Input.mousePosition;
            Vector3 vp = Camera.main.ScreenToViewportPoint(mousePos);
            Ray ray = Camera.main.ScreenPointToRay(mousePos);

            RaycastHit hit;
            if (m_RaycastCube.GetComponent<Collider>().Raycast(ray, out hit, 5f))
            {
                Vector3 distance = vp - m_PrevVp;
                // The delta is negated, so dragging left raises the angle. A drag of 0.1 screen
                // widths turns the pipe 13.5 degrees.
                distance = -distance;
                Vector3 localEuler = m_ControlPipe.transform.localEulerAngles;
                localEuler.y += distance.x * 135f;
                localEuler = RestrictPipeRotation(localEuler, Mathf.Sign(distance.x));
                m_ControlPipe.transform.localEulerAngles = localEuler;
                m_PrevVp = vp;

                // An exact 90 is reachable because RestrictPipeRotation snaps overshoot to 90.
                // Pipe 1 then leads to dragging pipe 2, and pipe 2 leads to filling.
                if (localEuler.y == 90f)
                {
                    switch (m_State)
                    {
                        case MachineStateOil.FIRST_PIPE_ROTATION:
                            m_State = MachineStateOil.SECOND_PIPE_POSITION;
                            break;
                        case MachineStateOil.SECOND_PIPE_ROTATION:
                            FillingStart();
                            break;
                    }
                    ResetControl();
                    TurnLightOn(m_LightIndex);
                    m_LightIndex++;
                    world.audioManager.Play("05OIL_connect");
                }
            }
        }

        /// <summary>
        /// Keeps angles from 90 to 180 unchanged and snaps overshoot back to the end it crossed.
        /// Example: 180 minus 100 gives 80 while decreasing, which becomes 90.
        /// </summary>
        private Vector3 RestrictPipeRotation(Vector3 rot, float sign)
        {
            if (rot.y <= 180f && rot.y >= 90f)
            {
                return rot;
            }
            else if (rot.y > 180f && rot.y < 270f && sign == 1f)
            {
                rot.y = 180f;
            }
            else if (rot.y > 0f && rot.y < 90f && sign == -1f)
            {
                rot.y = 90f;
            }

            return rot;

        }

        /// <summary>
        /// Averages the world positions of both pipes.
        /// </summary>
        private Vector3 GetPipeCenter()
        {
            int i = 0;
            Vector3 center = Vector3.zero;
            foreach (GameObject go in m_OilPipes)
            {
                i++;
                center += go.transform.position;
            }
            center /= i;
            return center;
        }

        /// <summary>
        /// A grab needs the ray to hit both this pipe's PhysicCollider and the drag plane. The
        /// collider's parent, the pipe root, becomes the controlled object. No new grab happens
        /// while one is already held.
        /// </summary>
        private void PipePositionMouseDown(int index)
        {
            if (m_ControlPipe)
            {
                return;
            }
            Vector3 mousePos = Input.mousePosition;
            Vector3 vp = Camera.main.ScreenToViewportPoint(mousePos);
            Ray ray = Camera.main.ScreenPointToRay(mousePos);

            RaycastHit hit1, hit2;
            Collider pipe = m_OilPipes[index].transform.FindChild("PhysicCollider").GetComponent<Collider>();
            if (pipe.Raycast(ray, out hit2, 5f))
            {
                if (m_RaycastCube.GetComponent<Collider>().Raycast(ray, out hit1, 5f))
                {
                    GameObject hitGameObj = hit2.collider.gameObject;
                    Transform parent = hitGameObj.transform.parent;
                    m_ControlPipe = parent.gameObject;
                    m_PrevVp = vp;
                }
            }
        }

        private void PipeRotateMouseDown(int index)
        {
            // MouseUpdate calls this before it sets DOWN, so a fresh press still sees UP here.
            if (m_leftBtnStatus != MouseButtonStatus.UP)
            {
                return;
            }
            Vector3 mousePos = Input.mousePosition;
            Vector3 vp = Camera.main.ScreenToViewportPoint(mousePos);
            Ray ray = Camera.main.ScreenPointToRay(mousePos);

            RaycastHit hit;

            // Only the drag plane has to be hit, so clicking anywhere on it selects this step's
            // pipe.
            if (m_RaycastCube.GetComponent<Collider>().Raycast(ray, out hit, 5f))
            {
                m_ControlPipe = m_OilPipes[index];
                m_PrevVp = vp;
            }
        }

        private void MouseUpdate()
        {
			if (Input.GetMouseButtonDown(0))
			{
                switch (m_State)
                {
                    case MachineStateOil.FIRST_PIPE_POSITION:
                        PipePositionMouseDown(0);
                        break;
                    case MachineStateOil.FIRST_PIPE_ROTATION:
                        PipeRotateMouseDown(0);
                        break;
                    case MachineStateOil.SECOND_PIPE_POSITION:
                        PipePositionMouseDown(1);
                        break;
                    case MachineStateOil.SECOND_PIPE_ROTATION:
                        PipeRotateMouseDown(1);
                        break;
                }
				// Set after the press handlers, which is why PipeRotateMouseDown still sees UP for
				// this press.
				m_leftBtnStatus = MouseButtonStatus.DOWN;
			}
			if (Input.GetMouseButtonUp(0))
			{
                switch (m_State)
                {
                    case MachineStateOil.FIRST_PIPE_POSITION:
                    case MachineStateOil.FIRST_PIPE_ROTATION:
                    case MachineStateOil.SECOND_PIPE_POSITION:
                    case MachineStateOil.SECOND_PIPE_ROTATION:
                        // Releasing the button in any pipe state drops the grab.
                        ResetControl();
                        break;
                }
			}
        }

        /// <summary>
        /// Also runs after each completed step, so the player must press again for the next step.
        /// </summary>
        private void ResetControl()
        {
            m_ControlPipe = null;
            m_PrevVp = new Vector3(float.NaN, float.NaN, float.NaN);
            m_leftBtnStatus = MouseButtonStatus.UP;

        }

        /// <summary>
        /// Returns the base value when no minigame is playing, -1 before filling and 1 once filling
        /// is done. During filling: the fraction of the current interval times 0.2, plus a third
        /// per lamp past index 4. Example: halfway through with m_LightIndex 5 gives 0.1 + 0.333 =
        /// 0.433.
        /// </summary>
        public override float GetMachinePercentage()
        {
            if (m_PlayingMinigame == null)
            {
                return base.GetMachinePercentage();
            }
            switch (m_State)
            {
                case MachineStateOil.FILLING:
                    break;
                case MachineStateOil.FILLING_FINISH:
                case MachineStateOil.TASK_FINISHED:
                    return 1f;
                default:
                    return -1f;
            }
            float result = (m_FillingRate - (m_NextFilling - Time.time)) / m_FillingRate * 0.2f;
            result += (m_LightIndex - 4) * 0.33333334f;
            return result;

        }
    }
}
