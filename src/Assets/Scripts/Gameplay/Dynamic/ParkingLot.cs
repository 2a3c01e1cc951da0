/*
 * Marks a parking spot as taken when any vehicle, or any dolly towed by a cargo or electricity
 * transporter, is within two units of the spot's position. Refresh rebuilds the flag from scratch
 * against the world's regular and decoration vehicle lists. Callers must call it to get a current
 * answer, because Init only clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using UnityEngine;
using Airport2015.Properties;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Capture;
using Airport2015.Gameplay.UI;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Minigame;
using Airport2015.Gameplay.AutoParts;

namespace Airport2015.Gameplay.Dynamic
{
    //======================================================
    //  Class: ParkingLot
    //======================================================
    public class ParkingLot : B2Base
    {
        //------------------------------------------------------
        //  public
        //------------------------------------------------------
        public GameObject obj;
        /// <summary>
        /// Holds the result of the last Refresh call and is cleared by Init, so it is not updated
        /// while vehicles move between calls.
        /// </summary>
        public bool isOccupied;

        //------------------------------------------------------
        //  virtual
        //------------------------------------------------------
        public override void Awake()
        {
            base.Awake();
        }

        public override void Init()
        {
            base.Init();
            isOccupied = false;
        }

        /// <summary>
        /// Straight-line distance in world units from the spot's position to the given point;
        /// Refresh compares it against its two-unit threshold.
        /// </summary>
        public float Distance(Vector3 _point)
        {
            return Vector3.Distance(position, _point);
        }

        public void Refresh()
        {
            // Both lists are merged so that decoration vehicles block the spot in the same way as
            // regular ones.
            List<Vehicle> list = new List<Vehicle>();
            list.AddRange(world.vehicles);
            list.AddRange(world.decorationVehicles);
            // Cleared before the scan so that a spot vacated since the last call reads free; any
            // single match below sets it to true, and nothing in the loop resets it.
            isOccupied = false;
            foreach (Vehicle v in list)
            {
                // Transporters also test each towed dolly, because a dolly can stand on the spot
                // while the tractor itself is more than two units away.
                switch (v.type)
                {
                    case Vehicle.Type.CargoTransporter:
                        CargoTransporter cargoTransporter = v as CargoTransporter;
                        foreach (CargoDolly w in cargoTransporter.dollies)
                        {
                            if (Distance(w.position) <= 2)
                                isOccupied = true;
                        }
                        break;
                    case Vehicle.Type.ElectricityTransporter:
                        ElectricityTransporter electricityTransporter = v as ElectricityTransporter;
                        foreach (ElectricityDolly w in electricityTransporter.dollies)
                        {
                            if (Distance(w.position) <= 2)
                                isOccupied = true;
                        }
                        break;
                }
                // Every vehicle's own position is tested as well, transporters included; for
                // example, a vehicle 1.5 units away marks the spot occupied and one 2.5 units away
                // does not.
                if (Distance(v.position) <= 2)
                    isOccupied = true;
            }
        }


    }
}
