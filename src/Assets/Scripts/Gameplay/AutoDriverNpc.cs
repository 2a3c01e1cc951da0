/*
 * Drives NPC vehicles on the Npc layer and reports each spot they reach to the traffic manager.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    public class AutoDriverNpc : AutoDriver
    {
        public string lastSpotId;

        public override void Init()
        {
            base.Init();

            ObjectManager.SetLayer(transform, "Npc");

        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
        }

        public override void ReachDestination()
        {
            lastSpotId = destinations[0].id;

            float _distance = Vector3.Distance(position, destinations[0].position);
            // An arrival 5 or more units off, e.g. 5.0 away, sets status None and logs an error.
            // The spot is still reported to the traffic manager.
            if (_distance >= 5)
            {
                status = Status.None;
                Debug.LogError("Wrong position");
            }

            base.ReachDestination();
            Traffic.Manager.Global.Across(vehicle, lastSpotId);
        }

    }
}
