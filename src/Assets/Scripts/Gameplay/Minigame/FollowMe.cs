/*
 * Runs the follow-me minigame, in which the player's vehicle leads an airplane along a trail of
 * trigger spots to its gate. TaskBegin takes the connected sender, switches to the Moving phase,
 * pins the airplane's rigidbody and builds the trail with AddPath. It then picks the point the
 * airplane must reach. While connected in Moving, each fixed step updates every spot, refreshes
 * the info boxes, and finishes the task once the airplane is within 1 unit of that point and no
 * spot is still visible. Finishing or terminating mid-move reopens the traffic spots that the
 * Moving phase blocked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Airport2015.Data;
using Airport2015.Gameplay.UI.Dialog;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Data.XML;
using Manager = Airport2015.Data.XML.Manager;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay.Minigame
{
    using SpotFollow = Airport2015.Gameplay.Dynamic.SpotFollow;
    public class FollowMe : Base
    {
        public enum Phase
        {
			None,
			Moving,
            TaskCompleted,
        }
        
        private Phase _phase;
		/// <summary>
		/// Setting a phase logs it and shows its hint if hints are on. Moving blocks a fixed set of
		/// traffic spot ids and TaskCompleted reopens the same set. The switch reads the getter, so
		/// it sees the value just stored.
		/// </summary>
		public Phase phase
		{
			get { return _phase; }
			set {
                Debug.Log("Phase["+value+"] ("+this.name+")");
				_phase = value;

                if (Preferences.Global.hintEnabled)
                {
                    String key = Vehicle.Type.FollowMe.ToString()+"_"+_phase.ToString();
                    world.uiManager.AddDialogBox(Box.Alignment.Right, Manager.Global.ReadHint(key));
                }

                switch (phase)
                {
                case Phase.Moving:
                    Traffic.Manager.Global.BlockSpots(new string[] { "026", "029", "060", "065", "118", "123" });
                    break;
                case Phase.TaskCompleted:
                    Traffic.Manager.Global.OpenSpots(new string[] { "026", "029", "060", "065", "118", "123" });
                    break;
                }
            }
		}

		/// <summary>
		/// Ordered trail of spots; AddSpot and RearrangeSpots keep each spot's prev/next pointing
		/// at its list neighbours.
		/// </summary>
		private List<SpotFollow> spots;
        
        private Vector3 spotScale;
        public Vector3 targetPosition;

		protected Dynamic.FollowMe followMe;

		public override void Awake()
		{
			base.Awake();
            
            _phase = Phase.None;
            spots = new List<SpotFollow>();
		}

		public override void Init()
		{
			base.Init();
            
			AddReceiver(new Vector3(0.0f, 0.35f, 0.0f), Vector3.zero, new Vector3(0.71f, 0.70f, 1.7f) * 1.5f, Vehicle.Type.FollowMe, new B2Range(-10.0f, 10.0f));

            AddFixedAnchor(new Vector3(6.2f, 2.7f, -7.2f), new Vector3(14.0f, 320.0f, 0.0f));
			AddAdjustAnchor(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f));

			visible = false;
		}

		public override void OnDraw()
		{
           
		}
        
		public override void OnFixedUpdate()
		{
			base.OnFixedUpdate();
			// The airplane's auto driver is stepped here in every phase whenever an airplane
			// exists, not only while connected.
			if(operation.airplane!=null)
			operation.airplane.autoDriver.OnFixedUpdate ();
			
		}

		protected override void OnFixedConnected()
		{
			switch(phase)
			{
			case Phase.Moving:
                OnMoving();
                spots.ForEach(delegate (SpotFollow spot)
                              {
                                  spot.OnFixedUpdate();
                              });
                InfoBoxFixedUpdate();
				break;
			}
		}
		public override void OnUpdate()
		{
			base.OnUpdate();
            
		}

		public override void TaskBegin()
		{
			// The follow-me body is taken from whoever is connected to the receiver, so this must
			// run after a connection exists.
			followMe = receiver.sender.body as Dynamic.FollowMe;
			world.audioManager.Play("parking_with_me", followMe.transform.root, false, 128);

			base.TaskBegin();
			phase = Phase.Moving;

			world.uiManager.machineMenu.visible = false;
			// Y position and X/Z rotation stay frozen while the airplane is led, and kinematic
			// mode keeps physics from pushing it.
			operation.airplane.rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
			operation.airplane.rigidbody.useGravity = true;
			operation.airplane.rigidbody.isKinematic = true;

			spotScale = Vector3.one;
			// AddPath expects a gate index from 1 to 15; any other value adds no spots, and
			// indexing the list then fails.
			AddPath(operation.gate.index);

			// Each branch of AddPath ends with 8 spots that step z by (lastPoint.z - start z) / 6,
			// so the spot three from the end is the sixth of them and sits exactly at lastPoint.z.
			// Example: start 136.25, gate 196.25 gives steps of 10 and a target at z 196.25.
			int last = spots.Count-1;
			targetPosition = spots[last-2].position;
		}

        /// <summary>
        /// Renames spots by list order and rebuilds every prev/next link. This matters after an
        /// indexed insert, because AddSpot only links a new spot to the current last one.
        /// </summary>
        void RearrangeSpots()
        {
            for (int i = 0; i < spots.Count; i++)
            {
                spots[i].gameObject.name = "Spot_" + i;
                if (i > 0)
                {
                    spots[i].prev = spots[i-1];
                }
                if (i < spots.Count-1)
                {
                    spots[i].next = spots[i+1];
                }
            }
        }

        public void InfoBoxFixedUpdate()
        {
            // Measures distance in the ground plane (x, z) from the gate to this minigame's body
            // and rounds it up, so 12.3 is shown as "0013".
            int distance = (int)Mathf.CeilToInt(Vector2.Distance(new Vector2(operation.gate.position.x, operation.gate.position.z), new Vector2(body.position.x, body.position.z)));
            world.uiManager.infoBoxes[0].infoBoxString = Manager.Global.localization["InfoBox_FollowMe_TargetDistance"] + "\n" + string.Format("{0:0000}", distance);

            // Any auto driver status other than Move is shown as idle.
            string airplaneStatus = Manager.Global.localization["AirplaneStatus_Idle"];
            switch(operation.airplane.autoDriver.status)
            {
            case AutoDriver.Status.Idle:
                airplaneStatus = Manager.Global.localization["AirplaneStatus_Idle"];
                break;
            case AutoDriver.Status.Move:
                airplaneStatus = Manager.Global.localization["AirplaneStatus_Move"];
                break;
            }
            world.uiManager.infoBoxes[1].infoBoxString = Manager.Global.localization["InfoBox_FollowMe_Status"] + "\n" + airplaneStatus;
            
            
        }

        public void AddPath(int _index)
        {
            GameObject path;
            Vector3 position, rotation, scale;
            float space;
            // One full spot spacing; the loops place two spots per iteration at half this spacing
            // each.
            space = 17.325f;

            position = Vector3.zero;
            rotation = Vector3.zero;
            scale = spotScale;
            
            // The trail ends at the gate, pulled back 3 units in z for the 747 and 5 units for the
            // other listed types. Unlisted types get no offset.
            Vector3 lastPoint = operation.gate.position;

            switch (operation.vehicleType)
            {
                case Vehicle.Type.Jumbo747:
                    lastPoint += new Vector3(0f, 0f, -3f);
                    break;
                case Vehicle.Type.Jumbo737:
                    lastPoint += new Vector3(0f, 0f, -5f);
                    break;
                case Vehicle.Type.AirbusA380:
                    lastPoint += new Vector3(0f, 0f, -5f);
                    break;
                case Vehicle.Type.AirbusA380F:
                    lastPoint += new Vector3(0f, 0f, -5f);
                    break;
                case Vehicle.Type.JetC550:
                    lastPoint += new Vector3(0f, 0f, -5f);
                    break;               
            }
            

            // AddSpot finds this object by name to parent each spot, so it must exist before the
            // first AddSpot call.
            path = new GameObject("FollowMePath");

            if (_index >= 1 && _index <= 6)
            {
                AddSpot(new Vector3(252.0f,  0.0f, 97f), new Vector3(0f, -90f, 0f), scale, -1);
                AddSpot(new Vector3(233.0f, 0.0f, 97f), new Vector3(0f, -90f, 0f), scale, -1);
                AddSpot(new Vector3(224.0f, 0.0f, 97f), new Vector3(0f, -90f, 0f), scale, -1);
                AddSpot(new Vector3(215, 0.0f, 97f), new Vector3(0f, -90f, 0f), scale, -1);

                position.x = 214.15f;
                position.z = 97f;
                rotation.y = -90f;

                // 8 iterations of two half steps move x from 214.15 by 8 × 17.325 = 138.6, down to
                // 75.55, before the fixed spot at 70.
                for (int i = 0; i < 8; i++)
                {
                    position.x -= space / 2;
                    AddSpot(position, rotation, scale, -1);
                    position.x -= space / 2;
                    AddSpot(position, rotation, scale, -1);                   
                }

                AddSpot(new Vector3(70f, 0f, 97f), new Vector3(0f, -90f, 0f), scale, -1);

                AddSpot(new Vector3(57.4f, 0f, 102.95f), new Vector3(0f, -45f, 0f), scale, -1);
                AddSpot(new Vector3(43.7f, 0f, 116.75f), new Vector3(0f, -45f, 0f), scale, -1);
                AddSpot(new Vector3(30f, 0f, 130.55f), new Vector3(0f, -45f, 0f), scale, -1);

                AddSpot(new Vector3(23.9f, 0f, 134.6f), new Vector3(0f, 292.5f, 0f), scale, -1);

                position.x = 23.45f;
                position.z = 136.25f;
                rotation.y = -90f;

                // Gates further down the index list get fewer pairs, so each index moves the final
                // column by one full spacing. Example: index 4 runs 2 iterations, giving x = 23.45
                // - 34.65 = -11.2, then -19.8625 after the half step below. Index 6 runs none.
                for (int i = 0; i < 6 - _index; i++)
                {
                    position.x -= space / 2;
                    AddSpot(position, rotation, scale, -1);
                    position.x -= space / 2;
                    AddSpot(position, rotation, scale, -1); 
                }

                // One more half step, then the trail turns to increasing z toward the gate.
                position.x -= space / 2;
                rotation.y = 0f;
                space = (lastPoint.z - position.z) / 6;

                for (int i = 0; i < 8; i++)
                {
                    position.z += space;
                    AddSpot(position, rotation, scale, -1);
                }
            }
            else if (_index == 7)
            {
                AddSpot(new Vector3(252.0f, 0.0f, 97f), new Vector3(0f, -90f, 0f), scale, -1);
                AddSpot(new Vector3(233.0f, 0.0f, 97f), new Vector3(0f, -90f, 0f), scale, -1);
                AddSpot(new Vector3(224.0f, 0.0f, 97f), new Vector3(0f, -90f, 0f), scale, -1);
                AddSpot(new Vector3(215f, 0.0f, 97f), new Vector3(0f, -90f, 0f), scale, -1);

                position.x = 214.15f;
                position.z = 97f;
                rotation.y = -90f;

                for (int i = 0; i < 8; i++)
                {
                    position.x -= space / 2;
                    AddSpot(position, rotation, scale, -1);
                    position.x -= space / 2;
                    AddSpot(position, rotation, scale, -1);
                }

                AddSpot(new Vector3(70f, 0f, 97f), new Vector3(0f, -90f, 0f), scale, -1);

                AddSpot(new Vector3(57.4f, 0f, 102.95f), new Vector3(0f, -45f, 0f), scale, -1);
                AddSpot(new Vector3(43.7f, 0f, 116.75f), new Vector3(0f, -45f, 0f), scale, -1); 

                // Gate 7 skips the last diagonal and the cross row and turns straight into a fixed
                // column at x 32.1.
                position.x = 32.1f;
                position.z = 136.25f;
                rotation.y = 0f;
                space = (lastPoint.z - position.z) / 6;

                for (int i = 0; i < 8; i++)
                {
                    position.z += space;
                    AddSpot(position, rotation, scale, -1);
                }
            }
            else if (_index >= 8 && _index <= 15)
            {
                AddSpot(new Vector3(263.6f, 0.0f, 98.7f), new Vector3(0f, 292.5f, 0f), scale, -1);
                AddSpot(new Vector3(257.3f, 0.0f, 103f), new Vector3(0f, 315f, 0f), scale, -1);
                AddSpot(new Vector3(253.1f, 0.0f, 109.5f), new Vector3(0f, 337.5f, 0f), scale, -1);
                AddSpot(new Vector3(252.0f, 0.0f, 116.75f), new Vector3(0f, 0f, 0f), scale, -1);
                AddSpot(new Vector3(250.2f, 0.0f, 124.2f), new Vector3(0f, 337.5f, 0f), scale, -1);
                AddSpot(new Vector3(246.3f, 0.0f, 130.3f), new Vector3(0f, 315f, 0f), scale, -1);
                AddSpot(new Vector3(240.2f, 0.0f, 134.6f), new Vector3(0f, 292.5f, 0f), scale, -1);

                AddSpot(new Vector3(233.0f, 0.0f, 136.25f), new Vector3(0f, -90f, 0f), scale, -1);
                AddSpot(new Vector3(224.0f, 0.0f, 136.25f), new Vector3(0f, -90f, 0f), scale, -1);
                AddSpot(new Vector3(215.0f, 0.0f, 136.25f), new Vector3(0f, -90f, 0f), scale, -1);

                position.x = 214.15f;
                position.z = 136.25f;
                rotation.y = -90f;

                // Same column stepping as for gates 1 to 6, counted from 16: index 15 adds one
                // pair and index 8 adds eight.
                for (int i = 0; i < 16 - _index; i++)
                {
                    position.x -= space / 2;
                    AddSpot(position, rotation, scale, -1);
                    position.x -= space / 2;
                    AddSpot(position, rotation, scale, -1);
                }

                position.x -= space / 2;
                rotation.y = 0f;
                space = (lastPoint.z - position.z) / 6;

                for (int i = 0; i < 8; i++)
                {
                    position.z += space;
                    AddSpot(position, rotation, scale, -1);
                }
            }
            RearrangeSpots();
            // The first spot is hidden and the second is marked active once the whole trail is
            // linked.
            spots[0].visible = false;
            spots[1].active = true;
        }

        public void RemovePath()
        {
            // The count is taken once because each RemoveSpot shrinks the list, so the front
            // element is removed each time.
            for (int i = spots.Count, n = 0; n < i; n++)
            {
                RemoveSpot(spots[0]);
            }
            GameObject path = GameObject.Find("FollowMePath");
            Destroy(path);
            
        }

        public void AddSpot(Vector3 position, Vector3 rotation, Vector3 scale, int index = -1)
        {
            GameObject path = GameObject.Find("FollowMePath");

            GameObject spot = new GameObject();
            // This name is temporary; RearrangeSpots later replaces it with "Spot_" and the list
            // index.
            spot.name = "Spot["+spots.Count+"] ("+spot.GetHashCode()+")";
            spot.transform.parent = path.transform;

            SpotFollow spotScript = spot.AddComponent<SpotFollow>();
            spotScript.world = world;
            spotScript.airplane = operation.airplane;
            spotScript.player = receiver.sender.vehicle;
            spotScript.position = position;
            spotScript.rotation = rotation;
            spotScript.localScale = scale;

            SphereCollider sphere = spot.AddComponent<SphereCollider>();
            sphere.collider.isTrigger = true;
            sphere.radius = 1.5f;

            // Init runs after world, airplane, player and transform values are assigned, and after
            // the trigger collider is attached.
            spotScript.Init();

            // The new spot is linked to the current last spot even when it is inserted at another
            // index; RearrangeSpots corrects the links afterwards.
            int last = spots.Count-1;
            if(last >= 0) 
            {
                spotScript.prev = spots[last];
                spots[last].next = spotScript;
            }

            if(index == -1)
            {
                spots.Add(spotScript);
            }
            else
            {
                spots.Insert(index, spotScript);
            }
        }

        public void RemoveSpot(SpotFollow spot)
        {
            // The spot is terminated before it leaves the list and before its component and game
            // object are destroyed.
            spot.Terminate();

            GameObject go = spot.gameObject;
			spots.Remove(spot);
			
            Destroy(spot);
            Destroy(go);
        }

        public void OnMoving()
        {
            float distance = Vector3.Distance(operation.airplane.position, targetPosition);
            
            // Both conditions are needed: the airplane must be within 1 unit of the target and
            // every spot must be hidden.
            if(distance < 1.0F && checkAllSpotted())
            {
                OnTaskCompleted();
            }
        }
        public bool checkAllSpotted()
        {
            foreach (SpotFollow spot in spots)
            {
                if (spot.visible) {
                    return false;
                } 
            }      
            return true;
        }

		public void OnTaskCompleted()
		{
			// When mission time is up, nothing happens; the phase stays Moving and this is checked
			// again on the next fixed step.
			if(world.mission.isTimesUp) {
				return;
			}

            foreach (Task task in operation.tasks)
            {
                operation.airplane.OpenDoor(task.type);
            }

			// The airplane snaps exactly onto the target and all constraints are released. The
			// phase change after this reopens the blocked traffic spots.
			operation.airplane.position = targetPosition;
			operation.airplane.rigidbody.constraints = RigidbodyConstraints.None;
			operation.airplane.rigidbody.useGravity = true;
			operation.airplane.rigidbody.isKinematic = true;

            phase = Phase.TaskCompleted;
            status = Status.Completed;

			world.uiManager.machineMenu.visible = true;

			followMe.Disconnect(receiver);
			visible = false;
			receiver.visible = false;
			
			operation.CompleteTask(Task.Type.FollowMe);
        }

		public override void Terminate()
		{
			// The path and blocked spots are cleaned up here only while still Moving; after
			// completion the phase is TaskCompleted, so this step is skipped.
			if (phase == Phase.Moving){
				Traffic.Manager.Global.OpenSpots(new string[] { "026", "029", "060", "065", "118", "123" });
				RemovePath();
			}
			

			base.Terminate();
		}
    }
}
