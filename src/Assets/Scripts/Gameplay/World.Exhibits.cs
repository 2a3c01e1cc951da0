/*
 * Spawns the world's non-playing content from Resources prefabs and XML data: a ring of showcase
 * vehicles, parking-lot anchors, and randomly placed decoration vehicles, airplanes and props.
 * AddExhibit and AddDecorationVehicle each map a Vehicle.Type to a prefab path under directory,
 * instantiate it, attach the matching Vehicle subclass, wire it to this World, and run Init and
 * then SetProperties with XML properties read by type name. AddDecorations depends on
 * AddParkingLots having filled parkingLots first, because it draws its vehicle spots from the
 * unoccupied lots. Created vehicles go into the shared exhibits, parkingLots and
 * decorationVehicles lists, while props are only tagged. The private helpers return per-type
 * anchor positions and rotations, chosen by platform.
 */
using System.Collections.Generic;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Properties;
using UnityEngine;
using Vehicle = Airport2015.Gameplay.Dynamic.Vehicle;

namespace Airport2015.Gameplay
{
	public partial class World : B2Base
	{
		#region Adds
		/// <summary>
		/// Creates one display vehicle of the given type, places it on a circle around a fixed
		/// centre according to how many exhibits already exist, and appends it to exhibits.
		/// </summary>
		public void AddExhibit(Vehicle.Type _type)
		{
			// The lookup key is the enum member name, e.g. "Pushback", so the XML entries are
			// matched by that exact text.
			var properties = Airport2015.Data.XML.Manager.Global.ReadPropertiesVehicle(_type.ToString());
			var exhibitPath = directory;
			// Only the fourteen ground-vehicle types have a path suffix; for any other type
			// exhibitPath stays equal to directory.
			switch (_type)
			{
				case Vehicle.Type.Pushback:
					exhibitPath += "01PT";
					break;
				case Vehicle.Type.JetBridge:
					exhibitPath += "02JB";
					break;
				case Vehicle.Type.CargoLoader:
					exhibitPath += "03CL";
					break;
				case Vehicle.Type.CargoTransporter:
					exhibitPath += "04CPT";
					break;
				case Vehicle.Type.Refuel:
					exhibitPath += "05Oil";
					break;
				case Vehicle.Type.Catering:
					exhibitPath += "06FD";
					break;
				case Vehicle.Type.Deice:
					exhibitPath += "07DI";
					break;
				case Vehicle.Type.SnowPlow:
					exhibitPath += "08SP";
					break;
				case Vehicle.Type.SnowBlower:
					exhibitPath += "09SB";
					break;
				case Vehicle.Type.SnowBroom:
					exhibitPath += "10SS";
					break;
				case Vehicle.Type.PassengerStair:
					exhibitPath += "11PS";
					break;
				case Vehicle.Type.PassengerBus:
					exhibitPath += "12BUS";
					break;
				case Vehicle.Type.ElectricityTransporter:
					exhibitPath += "13ELE";
					break;
				case Vehicle.Type.FollowMe:
					exhibitPath += "14FM";
					break;
			}
			// If no prefab exists at exhibitPath, Resources.Load returns null and Instantiate
			// throws.
			var _vehicleObject = (GameObject)Instantiate(Resources.Load(exhibitPath));
			// A clone named "X(Clone)" with hash 1234 becomes "X (1234) (Exhibit)", so names stay
			// distinct between instances of the same prefab.
			_vehicleObject.name = _vehicleObject.name.Replace("(Clone)", string.Empty) + " (" + _vehicleObject.GetHashCode() + ") (Exhibit)";

			// Counted before this exhibit is added, so the first exhibit gets slot 0.
			var _numOfExhibits = exhibits.Count;
			var _exhibitPosition = new Vector3(44.5f, 0.06f, 23.0f);
			// 25.714285 is 360/14, so fourteen exhibits fill one full turn; slot n sits at
			// -25.714285*n degrees.
			var _angle = - 25.714285f * _numOfExhibits;
			// Converts degrees to radians with the sign flipped back, so the placement angle grows
			// with n. Example: n=2 gives _angle ≈ -51.43 and _radian ≈ 0.8976.
			var _radian = (0.0174532924f * (-_angle));
			switch (_type)
			{
				case Vehicle.Type.JetBridge:
					{
						// The jet bridge is shrunk to 0.4 scale and kept on an inner radius of 2.5
						// instead of 4.5.
						var _distance = 2.5f;
						_exhibitPosition.x += Mathf.Cos(_radian) * _distance;
						_exhibitPosition.z += Mathf.Sin(_radian) * _distance;
						_vehicleObject.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
						_vehicleObject.transform.position = _exhibitPosition;
						// Yaw is _angle + 90; for n=2 that is about 38.57 degrees.
						_vehicleObject.transform.eulerAngles = new Vector3(0.0f, _angle + 90.0f, 0.0f);
					}
					break;
				default:
					{
						// Example for n=2: x = 44.5 + cos(0.8976)*4.5 ≈ 47.31 and z = 23.0 +
						// sin(0.8976)*4.5 ≈ 26.52, with y left at 0.06.
						var _distance = 4.5f;
						_exhibitPosition.x += Mathf.Cos(_radian) * _distance;
						_exhibitPosition.z += Mathf.Sin(_radian) * _distance;
						_vehicleObject.transform.position = _exhibitPosition;
						_vehicleObject.transform.eulerAngles = new Vector3(0.0f, _angle + 90.0f, 0.0f);
					}
					break;
			}
			// Starts null; a type outside the switch adds no component and leaves it null, so the
			// assignment to world below throws a NullReferenceException.
			var _vehicle = (Vehicle)null;
			switch (_type)
			{
				case Vehicle.Type.Pushback:
					_vehicle = _vehicleObject.AddComponent<Pushback>();
					break;
				case Vehicle.Type.JetBridge:
					_vehicle = _vehicleObject.AddComponent<JetBridge>();
					break;
				case Vehicle.Type.CargoLoader:
					_vehicle = _vehicleObject.AddComponent<CargoLoader>();
					break;
				case Vehicle.Type.CargoTransporter:
					_vehicle = _vehicleObject.AddComponent<CargoTransporter>();
					break;
				case Vehicle.Type.Refuel:
					_vehicle = _vehicleObject.AddComponent<Refuel>();
					break;
				case Vehicle.Type.Catering:
					_vehicle = _vehicleObject.AddComponent<Catering>();
					break;
				case Vehicle.Type.Deice:
					_vehicle = _vehicleObject.AddComponent<Deice>();
					break;
				case Vehicle.Type.SnowPlow:
					_vehicle = _vehicleObject.AddComponent<SnowPlow>();
					break;
				case Vehicle.Type.SnowBlower:
					_vehicle = _vehicleObject.AddComponent<SnowBlower>();
					break;
				case Vehicle.Type.SnowBroom:
					_vehicle = _vehicleObject.AddComponent<SnowBroom>();
					break;
				case Vehicle.Type.PassengerStair:
					_vehicle = _vehicleObject.AddComponent<PassengerStair>();
					break;
				case Vehicle.Type.PassengerBus:
					_vehicle = _vehicleObject.AddComponent<PassengerBus>();
					break;
				case Vehicle.Type.ElectricityTransporter:
					_vehicle = _vehicleObject.AddComponent<ElectricityTransporter>();
					break;
				case Vehicle.Type.FollowMe:
					_vehicle = _vehicleObject.AddComponent<FollowMe>();
					break;
			}
			// world and type are assigned before Init, and SetProperties runs after Init; the
			// decoration path keeps the same order.
			_vehicle.world = this;
			_vehicle.type = _type;
			_vehicle.Init();
			_vehicle.SetProperties(properties);
			// Exhibits are made kinematic and hidden at creation.
			_vehicle.isKinematic = true;
			_vehicle.visible = false;
			// Adding last means the next AddExhibit call sees a count one higher and takes the
			// next slot on the circle.
			exhibits.Add(_vehicle);
		}
		/// <summary>
		/// Builds one ParkingLot per "Car" decoration anchor, parented under a shared "ParkingLots"
		/// GameObject that is reused if one already exists.
		/// </summary>
		public void AddParkingLots()
		{
			// Reusing an existing container means a repeated call adds another full set of lots
			// under the same parent and appends them to parkingLots again.
			var _container = (GameObject.Find("ParkingLots") != null) ? GameObject.Find("ParkingLots") : new GameObject("ParkingLots");
			var _parkingLotTransforms = Airport2015.Data.XML.Manager.Global.ReadDecorationAnchors("Car");
			for (var i = 0; i < _parkingLotTransforms.Count; i++)
			{
				var _parkingLotObject = new GameObject();
				// Names are indexed by anchor order, e.g. "ParkingLots[3] (hash)".
				_parkingLotObject.name = "ParkingLots[" + i + "] (" + _parkingLotObject.GetHashCode() + ")";
				// With worldPositionStays false the new object keeps its default local transform
				// under the container.
				_parkingLotObject.transform.SetParent(_container.transform, false);
				DestroyImmediate(_parkingLotObject.collider);
				var _parkingLot = _parkingLotObject.AddComponent<ParkingLot>();
				_parkingLot.world = this;
				// The anchor's position and rotation are stored on the component rather than on
				// the GameObject's transform, and Init runs only after both are set.
				_parkingLot.position = _parkingLotTransforms[i].position;
				_parkingLot.rotation = _parkingLotTransforms[i].rotation;
				_parkingLot.Init();
				parkingLots.Add(_parkingLot);
			}
		}
		/// <summary>
		/// Fills the scene with random scenery in three independent blocks: 70 ground vehicles on
		/// free parking lots, 7 airplanes on "Airplane" anchors and 30 props on "Prop" anchors.
		/// Anchors are drawn without replacement, types and prefabs with replacement, using
		/// UnityEngine.Random.
		/// </summary>
		public void AddDecorations()
		{
			// Decoration Vehicles
			{
				var _types = new List<Vehicle.Type> {
					Vehicle.Type.CargoLoader,
					Vehicle.Type.Deice,
					Vehicle.Type.FollowMe,
					Vehicle.Type.Refuel,
					Vehicle.Type.PassengerBus,
					Vehicle.Type.PassengerStair,
					Vehicle.Type.Pushback
				};

				// FindAll returns a separate list of free lots, so removing from it does not
				// change parkingLots; a second call skips lots already marked occupied below.
				var _parkingLots = parkingLots.FindAll(_parkingLot => { return _parkingLot.isOccupied == false; });
				// Needs at least 70 free lots: once _parkingLots is empty, Random.Range(0, 0)
				// returns 0 and indexing the empty list throws.
				for (var i = 0; i < 70; i++)
				{
					// The int overload of Random.Range excludes its maximum, so the index is valid
					// whenever the list is non-empty.
					var _index1 = Random.Range(0, _parkingLots.Count);
					var _parkingLot = _parkingLots[_index1];
					// Removing the chosen lot keeps two decoration vehicles from landing on the
					// same lot.
					_parkingLots.RemoveAt(_index1);

					var _index2 = Random.Range(0, _types.Count);
					var _type = _types[_index2];

					AddDecorationVehicle(_parkingLot.position, _parkingLot.rotation, _type);

					// Marked after spawning, so the isOccupied filter above excludes this lot from
					// later calls.
					_parkingLot.isOccupied = true;
				}
			}

			// Decoration Airplane
			{
				var _types = new List<Vehicle.Type> {
					Vehicle.Type.AirbusA380,
					Vehicle.Type.JetC550,
					Vehicle.Type.Jumbo737,
					Vehicle.Type.Jumbo747
				};
				// The same RemoveAt sampling applies; fewer than 7 "Airplane" anchors make the
				// loop throw once the list runs out.
				var _vehicleTransforms = Airport2015.Data.XML.Manager.Global.ReadDecorationAnchors("Airplane");
				for (var i = 0; i < 7; i++)
				{
					var _index1 = Random.Range(0, _vehicleTransforms.Count);
					var _vehicleTransform = _vehicleTransforms[_index1];
					_vehicleTransforms.RemoveAt(_index1);

					var _index2 = Random.Range(0, _types.Count);
					var _type = _types[_index2];

					// Airplanes keep the anchor's rotation and are not tied to parking lots.
					AddDecorationVehicle(_vehicleTransform.position, _vehicleTransform.rotation, _type);
				}
			}

			// Decoration Prop
			{
				// All ten prefabs are loaded once before the loop and reused across the 30 picks.
				var _prefabs = new List<UnityEngine.Object> {
					Resources.Load("Commons/Prefabs/Deco_BaggageCart_01"),
					Resources.Load("Commons/Prefabs/Deco_BaggageCart_02"),
					Resources.Load("Commons/Prefabs/Deco_cargo_01"),
					Resources.Load("Commons/Prefabs/Deco_cargo_02"),
					Resources.Load("Commons/Prefabs/Deco_cargo_03"),
					Resources.Load("Commons/Prefabs/Deco_cargo_04"),
					Resources.Load("Commons/Prefabs/Deco_cargo_05"),
					Resources.Load("Commons/Prefabs/Deco_collection_01"),
					Resources.Load("Commons/Prefabs/Deco_dolly_02"),
					Resources.Load("Commons/Prefabs/Deco_dolly_03")
				};

				var _vehicleTransforms = Airport2015.Data.XML.Manager.Global.ReadDecorationAnchors("Prop");
				// At least 30 "Prop" anchors are required, for the same reason as the loops above.
				for (var i = 0; i < 30; i++)
				{
					var _index1 = Random.Range(0, _vehicleTransforms.Count);
					var _vehicleTransform = _vehicleTransforms[_index1];
					_vehicleTransforms.RemoveAt(_index1);

					var _index2 = Random.Range(0, _prefabs.Count);
					var _prefab = _prefabs[_index2];

					// Props ignore the anchor's rotation and are always placed with zero Euler
					// angles.
					AddDecorationProp(_vehicleTransform.position, new Vector3(0f, 0f, 0f), _prefab);
				}
			}
		}
		/// <summary>
		/// Spawns one static scenery vehicle at an explicit position and Euler rotation and records
		/// it in decorationVehicles. Unlike AddExhibit it also handles the four airplane types, but
		/// it has no JetBridge case.
		/// </summary>
		public void AddDecorationVehicle(Vector3 position, Vector3 rotation, Vehicle.Type type)
		{
			var properties = Airport2015.Data.XML.Manager.Global.ReadPropertiesVehicle(type.ToString());
			var exhibitPath = directory;
			// JetBridge and any other unlisted type leave exhibitPath as directory and later leave
			// _vehicle null.
			switch (type)
			{
				case Vehicle.Type.Pushback:
					exhibitPath += "01PT";
					break;
				case Vehicle.Type.CargoLoader:
					exhibitPath += "03CL";
					break;
				case Vehicle.Type.CargoTransporter:
					exhibitPath += "04CPT";
					break;
				case Vehicle.Type.Refuel:
					exhibitPath += "05Oil";
					break;
				case Vehicle.Type.Catering:
					exhibitPath += "06FD";
					break;
				case Vehicle.Type.Deice:
					exhibitPath += "07DI";
					break;
				case Vehicle.Type.SnowPlow:
					exhibitPath += "08SP";
					break;
				case Vehicle.Type.SnowBlower:
					exhibitPath += "09SB";
					break;
				case Vehicle.Type.SnowBroom:
					exhibitPath += "10SS";
					break;
				case Vehicle.Type.PassengerStair:
					exhibitPath += "11PS";
					break;
				case Vehicle.Type.PassengerBus:
					exhibitPath += "12BUS";
					break;
				case Vehicle.Type.ElectricityTransporter:
					exhibitPath += "13ELE";
					break;
				case Vehicle.Type.FollowMe:
					exhibitPath += "14FM";
					break;
				case Vehicle.Type.AirbusA380:
					exhibitPath += "A380";
					break;
				case Vehicle.Type.JetC550:
					exhibitPath += "C550";
					break;
				case Vehicle.Type.Jumbo737:
					exhibitPath += "B737";
					break;
				case Vehicle.Type.Jumbo747:
					exhibitPath += "B747";
					break;
			}
			var _vehicleObject = (GameObject)Instantiate(Resources.Load(exhibitPath));
			// Decoration names put the marker before the hash, "X [Decoration] (hash)", which
			// differs from the exhibit format.
			_vehicleObject.name = _vehicleObject.name.Replace("(Clone)", string.Empty) + " [Decoration] (" + _vehicleObject.GetHashCode() + ")";
			_vehicleObject.transform.position = position;
			_vehicleObject.transform.eulerAngles = rotation;
			// The tag is set on the root object only; the layer is applied afterwards through
			// ObjectManager.SetLayer on the transform.
			_vehicleObject.tag = "Decoration";

			var _vehicle = (Vehicle)null;
			switch (type)
			{
				case Vehicle.Type.Pushback:
					_vehicle = _vehicleObject.AddComponent<Pushback>();
					break;
				case Vehicle.Type.CargoLoader:
					_vehicle = _vehicleObject.AddComponent<CargoLoader>();
					break;
				case Vehicle.Type.CargoTransporter:
					_vehicle = _vehicleObject.AddComponent<CargoTransporter>();
					break;
				case Vehicle.Type.Refuel:
					_vehicle = _vehicleObject.AddComponent<Refuel>();
					break;
				case Vehicle.Type.Catering:
					_vehicle = _vehicleObject.AddComponent<Catering>();
					break;
				case Vehicle.Type.Deice:
					_vehicle = _vehicleObject.AddComponent<Deice>();
					break;
				case Vehicle.Type.SnowPlow:
					_vehicle = _vehicleObject.AddComponent<SnowPlow>();
					break;
				case Vehicle.Type.SnowBlower:
					_vehicle = _vehicleObject.AddComponent<SnowBlower>();
					break;
				case Vehicle.Type.SnowBroom:
					_vehicle = _vehicleObject.AddComponent<SnowBroom>();
					break;
				case Vehicle.Type.PassengerStair:
					_vehicle = _vehicleObject.AddComponent<PassengerStair>();
					break;
				case Vehicle.Type.PassengerBus:
					_vehicle = _vehicleObject.AddComponent<PassengerBus>();
					break;
				case Vehicle.Type.ElectricityTransporter:
					_vehicle = _vehicleObject.AddComponent<ElectricityTransporter>();
					break;
				case Vehicle.Type.FollowMe:
					_vehicle = _vehicleObject.AddComponent<FollowMe>();
					break;
				case Vehicle.Type.AirbusA380:
					_vehicle = _vehicleObject.AddComponent<Airbus380>();
					break;
				case Vehicle.Type.JetC550:
					_vehicle = _vehicleObject.AddComponent<JetC550>();
					break;
				case Vehicle.Type.Jumbo737:
					_vehicle = _vehicleObject.AddComponent<Jumbo737>();
					break;
				case Vehicle.Type.Jumbo747:
					_vehicle = _vehicleObject.AddComponent<Jumbo747>();
					break;
			}
			_vehicle.world = this;
			_vehicle.type = type;
			// isNpc is cleared before Init, together with world and type.
			_vehicle.isNpc = false;
			_vehicle.Init();
			_vehicle.SetProperties(properties);
			// Decorations are kinematic, but unlike exhibits their visible flag is not changed
			// here.
			_vehicle.isKinematic = true;
			decorationVehicles.Add(_vehicle);

			ObjectManager.SetLayer(_vehicleObject.transform, "Decoration");
		}
		/// <summary>
		/// Instantiates a plain prefab with no Vehicle component and records it in no list; the
		/// "Decoration" tag and the name suffix are the only markers on it.
		/// </summary>
		public void AddDecorationProp(Vector3 position, Vector3 rotation, UnityEngine.Object prefab)
		{
			var _propObject = (GameObject)Instantiate(prefab);
			_propObject.name = _propObject.name.Replace("(Clone)", string.Empty) + " (Decoration)";
			_propObject.transform.position = position;
			_propObject.transform.eulerAngles = rotation;
			_propObject.tag = "Decoration";
		}
		#endregion
		
		#region Utilities
		/// <summary>
		/// Returns a fixed spawn anchor per ground-vehicle type, with position and rotation each
		/// chosen by platform.
		/// </summary>
		private B2Transform GetVehicleDefaultAnchor(Vehicle.Type _vehicleType)
		{
			var _transform = new B2Transform();

			// Position
			switch (platform)
			{
				// The Mobile and default tables hold the same coordinates; editing one affects
				// only that platform.
				case Platform.Mobile:
					{
						// JetBridge and any type not listed leave position at the value a new
						// B2Transform starts with.
						switch (_vehicleType)
						{
							case Vehicle.Type.Pushback:
								_transform.position = new Vector3(38.0f, 0.0f, 96.0f);
								break;
							case Vehicle.Type.CargoLoader:
								_transform.position = new Vector3(50.0f, 0.0f, 96.0f);
								break;
							case Vehicle.Type.CargoTransporter:
								_transform.position = new Vector3(34.0f, 0.0f, 86.0f);
								break;
							case Vehicle.Type.Refuel:
								_transform.position = new Vector3(50.0f, 0.0f, 93.0f);
								break;
							case Vehicle.Type.Catering:
								_transform.position = new Vector3(50.0f, 0.0f, 84.0f);
								break;
							case Vehicle.Type.Deice:
								_transform.position = new Vector3(50.0f, 0.0f, 90.0f);
								break;
							case Vehicle.Type.SnowPlow:
								_transform.position = new Vector3(270.0f, 0.0f, 160.0f);
								break;
							case Vehicle.Type.SnowBlower:
								_transform.position = new Vector3(275.0f, 0.0f, 160.0f);
								break;
							case Vehicle.Type.SnowBroom:
								_transform.position = new Vector3(265.0f, 0.0f, 160.0f);
								break;
							case Vehicle.Type.PassengerStair:
								_transform.position = new Vector3(38.0f, 0.0f, 93.0f);
								break;
							case Vehicle.Type.PassengerBus:
								_transform.position = new Vector3(38.0f, 0.0f, 90.0f);
								break;
							case Vehicle.Type.ElectricityTransporter:
								_transform.position = new Vector3(50.0f, 0.0f, 87.0f);
								break;
							case Vehicle.Type.FollowMe:
								_transform.position = new Vector3(38.0f, 0.0f, 99.0f);
								break;
						}
					}
					break;
				default:
					{
						switch (_vehicleType)
						{
							case Vehicle.Type.Pushback:
								_transform.position = new Vector3(38.0f, 0.0f, 96.0f);
								break;
							case Vehicle.Type.CargoLoader:
								_transform.position = new Vector3(50.0f, 0.0f, 96.0f);
								break;
							case Vehicle.Type.CargoTransporter:
								_transform.position = new Vector3(34.0f, 0.0f, 86.0f);
								break;
							case Vehicle.Type.Refuel:
								_transform.position = new Vector3(50.0f, 0.0f, 93.0f);
								break;
							case Vehicle.Type.Catering:
								_transform.position = new Vector3(50.0f, 0.0f, 84.0f);
								break;
							case Vehicle.Type.Deice:
								_transform.position = new Vector3(50.0f, 0.0f, 90.0f);
								break;
							case Vehicle.Type.SnowPlow:
								_transform.position = new Vector3(270.0f, 0.0f, 160.0f);
								break;
							case Vehicle.Type.SnowBlower:
								_transform.position = new Vector3(275.0f, 0.0f, 160.0f);
								break;
							case Vehicle.Type.SnowBroom:
								_transform.position = new Vector3(265.0f, 0.0f, 160.0f);
								break;
							case Vehicle.Type.PassengerStair:
								_transform.position = new Vector3(38.0f, 0.0f, 93.0f);
								break;
							case Vehicle.Type.PassengerBus:
								_transform.position = new Vector3(38.0f, 0.0f, 90.0f);
								break;
							case Vehicle.Type.ElectricityTransporter:
								_transform.position = new Vector3(50.0f, 0.0f, 87.0f);
								break;
							case Vehicle.Type.FollowMe:
								_transform.position = new Vector3(38.0f, 0.0f, 99.0f);
								break;
						}
					}
					break;
			}
			
			// Rotation
			switch (platform)
			{
				// Every platform falls into this one branch, so rotation depends only on the
				// vehicle type.
				case Platform.Mobile:
				case Platform.PC:
				default:
					{
						switch (_vehicleType)
						{
							// Types sharing a yaw are grouped: 90 degrees here, 270 for the next
							// group and zero for the snow vehicles; unlisted types keep the
							// initial rotation.
							case Vehicle.Type.CargoLoader:
							case Vehicle.Type.Refuel:
							case Vehicle.Type.Catering:
							case Vehicle.Type.Deice:
							case Vehicle.Type.ElectricityTransporter:
								_transform.rotation = new Vector3(0.0f, 90.0f, 0.0f);
								break;
							case Vehicle.Type.Pushback:
							case Vehicle.Type.CargoTransporter:
							case Vehicle.Type.PassengerStair:
							case Vehicle.Type.PassengerBus:
							case Vehicle.Type.FollowMe:
								_transform.rotation = new Vector3(0.0f, 270.0f, 0.0f);
								break;
							case Vehicle.Type.SnowPlow:
							case Vehicle.Type.SnowBlower:
							case Vehicle.Type.SnowBroom:
								_transform.rotation = Vector3.zero;
								break;
						}
					}
					break;
			}
			return _transform;
		}
		/// <summary>
		/// Looks up a base point per exhibit type and then shifts it by (-7, +0.06, +10). Example:
		/// Pushback (50, 0, 20) becomes (43, 0.06, 30).
		/// </summary>
		private Vector3 GetExhibitPosition(Vehicle.Type type)
		{
			// Starts at zero, so an unlisted type still receives the shift and returns (-7, 0.06,
			// 10).
			var _scale = Vector3.zero;
			switch (platform)
			{
				// The Mobile and default tables hold identical values.
				case Platform.Mobile:
					switch (type)
					{
						case Vehicle.Type.Pushback:
							_scale = new Vector3(50.0f, 0.0f, 20f);
							break;
						case Vehicle.Type.JetBridge:
							// JetBridge's base is (0, -30, 0), which after the shift becomes (-7,
							// -29.94, 10).
							_scale = new Vector3(0.0f, -30.0f, 0.0f);
							break;
						case Vehicle.Type.CargoLoader:
							_scale = new Vector3(53.0f, 0.0f, 18f);
							break;
						case Vehicle.Type.CargoTransporter:
							_scale = new Vector3(54.5f, 0.0f, 16f);
							break;
						case Vehicle.Type.Refuel:
							_scale = new Vector3(55.0f, 0.0f, 13.5f);
							break;
						case Vehicle.Type.Catering:
							_scale = new Vector3(54.5f, 0.0f, 11f);
							break;
						case Vehicle.Type.Deice:
							_scale = new Vector3(53.5f, 0.0f, 8f);
							break;
						case Vehicle.Type.SnowPlow:
							_scale = new Vector3(49.5f, 0.0f, 7f);
							break;
						case Vehicle.Type.SnowBlower:
							_scale = new Vector3(46.0f, 0.0f, 7f);
							break;
						case Vehicle.Type.SnowBroom:
							_scale = new Vector3(43.0f, 0.0f, 8.5f);
							break;
						case Vehicle.Type.PassengerStair:
							_scale = new Vector3(41.5f, 0.0f, 11.5f);
							break;
						case Vehicle.Type.PassengerBus:
							_scale = new Vector3(41.5f, 0.0f, 14.5f);
							break;
						case Vehicle.Type.ElectricityTransporter:
							_scale = new Vector3(44.0f, 0.0f, 17.5f);
							break;
						case Vehicle.Type.FollowMe:
							_scale = new Vector3(46.5f, 0.0f, 19.5f);
							break;
					}
					break;
				default:
					switch (type)
					{
						case Vehicle.Type.Pushback:
							_scale = new Vector3(50.0f, 0.0f, 20f);
							break;
						case Vehicle.Type.JetBridge:
							_scale = new Vector3(0.0f, -30.0f, 0.0f);
							break;
						case Vehicle.Type.CargoLoader:
							_scale = new Vector3(53.0f, 0.0f, 18f);
							break;
						case Vehicle.Type.CargoTransporter:
							_scale = new Vector3(54.5f, 0.0f, 16f);
							break;
						case Vehicle.Type.Refuel:
							_scale = new Vector3(55.0f, 0.0f, 13.5f);
							break;
						case Vehicle.Type.Catering:
							_scale = new Vector3(54.5f, 0.0f, 11f);
							break;
						case Vehicle.Type.Deice:
							_scale = new Vector3(53.5f, 0.0f, 8f);
							break;
						case Vehicle.Type.SnowPlow:
							_scale = new Vector3(49.5f, 0.0f, 7f);
							break;
						case Vehicle.Type.SnowBlower:
							_scale = new Vector3(46.0f, 0.0f, 7f);
							break;
						case Vehicle.Type.SnowBroom:
							_scale = new Vector3(43.0f, 0.0f, 8.5f);
							break;
						case Vehicle.Type.PassengerStair:
							_scale = new Vector3(41.5f, 0.0f, 11.5f);
							break;
						case Vehicle.Type.PassengerBus:
							_scale = new Vector3(41.5f, 0.0f, 14.5f);
							break;
						case Vehicle.Type.ElectricityTransporter:
							_scale = new Vector3(44.0f, 0.0f, 17.5f);
							break;
						case Vehicle.Type.FollowMe:
							_scale = new Vector3(46.5f, 0.0f, 19.5f);
							break;
					}
					break;
			}
			_scale.x -= 7;
			_scale.y += 0.06f;
			_scale.z += 10;
			return _scale;
		}
		/// <summary>
		/// Returns the exhibit yaw for each type, stepping by 27.5 degrees from CargoLoader at 27.5
		/// to FollowMe at 330; Pushback and JetBridge both return zero.
		/// </summary>
		private Vector3 GetExhibitRotation(Vehicle.Type type)
		{
			switch (platform)
			{
				// Mobile falls through to default, so every platform shares one table.
				case Platform.Mobile:
				default:
					switch (type)
					{
						case Vehicle.Type.Pushback:
							return new Vector3(0.0f, 0.0f, 0.0f);
						case Vehicle.Type.JetBridge:
							return new Vector3(0.0f, 0.0f, 0.0f);
						case Vehicle.Type.CargoLoader:
							return new Vector3(0.0f, 27.5f, 0.0f);
						case Vehicle.Type.CargoTransporter:
							return new Vector3(0.0f, 55.0f, 0.0f);
						case Vehicle.Type.Refuel:
							return new Vector3(0.0f, 82.5f, 0.0f);
						case Vehicle.Type.Catering:
							return new Vector3(0.0f, 110.0f, 0.0f);
						case Vehicle.Type.Deice:
							return new Vector3(0.0f, 137.5f, 0.0f);
						case Vehicle.Type.SnowPlow:
							return new Vector3(0.0f, 165.0f, 0.0f);
						case Vehicle.Type.SnowBlower:
							return new Vector3(0.0f, 192.5f, 0.0f);
						case Vehicle.Type.SnowBroom:
							return new Vector3(0.0f, 220.0f, 0.0f);
						case Vehicle.Type.PassengerStair:
							return new Vector3(0.0f, 247.5f, 0.0f);
						case Vehicle.Type.PassengerBus:
							return new Vector3(0.0f, 275.0f, 0.0f);
						case Vehicle.Type.ElectricityTransporter:
							return new Vector3(0.0f, 302.5f, 0.0f);
						case Vehicle.Type.FollowMe:
							return new Vector3(0.0f, 330.0f, 0.0f);
						// Any other type yields a vector whose components are all NaN instead of a
						// real rotation.
						default:
							return new Vector3(float.NaN, float.NaN, float.NaN);
					}
			}
		}
		#endregion
	} // End of Class
} // End of Namespace
