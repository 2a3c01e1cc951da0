/*
 * Runs a pushback tug. Init adds a "TriggerPoint" box collider of type PUSHBACK behind the vehicle
 * before the base initialisation. Each update makes the driver run its flip driving and updates
 * the link while one exists. AddLink and RemoveLink create and destroy a small PushbackLink cube,
 * and at the same time lower or restore the car's force ratio.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarMachine_Pushback : CarMachine
	{
		public CarDriver_Pushback driver;
		public PushbackLink link;

		public override void Init()
		{
			AddTriggerPoint();
			base.Init();
		}

		public override void MachineInit()
		{
			// driver is fetched here, and AddLink, RemoveLink and MachineUpdate all use it without
			// a null check.
			driver = transform.GetComponent<CarDriver_Pushback>();
		}

		public override void MachineUpdate()
		{
			driver.FlipDrivingUpdate();

			if (link)
			{
				link.OnUpdate();
			}
		}

		private void AddTriggerPoint()
		{
			GameObject triggerPointObject = new GameObject("TriggerPoint");
			triggerPointObject.transform.parent = transform;
			triggerPointObject.transform.localPosition = new Vector3(0, 0.4f, -1.4f);
			triggerPointObject.transform.localEulerAngles = Vector3.zero;
			triggerPointObject.transform.localScale = new Vector3(1f, 0.8f, 1f);

			triggerPointObject.AddComponent<BoxCollider>();
			TriggerPoint triggerPoint = triggerPointObject.AddComponent<TriggerPoint>();
			triggerPoint.m_PointType = TriggerPoint.Type.PUSHBACK;
		}

        //Link

		public void AddLink()
		{
			// While linked the car pushes with 30% force; RemoveLink sets the ratio back to 1 and
			// unfreezes the wheel angle.
			driver.m_CarBase.m_ReduceForceRatio = 0.3f;
			GameObject linkObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
			linkObj.name = "Link";
			linkObj.transform.parent = transform;
			linkObj.transform.localScale = Vector3.one * 0.1f;
			link = linkObj.AddComponent<PushbackLink>();
			link.machine = this;
			link.localPosition = new Vector3(0, 0.5f, -2.75f);
			link.localRotation = Vector3.zero;
		}

		public void RemoveLink()
		{
			driver.m_CarBase.m_ReduceForceRatio = 1f;
			driver.m_CarBase.UnfreezeWheelAngle();
			// Both sides of the link are released before its GameObject is destroyed and the
			// reference cleared.
			link.UnlinkPushback();
			link.UnlinkAirplane();
			Destroy(link.gameObject);
			link = null;
		}

        public Vector3 GetTriggerPosition(AirplaneType type)
        {
            switch (type)
            {
                // Only JUMBO_747 has its own trigger box; every other type gets position
                // Vector3.zero here and scale Vector3.one in GetTriggerScale.
                case AirplaneType.JUMBO_747: return new Vector3(0, 1.5f, -1.0f);
            }
            return Vector3.zero;
        }

        public Vector3 GetTriggerScale(AirplaneType type)
        {
            switch (type)
            {
                case AirplaneType.JUMBO_747: return new Vector3(23f, 3f, 28f);
            }
            return Vector3.one;
        }
	}
}
