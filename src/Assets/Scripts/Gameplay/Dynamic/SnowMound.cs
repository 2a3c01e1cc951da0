/*
 * Builds a flat, bumpy snow surface as a grid mesh of (width+1)*(depth+1) vertices, spaced by
 * interval. Init sets the height range to -0.1..0.1 and the spacing to 0.5, then AddMesh fills the
 * vertex, triangle and UV lists and creates a child mesh object. The average vertex height is
 * computed once in AddMesh and then kept up to date by SetVertex. Bump randomly raises or lowers
 * the vertices within a circle through SetVertex. Awake must run before Init, because it creates
 * the lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Airport2015.Gameplay.Dynamic {
	public class SnowMound : B2Base {
		public int width;
		public int depth;

		public B2Range magnitude;

		protected float interval;
		protected float average;
		protected List<Vector3> vertices;
		protected List<int> triangles;
		protected List<Vector2> uv;

		public SnowMound() {

		}

		public void SetVertex( int _x, int _z, Vector3 _point ) {
			// Row-major index. With width 10, the vertex (2, 3) is 2 + 3*11 = 35.
			int index=_x+_z*(width+1);
			SetVertex(index, _point);
		}

		public void SetVertex( int _index, Vector3 _point ) {
			// The average is updated from the running total, not recomputed. With 4 vertices
			// averaging 0.1 (total 0.4), changing one y from 0.1 to 0.3 gives a total of 0.6 and
			// an average of 0.15.
			float total=average*vertices.Count;
			total-=vertices[_index].y;
			total+=_point.y;
			average=total/vertices.Count;

			vertices[_index]=_point;
		}

		public override void Awake() {
			base.Awake();

			vertices=new List<Vector3>();
			triangles=new List<int>();
			uv=new List<Vector2>();
		}

		public override void Init() {
			base.Init();

			magnitude=new B2Range(-0.1f, 0.1f);
			interval=0.5f;

			AddMesh();
		}

		public override void OnFixedUpdate() {
			// From the parent
			base.OnFixedUpdate();
		}

		public override void OnUpdate() {
			// From the parent
			base.OnUpdate();
		}

		public void Bump( int _x, int _z, int _radius, B2Range _margin ) {
			for(int ti=-_radius;ti<=_radius;ti++) {
				for(int tj=-_radius;tj<=_radius;tj++) {
					// Offsets farther than _radius from the centre are skipped, so the affected
					// area is a disc, not a square.
					if( (new Vector3(tj, 0.0f, ti)).magnitude > _radius ) {
						continue;
					}

					// Only columns 1..width-2 and rows 1..depth-2 are touched, which leaves the
					// outer rim at its base height.
					if( _x+tj < 1 || _x+tj>width-2 || _z+ti < 1 || _z+ti>depth-2 ) {
						continue;
					}

					int index=(_x+tj)+(_z+ti)*(width+1);
					Vector3 vertex=vertices[index];
					vertex.y+=UnityEngine.Random.Range(_margin.min, _margin.max);
					// After the random offset from _margin, the height is clamped back into the
					// mound's magnitude range.
					vertex.y=Mathf.Clamp(vertex.y, magnitude.min, magnitude.max);
					SetVertex(index, vertex);
				}
			}
		}

		// Protected & Private
		public virtual void AddMesh() {
			Vector3 center=new Vector3(width*interval/2.0f, 0.0f, depth*interval/2.0f);

			// Calculate
			for(int tj=0;tj<=depth;tj++) {
				for(int ti=0;ti<=width;ti++) {
					Vector3 vertex=new Vector3(ti*interval, 0.0f, tj*interval);
					// Only interior vertices get a random height; the border and the last inner
					// row and column sit at magnitude.min.
					if( ti > 0 && ti < width-1 && tj > 0 && tj<depth-1 ) {
						vertex.y=UnityEngine.Random.Range(magnitude.min, magnitude.max);
					}
					else {
						vertex.y=magnitude.min;
					}

					// Fix infinity
					vertex.y=Mathf.Abs(vertex.y)<0.05f ? Mathf.Sign(vertex.y)*0.05f : vertex.y;

					// Add vertex
					vertices.Add(vertex);
				}
			}

			// Calculate average height
			float totalHeight=0.0f;
			vertices.ForEach(delegate( Vector3 _vertex ) {
				totalHeight+=_vertex.y;
			});
			average=totalHeight/vertices.Count;

			// Calculate indices
			for(int tj=0;tj<depth;tj++) {
				for(int ti=0;ti<width;ti++) {
					triangles.Add(ti+tj*(width+1));
					triangles.Add(ti+(tj+1)*(width+1));
					triangles.Add((ti+1)+tj*(width+1));
					triangles.Add(ti+(tj+1)*(width+1));
					triangles.Add((ti+1)+(tj+1)*(width+1));
					triangles.Add((ti+1)+tj*(width+1));
				}
			}

			// Calculate UV
			for(int tj=0;tj<=depth;tj++) {
				for(int ti=0;ti<=width;ti++) {
					// UVs are in grid units, so they run from 0 to width across and 0 to depth
					// along.
					Vector2 vertexUV=new Vector3(ti, tj);
					uv.Add(vertexUV);
				}
			}

			// Mesh object
			GameObject meshObject=new GameObject();
			// The "Mesh" name prefix is what RemoveMesh looks for when it clears the mesh.
			meshObject.name="Mesh ("+meshObject.GetHashCode()+")";
			meshObject.transform.parent=transform;
			meshObject.transform.localPosition=Vector3.zero;
			meshObject.transform.localEulerAngles=Vector3.zero;
			meshObject.transform.localScale=Vector3.one;
			Mesh mesh=meshObject.AddComponent<MeshFilter>().mesh;
			mesh.vertices=vertices.ToArray();
			mesh.triangles=triangles.ToArray();
			mesh.uv=uv.ToArray();
			mesh.RecalculateNormals();
			mesh.MarkDynamic();
			mesh.Optimize();
			MeshRenderer renderer=meshObject.AddComponent<MeshRenderer>();
			renderer.material=Resources.Load("Temporary/Snow_h/Materials/snow") as Material;
		}

		public virtual void RemoveMesh() {
			foreach(Transform child in transform) {
				if( child.name.StartsWith("Mesh") ) {
					// Destroy is deferred to the end of the frame, so the child is still present
					// for the rest of this frame.
					GameObject.Destroy(child.gameObject);
				}
			}
		}
	}
}
