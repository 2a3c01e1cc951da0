/*
 * Turns an imported car model into a working vehicle. It finds named children, creating empty ones
 * when they are missing, and slips wrapper transforms around the lamps, wheels, wipers and driver.
 * It places the camera, look-at and collider points from per-CarType tables and attaches lamp,
 * wiper, base, machine and driver components. Awake does nothing, so the setup runs only when
 * MainAwake (once, guarded by inited) or Init (unguarded) is called. Order matters:
 * FindPhysicCollider creates m_Body before FindFPCam and FindLookAt, whose default positions come
 * from GetCenterPoint reading that body's BoxCollider.
 */
namespace Airport2015.Gameplay {
	using UnityEngine;
	/*
	*
	* @func   Awake car transform
	*/
	public class CarAwake : MonoBehaviour {
		
		
		public CarType m_CarType;
		public Transform m_Lamp;
		public Transform m_LampHeadTex;
		public Transform m_LampHeadMesh;
		public Transform m_LampBackTex;
		public Transform m_LampLeftTex;
		public Transform m_LampRightTex;
		public Transform m_FlashLight;
		public Transform m_PhysicCollider;
		public Transform m_Body;
		public Transform m_LookAt;
		public Transform m_FPCam;
		public Transform[] m_FrontWheels;
		public Transform[] m_RearWheels;
		public Transform m_WiperLeft;
		public Transform m_WiperRight;
		public Transform m_WheelController;
		/// <summary>
		/// Only MainAwake reads and sets this flag; Init ignores it, so each Init call runs the
		/// whole restructuring again and adds another set of wrapper objects.
		/// </summary>
		public bool inited = false;
		/// <summary>
		/// Unity still calls this, but no setup happens here; a caller must invoke MainAwake or
		/// Init.
		/// </summary>
		private void Awake () {}
		
		
		/// <summary>
		/// Runs the setup at most once per component. FindPhysicCollider must come before FindFPCam
		/// and FindLookAt, because their default cases call GetCenterPoint, which returns zero
		/// while m_Body is unset.
		/// </summary>
		public virtual void MainAwake () {
			if(inited) {
				return;
			}
			this.inited = true;
			this.FindLamps();
			this.FindFlashLight();
			this.FindWheels();
			this.FindWipers();
			this.FindPhysicCollider();
			this.FindFPCam();
			this.FindLookAt();
			this.FindDriver();
			this.FindWindow();//BEFORE AddComponent
			// CarType.NONE still gets the transform restructuring but no CarBase, CarMachine or
			// CarDriver.
			if(this.m_CarType != CarType.NONE) {
				this.AddComponent();
			}
		}
		
		/// <summary>
		/// Same sequence as MainAwake without the inited guard, and it leaves inited unchanged.
		/// </summary>
		public virtual void Init () {
			this.FindLamps();
			this.FindFlashLight();
			this.FindWheels();
			this.FindWipers();
			this.FindPhysicCollider();
			this.FindFPCam();
			this.FindLookAt();
			this.FindDriver();
			this.FindWindow();//BEFORE AddComponent
			if(this.m_CarType != CarType.NONE) {
				this.AddComponent();
			}
		}
		
		/// <summary>
		/// Inserts a "WheelController" between the car root and the driver. The new object is first
		/// parented to the driver with a zero local position, which gives it the driver's world
		/// position. Its rotation starts as world identity, and only its local x angle relative to
		/// the driver is then zeroed. Reparenting to the root and then moving the driver under it
		/// keeps both world poses. If there is no "driver" child, FindChild creates an empty one at
		/// the root origin.
		/// </summary>
		private void FindDriver () {
			Transform driver = this.FindChild("driver");
			GameObject wc = new GameObject("WheelController");
			wc.transform.parent = driver;
			wc.transform.localPosition = Vector3.zero;
			Vector3 ea = wc.transform.localEulerAngles;
			ea.x = 0f;
			wc.transform.localEulerAngles = ea;
			wc.transform.parent = this.transform;
			driver.parent = wc.transform;
			this.m_WheelController = wc.transform;
		}
		
		/// <summary>
		/// Unlike FindChild, this tries only the exact name "window" and never creates it. For any
		/// period other than Day or Night the cubemap stays null and null is passed to SetTexture.
		/// sharedMaterial is the material asset, so every renderer using it sees the change.
		/// </summary>
		private void FindWindow () {
			var window = this.transform.FindChild("window");
			if(window == null) {
				Debug.Log("Window (" + this.m_CarType + ") is not existed!");
				return;
			}
			Cubemap cubemap = null;
			switch(World.Global.period) {
				case World.Period.Day:
					cubemap = Resources.Load("Commons/Skyboxes/sky5X2_cube") as Cubemap;
				break;
				case World.Period.Night:
					cubemap = Resources.Load("Commons/Skyboxes/StarryNight_cube") as Cubemap;
				break;
			}
			window.renderer.sharedMaterial.SetTexture("_Cube", cubemap);
		}
		
		/// <summary>
		/// All three lookups happen before any add, and only missing components are added, in the
		/// order base, machine, driver. This lets a prefab that already carries a specialised
		/// component keep it.
		/// </summary>
		private void AddComponent () {
			var driver = transform.GetComponent<CarDriver>();
			var machine = transform.GetComponent<CarMachine>();
			var car = transform.GetComponent<CarBase>();
			if(car == null) {
				this.AddBase();
			}
			if(machine == null) {
				this.AddMachine();
			}
			if(driver == null) {
				this.AddDriver();
			}
		}
		
		private void AddBase () {
			var car = this.gameObject.AddComponent<CarBase>();
			car.m_CarType = this.m_CarType;
		}
		
		/// <summary>
		/// The snow types share one driver class, and JET_BIRGE, FOOD, DEICE, passenger types and
		/// unknown types get the plain CarDriver. Init runs immediately, after AddComponent has
		/// already added any missing base and machine.
		/// </summary>
		private void AddDriver () {
			CarDriver driver = null;
			switch(this.m_CarType) {
				case CarType.SNOW_PLOW:
				case CarType.SNOW_BLOWER:
				case CarType.SNOW_BROOM:
					driver = gameObject.AddComponent<CarDriver_Snow>();
					break;
				case CarType.CARGO_LOADER:
					driver = gameObject.AddComponent<CarDriver_Loader>();
					break;
				case CarType.CARGO_TRANSPORTER:
					driver = gameObject.AddComponent<CarDriver_Transporter>();
					break;
				case CarType.REFUEL:
					driver = gameObject.AddComponent<CarDriver_Oil>();
					break;
				case CarType.FOLLOW_ME:
					driver = gameObject.AddComponent<CarDriver_Follow>();
					break;
				case CarType.PUSHBACK:
					driver = gameObject.AddComponent<CarDriver_Pushback>();
					break;
				case CarType.ELECTRICITY_TRANSPORTER:
					driver = gameObject.AddComponent<CarDriver_EleTransporter>();
					break;
				default:
					driver = gameObject.AddComponent<CarDriver>();
					break;
			}
			driver.Init();
		}
		
		/// <summary>
		/// JET_BIRGE and the default case both get the plain CarMachine.
		/// </summary>
		private void AddMachine () {
			switch(this.m_CarType) {
				case CarType.PUSHBACK:
					gameObject.AddComponent<CarMachine_Pushback>();
					break;
				case CarType.JET_BIRGE:
					gameObject.AddComponent<CarMachine>();
					break;
				case CarType.CARGO_LOADER:
					gameObject.AddComponent<CarMachine_Loader>();
					break;
				case CarType.CARGO_TRANSPORTER:
					gameObject.AddComponent<CarMachine_Transporter>();
					break;
				case CarType.REFUEL:
					gameObject.AddComponent<CarMachine_Oil>();
					break;
				case CarType.FOOD:
					gameObject.AddComponent<CarMachine_Food>();
					break;
				case CarType.DEICE:
					gameObject.AddComponent<CarMachine_Deice>();
					break;
				case CarType.SNOW_PLOW:
					gameObject.AddComponent<CarMachine_Plow>();
					break;
				case CarType.SNOW_BLOWER:
					gameObject.AddComponent<CarMachine_Blower>();
					break;
				case CarType.SNOW_BROOM:
					gameObject.AddComponent<CarMachine_Broom>();
					break;
				case CarType.PASSENGER_STAIR:
					gameObject.AddComponent<CarMachine_Stair>();
					break;
				case CarType.PASSENGER_BUS:
					gameObject.AddComponent<CarMachine_Bus>();
					break;
				case CarType.FOLLOW_ME:
					gameObject.AddComponent<CarMachine_Follow>();
					break;
				case CarType.ELECTRICITY_TRANSPORTER:
					gameObject.AddComponent<CarMachine_EleTransporter>();
					break;
				default:
					gameObject.AddComponent<CarMachine>();
					break;
			}
		}
		
		/// <summary>
		/// Builds a downward-facing orthographic projector 0.05 above the car origin, rotated 90°
		/// about x so its vertical extent lies along the car's length. Height is twice
		/// orthographicSize and width is height times aspect. Example: PASSENGER_BUS gives 2 × 3.3
		/// = 6.6 units long and 6.6 × 0.3 = 1.98 units wide.
		/// </summary>
		public void AddShadow () {
			GameObject sw = new GameObject("Shadow");
			sw.transform.parent = this.transform;
			sw.transform.localPosition = new Vector3(0f, 0.05f, 0f);
			sw.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
			sw.transform.localScale = Vector3.one;
			var projector = sw.AddComponent<Projector>();
			projector.nearClipPlane = 0f;
			projector.farClipPlane = 20f;
			projector.aspectRatio = this.GetShadowAspectRatio();
			projector.orthographic = true;
			projector.orthographicSize = this.GetShadowOrthographicSize();
			projector.material = Resources.Load("Material/Shadow/vehicle_shadow_material") as Material;
		}
		
		/// <summary>
		/// Width-to-length ratio of the shadow; unlisted types use 0.4.
		/// </summary>
		private float GetShadowAspectRatio () {
			switch(this.m_CarType)
			{
				case CarType.PUSHBACK:
					return 0.5f;
				case CarType.JET_BIRGE:
					return 0.4f;
				case CarType.CARGO_LOADER:
					return 0.5f;
				case CarType.CARGO_TRANSPORTER:
					return 0.5f;
				case CarType.REFUEL:
					return 0.4f;
				case CarType.FOOD:
					return 0.4f;
				case CarType.DEICE:
					return 0.4f;
				case CarType.SNOW_PLOW:
					return 0.4f;
				case CarType.SNOW_BLOWER:
					return 0.4f;
				case CarType.SNOW_BROOM:
					return 0.4f;
				case CarType.PASSENGER_STAIR:
					return 0.4f;
				case CarType.PASSENGER_BUS:
					return 0.3f;
				case CarType.FOLLOW_ME:
					return 0.5f;
				case CarType.ELECTRICITY_TRANSPORTER:
					return 0.5f;
				default:
					return 0.4f;
			}
		}
		
		/// <summary>
		/// Half the shadow's length along the car; unlisted types use 2.3.
		/// </summary>
		private float GetShadowOrthographicSize () {
			switch(this.m_CarType)
			{
				case CarType.PUSHBACK:
					return 2.3f;
				case CarType.JET_BIRGE:
					return 1.8f;
				case CarType.CARGO_LOADER:
					return 2f;
				case CarType.CARGO_TRANSPORTER:
					return 0.8f;
				case CarType.REFUEL:
					return 1.8f;
				case CarType.FOOD:
					return 1.8f;
				case CarType.DEICE:
					return 2.3f;
				case CarType.SNOW_PLOW:
					return 2.3f;
				case CarType.SNOW_BLOWER:
					return 2.3f;
				case CarType.SNOW_BROOM:
					return 2.3f;
				case CarType.PASSENGER_STAIR:
					return 1.6f;
				case CarType.PASSENGER_BUS:
					return 3.3f;
				case CarType.FOLLOW_ME:
					return 1.1f;
				case CarType.ELECTRICITY_TRANSPORTER:
					return 0.8f;
				default:
					return 2.3f;
			}
		}
		
		/// <summary>
		/// The lamp root is looked up as "CarLamp", then "carlamp", and finally through
		/// FindChild("carlamp"), which also tries "Carlamp" and otherwise creates an empty
		/// "carlamp". The five lamp parts come through FindChild, so each one exists, possibly as
		/// an empty object, before it is reparented under its group.
		/// </summary>
		private void FindLamps () {
			this.m_Lamp = this.transform.FindChild("CarLamp");
			if(this.m_Lamp == null) {
				this.m_Lamp = this.transform.FindChild("carlamp");
			}
			if(this.m_Lamp == null) {
				this.m_Lamp = this.FindChild("carlamp");
			}
			this.m_LampHeadTex = this.FindChild("headlights",this.m_Lamp);
			this.m_LampHeadMesh = this.FindChild("headlights1",this.m_Lamp);
			this.m_LampBackTex = this.FindChild("backlights",this.m_Lamp);
			this.m_LampLeftTex = this.FindChild("indicatelight_L",this.m_Lamp);
			this.m_LampRightTex = this.FindChild("indicatelight_R",this.m_Lamp);
			
			// AddChild reuses an existing "Head" child if there is one and resets its local pose
			// to identity.
			var head = this.AddChild("Head",this.m_Lamp);
			this.m_LampHeadTex.parent = head;
			this.m_LampHeadMesh.parent = head;
			
			var back = this.AddChild("Back",this.m_Lamp);
			this.m_LampBackTex.parent = back;
			
			var left = this.AddChild("Left",this.m_Lamp);
			this.m_LampLeftTex.parent = left;
			
			var right = this.AddChild("Right",this.m_Lamp);
			this.m_LampRightTex.parent = right;

			// The CarLamp is attached before the Spot child exists, but its Init is called only
			// after the light below has been created and configured.
			var carLampHead = head.gameObject.AddComponent<CarLamp>();

			var spot = this.AddChild("Spot", head, this.GetSpotLightPos());
			var spotLight = spot.gameObject.AddComponent<Light>();
			spotLight.type = LightType.Spot;
			spotLight.renderMode = LightRenderMode.ForcePixel;
			spotLight.intensity = 1;
			spotLight.range = 50;
			spotLight.spotAngle = 90;
			// Lights every layer except "Player". If that layer is not defined, NameToLayer
			// returns -1 and C# masks the shift count to 31, so layer 31 is excluded instead.
			spotLight.cullingMask = ~(1 << LayerMask.NameToLayer("Player"));
			carLampHead.m_LampType = LampType.WHITE;
			carLampHead.Init();

			var carLampBack = back.gameObject.AddComponent<CarLamp>();
			carLampBack.m_LampType = LampType.RED;
			carLampBack.Init();

			// The indicators use CarLamp_Indicate, and each gets its side before Init.
			var carLampLeft = left.gameObject.AddComponent<CarLamp_Indicate>();
			carLampLeft.m_LampType = LampType.YELLOW;
			carLampLeft.m_IndicateType = IndicateType.LEFT;
			carLampLeft.Init();

			var carLampRight = right.gameObject.AddComponent<CarLamp_Indicate>();
			carLampRight.m_LampType = LampType.YELLOW;
			carLampRight.m_IndicateType = IndicateType.RIGHT;
			carLampRight.Init();
		}
		
		/// <summary>
		/// Only SNOW_PLOW gets a nonzero scale (2.5). Every other type collapses the flash light to
		/// zero scale at position zero or at its table position.
		/// </summary>
		private void FindFlashLight () {
			this.m_FlashLight = this.FindChild("FlashLight");
			this.m_FlashLight.localPosition = this.GetFlashLightPos();
			this.m_FlashLight.localScale = this.GetFlashLightScale();
			
			if(this.m_FlashLight.localScale == Vector3.zero) {
				return;
			}
		}
		
		/// <summary>
		/// Body is found or created under PhysicCollider and given the per-type local position and
		/// scale. A newly created Body has no mesh, so the added BoxCollider keeps a unit size and
		/// the scale alone sets the box. Example: FOOD gives a 1 × 1 × 3.4 box at (0, 0.5, 0.1).
		/// </summary>
		virtual protected void FindPhysicCollider () {
			this.m_PhysicCollider = this.FindChild("PhysicCollider");
			this.m_Body = this.AddChild("Body",this.m_PhysicCollider,this.GetBodyLocalPos(),Vector3.zero,this.GetBodyLocalScale());
			if(this.m_Body.collider == null) {
				this.m_Body.gameObject.AddComponent<BoxCollider>();
			}
		}
		
		/// <summary>
		/// Converts the BoxCollider centre from Body space to world space and then into the car
		/// root's local space. It returns zero when there is no body or no BoxCollider.
		/// </summary>
		private Vector3 GetCenterPoint () {
			if(m_Body) {
				var bc =  m_Body.GetComponent<BoxCollider>();
				if(bc) {
					var tmp1 = m_Body.TransformPoint(bc.center);
					var tmp2 = transform.InverseTransformPoint(tmp1);
					return tmp2;
				}
			}
			return Vector3.zero;
		}
		
		private void FindLookAt () {
			this.m_LookAt = this.FindChild("LookAt");
			this.m_LookAt.localPosition = this.GetLookAtPos();
		}
		
		private void FindFPCam () {
			this.m_FPCam = this.FindChild("FPCam");
			this.m_FPCam.localPosition = this.GetFPCamPos();
			this.m_FPCam.localEulerAngles = this.GetFPCamRot();
		}
		 
		/// <summary>
		/// Searches only the direct children of trm, defaulting to this car. It tries the exact
		/// name first, then the name with its first letter upper-cased, for example "driver" then
		/// "Driver". If neither exists, it creates a child with the original name at identity local
		/// pose, so it never returns null. An empty name throws on name[0].
		/// </summary>
		public Transform FindChild (string name, Transform trm = null) {
			if(trm == null) {
				trm = this.transform;
			}
			var temp1 = name[0].ToString().ToUpper() + name.Substring(1);
			Transform temp2 = trm.FindChild(name);
			if(temp2 == null) {
				temp2 = trm.FindChild(temp1);
			}
			if(temp2 == null) {
				temp2 = new GameObject(name) {
					transform = {
						parent = trm,
						localPosition = Vector3.zero,
						localEulerAngles = Vector3.zero,
						localScale = Vector3.one
					}
				}.transform;
			}
			return temp2;
		}
		
		/// <summary>
		/// Children are collected before any reparenting, because moving them would change
		/// childCount and indices during the loop. Matching is case-sensitive substring search, so
		/// "wheelFL" counts as front, and a name containing both "wheelF" and "wheelR" lands in
		/// both lists.
		/// </summary>
		private void FindWheels () {
			var wsf = new System.Collections.Generic.List<Transform>();
			var wsr = new System.Collections.Generic.List<Transform>();
			for(int i = 0; i < this.transform.childCount; i++) {
				var temp = this.transform.GetChild(i);
				var indexf = temp.name.IndexOf("wheelF");
				var indexr = temp.name.IndexOf("wheelR");
				if(indexf != -1) {
					wsf.Add(temp);
				}
				if(indexr != -1) {
					wsr.Add(temp);
				}
			}
			this.m_FrontWheels = wsf.ToArray();
			this.m_RearWheels = wsr.ToArray();
			var frontWheels = this.NewGameObject("WheelFront", this.transform);
			var rearWheels = this.NewGameObject("WheelRear", this.transform);
			this.ParentWheels(this.m_FrontWheels, frontWheels.transform);
			this.ParentWheels(this.m_RearWheels, rearWheels.transform);
		}
		
		/// <summary>
		/// Unlike FindChild, this leaves localScale unset, so the new object keeps world scale one.
		/// </summary>
		private GameObject NewGameObject (string name, Transform trm) {
			return new GameObject(name) {
				transform = {
					parent = trm,
					localPosition = Vector3.zero,
					localEulerAngles = Vector3.zero
				}
			};
		}
		
		/// <summary>
		/// Each wheel becomes Group/&lt;wheel name&gt;/WheelRoll/&lt;wheel&gt;. The pivot takes the
		/// wheel's world position by being parented to it with a zero offset, then moves to the
		/// group with its rotation zeroed relative to the group. The mesh goes last, so it keeps
		/// its world pose under WheelRoll.
		/// </summary>
		private void ParentWheels (Transform[] arr, Transform parent) {
			foreach(var item in arr) {
				var wheel = new GameObject(item.name);
				wheel.transform.parent = item;
				wheel.transform.localPosition = Vector3.zero;
				wheel.transform.parent = parent;
				wheel.transform.localEulerAngles = Vector3.zero;
				var wheelRoll = new GameObject("WheelRoll");
				wheelRoll.transform.parent = wheel.transform;
				wheelRoll.transform.localPosition = Vector3.zero;
				wheelRoll.transform.localEulerAngles = Vector3.zero;
				item.transform.parent = wheelRoll.transform;
			}
		}
		
		/// <summary>
		/// The "Wiper" group sits at the root origin with identity rotation and scale, so copying
		/// each wiper's root-local position onto its pivot places the pivot exactly where the wiper
		/// was.
		/// </summary>
		private void FindWipers () {
			this.m_WiperLeft = this.FindChild("wiperL");
			this.m_WiperRight = this.FindChild("wiperR");

			var wiper = new GameObject("Wiper");
			wiper.transform.parent = this.transform;
			wiper.transform.localPosition = Vector3.zero;
			wiper.transform.localEulerAngles = Vector3.zero;
			wiper.transform.localScale = Vector3.one;

			if(!this.m_WiperLeft || !this.m_WiperRight) {
				Debug.Log("Wipers is not existed!");
				return;
			}
			var tempL = new GameObject("WiperL");
			tempL.transform.parent = wiper.transform;
			tempL.transform.localPosition = this.m_WiperLeft.localPosition;
			// Assigning the parent keeps the world pose, and zeroing the local position then
			// leaves the wiper on its pivot.
			this.m_WiperLeft.parent = tempL.transform;
			this.m_WiperLeft.localPosition = Vector3.zero;
			var tempR = new GameObject("WiperR");
			tempR.transform.parent = wiper.transform;
			tempR.transform.localPosition = this.m_WiperRight.localPosition;
			this.m_WiperRight.parent = tempR.transform;
			this.m_WiperRight.localPosition = Vector3.zero;
			// CarWiper.Init runs only after both pivots exist.
			var carwiper = wiper.AddComponent<CarWiper>();
			carwiper.Init();
		}
		
		/// <summary>
		/// Inserts a new parent with the same name between the found child and its original parent,
		/// at the child's position with world identity rotation, and returns that new layer instead
		/// of the child.
		/// </summary>
		public Transform FindChildAndAddLayer (string name, Transform parentToFind = null) {
			var finded = this.FindChild(name, parentToFind);
			var newLayer = new GameObject(finded.name);
			newLayer.transform.parent = finded;
			newLayer.transform.localPosition = Vector3.zero;
			newLayer.transform.parent = finded.parent;
			finded.parent = newLayer.transform;
			return newLayer.transform;
		}
		
		/// <summary>
		/// Same as the three-argument overload, then sets the local position relative to the new
		/// parent.
		/// </summary>
		public GameObject AddObjectByPrefab (string name, Transform parent, PrefabsType type, Vector3 localpos) {
			var nObj = this.AddObjectByPrefab(name, parent, type);
			nObj.transform.localPosition = localpos;
			return nObj;
		}
		
		/// <summary>
		/// Clones the prefab registered for the type, or makes an empty object when none is
		/// returned. Parenting keeps the world pose, so a clone stays wherever it was instantiated.
		/// </summary>
		public GameObject AddObjectByPrefab (string name, Transform parent, PrefabsType type) {
			var prefab = ResourcesManager.GetPrefab(type);
			GameObject nObj;
			
			if(prefab) {
				nObj = GameObject.Instantiate(prefab) as GameObject;
			}
			else {
				nObj = new GameObject(name);
			}
			nObj.name = name;
			nObj.transform.parent = parent;
			return nObj;
		}
		
		private Vector3 GetFlashLightPos () {
			switch(this.m_CarType)
			{
				case CarType.CARGO_TRANSPORTER:
					return new Vector3(0f,0.9f,-0.17f);
				case CarType.REFUEL:
					return new Vector3(0f,0.9f,0.65f);
				case CarType.SNOW_PLOW:
				case CarType.SNOW_BLOWER:
				case CarType.SNOW_BROOM:
					return new Vector3(0f,1.36f,0.85f);
				default:
					return Vector3.zero;
			}
		}
		
		private Vector3 GetFlashLightScale () {
			switch(this.m_CarType)
			{
				case CarType.SNOW_PLOW:
					return Vector3.one * 2.5f;
				default:
					return Vector3.zero;
			}
		}
		
		/// <summary>
		/// Types not listed, such as JET_BIRGE, put the first-person camera at the collider centre
		/// from GetCenterPoint.
		/// </summary>
		private Vector3 GetFPCamPos () {
			switch(this.m_CarType)
			{
				case CarType.PUSHBACK:
					return new Vector3(-0.1f,0.6f,0.8f);
				case CarType.CARGO_LOADER:
					return new Vector3(0.7f,1.3f,0.5f);
				case CarType.CARGO_TRANSPORTER:
					return new Vector3(-0.1f,0.65f,-0.2f);
				case CarType.REFUEL:
					return new Vector3(-0.15f,0.7f,0.6f);
				case CarType.FOOD:
					return new Vector3(-0.19f,0.8f,1.3f);
				case CarType.DEICE:
					return new Vector3(-0.2f,0.9f,0.6f);
				case CarType.SNOW_PLOW:
					return new Vector3(-0.15f,1.1f,0.6f);
				case CarType.SNOW_BLOWER:
					return new Vector3(-0.15f,1.1f,0.6f);
				case CarType.SNOW_BROOM:
					return new Vector3(-0.15f,1.1f,0.6f);
				case CarType.PASSENGER_BUS:
					return new Vector3(-0.2f,0.8f,1.4f);
				case CarType.PASSENGER_STAIR:
					return new Vector3(-0.1f,0.5f,0.6f);
				case CarType.FOLLOW_ME:
					return new Vector3(-0.1f,0.5f,0f);
				case CarType.ELECTRICITY_TRANSPORTER:
					return new Vector3(-0.1f,0.65f,-0.2f);
				default:
					return this.GetCenterPoint();
			}
		}

		/// <summary>
		/// Every branch, default included, yields zero rotation.
		/// </summary>
		private Vector3 GetFPCamRot () {
			switch(this.m_CarType)
			{
				case CarType.CARGO_LOADER:
					return new Vector3(0f,0f,0f);
				case CarType.CARGO_TRANSPORTER:
					return new Vector3(0f,0f,0f);
				case CarType.REFUEL:
					return new Vector3(0f,0f,0f);
				case CarType.DEICE:
					return new Vector3(0f,0f,0f);
				case CarType.PASSENGER_STAIR:
					return new Vector3(0f,0f,0f);
				case CarType.PASSENGER_BUS:
					return new Vector3(0f,0f,0f);
				case CarType.SNOW_PLOW:
					return new Vector3(0f,0f,0f);
				case CarType.SNOW_BLOWER:
					return new Vector3(0f,0f,0f);
				case CarType.SNOW_BROOM:
					return new Vector3(0f,0f,0f);
				case CarType.ELECTRICITY_TRANSPORTER:
					return new Vector3(0f,0f,0f);
				default:
					return Vector3.zero;
			}
		}
		
		/// <summary>
		/// PUSHBACK, JET_BIRGE, PASSENGER_STAIR, FOLLOW_ME and any other unlisted type use the
		/// collider centre.
		/// </summary>
		private Vector3 GetLookAtPos () {
			switch(this.m_CarType)
			{
				case CarType.CARGO_LOADER:
					return new Vector3(0f,0.7420919f,0f);
				case CarType.CARGO_TRANSPORTER:
					return new Vector3(0f,0.5346987f,0f);
				case CarType.REFUEL:
					return new Vector3(0f,0.619702f,0f);
				case CarType.FOOD:
					return new Vector3(0f,0.5f,0f);
				case CarType.DEICE:
					return new Vector3(0f,0.7231197f,0f);
				case CarType.PASSENGER_BUS:
					return new Vector3(-0.011427f,0.5282046f,1.575694f);
				case CarType.SNOW_PLOW:
					return new Vector3(0f,0.6885511f,0.2536058f);
				case CarType.SNOW_BLOWER:
					return new Vector3(0f,0.796458f,0.7867318f);
				case CarType.SNOW_BROOM:
					return new Vector3(0.01074445f,0.788753f,0.537432f);
				case CarType.ELECTRICITY_TRANSPORTER:
					return new Vector3(0f,0.53f,0f);
				default:
					return this.GetCenterPoint();
			}
		}
		
		/// <summary>
		/// Offset of the collider body inside PhysicCollider; unlisted types sit at zero.
		/// </summary>
		private Vector3 GetBodyLocalPos () {
			switch(this.m_CarType)
			{
				case CarType.CARGO_LOADER:
					return new Vector3(-0.01312255f,0.6293874f,0.05069924f);
				case CarType.CARGO_TRANSPORTER:
					return new Vector3(0f,0.5f,0.2f);
				case CarType.REFUEL:
					return new Vector3(0f,0.4958391f,-0.04409909f);
				case CarType.DEICE:
					return new Vector3(0f,0.616617f,-0.2773361f);
				case CarType.FOOD:
					return new Vector3(0f,0.5f,0.1f);
				case CarType.PASSENGER_BUS:
					return new Vector3(0f,0.5666332f,-0.01461124f);
				case CarType.PASSENGER_STAIR:
					return new Vector3(0f,0.35f,-0.1f);
				case CarType.SNOW_PLOW:
					return new Vector3(0f,0.7074051f,-0.03876197f);
				case CarType.SNOW_BLOWER:
					return new Vector3(0f,0.7079778f,-0.1335807f);
				case CarType.SNOW_BROOM:
					return new Vector3(0f,0.7362044f,-0.02906072f);
				case CarType.FOLLOW_ME:
					return new Vector3(0f,0.45f,0.2f);
				case CarType.PUSHBACK:
					return new Vector3(0f,0.4f,-0.3f);
				case CarType.ELECTRICITY_TRANSPORTER:
					return new Vector3(0f,0.5f,0.2f);
				default:
					return Vector3.zero;
			}
		}
		
		/// <summary>
		/// Unlisted types keep unit scale, giving a 1 × 1 × 1 box.
		/// </summary>
		private Vector3 GetBodyLocalScale () {
			switch(this.m_CarType)
			{
				case CarType.CARGO_LOADER:
					return new Vector3(1.121948f,1.266555f,2.693408f);
				case CarType.CARGO_TRANSPORTER:
					return new Vector3(0.8f,1f,1.2f);
				case CarType.REFUEL:
					return new Vector3(0.9562501f,1f,2.3875f);
				case CarType.DEICE:
					return new Vector3(1f,1.238015f,2.96629f);
				case CarType.FOOD:
					return new Vector3(1f,1f,3.4f);
				case CarType.PASSENGER_BUS:
					return new Vector3(1f,1.140313f,4.117902f);
				case CarType.PASSENGER_STAIR:
					return new Vector3(0.7f,0.7f,2f);
				case CarType.SNOW_PLOW:
					return new Vector3(1f,1.425f,3.534062f);
				case CarType.SNOW_BLOWER:
					return new Vector3(1.0875f,1.412783f,3.130642f);
				case CarType.SNOW_BROOM:
					return new Vector3(1.1f,1.471629f,3.410782f);
				case CarType.FOLLOW_ME:
					return new Vector3(1f,0.9f,1f);
				case CarType.PUSHBACK:
					return new Vector3(1f,0.8f,3.3f);
				case CarType.ELECTRICITY_TRANSPORTER:
					return new Vector3(0.8f,1f,1.2f);
				default:
					return Vector3.one;
			}
		}
		
		/// <summary>
		/// Local to the Head lamp group: the bus puts the spot 2.5 units forward, every other type
		/// 1.5.
		/// </summary>
		private Vector3 GetSpotLightPos () {
			switch(this.m_CarType)
			{
				case CarType.PASSENGER_BUS:
					return new Vector3(0f,0.5f,2.5f);
				default:
					return new Vector3(0f,0.5f,1.5f);
			}
		}
		
		/// <summary>
		/// All overloads funnel into the five-argument form, with zero position and rotation and
		/// unit scale as defaults.
		/// </summary>
		public Transform AddChild (string name) {
			return AddChild(name, this.transform, Vector3.zero, Vector3.zero, Vector3.one);
		}
		
		public Transform AddChild (string name, Transform parent) {
			return AddChild(name, parent, Vector3.zero, Vector3.zero, Vector3.one);
		}
		
		public Transform AddChild (string name, Transform parent, Vector3 pos) {
			return AddChild(name, parent, pos, Vector3.zero, Vector3.one);
		}
		
		public Transform AddChild (string name, Transform parent, Vector3 pos, Vector3 rot) {
			return AddChild(name, parent, pos, rot, Vector3.one);
		}
		
		/// <summary>
		/// Because FindChild is used, an existing child with that name (or its capitalised form) is
		/// reused rather than duplicated, and its local pose is overwritten.
		/// </summary>
		public Transform AddChild (string name, Transform parent, Vector3 pos, Vector3 rot, Vector3 scale) {
			var child = FindChild(name, parent);
			child.localPosition = pos;
			child.localEulerAngles = rot;
			child.localScale = scale;
			return child;
		}
	}
}
