namespace Airport2015.Gameplay.Dynamic
{
    //======================================================
    //  Class: DriverPushback
    //  Hooked to an airplane, the tug pushes it with a third of its power, and the
    //  controls turn round with the camera, which then looks back along the tug.
    //======================================================
    public class DriverPushback : Driver
    {
        private bool isPushing
        {
            get { return vehicle.status == Vehicle.Status.Stabilized; }
        }

        protected override float power
        {
            // While pushing, e.g. an engine power of 10 gives 3 m/s gained each second.
            get { return isPushing ? enginePower * 0.3f : enginePower; }
        }

        protected override void ReadInput()
        {
            base.ReadInput();
            if (!isPushing)
                return;
            // Both controls are mirrored so they match the camera looking back along the tug.
            throttle = -throttle;
            steer = -steer;
        }
    }
}
