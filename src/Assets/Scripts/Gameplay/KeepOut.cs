/*
 * Builds and animates a low fence mesh whose outline is hard-coded per platform. Init calls
 * AddMesh, which turns ground points into vertical wall quads, adds the MeshFilter and
 * MeshRenderer and loads the material, and then starts the fence hidden at zero alpha. Each fixed
 * step, OnFixedUpdate fades alpha toward 1 or 0 according to isVisible. While visible, it also
 * scrolls the texture and re-tints it. The color and alpha setters both write the material's
 * _Color, so whichever is called later wins.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Airport2015.Gameplay
{
	/// <summary>
	/// Keep out.
	/// </summary>
	public class KeepOut : B2Base
	{
		public Mesh mesh;
		public MeshRenderer meshRenderer;
		/// <summary>
		/// Filled by AddMesh and index-aligned: vertex i uses uv i, and triangles lists every index
		/// in order, so no vertex is shared between triangles.
		/// </summary>
		private List<Vector3> vertices;
		private List<int> triangles;
		private List<Vector2> uv;
		private Color _color;
		/// <summary>
		/// Keeps the full color, including its own alpha; the material is updated only once
		/// meshRenderer exists.
		/// </summary>
		public Color color {
			get {
				return _color;
			}
			set {
				_color = value;
				
				if (meshRenderer) {
					meshRenderer.renderer.material.SetColor ("_Color", color);
				}
			}
		}
		private float _alpha;
		/// <summary>
		/// Sends the stored color with this alpha to the material but leaves the alpha of _color as
		/// it was.
		/// </summary>
		public float alpha
		{
			get
			{
				return _alpha;
			}
			set
			{
				Color value2 = color;
				_alpha = value;
				value2.a = _alpha;
				
				if (meshRenderer) {
					meshRenderer.renderer.material.SetColor ("_Color", value2);
				}
			}
		}
		public override bool visible {
			get {
				return _visible;
			}
			set {
				_visible = value;
			}
		}
		public float colorRange;
		public override void Awake()
		{

		}
		public override void Init ()
		{
			base.Init ();
			
			colorRange = 4f;
			// AddMesh must come before alpha is set, because the alpha setter reaches the material
			// only when meshRenderer exists.
			AddMesh ();
			visible = false;
			alpha = 0f;
		}
		public override void OnFixedUpdate()
		{
			if (isVisible) {
				if (alpha < 1f) {
					// Fades at 2 per second, so a full fade takes 0.5 s; at a 0.02 s fixed step
					// that is 0.04 per step. The clamp stops the last step from overshooting.
					alpha += 2f * Time.fixedDeltaTime;
					alpha = Mathf.Clamp (alpha, 0f, 1f);
				}
			} else {
				if (alpha > 0f) {
					alpha -= 2f * Time.fixedDeltaTime;
					alpha = Mathf.Clamp (alpha, 0f, 1f);
				}
			}

			if (!isVisible) {
				return;
			}
			Animate ();
			ColorLerp ();
		}
		public override void OnUpdate()
		{

		}
		public virtual void Animate()
		{
			// Reads the offset from this object's renderer and writes it to meshRenderer, so the
			// texture drifts one unit along U per second.
			var offset = base.renderer.material.GetTextureOffset("_MainTex");
			offset.x += 1f * Time.fixedDeltaTime;
			meshRenderer.material.SetTextureOffset("_MainTex", offset);
		}
		public virtual void ColorLerp()
		{
			if (world.vehicle == null){
				return;
			}
			float distanceBase = float.MaxValue;
			foreach (var obj in world.boundObjs) {
				Vector3 lhs = obj.collider.ClosestPointOnBounds(world.vehicle.position);
				float distance = Vector3.Distance(lhs, world.vehicle.position);
				if (distance < distanceBase){
					distanceBase = distance;
				}
			}

			if (distanceBase == 0f) {
				distanceBase = 0.01f;
			}
			
			// Yellow with alpha taken from the fade: alpha 0.5 gives byte 127 (127.5 truncated).
			color = new Color32 (255, 255, 0, (byte)((alpha / 1f) * 255));
		}
		public virtual void AddMesh()
		{
			vertices = new List<Vector3> ();
			triangles = new List<int> ();
			uv = new List<Vector2>();

			// Each consecutive pair of points becomes one wall segment of 6 vertices (two
			// triangles), from height 0 to 1.
			var points = new List<Vector3> ();
			switch (world.platform) {
			case Platform.PC:
				#region PC
				points.Add(new Vector3(193, 0, 370.5f));
				points.Add(new Vector3(359.5f, 0, 370.5f));
				points.Add(new Vector3(359.5f, 0, 32.5f));
				points.Add(new Vector3(-95.5f, 0, 32.5f));
				points.Add(new Vector3(-95.5f, 0, 204.5f));
				points.Add(new Vector3(-84.5f, 0, 204.5f));

				for (int i = 0; i < points.Count; ++i) {
					var index0 = i;
					var index1 = i + 1;
					// The PC outline is open: the last point has no successor, so 6 points give 5
					// segments and 30 vertices, matching uv indices 0 to 29.
					if (index1 >= points.Count){
						continue;
					}
					vertices.Add(new Vector3(points[index0].x, 0, points[index0].z));
					vertices.Add(new Vector3(points[index0].x, 1, points[index0].z));
					vertices.Add(new Vector3(points[index1].x, 0, points[index1].z));
					vertices.Add(new Vector3(points[index1].x, 0, points[index1].z));
					vertices.Add(new Vector3(points[index0].x, 1, points[index0].z));
					vertices.Add(new Vector3(points[index1].x, 1, points[index1].z));
				}
				for (int i = 0; i < vertices.Count; ++i) {
					vertices[i] = new Vector3(vertices[i].x, vertices[i].y, vertices[i].z);
				}
				for (int i = 0; i < vertices.Count; ++i) {
					triangles.Add(i);
				}
				// Each block of six uvs covers one segment. U is the coordinate that changes along
				// that segment, x or z, with the sign flipped on some. V is the height, so the
				// texture runs along the wall.
				uv.Add(new Vector2 (-vertices[0].x, vertices[0].y));
				uv.Add(new Vector2 (-vertices[1].x, vertices[1].y));
				uv.Add(new Vector2 (-vertices[2].x, vertices[2].y));
				uv.Add(new Vector2 (-vertices[3].x, vertices[3].y));
				uv.Add(new Vector2 (-vertices[4].x, vertices[4].y));
				uv.Add(new Vector2 (-vertices[5].x, vertices[5].y));
				uv.Add(new Vector2 (vertices[6].z, vertices[6].y));
				uv.Add(new Vector2 (vertices[7].z, vertices[7].y));
				uv.Add(new Vector2 (vertices[8].z, vertices[8].y));
				uv.Add(new Vector2 (vertices[9].z, vertices[9].y));
				uv.Add(new Vector2 (vertices[10].z, vertices[10].y));
				uv.Add(new Vector2 (vertices[11].z, vertices[11].y));
				uv.Add(new Vector2 (vertices[12].x, vertices[12].y));
				uv.Add(new Vector2 (vertices[13].x, vertices[13].y));
				uv.Add(new Vector2 (vertices[14].x, vertices[14].y));
				uv.Add(new Vector2 (vertices[15].x, vertices[15].y));
				uv.Add(new Vector2 (vertices[16].x, vertices[16].y));
				uv.Add(new Vector2 (vertices[17].x, vertices[17].y));
				uv.Add(new Vector2 (-vertices[18].z, vertices[18].y));
				uv.Add(new Vector2 (-vertices[19].z, vertices[19].y));
				uv.Add(new Vector2 (-vertices[20].z, vertices[20].y));
				uv.Add(new Vector2 (-vertices[21].z, vertices[21].y));
				uv.Add(new Vector2 (-vertices[22].z, vertices[22].y));
				uv.Add(new Vector2 (-vertices[23].z, vertices[23].y));
				uv.Add(new Vector2 (-vertices[24].x, vertices[24].y));
				uv.Add(new Vector2 (-vertices[25].x, vertices[25].y));
				uv.Add(new Vector2 (-vertices[26].x, vertices[26].y));
				uv.Add(new Vector2 (-vertices[27].x, vertices[27].y));
				uv.Add(new Vector2 (-vertices[28].x, vertices[28].y));
				uv.Add(new Vector2 (-vertices[29].x, vertices[29].y));
				#endregion
				break;

			case Platform.Mobile:
				#region Mobile
				points.Add(new Vector3 (15.5f, 0f, 32.5f));
				points.Add(new Vector3 (15.5f, 0f, 207.5f));
				points.Add(new Vector3 (349.5f, 0f, 207.5f));
				points.Add(new Vector3 (349.5f, 0f, 32.5f));

				for (int i = 0; i < points.Count; ++i) {
					var index0 = i;
					var index1 = i + 1;
					// The Mobile outline is closed: the last point wraps to the first, so 4 points
					// give 4 segments and 24 vertices, matching uv indices 0 to 23.
					if (index1 >= points.Count){
						index1 = 0;
					}
					vertices.Add(new Vector3(points[index0].x, 0, points[index0].z));
					vertices.Add(new Vector3(points[index0].x, 1, points[index0].z));
					vertices.Add(new Vector3(points[index1].x, 0, points[index1].z));
					vertices.Add(new Vector3(points[index1].x, 0, points[index1].z));
					vertices.Add(new Vector3(points[index0].x, 1, points[index0].z));
					vertices.Add(new Vector3(points[index1].x, 1, points[index1].z));
				}
				for (int i = 0; i < vertices.Count; ++i) {
					// Shifts every vertex by -0.5 in x and +0.5 in z before the uvs are read from
					// them.
					vertices[i] = new Vector3(vertices[i].x - 0.5f, vertices[i].y, vertices[i].z + 0.5f);
				}
				for (int i = 0; i < vertices.Count; ++i) {
					triangles.Add(i);
				}

				uv.Add(new Vector2 (-vertices[0].z, vertices[0].y));
				uv.Add(new Vector2 (-vertices[1].z, vertices[1].y));
				uv.Add(new Vector2 (-vertices[2].z, vertices[2].y));
				uv.Add(new Vector2 (-vertices[3].z, vertices[3].y));
				uv.Add(new Vector2 (-vertices[4].z, vertices[4].y));
				uv.Add(new Vector2 (-vertices[5].z, vertices[5].y));
				uv.Add(new Vector2 (-vertices[6].x, vertices[6].y));
				uv.Add(new Vector2 (-vertices[7].x, vertices[7].y));
				uv.Add(new Vector2 (-vertices[8].x, vertices[8].y));
				uv.Add(new Vector2 (-vertices[9].x, vertices[9].y));
				uv.Add(new Vector2 (-vertices[10].x, vertices[10].y));
				uv.Add(new Vector2 (-vertices[11].x, vertices[11].y));
				uv.Add(new Vector2 (vertices[12].z, vertices[12].y));
				uv.Add(new Vector2 (vertices[13].z, vertices[13].y));
				uv.Add(new Vector2 (vertices[14].z, vertices[14].y));
				uv.Add(new Vector2 (vertices[15].z, vertices[15].y));
				uv.Add(new Vector2 (vertices[16].z, vertices[16].y));
				uv.Add(new Vector2 (vertices[17].z, vertices[17].y));
				uv.Add(new Vector2 (vertices[18].x, vertices[18].y));
				uv.Add(new Vector2 (vertices[19].x, vertices[19].y));
				uv.Add(new Vector2 (vertices[20].x, vertices[20].y));
				uv.Add(new Vector2 (vertices[21].x, vertices[21].y));
				uv.Add(new Vector2 (vertices[22].x, vertices[22].y));
				uv.Add(new Vector2 (vertices[23].x, vertices[23].y));
				#endregion
				break;
			}

			mesh = base.gameObject.AddComponent<MeshFilter> ().mesh;
			// Vertices are assigned before triangles so that every triangle index refers to an
			// existing vertex.
			mesh.vertices = vertices.ToArray ();
			mesh.triangles = triangles.ToArray ();
			mesh.uv = uv.ToArray ();
			mesh.RecalculateNormals ();
			mesh.MarkDynamic ();
			mesh.Optimize ();
			
			meshRenderer = base.gameObject.AddComponent<MeshRenderer> ();
			meshRenderer.material = Resources.Load ("Commons/Models/KeepOut/Materials/keep_out_material") as Material;
			// With a y scale of 0.25 and a y position of 1, the 0..1 wall spans y 1 to 1.25 when
			// there is no scaled parent.
			transform.position = new Vector3 (0, 1, 0);
			transform.localEulerAngles = Vector3.zero;
			transform.localScale = new Vector3 (1f, 0.25f, 1f);
		}
	}
}
