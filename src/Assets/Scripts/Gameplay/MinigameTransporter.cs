/*
 * Runs a cargo-transporter minigame at a cargo center. It decides whether to show tips by checking
 * the current driver's vehicle, the center's load or unload type, the state of that center and the
 * mission's cargo task. On connect it snaps the player's vehicle and its dollies into the parking
 * pose, then notifies the cargo center. Init configures the shared MinigameTrigger so that the
 * player's vehicle counts as parked within a 10 degree window, facing either way.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Airport2015.Gameplay
{
    public class MinigameTransporter : MinigameBackup
    {

        /// <summary>
        /// Found on this same GameObject in Init, so it is null until Init has run; every tip check
        /// and connect callback dereferences it.
        /// </summary>
        public CargoCenter cargoCenter;

        /// <summary>
        /// Yields the current driver's CarMachine cast to CarMachine_Transporter, but only when the
        /// driver's car type is CARGO_TRANSPORTER; for any other vehicle it returns null rather
        /// than failing the cast.
        /// </summary>
        public CarMachine_Transporter m_MachineTransporter
        {
            get
            {
                if (World.CurrDriver.m_CarBase.m_CarType != CarType.CARGO_TRANSPORTER)
                {
                    return null;
                }
                CarMachine_Transporter buff = (CarMachine_Transporter)World.CurrDriver.m_CarMachine;
                return buff;
            }
        }

        public override void MainAwake()
        {
        }

        public override void Init()
        {
            m_Trigger.m_EnableFlip = true;
            m_Trigger.m_CheckAngle = true;
            // With a meet angle of 0 and a range of 10, MinAngle is -5 and MaxAngle is 5, so the
            // vehicle must be within 5 degrees of the trigger's heading, or of its reverse because
            // flipping is enabled.
            m_Trigger.m_MeetAngle = 0;
            m_Trigger.m_MeetAngleRange = 10f;
            m_Trigger.enabled = true;
            m_Status = MinigameStatus.WAITING_CONNECT;
            cargoCenter = transform.GetComponent<CargoCenter>();
            base.Init();
        }

        /// <summary>
        /// Checks run from cheapest to most specific; the driver null check comes first because the
        /// later checks and m_MachineTransporter read World.CurrDriver.
        /// </summary>
        public override bool IsEnableTips()
        {
            if (!World.CurrDriver)
            {
                return false;
            }
            if (World.CurrDriver.m_CarBase.m_CarType != CarType.CARGO_TRANSPORTER)
            {
                return false;
            }
            if (cargoCenter.m_CenterType == CargoCenterType.NONE)
            {
                return false;
            }
            if (!LoadEnableTips())
            {
                return false;
            }
            if (!UnloadEnableTips())
            {
                return false;
            }
            if (mission == null)
            {
                return false;
            }
            if (!mission.HasTask(Mission.Task.Type.Cargo))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes for any center that is not a load center; a load center shows tips only while it
        /// has a current operation.
        /// </summary>
        public bool LoadEnableTips()
        {
            if (cargoCenter.m_CenterType != CargoCenterType.LOAD)
            {
                return true;
            }
            CargoCenterLoad cargoCenterLoad = (CargoCenterLoad)cargoCenter;
            if (cargoCenterLoad.CurrentOperation == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes for any center that is not an unload center; an unload center needs a transporter
        /// that is carrying cargo.
        /// </summary>
        public bool UnloadEnableTips()
        {
            if (cargoCenter.m_CenterType != CargoCenterType.UNLOAD)
            {
                return true;
            }
            if (m_MachineTransporter == null)
            {
                return false;
            }
            if (!m_MachineTransporter.HasCargo)
            {
                return false;
            }
            return true;
        }

        protected override void Connected()
        {
            base.Connected();
            // The vehicle is snapped into place before the cargo center hears about the
            // connection, so OnConnected sees it already parked.
            SkinToPos();
            cargoCenter.OnConnected();
        }

        protected override void Disconnected()
        {
            cargoCenter.OnDisconnected();
        }

        public override void SkinToPos()
        {
            CarDriver_Transporter driverCargo = m_MinigameCar.GetComponent<CarDriver_Transporter>();
            //Sync Dolly
            GameObject playerTrailer = new GameObject();
            playerTrailer.transform.position = m_MinigameCar.position;
            playerTrailer.transform.eulerAngles = m_MinigameCar.eulerAngles;
            List<GameObject> prevPos = new List<GameObject>();
            foreach (CarDolly item in driverCargo.dollies)
            {
                if (item.transform == m_MinigameCar)
                {
                    // The car's own slot holds the root itself, so prevPos keeps the same indices
                    // as driverCargo.dollies for the second loop.
                    prevPos.Add(playerTrailer);
                    continue;
                }
                GameObject tempPos = new GameObject();
                tempPos.transform.position = item.transform.position;
                tempPos.transform.rotation = item.transform.rotation;
                tempPos.transform.parent = playerTrailer.transform;
                prevPos.Add(tempPos);
            }
            // Moving the root to m_SkinPos carries every child with it, so the convoy keeps its
            // shape around the car's new pose.
            playerTrailer.transform.position = m_SkinPos.position;
            playerTrailer.transform.rotation = m_SkinPos.rotation;

            // m_Flip is set by the trigger when the car matched the reversed heading, so the
            // convoy is turned 180 degrees to match the way it is actually facing.
            if (m_Trigger.m_Flip)
            {
                playerTrailer.transform.Rotate(Vector3.up, 180f);
            }

            for (int i = 0; i < driverCargo.dollies.Count; i++)
            {
                if (driverCargo.dollies[i].transform == m_MinigameCar)
                {
                    continue;
                }
                // Each dolly other than the car is placed at its child's new world pose.
                SkinToPos(driverCargo.dollies[i].gameObject, prevPos[i].transform.position, prevPos[i].transform.eulerAngles, false);
            }

            // The car is placed last, from the root's pose, and is the only call passed true.
            SkinToPos(m_MinigameCar.gameObject, playerTrailer.transform.position, playerTrailer.transform.eulerAngles, true);
        }

        public override bool IsEnableDestabilize()
        {
            // Taken straight from the cargo center's setting.
            return cargoCenter.m_Destabilize;
        }

       
    }
}
