/*
 * Models one trailer dolly in a chain pulled by a car. Init builds the child nodes it needs: front
 * and back anchors, a box collider under PhysicCollider/Body with a CARGO_DOLLY trigger point, and
 * a cargo slot. It also freezes the rigidbody, so the dolly moves only through direct transform
 * updates. Dollies are linked front-to-back through ConnectBackAnchor, and each update pulls a
 * dolly so that its front anchor meets the previous dolly's back anchor, or, going backward, its
 * back anchor meets the next dolly's front anchor. A dolly holds at most one cargo.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarDolly : MonoBehaviour
	{
		public GameObject m_CargoLargePrefab;
		public GameObject m_CargoSmallPrefab;
		public Transform m_Car;
		public Transform m_PrevDollyTrm;
		public Transform m_NextDollyTrm;
		public Transform m_FrontAnchor;
		public Transform m_BackAnchor;
		public Transform m_Cargo;
		public Transform m_CargoPos;
		public Transform m_Collider;
		public Transform m_PhysicCollider;
		public CarDolly m_PrevDolly;
		public CarDolly m_NextDolly;

		private AudioSource[] m_DollyNoise;

		public void SetFrontAnchorPosition (Vector3 position)
		{
			// Both anchors start at the dolly's origin; these setters place them in local space.
			m_FrontAnchor.localPosition = position;
		}
		
		public void SetBackAnchorPosition (Vector3 position)
		{
			m_BackAnchor.localPosition = position;
		}
		
		public virtual void Init ()
		{
			// AddTriggerPoint finds the PhysicCollider/Body nodes by name, so it must come after
			// AddPhysicCollider.
			AddAnchors ();
			AddRigidbody ();
			AddPhysicCollider ();
			AddTriggerPoint ();
			AddCargoPos ();

			m_CargoLargePrefab = ResourcesManager.GetPrefab (PrefabsType.CARGOLARGE);
			m_CargoSmallPrefab = ResourcesManager.GetPrefab (PrefabsType.CARGOSMALL);
		}

		public void AddAnchors ()
		{
			var anchorPoint1 = new GameObject ("FrontAnchor");
			anchorPoint1.transform.parent = transform;
			anchorPoint1.transform.localPosition = Vector3.zero;
			anchorPoint1.transform.localEulerAngles = Vector3.zero;
			anchorPoint1.transform.localScale = Vector3.one;
			
			m_FrontAnchor = anchorPoint1.transform;
			
			var anchorPoint2 = new GameObject ("BackAnchor");
			anchorPoint2.transform.parent = transform;
			anchorPoint2.transform.localPosition = Vector3.zero;
			anchorPoint2.transform.localEulerAngles = Vector3.zero;
			anchorPoint2.transform.localScale = Vector3.one;
			
			m_BackAnchor = anchorPoint2.transform;
		}

		public void AddRigidbody ()
		{
			gameObject.AddComponent<Rigidbody> ();
			// With every position and rotation axis frozen, physics cannot move the dolly; only
			// direct transform changes move it.
			rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
		}

		protected virtual void AddPhysicCollider ()
		{
			var physicCollider = new GameObject ("PhysicCollider");
			physicCollider.transform.parent = transform;
			physicCollider.transform.localPosition = Vector3.zero;
			physicCollider.transform.localEulerAngles = Vector3.zero;
			physicCollider.transform.localScale = Vector3.one;
			
			m_PhysicCollider = physicCollider.transform;
			
			var body = new GameObject ("Body");
			body.transform.parent = physicCollider.transform;
			body.transform.localPosition = new Vector3 (0f, 0.15f, 0.18f);
			body.transform.localEulerAngles = Vector3.zero;
			// The BoxCollider keeps its default unit size, so this node's scale gives the box its
			// 1.3 x 0.3 x 1.7 extent.
			body.transform.localScale = new Vector3(1.3f, 0.3f, 1.7f);
			body.AddComponent<BoxCollider> ();
		}
		
		protected virtual void AddTriggerPoint ()
		{
			var physicCollider = transform.FindChild ("PhysicCollider");

			if (physicCollider == null) {
				Debug.LogError ("Physic Collider not found!");
				return;
			}

			var body = physicCollider.FindChild ("Body");
			
			if (body == null) {
				Debug.LogError ("Body not found!");
				return;
			}

			TriggerPoint triggerPoint = body.gameObject.AddComponent<TriggerPoint> ();
			triggerPoint.m_PointType = TriggerPoint.Type.CARGO_DOLLY;
		}

		private void AddCargoPos ()
		{
			var cargoPos = new GameObject ("CargoPos");
			cargoPos.transform.parent = transform;
			cargoPos.transform.localPosition = new Vector3 (0f, 0.25f, 0f);
			cargoPos.transform.localEulerAngles = Vector3.zero;
			cargoPos.transform.localScale = Vector3.one;
			
			m_CargoPos = cargoPos.transform;
		}

		public void RandomCargo ()
		{
			// The integer Range excludes 100, so 0 to 49 gives SMALL and 50 to 99 gives LARGE, an
			// even split.
			int rand = Random.Range (0, 100);
			
			CargoType type = rand < 50 ? CargoType.SMALL : CargoType.LARGE;
			
			CreateCargo (type);
		}

		public void SetDriver (Transform trm)
		{
			m_Car = trm;
		}

		public void ConnectFrontAnchor (Transform trm)
		{
			// ConnectBackAnchor calls this on the rear dolly, so one call links both sides.
			m_PrevDollyTrm = trm;
			m_PrevDolly = m_PrevDollyTrm.GetComponent<CarDolly>();
		}
		
		public void ConnectBackAnchor (Transform trm)
		{
			m_NextDollyTrm = trm;
			m_NextDolly = m_NextDollyTrm.GetComponent<CarDolly> ();

			CarDolly nextDolly = trm.GetComponent<CarDolly>();

			nextDolly.ConnectFrontAnchor(transform);

			// Every collider of one dolly is excluded from every collider of the other, so the
			// linked pair can overlap at the hitch.
			IgnoreCollision (transform, trm);
		}

		private void IgnoreCollision (Transform a, Transform b)
		{
			Collider[] cols1 = a.transform.GetComponentsInChildren<Collider> ();
			Collider[] cols2 = b.transform.GetComponentsInChildren<Collider> ();
			
			for (int i = 0; i < cols1.Length; i++) {
				for (int j = 0; j < cols2.Length; j++) {
					Physics.IgnoreCollision (cols1 [i], cols2 [j]);
				}
			}
		}

		void OnCollisionEnter (Collision collision)
		{
			if (collision.gameObject.GetComponent<Terrain> ()) {
				return;
			}
		}

		public void UpdateForward ()
		{
			if (m_PrevDolly) {
				Vector3 prevBackAnchorPos = m_PrevDolly.m_BackAnchor.position;
				prevBackAnchorPos.y = transform.position.y;
				// The dolly first faces the previous dolly's back anchor at its own height, then
				// moves by the full gap from its front anchor to that anchor, in x and z only; for
				// example, a gap of (0, 0, -2) moves it 2 back so that the anchors meet.
				transform.LookAt (prevBackAnchorPos);
				
				Vector3 dir = Vector3.Normalize (m_PrevDolly.m_BackAnchor.position - m_FrontAnchor.position);
				float dist = Vector3.Distance (m_PrevDolly.m_BackAnchor.position, m_FrontAnchor.position);
				Vector3 nearPos = transform.position;
				nearPos += dir * dist;
				
				transform.position = new Vector3 (nearPos.x, transform.position.y, nearPos.z);
			}
			
			ResetDollyVelocity ();
		}
		
		public void UpdateBackward ()
		{
			if (m_NextDolly) {
				Vector3 nextBackAnchorPos = m_NextDolly.m_FrontAnchor.position;
				nextBackAnchorPos.y = transform.position.y;
				transform.LookAt (nextBackAnchorPos);
				// LookAt points the front at the next dolly, so the 180-degree turn makes the back
				// face it instead.
				transform.Rotate (0, 180, 0);
				
				Vector3 dir = Vector3.Normalize (m_NextDolly.m_FrontAnchor.position - m_BackAnchor.position);
				float dist = Vector3.Distance (m_NextDolly.m_FrontAnchor.position, m_BackAnchor.position);
				Vector3 nearPos = transform.position;
				nearPos += dir * dist;
				
				transform.position = new Vector3 (nearPos.x, transform.position.y, nearPos.z );
			}
			
			ResetDollyVelocity ();
		}

		public void ResetDollyVelocity ()
		{
			// This clears any velocity the rigidbody picked up, so only these updates set the
			// dolly's position.
			transform.rigidbody.velocity = Vector3.zero;
			transform.rigidbody.angularVelocity = Vector3.zero;
		}

		public void DestroyCargo ()
		{
			if (m_Cargo) {
				Destroy (m_Cargo.gameObject);
				m_Cargo = null;
			}
		}
		
		public void PutCargo (GameObject cargo)
		{
			// Only an empty slot is filled; a second cargo is ignored and left where it is.
			if (cargo && m_Cargo == null) {
				m_Cargo = cargo.transform; 
				m_Cargo.transform.parent = transform;
				m_Cargo.position = m_CargoPos.position;
				m_Cargo.rotation = m_CargoPos.rotation;
			}
		}

		public bool CanLoadCargo ()
		{
			// True while a cargo is held.
			return m_Cargo != null;
		}
		
		public bool CanUnloadCargo ()
		{
			// True while the slot is empty.
			return m_Cargo == null;
		}

		private void CreateCargo (CargoType type)
		{
			if (type == CargoType.SMALL) {
				CreateCargo (m_CargoSmallPrefab);
			} else if (type == CargoType.LARGE) {
				CreateCargo (m_CargoLargePrefab);
			}
			
			if (m_Cargo) {
				// The Cargo component records which size was spawned.
				Cargo cargo = m_Cargo.gameObject.AddComponent<Cargo> ();
				cargo.m_CargoType = type;
			}
		}
		
		private void CreateCargo (GameObject prefab)	
		{
			// No cargo is spawned if the slot is already filled, the prefab is missing, or
			// CargoPos has not yet been built by Init.
			if (prefab && !m_Cargo && m_CargoPos) {
				var cargo = (GameObject)Instantiate (prefab);
				cargo.transform.position = m_CargoPos.position;
				cargo.transform.rotation = m_CargoPos.rotation;
				cargo.transform.parent = transform;
				
				m_Cargo = cargo.transform;
			}
		}

		public void ResetPos ()
		{
			// Needs a driver and a previous dolly. The dolly is placed behind the previous one's
			// back anchor, opposite the car's heading, at the distance from its own origin to its
			// front anchor, and is then turned to face that anchor.
			if (m_Car && m_PrevDolly != null) {
				Vector3 doll2CarDir = -myMaths.GetLook(m_Car.eulerAngles.y);
				
				float doll2AnchorDist = Vector3.Distance(m_FrontAnchor.position, transform.position);
				
				Vector3 newPos = m_PrevDolly.m_BackAnchor.position + doll2CarDir * doll2AnchorDist;
				
				transform.position = newPos;
				transform.LookAt(m_PrevDolly.m_BackAnchor);
			}
		}
	}
}
