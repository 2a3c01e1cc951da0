/*
 * A vehicle that keeps driving while stabilised. In Stabilized status its driver still gets both
 * fixed and frame updates; only the sender and OnNormal stop. Init makes it visible before
 * base.Init, then adds its sender box.
 */
namespace Airport2015.Gameplay.Dynamic
{
    using UnityEngine;

    using Minigame = Airport2015.Gameplay.Minigame;

    // The car the airplane follows to its gate: it stays in the driver's hands while it leads (connected).
    public class FollowMe : Vehicle
    {
        public override void Init()
        {
            visible = true;
            base.Init();
            AddSender(new Vector3(0.0f, 0.35f, 0.0f), Vector3.zero, new Vector3(0.71f, 0.70f, 1.7f), type);
        }

        public override void OnFixedUpdate()
        {
            // Recorded before the driver moves the rigidbody this step.
            lastPosition = position;
            switch (status)
            {
                case Status.Normal:
                    if (sender != null) sender.OnFixedUpdate();
                    if (driver != null) driver.OnFixedUpdate();
                    break;
                case Status.Stabilized:
                    if (driver != null) driver.OnFixedUpdate();
                    break;
            }

            // Lamps, wiper and steering wheel get fixed updates only while this car is selected.
            // Their frame updates run every frame.
            if (isSelected == false) return;
            foreach (var lamp in lamps.Values) lamp.OnFixedUpdate();
            if (wiper != null) wiper.OnFixedUpdate();
            if (steeringWheel != null) steeringWheel.OnFixedUpdate();
        }

        public override void OnUpdate()
        {
            switch (status)
            {
                case Status.Normal:
                    OnNormal();
                    if (driver != null) driver.OnUpdate();
                    break;
                case Status.Stabilized:
                    if (driver != null) driver.OnUpdate();
                    break;
            }

            foreach (var lamp in lamps.Values) lamp.OnUpdate();
            if (wiper != null) wiper.OnUpdate();
            if (steeringWheel != null) steeringWheel.OnUpdate();
        }

        public override void Connect(Minigame.Receiver _receiver)
        {
            base.Connect(_receiver);
            // Set after base.Connect, so the car ends non-kinematic and its physics-driven driver
            // can keep moving it.
            isKinematic = false;
        }
    }
}
