/*
 * Cargo dolly minigame. The trigger watches for a dolly aligned within 20°, either way round, and
 * the connected car is the one towing it. Connecting slides the whole dolly train so the caught
 * dolly sits at SkinPos. While connected, LoadCargo and UnloadCargo move cargo over three seconds
 * between the dolly and the loader that owns this object. When the move ends, both machines'
 * moving flags are cleared, the driver regains control and the state goes to WAITING_DISCONNECT.
 */
using UnityEngine;
using System.Collections.Generic;

using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Minigame;

namespace Airport2015.Gameplay
{
    public class MinigameDolly : MinigameBackup
    {
        public CarDriver_Loader m_Loader;

        /// <summary>
        /// Null unless the current driver is a cargo transporter.
        /// </summary>
        public CarMachine_Transporter m_MachineTransporter
        {
            get
            {
                CarType type = World.CurrDriver.m_CarBase.m_CarType;
                if(type != CarType.CARGO_TRANSPORTER)
                    return null;
                CarMachine_Transporter machine = (CarMachine_Transporter)World.CurrDriver.m_CarMachine;
                return machine;
            }
        }

        public override void MainAwake()
        {

        }

        public override void Init()
        {
            // The trigger accepts only cargo dollies, checks their heading within 20° and also
            // allows the reversed heading.
            m_Trigger.m_Target = TriggerPoint.Type.CARGO_DOLLY;
            m_Trigger.m_CheckAngle = true;
            m_Trigger.m_EnableFlip = true;
            m_Trigger.m_MeetAngleRange = 20.0f;

            base.Init();

            // The root must carry a CarDriver_Loader, or the cast fails.
            m_Loader = (CarDriver_Loader)transform.root.GetComponent<CarDriver>();
        }

        public override void DisableUpdate()
        {
            if (!m_Trigger.enabled)
            {
                return;
            }

            m_Status = MinigameStatus.WAITING_CONNECT;
        }

        public override bool IsEnableTips()
        {
            if (!World.CurrDriver)
            {
                return false;
            }

            CarType type = World.CurrDriver.m_CarBase.m_CarType;
            if (type != CarType.CARGO_TRANSPORTER)
            {
                return false;
            }

            // Tips show only while the loader itself is stabilized, and only for a transporter
            // driver with a cargo task.
            if (m_Loader.m_CarState != CarDriver.State.STABILIZE)
            {
                return false;
            }

            if (mission == null || !mission.HasTask(Mission.Task.Type.Cargo))
            {
                return false;
            }

            return true;
        }

        protected override CarDriver GetDriver(Transform trm)
        {
            if (trm)
            {
                // Here m_MinigameCar is a dolly, so the driver comes from the car it belongs to.
                // Stabilize flags and the camera therefore act on the tow car.
                CarDolly dolly = trm.GetComponent<CarDolly>();
                CarDriver driver = dolly.m_Car.GetComponent<CarDriver>();
                return driver;
            }

            return null;
        }

        protected override void Connected()
        {
            base.Connected();
            // The slide starts right after the base connection.
            SkinToPos();
        }

        public override void SkinToPos()
        {
            if (m_SkinPos && m_MinigameCar)
            {
                // A temporary root takes the caught dolly's pose, and every other dolly gets a
                // child marker that keeps its pose relative to it. The parents list stays
                // index-aligned with dollies, with the root in the caught dolly's slot.
                GameObject parent = new GameObject("parent");
                parent.transform.position = m_MinigameCar.position;
                parent.transform.rotation = m_MinigameCar.rotation;

                List<GameObject> parents = new List<GameObject>();
                CarDriver_Transporter driver_tp = (CarDriver_Transporter)GetDriver();
                for (int i = 0; i < driver_tp.dollies.Count; ++i)
                {
                    if (driver_tp.dollies[i].gameObject == m_MinigameCar.gameObject)
                    {
                        parents.Add(parent);
                        continue;
                    }

                    GameObject temp = new GameObject();
                    temp.transform.position = driver_tp.dollies[i].transform.position;
                    temp.transform.rotation = driver_tp.dollies[i].transform.rotation;
                    temp.transform.parent = parent.transform;
                    parents.Add(temp);
                }

                Vector3 pos = m_SkinPos.position;
                pos.y = 0.0f;
                // Moving the root carries all the markers along, giving each dolly its target
                // pose. Y is zeroed, and the root is turned 180° if the trigger reports a flip.
                parent.transform.position = pos;
                parent.transform.rotation = m_SkinPos.rotation;
                if (m_Trigger.m_Flip)
                {
                    parent.transform.Rotate(Vector3.up, 180.0f);
                }

             
                // Runs backwards so RemoveAt(i) leaves the lower indices matching dollies. With
                // three dollies and the caught one at 1, index 2 is tweened, 1 is skipped and 0 is
                // tweened.
                for (int i=driver_tp.dollies.Count-1;i>=0;--i)
                {
                    if (driver_tp.dollies[i].gameObject == m_MinigameCar.gameObject)
                    {
                        continue;
                    }

                    GameObject pt = parents[i];
                    SkinToPos(driver_tp.dollies[i].gameObject, pt.transform.position, pt.transform.eulerAngles, false);
                    parents.RemoveAt(i);
                    Destroy(pt);
                }
                // Only the caught dolly's tween carries the callback that clears m_SkinningPos.
                SkinToPos(m_MinigameCar.gameObject, parent.transform.position, parent.transform.eulerAngles, true);
                Destroy(parent);
            }
        }

        public void LoadCargo()
        {
            if (m_Status != MinigameStatus.CONNECTED)
            {
                return;
            }

            CarMachine_Loader machine = (CarMachine_Loader)m_Loader.m_CarMachine;

            CarDolly dolly = m_MinigameCar.GetComponent<CarDolly>();
            Debug.Log(dolly + "|" + m_MinigameCar + "|" + machine);
            // Both the dolly and the loader must allow it before cargo moves from the dolly to the
            // loader's on-board point.
            if (dolly.CanLoadCargo() && machine.CanLoadCargo())
            {
                MoveCargo(dolly.m_Cargo.gameObject, machine.m_OnBoardPoint.position, "OnLoadCargoCompleted");
                machine.StartLoadCargo(dolly);
            }
        }

        public void UnloadCargo()
        {
            if (m_Status != MinigameStatus.CONNECTED)
            {
                return;
            }

            CarMachine_Loader machine = (CarMachine_Loader)m_Loader.m_CarMachine;

            CarDolly dolly = m_MinigameCar.GetComponent<CarDolly>();
            if (dolly.CanUnloadCargo() && machine.CanUnloadCargo())
            {
                // The reverse move: the loader's cargo goes to the dolly's cargo position.
                MoveCargo(machine.m_Cargo.gameObject, dolly.m_CargoPos.position, "OnUnloadCargoCompleted");
                machine.StartUnloadCargo(dolly);
            }
        }

        void MoveCargo(GameObject go, Vector3 pos, string cb)
        {
            // A linear three-second move. When it is done, iTween sends cb as a message to this
            // object.
            iTween.MoveTo(go, iTween.Hash("position", pos, "time", 3,
                "oncomplete", cb, "oncompletetarget", this.gameObject, "easetype", iTween.EaseType.linear));
        }

        void OnLoadCargoCompleted()
        {
            OnCargoMoveCompleted();
        }

        void OnUnloadCargoCompleted()
        {
            OnCargoMoveCompleted();
        }

        void OnCargoMoveCompleted()
        {
            CarDriver driver = GetDriver();
            // The transporter machine is read from the tow car's driver object, and the loader
            // machine from the loader.
            CarMachine_Transporter machine_tp = driver.GetComponent<CarMachine_Transporter>();
            CarMachine_Loader machine_ld = m_Loader.GetComponent<CarMachine_Loader>();
            machine_tp.m_CargoMoving = false;
            machine_ld.m_CargoMoving = false;

            m_Status = MinigameStatus.WAITING_DISCONNECT;
            driver.DriverHaveControl();
        }
    }
}
