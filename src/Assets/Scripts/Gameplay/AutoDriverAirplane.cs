/*
 * Drives an airplane along airport spots and runs its scripted landing and takeoff with iTween.
 * Init sets the speeds and a sensor chosen by aircraft type, and makes the rigidbody kinematic, so
 * the driver and the tweens move the plane instead of physics. A landing tween ends in
 * OnLandComplete, which levels the plane and fills destinations with a random route that starts at
 * spot "200". ReachDestination does nothing more until that route is used up, then sends NPC
 * planes off in a takeoff, and OnTakeoffComplete removes them through the global manager.
 */
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Traffic;
using UnityEngine;

namespace Airport2015.Gameplay
{
    public class AutoDriverAirplane : AutoDriver
    {
        private float radianVertical;
        private float radianHorizontal;

        public override void Init()
        {
            status = Status.Idle;
            moveSpeed = 0;
            moveSpeedMax = 5;
            // With moveSpeedMax at 5, accelerate is 0.5 and decelerate is 2.5.
            accelerate = moveSpeedMax * 0.1f;
            decelerate = moveSpeedMax * 0.5f;
            rotateSpeed = 0;
            destinations = new System.Collections.Generic.List<Spot>();

            // Each listed aircraft type gets its own AddSensor arguments; any type not listed here
            // takes the default case.
            switch (vehicle.type)
            {
                case Vehicle.Type.AirbusA380:
                case Vehicle.Type.AirbusA380F:
                    AddSensor( new Vector3( 0, 1, 4 ), Vector3.zero, new Vector3( 30, 2, 20 ) );
                    break;

                case Vehicle.Type.JetC550:
                    AddSensor( new Vector3( 0, 1, 1 ), Vector3.zero, new Vector3 (  7, 2,  5 ) );
                    break;

                case Vehicle.Type.Jumbo737:
                    AddSensor( new Vector3( 0, 1, 2 ), Vector3.zero, new Vector3 (  8, 2,  8 ) );
                    break;

                case Vehicle.Type.Jumbo747:
                    AddSensor( new Vector3( 0, 1, -2 ), Vector3.zero, new Vector3 ( 18, 2, 20 ) );
                    break;

                default:
                    AddSensor( new Vector3( 0, 1, 6 ), Vector3.zero, new Vector3 (  3, 2,  4 ) );
                    break;
            }

            rigidbody.isKinematic = true;
            visible = true;
        }

        public override void ReachDestination()
        {
            base.ReachDestination();

            // A plane that still holds destinations keeps taxiing; only one whose route is used up
            // goes on.
            if (destinations.Count > 0)
            {
                return;
            }

            // Non-NPC planes stay at their last spot, while NPC planes climb toward a fixed point.
            if (Manager.Global.IsNpc(vehicle))
            {
                Takeoff(new Vector3(-191f, 250f, 1000f));
            }
        }

        public virtual void PerformAction(Status status)
        {
            base.PerformAction(status);
        }

        public override void Movement()
        {
            base.Movement();
        }

        public void Land(Vector3 _point)
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("position", _point, "time", 10f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "OnLandComplete"));
        }

        public void Land(Vector3[] _path)
        {
            // Both tweens name OnLandComplete, so it runs as each of them finishes, and each run
            // rebuilds the route.
            iTween.MoveTo(this.gameObject, iTween.Hash("path", _path, "movetopath", true, "time", 40f, "easetype", iTween.EaseType.linear, "oncomplete", "OnLandComplete"));
            iTween.RotateTo(this.gameObject, iTween.Hash("rotation", new Vector3(-10, 0, 0), "time", 40f, "easetype", iTween.EaseType.linear, "oncomplete", "OnLandComplete"));
        }

        public void OnLandComplete()
        {
            Debug.Log("Land Complete");
            moveSpeed = 5;
            var destinations = new System.Collections.Generic.List<Spot>();
            // Follows GetRandomNext from spot "200" until it returns null, so the chain from that
            // spot must end for the loop to stop. The route is built in a local list and then
            // swapped in whole.
            for (var spot = Manager.Global.FindSpot("200"); spot != null; spot = spot.GetRandomNext())
            {
                destinations.Add(spot);
            }
            this.destinations = destinations;
            iTween.RotateTo(this.gameObject, iTween.Hash("rotation", new Vector3(0, 0, 0), "time", 20f, "easetype", iTween.EaseType.linear));
        }

        public void Takeoff(Vector3 _point)
        {
            iTween.MoveTo(this.gameObject, iTween.Hash("position", _point, "time", 10f, "easetype", iTween.EaseType.easeInQuad, "oncomplete", "OnTakeoffComplete"));
        }

        public void OnTakeoffComplete()
        {
            Debug.Log("Takeoff Complete");
            Manager.Global.RemoveNpcAirplane(vehicle);
        }
    }
}
