/*
 * Gives the older airplane its ground-service helpers. Init resets the type to NONE, finds or
 * creates the two cargo points and rolls how many loads the hold carries. CreateCargo then spawns
 * one load at the hold point per call, counting down what HasCargoToTake reports, so Init must run
 * before it. The door methods turn a task or animation type into a clip name and play that clip
 * forward to open or backward to close. The minigame and ice methods attach objects as children of
 * the airplane.
 */
using UnityEngine;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay
{
    /// <summary>
    /// 舊版客機元件: Airplane_737, Airplane_747, Airplane_A380 的基底
    /// </summary>
    public class AirplaneBackup : B2Base
    {
        /// <summary>
        /// Init sets this to AirplaneType.NONE.
        /// </summary>
        public AirplaneType m_Type;

        /// <summary>
        /// Handed to every Cargo that CreateCargo spawns, as its m_Operation.
        /// </summary>
        public Mission.Operation operation;

        // deice
        public GameObject m_Ice;

        // cargo (point1: cargo door, point2: cargo hold)
        public Transform m_Cargo;
        public Transform m_CargoPoint1;
        public Transform m_CargoPoint2;
        /// <summary>
        /// Loads still in the hold. Init sets it to 1, 2 or 3, because the upper bound of the int
        /// Random.Range is exclusive. Each CreateCargo lowers it by one.
        /// </summary>
        public int m_CargoCount;

        public override void Init()
        {
            base.Init();

            if (world == null)
            {
                world = World.Global;
            }
            m_Type = AirplaneType.NONE;

            // FindChild never returns null, so CreateCargo can always read m_CargoPoint2.
            m_CargoPoint1 = FindChild("CargoPoint1");
            m_CargoPoint2 = FindChild("CargoPoint2");
            m_CargoCount = Random.Range(1, 4);
        }

        /// <summary>
        /// Tries the exact name first, then the name with its first letter capitalised
        /// ("cargoPoint1" finds "CargoPoint1"). If neither exists, it creates an empty child with
        /// that name at the airplane's origin, with no rotation and unit scale. The name must not
        /// be empty once the exact lookup fails, since name[0] is read.
        /// </summary>
        public Transform FindChild(string name)
        {
            Transform trm = transform.FindChild(name);
            if (trm == null)
            {
                trm = transform.FindChild(name[0].ToString().ToUpper() + name.Substring(1));
            }
            if (trm == null)
            {
                trm = new GameObject(name)
                {
                    transform = {
                        parent = transform,
                        localPosition = Vector3.zero,
                        localEulerAngles = Vector3.zero,
                        localScale = Vector3.one
                    }
                }.transform;
            }
            return trm;
        }

        #region MINIGAME
        public virtual void AddMinigames()
        {
            // Each call adds another child named "Minigames" at the airplane's origin.
            // RemoveMinigames destroys the first child it finds with that name.
            GameObject minigamesNode = new GameObject("Minigames");
            minigamesNode.transform.parent = transform;
            minigamesNode.transform.localPosition = Vector3.zero;
            minigamesNode.transform.localEulerAngles = Vector3.zero;
        }

        public virtual void RemoveMinigames()
        {
            Transform minigamesTrm = transform.FindChild("Minigames");
            if (minigamesTrm != null)
            {
                Destroy(minigamesTrm.gameObject);
            }
        }

        public void AddMinigameElectricity(Vector3 position, Vector3 rotation)
        {
            // Only one panel at a time: the panel is named "Electricity" below, so a second call
            // returns here.
            if (transform.FindChild("Electricity") != null)
            {
                return;
            }

            GameObject panel = (GameObject)Instantiate(ResourcesManager.GetPrefab(PrefabsType.ELECTRICITY_PANEL));
            panel.name = "Electricity";
            panel.transform.parent = transform;
            panel.transform.localPosition = position;
            panel.transform.localEulerAngles = rotation;

            // The camera switches to Fixed mode and focuses on the new panel.
            World.Global.b2Camera.mode = Capture.B2Camera.Mode.Fixed;
            World.Global.b2Camera.Focus(panel, false, true);
        }
        #endregion

        #region DOOR
        public virtual string GetAniName(AirplaneAniType type)
        {
            switch (type)
            {
                case AirplaneAniType.CARGO:
                    return "Cargo";
                case AirplaneAniType.CATERING:
                    return "Catering";
                case AirplaneAniType.PASSENGER:
                    // The passenger door's clip is named "pessager" as it stands, and the string
                    // must match the clip exactly. A type not handled here gives an empty name.
                    return "pessager";
            }

            return string.Empty;
        }

        public virtual void OpenDoor(AirplaneAniType type)
        {
            string animationName = GetAniName(type);

            // Speed 1 plays the clip forward from wherever it stands.
            animation[animationName].speed = 1.0f;
            animation.CrossFade(animationName);
        }

        public virtual void CloseDoor(AirplaneAniType type)
        {
            string animationName = GetAniName(type);

            // Jumping to the end and playing at speed -1 runs the opening clip backward, so one
            // clip serves both directions.
            animation[animationName].normalizedTime = 1.0f;
            animation[animationName].speed = -1.0f;
            animation.CrossFade(animationName);
        }

        public virtual void OpenDoor(Task.Type type)
        {
            switch (type)
            {
                case Task.Type.Cargo:
                    OpenDoor(AirplaneAniType.CARGO);
                    break;
                case Task.Type.Catering:
                    OpenDoor(AirplaneAniType.CATERING);
                    break;
                case Task.Type.Passenger:
                // Jet bridge tasks open the same passenger door. Task types not listed here leave
                // the doors as they are.
                case Task.Type.JetBridge:
                    OpenDoor(AirplaneAniType.PASSENGER);
                    break;
            }
        }

        public virtual void CloseDoor(Task.Type type)
        {
            switch (type)
            {
                case Task.Type.Cargo:
                    CloseDoor(AirplaneAniType.CARGO);
                    break;
                case Task.Type.Catering:
                    CloseDoor(AirplaneAniType.CATERING);
                    break;
                case Task.Type.Passenger:
                case Task.Type.JetBridge:
                    CloseDoor(AirplaneAniType.PASSENGER);
                    break;
            }
        }
        #endregion

        #region CARGO & ICE
        public bool HasCargoToTake()
        {
            return m_CargoCount > 0;
        }

        public void CreateCargo()
        {
            // Random.Range(0, 100) gives 0 to 99, and 50 of those values are below 50, so each
            // size has an even chance.
            CargoType type = Random.Range(0, 100) < 50 ? CargoType.SMALL : CargoType.LARGE;
            GameObject prefab = ResourcesManager.GetPrefab(type == CargoType.SMALL ? PrefabsType.CARGOSMALL : PrefabsType.CARGOLARGE);

            GameObject cargoObj = (GameObject)Instantiate(prefab);
            cargoObj.transform.position = m_CargoPoint2.position;
            cargoObj.transform.rotation = m_CargoPoint2.rotation;
            // The world pose is set first. Assigning parent afterwards keeps that world pose, so
            // the load sits exactly at the hold point.
            cargoObj.transform.parent = transform;

            Cargo cargo = cargoObj.AddComponent<Cargo>();
            cargo.m_CargoType = type;
            cargo.m_Operation = operation;

            // Only the latest load is kept here, and the count drops by one, for example 3 to 2.
            m_Cargo = cargoObj.transform;
            m_CargoCount--;
        }

        public void CreateIce(GameObject ice)
        {
            if (ice == null)
            {
                return;
            }

            // The ice is parented first so that the zero local position and angles line it up with
            // the airplane's origin.
            ice.transform.parent = transform;
            ice.transform.localPosition = Vector3.zero;
            ice.transform.localEulerAngles = Vector3.zero;
            m_Ice = ice;
        }
        #endregion
    }
}
