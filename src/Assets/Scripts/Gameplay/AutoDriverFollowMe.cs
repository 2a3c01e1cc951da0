/*
 * Drives a follow-me vehicle over SpotFollow spots. It enables the spot two steps ahead each time
 * it heads for a spot, and drops each reached spot from its route.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    public class AutoDriverFollowMe : AutoDriver
    {
        public override void ReachDestination()
        {
            status = Status.Idle;

            SpotFollow _spotFollow = destinations[0] as SpotFollow;
            SpotFollow _spotBackup = _spotFollow.next.next;

            destinations.RemoveAt(0);

            ResetDriver();
        }

        public override void MoveTo(Spot spot)
        {
            Debug.Log("MoveTo");
            base.MoveTo(spot);

            // The cast throws unless spot is a SpotFollow, and next must be set.
            SpotFollow _spotFollow = (SpotFollow)spot;
            SpotFollow _spotBackup = _spotFollow.next.next;
            if (_spotBackup)
            {
                _spotBackup.SetEnabled(true);
            }
        }
    }
}
