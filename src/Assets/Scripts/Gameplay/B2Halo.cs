/*
 * Shows a glowing quad with a lens flare, tinted by halo type. Start adds a quad mesh and a
 * material chosen by type, but only when the object has no MeshFilter yet. It then turns the
 * object toward the main camera and attaches the flare, which takes its color from the renderer's
 * material. FixedUpdate keeps the object facing the camera and fades the flare with distance.
 */
namespace Airport2015.Gameplay
{
	public class B2Halo : UnityEngine.MonoBehaviour
	{
		public Type type;
		public UnityEngine.LensFlare lensFlare;

		public float size = 1.0f;

		void Start()
		{
			if (this.gameObject.GetComponent<UnityEngine.MeshFilter>() == null) {
				UnityEngine.MeshFilter meshFilter = this.gameObject.AddComponent<UnityEngine.MeshFilter>();
				meshFilter.mesh = CreateQuad();

				UnityEngine.MeshRenderer meshRenderer = this.gameObject.AddComponent<UnityEngine.MeshRenderer>();
				meshRenderer.castShadows = false;
				meshRenderer.receiveShadows = false;

				// JetBridge_Orange and any other type without a case get the white material.
				switch (type)
				{
				case Type.Normal_Green:
					{
						meshRenderer.sharedMaterial = UnityEngine.Resources.Load("Commons/Halos/normal_green") as UnityEngine.Material;
						break;
					}
				case Type.Normal_Red:
					{
						meshRenderer.sharedMaterial = UnityEngine.Resources.Load("Commons/Halos/normal_red") as UnityEngine.Material;
						break;
					}
				case Type.Normal_Orange:
					{
						meshRenderer.sharedMaterial = UnityEngine.Resources.Load("Commons/Halos/normal_orange") as UnityEngine.Material;
						break;
					}
				case Type.Normal_White:
					{
						meshRenderer.sharedMaterial = UnityEngine.Resources.Load("Commons/Halos/normal_white") as UnityEngine.Material;
						break;
					}
				default:
					{
						meshRenderer.sharedMaterial = UnityEngine.Resources.Load("Commons/Halos/normal_white") as UnityEngine.Material;
						break;
					}
				}
			}

			// Aims the forward axis along the line from the main camera to the halo.
			this.transform.rotation = UnityEngine.Quaternion.LookRotation(this.transform.position - UnityEngine.Camera.main.transform.position);
			this.transform.localScale = UnityEngine.Vector3.one;

			AddFlare();
		}

		void FixedUpdate()
		{
			float distance = UnityEngine.Vector3.Distance(this.transform.position, UnityEngine.Camera.main.transform.position);
			// Brightness is 1 up to 25 units away and falls linearly to 0 at 50 units and beyond;
			// e.g. at 35 units, scope = 1 - (35 - 25) / 25 = 0.6. At 0 the flare is switched off.
			float scope = 1.0f - (UnityEngine.Mathf.Clamp(distance, 25, 50) - 25) / 25;
			lensFlare.brightness = scope;

			lensFlare.enabled = (scope > 0);

			this.transform.rotation = UnityEngine.Quaternion.LookRotation(this.transform.position - UnityEngine.Camera.main.transform.position);
		}

		/// <summary>
		/// A square of side size, centred on the origin in the XY plane and built from two
		/// triangles that share vertices 1 and 2; the UVs cover the full texture. size is read when
		/// Start runs.
		/// </summary>
		private UnityEngine.Mesh CreateQuad()
		{
			UnityEngine.Mesh mesh = new UnityEngine.Mesh();
			UnityEngine.Vector3[] vertices = new UnityEngine.Vector3[] {
				new UnityEngine.Vector3(-size / 2, -size / 2, 0.0f),
				new UnityEngine.Vector3(-size / 2,  size / 2, 0.0f),
				new UnityEngine.Vector3( size / 2, -size / 2, 0.0f),
				new UnityEngine.Vector3( size / 2,  size / 2, 0.0f),
			};
			UnityEngine.Vector2[] uv = new UnityEngine.Vector2[] {
				new UnityEngine.Vector2(0, 0),
				new UnityEngine.Vector2(0, 1),
				new UnityEngine.Vector2(1, 0),
				new UnityEngine.Vector2(1, 1),
			};
			int[] triangles = new int[] {
				0, 1, 2,
				2, 1, 3,
			};

			mesh.vertices = vertices;
			mesh.uv = uv;
			mesh.triangles = triangles;

			return mesh;
		}

		private void AddFlare()
		{
			lensFlare = this.gameObject.AddComponent<UnityEngine.LensFlare>();
			lensFlare.flare = UnityEngine.Resources.Load("Flares/opticalFlare") as UnityEngine.Flare;

			lensFlare.color = this.renderer.sharedMaterial.color;
		}

		#region Enum
		public enum Type
		{
			Normal_White,
			Normal_Red,
			Normal_Green,
			Normal_Orange,
			JetBridge_Orange,
		}
		#endregion
	}
}
