/*
 * A snow-clearing minigame builds a random heightfield mesh of snow and then steps through plow,
 * blower, broom, melt and completion phases as the player's vehicle changes vertex heights. Init
 * sizes the grid and calls AddMesh, which shapes the snow, raises bumps toward a random target
 * mean height and picks the starting phase from that target. On each fixed step, the handler whose
 * vehicle type matches the current world vehicle edits the vertices inside that vehicle's trigger
 * through SetVertex, which keeps the running average current. Assigning average checks the phase's
 * target and calls NextPhase. NextPhase tears down the current phase, and the phase setter then
 * installs the next receiver and collision rules; the final phase completes the task and records
 * achievement values.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Data;
using XML = Airport2015.Data.XML;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.UI.Dialog;

namespace Airport2015.Gameplay.Minigame {
	public class Snow : Base {
		/// <summary>
		/// NextPhase advances by adding one to the integer value, so this declaration order is the
		/// play order.
		/// </summary>
		public enum Phase {
			None,
			Plow,
			Blower,
			Broom,
			Melt,
			TaskCompleted,
		};
		private Phase _phase;
		public Phase phase {
			get { return _phase; }
			// Each assignment configures the new phase: a receiver over the whole grid footprint
			// for the next vehicle type, collisions ignored with every vehicle used so far, and
			// drag reset to 0 on the previous vehicle, clearing any slowdown its handler left.
			set {
				Debug.Log("Phase["+value+"] ("+this.name+")");
				_phase = value;

				// Footprint in world units, e.g. width 60 at interval 0.25 gives 15; the receiver
				// is centred at half of it because the grid starts at the local origin.
				Vector3 size = new Vector3(width*interval, 1, depth*interval);
				switch(phase) {
					case Phase.Plow:
						AddReceiver((size)/2, Vector3.zero, size, Vehicle.Type.SnowPlow, new B2Range(float.NaN, float.NaN));
						B2Physics.IgnoreCollision(this.gameObject, snowPlow.gameObject, true);
						break;
					case Phase.Blower:
						snowPlow.rigidbody.drag = 0;
						AddReceiver((size)/2, Vector3.zero, size, Vehicle.Type.SnowBlower, new B2Range(float.NaN, float.NaN));
						B2Physics.IgnoreCollision(this.gameObject, snowPlow.gameObject, true);
						B2Physics.IgnoreCollision(this.gameObject, snowBlower.gameObject, true);
						break;
					case Phase.Broom:
						snowBlower.rigidbody.drag = 0;
						AddReceiver((size)/2, Vector3.zero, size, Vehicle.Type.SnowBroom, new B2Range(float.NaN, float.NaN));
						B2Physics.IgnoreCollision(this.gameObject, snowPlow.gameObject, true);
						B2Physics.IgnoreCollision(this.gameObject, snowBlower.gameObject, true);
						B2Physics.IgnoreCollision(this.gameObject, snowBroom.gameObject, true);
						break;
					case Phase.Melt:
						// Sinks the object by snowDepths[0] over 5 seconds; iTween then calls
						// OnMeltComplete by name, which moves on to TaskCompleted.
						iTween.MoveTo(this.gameObject,iTween.Hash("position", this.position+new Vector3(0, -snowDepths[0], 0), "time", 5, "oncomplete", "OnMeltComplete"));
						break;
					case Phase.TaskCompleted:
						snowPlow.rigidbody.drag = 0;
						snowBlower.rigidbody.drag = 0;
						snowBroom.rigidbody.drag = 0;
						AddReceiver((size)/2, Vector3.zero, size, Vehicle.Type.None, new B2Range(float.NaN, float.NaN));
						Preferences.Global.SetAchievementValues (Achievement.Type.ACH_SNOW_ZERO, 1);
						status = Status.Completed;
						operation.CompleteTask (Task.Type.Snow);
						visible = false;
						// Adds averageStart*1000 to each tier, e.g. a start target of 0.2 adds
						// 200.
						Preferences.Global.AddAchievementValues (Achievement.Type.ACH_SNOW_BRONZE, averageStart*200*5);
						Preferences.Global.AddAchievementValues (Achievement.Type.ACH_SNOW_SILVER, averageStart*200*5);
						Preferences.Global.AddAchievementValues (Achievement.Type.ACH_SNOW_GOLD, averageStart*200*5);
						break;
				}
			}
		}
		/// <summary>
		/// Cell counts; the grid holds (width+1)*(depth+1) vertices spaced interval apart.
		/// </summary>
		public int width;
		public int depth;
		public float interval;
		/// <summary>
		/// Height thresholds: [0] is the upper clamp and the display reference, [1] the plow's
		/// resist height, [2]/[3]/[4] the plow/blower/broom targets, and [5] the lower clamp.
		/// </summary>
		public float[] snowDepths;
		private float _average;
		public float averageStart;
		public float average {
			get { return _average; }
			// Heights are shown scaled so that snowDepths[0] reads 200, e.g. an average of 0.15
			// with snowDepths[0] = 1.0 shows 30.0.
			set {
				_average = value;

				if(average <= targetAverage) {
					NextPhase();
				}

				switch(phase) {
				case Phase.Plow:
				case Phase.Blower:
				case Phase.Broom:
					world.uiManager.infoBoxes[0].infoBoxString = XML.Manager.Global.localization["InfoBox_Snow_TargetDepth"]+"\n"+(targetAverage*200/snowDepths[0]).ToString("0.0");
					world.uiManager.infoBoxes[1].infoBoxString = XML.Manager.Global.localization["InfoBox_Snow_AverageDepth"]+"\n"+(average*200/snowDepths[0]).ToString("0.0");
					break;
				case Phase.Melt:
					world.uiManager.infoBoxes[0].infoBoxString = XML.Manager.Global.localization["InfoBox_Snow_TargetDepth"]+"\n--";
					world.uiManager.infoBoxes[1].infoBoxString = XML.Manager.Global.localization["InfoBox_Snow_AverageDepth"]+"\n--";
					break;
				}
			}
		}
		public float targetAverage {
			get {
				// Outside the three clearing phases this stays negative infinity, so the average
				// setter's target check cannot advance the phase.
				float value = float.NegativeInfinity;
				switch(phase) {
				case Phase.Plow:
					value = snowDepths[2];
					break;
				case Phase.Blower:
					value = snowDepths[3];
					break;
				case Phase.Broom:
					value = snowDepths[4];
					break;
				}
				return value;
			}
		}
		public Mesh mesh;
		/// <summary>
		/// Row-major grid vertices: index = x + z*(width+1).
		/// </summary>
		protected List<Vector3> vertices;
		protected List<int> triangles;
		protected List<Vector2> uv;

		public ParticleSystem snowPowder;

		public void SetVertex(int _x, int _z, Vector3 _point) {
			// E.g. width 50, x 3, z 2 gives 3 + 2*51 = 105.
			int index = _x+_z*(width+1);
			SetVertex(index, _point);
		}
		public void SetVertex(int _index, Vector3 _point) {
			// Rebuilds the total from the mean, swaps the old height for the new one and divides
			// again. The average setter, which may advance the phase, runs before the vertex
			// itself is stored.
			float total = average*vertices.Count;
			total -= vertices[_index].y;
			total += _point.y;
			average = total/vertices.Count;
			vertices[_index] = _point;
		}
		public List<int> FindVertexIndices(Bounds bounds) {
			List<int> indices = new List<int>();

			// Converts the bounds into grid coordinates relative to the object. Floor and ceil
			// widen the range by up to a cell, e.g. 4.4 to 4.
			Vector3 min = (bounds.min-position)/interval;
			Vector3 max = (bounds.max-position)/interval;
			for(int zz = Mathf.FloorToInt(min.z); zz <= Mathf.CeilToInt(max.z); zz++) {
				for(int xx = Mathf.FloorToInt(min.x); xx <= Mathf.CeilToInt(max.x); xx++) {
					// Border rows and columns are skipped, so the outer edge of the mesh is never
					// edited.
					if(xx <= 0 || xx >= width || zz <= 0 || zz >= depth) continue;

					int index = xx+zz*(width+1);
					if(index < 0 || index > vertices.Count-1) continue;

					indices.Add(index);
				}
			}
			return indices;
		}
		
		/// <summary>
		/// Looked up on every access; the as-cast yields null if the found vehicle has another
		/// type.
		/// </summary>
		protected SnowPlow snowPlow { get { return world.FindVehicle(Vehicle.Type.SnowPlow) as SnowPlow; } }
		protected SnowBlower snowBlower { get { return world.FindVehicle(Vehicle.Type.SnowBlower) as SnowBlower; } }
		protected SnowBroom snowBroom { get { return world.FindVehicle(Vehicle.Type.SnowBroom) as SnowBroom; } }

		public override bool visible {
			get {
				return _visible;
			}
			set {
				_visible = value;

				// Showing fills the two info boxes with target and average depth; hiding clears
				// them.
				if(value) {
					world.uiManager.infoBoxes[0].infoBoxString = XML.Manager.Global.localization["InfoBox_Snow_TargetDepth"]+"\n"+(targetAverage*200/snowDepths[0]).ToString("0.0");
					world.uiManager.infoBoxes[1].infoBoxString = XML.Manager.Global.localization["InfoBox_Snow_AverageDepth"]+"\n"+(average*200/snowDepths[0]).ToString("0.0");
				}
				else {
					world.uiManager.infoBoxes[0].infoBoxString = string.Empty;
					world.uiManager.infoBoxes[1].infoBoxString = string.Empty;
				}
			}
		}

		public override void Awake () {
			base.Awake ();

			vertices = new List<Vector3>();
			triangles = new List<int>();
			uv = new List<Vector2>();
		}

		public override void Init () {
			base.Init ();
			
			// Random.Range with ints excludes the maximum, giving 50–99 cells on PC and 25–49
			// elsewhere, with finer spacing on PC.
			width = (world.platform == Platform.PC ? Random.Range(50, 100) : Random.Range(25, 50));
			depth = (world.platform == Platform.PC ? Random.Range(50, 100) : Random.Range(25, 50));
			interval = (world.platform == Platform.PC ? 0.25f : 0.5f);
			// Must be set before AddMesh, which reads these thresholds.
			snowDepths = new float[6] { 1.0f, 0.45f, 0.3f, 0.15f, 0.0f, -0.1f };

			Vector3 size = new Vector3(width*interval, 1, depth*interval);
			AddCollider((size)/2, Vector3.zero, size);
			AddFixedAnchor(new Vector3(6.2f, 2.7f, -7.2f), new Vector3(14, 320, 0));
			AddAdjustAnchor(new Vector3(0, 0, 0), new Vector3(0, 0, 0));

			AddMesh();

			AddSnowPowder();

			// Hiding here clears the info boxes that AddMesh's average assignment may have
			// touched.
			visible = false;
		}
		public override void OnDraw () {
			return;
		}

		public override void OnFixedUpdate () {
			base.OnFixedUpdate ();

			// All three handlers run; each returns unless the world vehicle has its own type, so
			// only one edits the snow.
			switch(phase) {
			case Phase.Plow:
			case Phase.Blower:
			case Phase.Broom:
					OnPlow();
					OnBlower();
					OnBroom();
				break;
			case Phase.Melt:
				break;
			}
		}
		public virtual void OnPlow() {
			if(world.vehicle == null) return;
			if(world.vehicle.type != Vehicle.Type.SnowPlow) return;

			float velocity = snowPlow.rigidbody.velocity.magnitude;
			// Full effect at 2 units per second or more; slower speeds scale the change down.
			float step = (velocity/2);
			step = Mathf.Clamp(step, 0, 1);
			
			List<int> indices = FindVertexIndices(snowPlow.plow.baseTrigger.collider.bounds);
			indices.RemoveAll((index) => { return !snowPlow.plow.baseTrigger.Contains(position+vertices[index]); });

			bool abort = false;
			foreach(int index in indices) {
				// About one vertex in four is skipped each step, which keeps the edit uneven.
				if(Random.Range(0, 4) == 0) continue;

				// Touching snow at or above snowDepths[1] sets drag 0.75 on the plow after the
				// loop.
				if(vertices[index].y >= snowDepths[1]) abort = true;

				Vector3 point = vertices[index];
				if(snowPlow.plow.pushUpTrigger.Contains(position+vertices[index])) {
					point.y += Random.Range(0.025f, 0.05f)*step;
				}
				else if(snowPlow.plow.pushDownTrigger.Contains(position+vertices[index])) {
					point.y += Random.Range(-0.1f, -0.05f)*step;
				}
				// Heights within 0.05 of zero are pushed out to ±0.05, e.g. 0.02 becomes 0.05;
				// Mathf.Sign(0) is 1, so 0 becomes 0.05.
				point.y = (Mathf.Abs(point.y) < 0.05f ? Mathf.Sign(point.y)*0.05f : point.y);
				point.y = Mathf.Clamp(point.y, snowDepths[5], snowDepths[0]);
				
				// Powder appears only when a vertex crosses down through the plow target in this
				// step.
				if(vertices[index].y > snowDepths[2] && point.y <= snowDepths[2]) {
					snowPowder.Emit(position+point+snowPlow.rigidbody.velocity.normalized*0.25f, snowPlow.rigidbody.velocity, Random.Range(0.75f, 1.25f), 2, Color.white);
				}

				SetVertex(index, point);
			}
			snowPlow.rigidbody.drag = (abort ? 0.75f : 0);

			// The mesh is rebuilt from the lists on each call, even when no vertex changed.
			mesh.Clear();
			mesh.vertices = vertices.ToArray();
			mesh.uv = uv.ToArray();
			mesh.triangles = triangles.ToArray();
			mesh.RecalculateNormals();
		}
		public virtual void OnBlower() {
			if(world.vehicle == null) return;
			if(world.vehicle.type != Vehicle.Type.SnowBlower) return;

			// Strength is the blower's spin as a fraction of its maximum spin, clamped to 0..1.
			float speed = snowBlower.blower.spin/snowBlower.blower.spinRange.max;
			float step = speed;
			step = Mathf.Clamp(step, 0, 1);
			
			List<int> indices = FindVertexIndices(snowBlower.blower.baseTrigger.collider.bounds);
			indices.RemoveAll((index) => { return !snowBlower.blower.baseTrigger.Contains(position+vertices[index]); });

			bool abort = false;
			foreach(int index in indices) {
				// About half of the vertices are skipped each step.
				if(Random.Range(0, 2) == 0) continue;

				// Snow at or above the plow target is too deep, so it drags the blower and reduces
				// its spin.
				if(vertices[index].y >= snowDepths[2]) abort = true;

				Vector3 point = vertices[index];
				point.y += Random.Range(-0.1f, -0.05f)*step;
				point.y = (Mathf.Abs(point.y) < 0.05f ? Mathf.Sign(point.y)*0.05f : point.y);
				point.y = Mathf.Clamp(point.y, snowDepths[5], snowDepths[0]);

				if(vertices[index].y > snowDepths[3] && point.y <= snowDepths[3]) {
					snowPowder.Emit(position+point+snowBlower.rigidbody.velocity.normalized*0.25f, snowBlower.rigidbody.velocity, Random.Range(1f, 1.5f), 2, Color.white);
					snowBlower.blower.Emit();
				}

				SetVertex(index, point);
			}
			snowBlower.rigidbody.drag = (abort ? 0.75f : 0);
			if(abort) snowBlower.blower.SlowDown(130);

			mesh.Clear();
			mesh.vertices = vertices.ToArray();
			mesh.uv = uv.ToArray();
			mesh.triangles = triangles.ToArray();
			mesh.RecalculateNormals();
		}
		public virtual void OnBroom() {
			if(world.vehicle == null) return;
			if(world.vehicle.type != Vehicle.Type.SnowBroom) return;

			// Height changes only while the broom's status is not Normal; with step 0 the heights
			// are only snapped and clamped.
			float sweep = (snowBroom.status == Vehicle.Status.Normal ? 0 : 1);
			float step = sweep;
			step = Mathf.Clamp(step, 0, 1);
			
			List<int> indices = FindVertexIndices(snowBroom.broom.baseTrigger.collider.bounds);
			indices.RemoveAll((index) => { return !snowBroom.broom.baseTrigger.Contains(position+vertices[index]); });

			bool abort = false;
			foreach(int index in indices) {
				if(vertices[index].y >= snowDepths[3]) abort = true;

				Vector3 point = vertices[index];
				point.y += Random.Range(-0.1f, -0.05f)*step;
				// Unlike the plow and blower, heights within 0.05 of zero drop to the lower clamp,
				// e.g. 0.03 becomes -0.1, even when step is 0.
				point.y = (Mathf.Abs(point.y) < 0.05f ? snowDepths[5] : point.y);
				point.y = Mathf.Clamp(point.y, snowDepths[5], snowDepths[0]);
				
				if(vertices[index].y > snowDepths[4] && point.y <= snowDepths[4]) {
					snowPowder.Emit(position+point+snowBroom.rigidbody.velocity.normalized*0.25f, snowBroom.rigidbody.velocity, Random.Range(1f, 1.5f), 2, Color.white);
				}

				SetVertex(index, point);
			}
			snowBroom.rigidbody.drag = (abort ? 0.75f : 0);

			mesh.Clear();
			mesh.vertices = vertices.ToArray();
			mesh.uv = uv.ToArray();
			mesh.triangles = triangles.ToArray();
			mesh.RecalculateNormals();
		}
		public void OnMelt() {
			if(world.mission.isTimesUp) return;

			Vector3 direction = new Vector3(0, -snowDepths[0], 0)/5;
			
			Vector3 point = position;
			if(point.y+direction.y*Time.fixedDeltaTime < -snowDepths[0]) {
				point += direction*Time.fixedDeltaTime;
			}
			else {
				point.y = -snowDepths[0];
				NextPhase();
			}
		}

		protected override void OnFixedConnected () {
			switch(phase) {
			case Phase.Plow: break;
			}
		}

		public override void OnUpdate () {
			base.OnUpdate ();
		}

		public override void TaskBegin () {
			base.TaskBegin ();
		}

		/// <summary>
		/// Shifts the vertices in a disc of _radius cells by random amounts in _margin. E.g. at
		/// radius 3, offset (2,2) with length 2.83 is included and (3,1) with length 3.16 is not.
		/// Cells stay one away from the border.
		/// </summary>
		public void Bump(int _x, int _z, int _radius, B2Range _margin) {
			for(int zz = -_radius; zz <= _radius; zz++) {
				for(int xx = -_radius; xx <= _radius; xx++) {
					if (new Vector3 (xx, 0, zz).magnitude > _radius)
						continue;
					if(_x+xx < 1 || _x+xx > width-2 || _z+zz < 1 || _z+zz > depth-2) continue;
					
					int index = _x+xx+(_z+zz)*(width+1);
					Vector3 point = vertices[index];
					point.y += Random.Range(_margin.min, _margin.max);
					point.y = Mathf.Clamp(point.y, snowDepths[5], snowDepths[0]);
					
					SetVertex(index, point);
				}
			}
		}
		public virtual void AddMesh() {
			// Snow is shaped around the centre; ratio is half the shorter side.
			Vector3 hotSpot = new Vector3(width*interval/2, 0, depth*interval/2);
			float ratio = (width > depth ? depth*interval/2 : width*interval/2);
			for(int zz = 0; zz <= depth; zz++) {
				for(int xx = 0; xx <= width; xx++) {
					Vector3 point = new Vector3(xx*interval, 0, zz*interval);
					float distance = Vector3.Distance(point, hotSpot);
					// Outside the circle the height is the lower clamp; in the outer 5% ring it is
					// near the broom target; inside it is the blower target ±0.1, e.g. 0.05–0.25.
					if(distance > ratio*1.0f) {
						point.y = snowDepths[5];
					}
					else if(distance > ratio*0.95f) {
						point.y = snowDepths[4]+Random.Range(-0.1f, 0.1f);
					}
					else {
						point.y = snowDepths[3]+Random.Range(-0.1f, 0.1f);
					}
					point.y = Mathf.Clamp(point.y, snowDepths[5], snowDepths[0]);
					vertices.Add(point);
				}
			}

			float _totalDepth = 0;
			vertices.ForEach((vertex) => { _totalDepth += vertex.y; });
			// At this point the phase is None, so this assignment cannot advance anything.
			average = _totalDepth/vertices.Count;

			// The highest unlocked machine, in the order checked, sets the upper bound, e.g. plow
			// unlocked gives 0–0.45.
			float targetAverage = float.NegativeInfinity;
			if(Preferences.Global.machineLevels["SnowPlow"] > 0) {
				targetAverage = Random.Range(snowDepths[4], snowDepths[1]);
			}
			else if(Preferences.Global.machineLevels["SnowBlower"] > 0) {
				targetAverage = Random.Range(snowDepths[4], snowDepths[2]);
			}
			else {
				targetAverage = Random.Range(snowDepths[4], snowDepths[3]);
			}

			// Bumps inside 0.8*ratio raise the mean until it reaches the target. After 201 bumps
			// the target drops to the mean reached. The target then selects the start phase: above
			// snowDepths[2] is Plow, above [3] is Blower, otherwise Broom; e.g. 0.35 gives Plow.
			int loop = 0;
			while(average < targetAverage && loop <= 200) {
				int _x, _z; float distance;
				do {
					_x = Random.Range(0, width); _z = Random.Range(0, depth);
					Vector3 point = new Vector3(_x*interval, 0, _z*interval);
					distance = Vector3.Distance(point, hotSpot);
				} while(distance > ratio*0.8f);

				Bump(_x, _z, Random.Range(3, 6), new B2Range(0.1f, 0.2f));
				loop++;

				if(loop > 200) targetAverage = average;
			}

			//Next
			if(targetAverage > snowDepths[2]) { phase = Phase.Plow; }
			else if(targetAverage > snowDepths[3]) { phase = Phase.Blower; }
			else { phase = Phase.Broom; }

			//UIManger, AddDialogBox
			if(Preferences.Global.hintEnabled) {
				// Hint shown for 10 seconds, naming the vehicle for the start phase.
				List<Message> messages = new List<Message>();
				switch(phase) {
				case Phase.Plow:
					messages.Add(new Message(Message.Emotion.Gentle, XML.Manager.Global.localization["Select_SnowPlow"], 10.0f, Message.EventType.Timer));
					break;
				case Phase.Blower:
					messages.Add(new Message(Message.Emotion.Gentle, XML.Manager.Global.localization["Select_SnowBlower"], 10.0f, Message.EventType.Timer));
					break;
				case Phase.Broom:
					messages.Add(new Message(Message.Emotion.Gentle, XML.Manager.Global.localization["Select_SnowBroom"], 10.0f, Message.EventType.Timer));
					break;
				}

				world.uiManager.AddDialogBox(Box.Alignment.Right, messages);
			}

			Debug.Log("TargetAverage: "+targetAverage+"| Phase: "+this.phase);
			averageStart = targetAverage;
			// Twenty more bumps land in the ring between 0.8 and 1.3 times ratio, after the target
			// and phase are fixed.
			for(int cc = 0; cc < 20; cc++) {
				int _x, _z; float distance;
				do {
					_x = Random.Range(0, width); _z = Random.Range(0, depth);
					Vector3 point = new Vector3(_x*interval, 0, _z*interval);
					distance = Vector3.Distance(point, hotSpot);
				} while(distance <= ratio*0.8f || distance > ratio*1.3f);

				Bump(_x, _z, Random.Range(3, 6), new B2Range(0.1f, 0.2f));
			}

			for(int zz = 0; zz < depth; zz++) {
				for(int xx = 0; xx < width; xx++) {
					// Two triangles per cell, e.g. cell (0,0) at width 50 uses 0,51,1 and 51,52,1.
					triangles.Add(xx+zz*(width+1)); triangles.Add(xx+(zz+1)*(width+1)); triangles.Add(xx+1+zz*(width+1));
					triangles.Add(xx+(zz+1)*(width+1)); triangles.Add(xx+1+(zz+1)*(width+1)); triangles.Add(xx+1+zz*(width+1));
				}
			}
			for(int zz = 0; zz <= depth; zz++) {
				for(int xx = 0; xx <= width; xx++) {
					// One UV unit per cell.
					Vector2 face = new Vector3(xx, zz);
					uv.Add(face);
				}
			}

			GameObject meshObject = new GameObject();
			// RemoveMesh finds this child by the name "Mesh".
			meshObject.name = "Mesh";
			meshObject.transform.parent = transform;
			meshObject.transform.localPosition = Vector3.zero;
			meshObject.transform.localEulerAngles = Vector3.zero;
			meshObject.transform.localScale = Vector3.one;
			mesh = meshObject.AddComponent<MeshFilter>().mesh;
			mesh.vertices = vertices.ToArray();
			mesh.triangles = triangles.ToArray();
			mesh.uv = uv.ToArray();
			mesh.RecalculateNormals();
			// Marked dynamic because the handlers rewrite the vertices every fixed step.
			mesh.MarkDynamic();
			mesh.Optimize();

			MeshRenderer meshRenderer = meshObject.AddComponent<MeshRenderer>();
			meshRenderer.material = Resources.Load("Temporary/Snow_h/Materials/snow") as Material;
		}
		/// <summary>
		/// Relies on the child named "Mesh" made in AddMesh.
		/// </summary>
		public virtual void RemoveMesh() {
			GameObject meshObject = transform.Find("Mesh").gameObject;
			Destroy(meshObject);

			mesh = null;
		}
		protected void AddSnowPowder() {
			Object source = Resources.Load("Commons/Prefabs/snowPowderFX");
			GameObject snowPowderFX = Instantiate(source) as GameObject;
			snowPowderFX.name = "SnowRemovalFX ("+snowPowderFX.GetHashCode()+")";
			snowPowderFX.transform.parent = transform;
			snowPowderFX.transform.localPosition = Vector3.zero;
			snowPowderFX.transform.localEulerAngles = Vector3.zero;
			snowPowderFX.transform.localScale = Vector3.one;

			// The particle system that the three handlers emit powder through.
			snowPowder = snowPowderFX.GetComponent<ParticleSystem>();
		}
		/// <summary>
		/// The box lives on a child in the Ignore Raycast layer with unit scale, so localScale sets
		/// only the box size.
		/// </summary>
		public virtual void AddCollider(Vector3 localPosition, Vector3 localRotation, Vector3 localScale) {
			GameObject go = new GameObject();
			go.name = "Collider ("+go.GetHashCode()+")";
			go.layer = LayerMask.NameToLayer("Ignore Raycast");
			go.transform.parent = transform;
			go.transform.localPosition = localPosition;
			go.transform.localEulerAngles = localRotation;
			go.transform.localScale = Vector3.one;

			BoxCollider collider = go.AddComponent<BoxCollider>();
			collider.center = Vector3.zero;
			collider.size = localScale;
		}
		protected void NextPhase() {
			Debug.Log("NextPhase ("+this.name+")");
			// Tears down the current phase (receiver, or mesh after melting) before the phase
			// setter installs the next one.
			switch (phase) {
			case Phase.Plow:
			case Phase.Blower:
			case Phase.Broom:
				RemoveReceiver();
				break;
			case Phase.Melt:
				RemoveMesh();
				break;
			}
			int next = (int)phase+1;
			phase = (Phase)next;
		}
		/// <summary>
		/// Called by iTween's oncomplete at the end of the melt tween.
		/// </summary>
		private void OnMeltComplete() {
			NextPhase();
		}

		/// <summary>
		/// Hides the info boxes and removes whatever the current phase still owns.
		/// </summary>
		public override void Terminate () {
			visible = false;
			switch(phase) {
			case Phase.Plow:
			case Phase.Blower:
			case Phase.Broom:
				RemoveReceiver();
				RemoveMesh();
				break;
			case Phase.Melt:
				RemoveMesh();
				break;
			}
		}
	}
}
