/*
 * Turns a lamp's visuals on and off. Init sorts the child renderers into meshes that are shown or
 * hidden and textures whose material is swapped, and it collects the Light components. It also
 * loads on/off materials for non-yellow lamps and shows the off state. SwitchLight and SetLightOn
 * store the on flag and reapply it, and subclasses override them to add behaviour.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarLamp : MonoBehaviour
	{
		#region Variables
		public LampType m_LampType;
		
		public Transform[] m_LampMesh;
		public Transform[] m_LampTexture;
		public Light[] m_Light;
		public Material m_MaterialOn;
		public Material m_MaterialOff;
		
		public bool m_LightOn;
		#endregion

		#region Init
		private void FindLights()
		{	
			// Only direct children are sorted, whereas Light components come from the whole
			// hierarchy, including this object.
			Transform[] childTrans = new Transform[transform.GetChildCount()];
			for (int i = 0; i < childTrans.Length; i++)
			{
				childTrans[i] = transform.GetChild(i);
			}
			
			System.Collections.Generic.List<Transform> meshs = new System.Collections.Generic.List<Transform>();
			System.Collections.Generic.List<Transform> textures = new System.Collections.Generic.List<Transform>();
			
			foreach (Transform child in childTrans)
			{
				// check if type is a mesh
				if (child.renderer == null)
				{
					continue;
				}
				
				// order start from zero
				int idx = child.name.Length - 1;
				int digit = 0;
				bool success = int.TryParse(child.name[idx].ToString(), out digit);
				
				// case : indicator
				if (!success)
				{
					textures.Add(child);
					continue;
				}
				
				// normal
				meshs.Add(child);
			}

			m_LampMesh = meshs.ToArray();
			m_LampTexture = textures.ToArray();
			m_Light = transform.GetComponentsInChildren<Light>();
		}

		#region Virtual Init
		public virtual void Init()
		{
			// lights
			FindLights();

			// material
			if (m_LampType != LampType.YELLOW)
			{
				m_MaterialOn = ResourcesManager.GetLampMat(m_LampType, true);
				m_MaterialOff = ResourcesManager.GetLampMat(m_LampType, false);
			}

			// Applies the off visuals without changing m_LightOn.
			TurnLightOn(false);
		}

		#endregion
		#endregion
		
		#region Main Update
		public virtual void MainUpdate()
		{
			
		}
		#endregion

		#region Virtual Method
		public virtual void SwitchLight()
		{
			SetLightOn(!m_LightOn);
		}

		public virtual void SetLightOn(bool flag)
		{
			m_LightOn = flag;
			TurnLightOn();
		}
		
		public virtual void TurnLightOn()
		{
			TurnLightOn(m_LightOn);
		}

		public virtual void TurnLightOn(bool flag)
		{
			// Meshes and lights follow the flag directly. Texture children switch between the on
			// and off materials.
			Material material = flag ? m_MaterialOn : m_MaterialOff;
			foreach (Transform mesh in m_LampMesh)
			{
				mesh.renderer.enabled = flag;
			}
			foreach (Transform texture in m_LampTexture)
			{
				if (material)
				{
					texture.renderer.material = material;
				}
			}
			foreach (Light light in m_Light)
			{
				light.enabled = flag;
			}
		}
		#endregion

		#region Getter
		public virtual bool GetLightOn()
		{
			return m_LightOn;
		}
		#endregion
	}
}
