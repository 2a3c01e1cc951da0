/*
 * A trailer towed by an ElectricityTransporter. It counts as selected whenever its transporter is
 * the world's current vehicle, gets its own sender box on Init, and sets up no wiper or lamps.
 */
namespace Airport2015.Gameplay.Dynamic
{
    using UnityEngine;

    public class ElectricityDolly : Vehicle
    {
        public ElectricityTransporter electricityTransporter;

        #region Operations

        public override bool isSelected
        {
            get
            { return world.vehicle == electricityTransporter; }
        }

        public override void Init()
        {
            base.Init();
            AddSender(new Vector3(0, 0.2f, 0), Vector3.zero, new Vector3(1.3f, 0.4f, 1.0f), type);
            visible = true;
        }

        protected override void SetupWiper()
        {
        }

        protected override void SetupLamps()
        {
        }
        #endregion
    }
}
