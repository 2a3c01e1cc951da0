/*
 * Bus machine: Init gives it the single "opendoor" clip and a small BUS trigger point child before
 * the base setup runs, and MachineInit plays the boarding sound once the machine starts.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    public class CarMachine_Bus : CarMachine {

        public Mission.Operation m_CurrentGate = null;

        public override void Init()
        {
            // Set before base.Init, which builds the clip states from m_ClipsNames.
            string[] initClips = new string[] { "opendoor" };
            m_ClipsNames = initClips;

            // The child trigger sits at a fixed local offset at half scale, with a BoxCollider and
            // a TriggerPoint of type BUS.
            GameObject trigger = new GameObject("TriggerPoint");
            trigger.transform.parent = transform;
            trigger.transform.localPosition = new Vector3(0.2380414f, 0.3969924f, -0.2943306f);
            trigger.transform.localEulerAngles = Vector3.zero;
            trigger.transform.localScale = Vector3.one * 0.5f;
            trigger.AddComponent<BoxCollider>();
            TriggerPoint point = trigger.AddComponent<TriggerPoint>();
            point.m_PointType = TriggerPoint.Type.BUS;

            base.Init();
        }

        public override string GetMachineValue(int id)
        {
            if (m_CurrentGate == null)
                return "--";

            // Without a current gate the HUD shows "--"; with one, the result is an empty string
            // whatever the gate's purpose.
            switch (m_CurrentGate.gate.purpose)
            {
                case Gate.Purpose.Arrival:
                    {

                    }
                    break;
                case Gate.Purpose.Departure:
                    {

                    }
                    break;
            }

            return string.Empty;
        }

        public override void MachineInit()
        {
            base.MachineInit();

            // Played on this car's root each time the machine is initialised.
            world.audioManager.Play("12BUS_boarding", transform.root, false, 128);
        }
    }
}
