/*
 * Keeps an ordered queue of vehicles waiting at one crossing. Only the vehicle at the head of the
 * queue is given a route from Global.GetPath. That happens when it enters an empty queue or when
 * the vehicle ahead of it exits. While vehicles share the queue, each queued vehicle's sensor
 * ignores collisions with the vehicles that joined after it. GetAction maps a spot id to entering,
 * exiting or neither. Init must run before any other call, since it creates all three lists.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Gameplay.Dynamic;
using static Airport2015.Gameplay.Traffic.Manager;

namespace Airport2015.Gameplay
{
    public class Crossroad : MonoBehaviour
    {
        public List<Vehicle> waitingVehicles;

        public List<string> enterSpotIds;
        public List<string> exitSpotIds;

        public bool Contains(Vehicle vehicle)
        {
            return (waitingVehicles.IndexOf(vehicle) != -1);
        }

        public void Init()
        {
            waitingVehicles = new List<Vehicle>();

            enterSpotIds = new List<string>();
            exitSpotIds = new List<string>();
        }

        /// <summary>
        /// Duplicates are ignored. The newcomer gets a route only if the queue is empty. Each
        /// vehicle already queued then stops sensing it, and only after that is it appended. A
        /// first vehicle without an auto driver is logged and not queued.
        /// </summary>
        public void Enter(Vehicle vehicle)
        {
            if (Contains(vehicle)) return;

            if (waitingVehicles.Count == 0)
            {
                AutoDriverNpc adNpc = (AutoDriverNpc)vehicle.autoDriver;
                if (adNpc == null) { Debug.LogError("Auto driver is not existed!"); return; }

                adNpc.destinations = Global.GetPath(adNpc.lastSpotId);
            }

            foreach (Vehicle v in waitingVehicles)
            {
                AutoDriverNpc adNpc = (AutoDriverNpc)v.autoDriver;
                if (adNpc == null) { Debug.LogError("Auto driver is not existed!"); return; }

                ObjectManager.IgnoreCollision(adNpc.sensor.gameObject, vehicle.gameObject, true);
            }

            waitingVehicles.Add(vehicle);
        }

        /// <summary>
        /// Removing the head (index 0) passes a route to the new first vehicle. The remaining
        /// vehicles' sensors then sense the leaving vehicle again. Vehicles not in the queue are
        /// ignored.
        /// </summary>
        public void Exit(Vehicle vehicle)
        {
            if (!Contains(vehicle)) return;

            int index = waitingVehicles.IndexOf(vehicle);
            waitingVehicles.Remove(vehicle);

            if (index == 0 && waitingVehicles.Count > 0)
            {
                AutoDriverNpc adNpc = (AutoDriverNpc)waitingVehicles[0].autoDriver;
                if (adNpc == null) { Debug.LogError("Auto driver is not existed!"); return; }

                adNpc.destinations = Global.GetPath(adNpc.lastSpotId);
            }

            foreach (Vehicle v in waitingVehicles)
            {
                AutoDriverNpc adNpc = (AutoDriverNpc)v.autoDriver;
                if (adNpc == null) { Debug.LogError("Auto driver is not existed!"); return; }

                ObjectManager.IgnoreCollision(adNpc.sensor.gameObject, vehicle.gameObject, false);
            }
        }

        public void SetEnterSpotIds(params string[] ids)
        {
            foreach (string id in ids)
            {
                enterSpotIds.Add(id);
            }
        }

        public void SetExitSpotIds(params string[] ids)
        {
            foreach (string id in ids)
            {
                exitSpotIds.Add(id);
            }
        }

        /// <summary>
        /// The enter list is checked first, so an id in both lists yields Enter.
        /// </summary>
        public CrossroadAction GetAction(string spotId)
        {
            if (enterSpotIds.IndexOf(spotId) != -1) return (CrossroadAction.Enter);
            else if (exitSpotIds.IndexOf(spotId) != -1) return (CrossroadAction.Exit);
            else return (CrossroadAction.Null);
        }
    }
}
