/*
 * Electric dolly. Init adds a plug box, shows the "pipe1" mesh and hides "pipe2", and RemovePlug
 * destroys the plug and swaps the two meshes. The collider and trigger overrides build a
 * PhysicCollider/Body box and mark it as an electricity dolly trigger.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarEleDolly : CarDolly
	{
		public override void Init()
		{
			base.Init();
			AddPlug();
		}

		protected override void AddPhysicCollider()
		{
			GameObject childObj = new GameObject();
			childObj.name = "PhysicCollider";
			childObj.transform.parent = transform;
			childObj.transform.localPosition = Vector3.zero;
			childObj.transform.localEulerAngles = Vector3.zero;
			childObj.transform.localScale = Vector3.one;
			m_PhysicCollider = childObj.transform;
			
			// The box is 0.22 tall and centred 0.22 × 0.5 = 0.11 up, so its bottom rests at the
			// dolly's origin. It is 0.7 wide, 1.5 long and shifted 0.18 forward. A BoxCollider on
			// an empty object has unit size, so the scale sets its extent.
			GameObject collider = new GameObject()
			{
				name = "Body",
				transform =
				{
					parent = childObj.transform,
					localPosition = new Vector3(0.00f, 0.22f * 0.5f, 0.18f),
					localEulerAngles = Vector3.zero,
					localScale = new Vector3(0.7f, 0.22f, 1.50f)
				}
			};
			
			BoxCollider body = collider.AddComponent<BoxCollider>();
		}

		protected override void AddTriggerPoint()
		{
			Transform PhysicCollider = transform.FindChild("PhysicCollider");
			if (PhysicCollider == null)
			{
				Debug.LogError("Physic Collider not found!");
				return;
			}
			Transform Body = PhysicCollider.FindChild("Body");
			if (Body == null)
			{
				Debug.LogError("Body not found!");
				return;
			}
			
			TriggerPoint trigger = Body.gameObject.AddComponent<TriggerPoint>();
			trigger.m_PointType = TriggerPoint.Type.ELECTRICITY_DOLLY;
		}

		public void AddPlug()
		{
			GameObject collider = new GameObject()
			{
				name = "Plug (Dolly)",
				transform = 
				{
					parent = transform,
					localPosition = new Vector3(-0.30f, 0.25f, -0.05f),
					localEulerAngles = new Vector3(0, 0, 180),
					localScale = new Vector3(0.1f, 0.1f, 0.8f)
				}
			};

			BoxCollider plug = collider.AddComponent<BoxCollider>();

			SetVisible("pipe1", true);
			SetVisible("pipe2", false);
		}

		public void RemovePlug()
		{
			// The plug is found by the exact name that AddPlug gives it. Destroy removes it at the
			// end of the frame.
			Transform plugTrans = transform.FindChild("Plug (Dolly)");
			if (plugTrans == null)
			{
				Debug.Log("Plug is not exitsed!");
				return;
			}

			Destroy(plugTrans.gameObject);

			SetVisible("pipe1", false);
			SetVisible("pipe2", true);
		}

		public void SetVisible(string childName, bool flag)
		{
			// The named child must exist and must have a renderer.
			Transform child = transform.FindChild(childName);
			child.renderer.enabled = flag;
		}
	}
}
