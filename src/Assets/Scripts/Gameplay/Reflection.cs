/*
 * Renders a mirror view into a 256x256 render texture and shows it on a target object. Init
 * creates the texture, an unlit material that uses it and a child camera that draws into it.
 * Assigning target swaps that material onto the target and moves this object to the target's mesh
 * center. Reflect aims the camera along the main camera's view reflected across the mirror plane,
 * once per frame in first-person mode and once per fixed step otherwise.
 */
using UnityEngine;
using Airport2015.Gameplay.Capture;

namespace Airport2015.Gameplay
{
	public class Reflection : B2Base
	{
		public Vector3 relativePosition;
		public Vector3 relativeRotation;
		public Camera renderCamera;
		public RenderTexture renderTexture;
		private GameObject _target;
		public void SetCameraRotation (Vector3 rotation)
		{
			renderCamera.transform.eulerAngles = rotation;
		}
		public RenderTexture GetTexture ()
		{
			return renderTexture;
		}
		public GameObject target {
			get {
				return _target;
			}
			// Init must run first so that mirrorMaterial exists, and the target needs a renderer
			// and a MeshFilter. The replaced material is kept in originalMaterial.
			set {
				_target = value;
				originalMaterial = target.renderer.material;
				target.renderer.material = mirrorMaterial;
				transform.parent = target.transform;
				localPosition = GetMeshCenter(target);
				localRotation = Vector3.zero;
			}
		}
		public Material originalMaterial;
		public Material mirrorMaterial;
		
		public override void Init ()
		{
			AddRenderTexture ();
			AddRenderCamera ();
			localPosition = Vector3.zero;
			localRotation = Vector3.zero;
			relativePosition = Vector3.zero;
			relativeRotation = Vector3.zero;
		}
		public override void OnFixedUpdate ()
		{
			switch (world.b2Camera.mode)
			{
			case B2Camera.Mode.FirstPerson:
				break;
				
			case B2Camera.Mode.Normal:
			case B2Camera.Mode.Fixed:
				Reflect ();
				break;
			}
		}
		public override void OnUpdate ()
		{
			switch (world.b2Camera.mode)
			{
			case B2Camera.Mode.FirstPerson:
				Reflect ();
				break;
				
			default:
				break;
			}
		}
		protected void Reflect ()
		{
			Vector3 lhs = position - Camera.main.transform.position;
			Vector3 normal = Vector3.zero;
			// The normal is horizontal and taken from yaw alone: yaw plus 90 gives (cos, 0, -sin),
			// which equals minus the mirror's forward axis. Pitch and roll are ignored.
			Vector3 cameraEuler = rotation + relativeRotation;
			cameraEuler.y += 90f;
			Vector3 normalFlat = cameraEuler * Mathf.Deg2Rad;
			normal.x = Mathf.Cos (normalFlat.y);
			normal.z = -Mathf.Sin (normalFlat.y);
			Vector3 reflecVector = Vector3.Reflect (lhs, normal);
			
			renderCamera.transform.LookAt (position + reflecVector);
		}
		public void AddRenderTexture ()
		{
			renderTexture = new RenderTexture (256, 256, 16);
			renderTexture.Create ();
			
			mirrorMaterial = new Material ((Shader)Resources.Load ("Shaders/Unlit/Unlit-Normal"));
			mirrorMaterial.SetTexture ("_MainTex", renderTexture);
		}
		public void RemoveRenderTexture ()
		{
			Destroy (renderTexture);
		}
		public void AddRenderCamera ()
		{
			GameObject obj = new GameObject ("RenderTextureCamera");
			obj.transform.parent = transform;
			renderCamera = obj.AddComponent<Camera> ();
			renderCamera.aspect = 0.3f;
			renderCamera.farClipPlane = 15000f;
			renderCamera.nearClipPlane = 0.01f;
			renderCamera.targetTexture = renderTexture;	
		}
		public void RemoveRenderCamera ()
		{
			Destroy (renderCamera);
			// Depends on the camera child still being named RenderTextureCamera.
			GameObject obj = transform.Find ("RenderTextureCamera").gameObject;
			Destroy (obj);
		}
		public Vector3 GetMeshCenter(GameObject obj)
		{
			
			Mesh m = obj.GetComponent<MeshFilter>().mesh;
			float xMin = float.MaxValue;
			float yMin = float.MaxValue;
			float zMin = float.MaxValue;
			float xMax = float.MinValue;
			float yMax = float.MinValue;
			float zMax = float.MinValue;
			
			// For an empty mesh the minimums stay at float.MaxValue and the maximums at
			// float.MinValue, and each pair sums to 0, so the center is zero.
			foreach (Vector3 p in m.vertices)
			{      
				xMin = Mathf.Min(xMin, p.x);
				yMin = Mathf.Min(yMin, p.y);
				zMin = Mathf.Min(zMin, p.z);
				xMax = Mathf.Max(xMax, p.x);
				yMax = Mathf.Max(yMax, p.y);
				zMax = Mathf.Max(zMax, p.z);
			}
			
			Vector3 centerposition = Vector3.zero;
			
			centerposition.x = (xMin + xMax) / 2;
			centerposition.y = (yMin + yMax) / 2;
			centerposition.z = (zMin + zMax) / 2;
			
			return centerposition;
		}
		public void Destroy ()
		{
			RemoveRenderTexture ();
			RemoveRenderCamera ();
		}
	}
}
