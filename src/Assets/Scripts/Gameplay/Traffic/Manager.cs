/*
 * Runs the ambient non-player traffic. Init builds a fixed graph of waypoint spots linked by next
 * ids, plus crossroads keyed by spot ids. OnFixedUpdate, which an outside caller must drive,
 * advances NPC cars and airplanes, removes cars that their drivers mark for depose, and spawns new
 * vehicles on timers. A car starts on an available land spot chosen against the main camera's
 * view, gets a random chain of spots up to the next crossroad entry, and registers with spots and
 * crossroads as it moves through them. An airplane starts at the first of three air spots and is
 * handed their positions as a landing approach, with a minimap mark added for it.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Data;
using XML = Airport2015.Data.XML;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.UI.Minimap;

namespace Airport2015.Gameplay.Traffic
{
	/// <summary>
	/// Its lists are public, and Init replaces each of them with a new empty list, so references
	/// taken before Init point at the old lists.
	/// </summary>
	public class Manager : MonoBehaviour 
	{
		/// <summary>
		/// Set by Init. Global returns null until Init has run, and a later Init on another
		/// instance replaces it.
		/// </summary>
		private static Manager g_Manager;
		/// <summary>
		/// All waypoints, land and air, in creation order. AddNpcSpots indexes this list by
		/// position, so spots[i] is the i-th spot added.
		/// </summary>
		public List<SpotNpc> spots;
		/// <summary>
		/// Crossroads in creation order. AddCrossroads reaches each one by its index right after
		/// adding it.
		/// </summary>
		public List<Crossroad> crossroads;
		/// <summary>
		/// Live NPC cars. OnFixedUpdate walks this list with foreach, so it must not change during
		/// that loop; removals therefore go through npcDeposes.
		/// </summary>
		public List<Vehicle> npcCars;
		public List<Vehicle> npcAirplanes;
		/// <summary>
		/// Cars queued for removal during the current OnFixedUpdate. DetermineDepose fills it, and
		/// the same call empties it after RemoveNpcCar runs for each entry.
		/// </summary>
		public List<Vehicle> npcDeposes;

		/// <summary>
		/// Supplies the Resources path prefix and the minimap, so it must be set before any vehicle
		/// is spawned.
		/// </summary>
		public World world {get;set;}

		/// <summary>
		/// Time.time at or after which the next airplane check runs. Zero makes the first
		/// OnFixedUpdate after Init check at once.
		/// </summary>
		public float nextNpcAirplane = 0;
		/// <summary>
		/// Time.time at or after which NPC cars are topped up again.
		/// </summary>
		public float nextNpcCars = 0;
		/// <summary>
		/// Cap that RandomAddNpcCars fills up to. With 1, a top-up adds at most one car, and adds
		/// none while one still exists.
		/// </summary>
		private int npcMax = 1;


		public static Manager Global
		{
			get
			{
				return g_Manager;
			}
		}

		/// <summary>
		/// Linear search by id. It returns null when no spot has that id, and the first match when
		/// ids repeat.
		/// </summary>
		public SpotNpc FindSpot(string _id)
		{
			return spots.Find(delegate(SpotNpc _spot) {
				return _spot.id == _id;
			});
		}

		/// <summary>
		/// Picks a random land spot that is available and fits the view of Camera.main. A spot in
		/// the camera's forward half (within 90 degrees of its yaw) is accepted only when its
		/// distance lies between _min and _max. A spot in the rear half is accepted at any
		/// distance. Returns null when no spot qualifies.
		/// </summary>
		private Spot RandomSpotInRange(float _min, float _max)
		{
			List<Spot> objects = new List<Spot>();
			foreach(SpotNpc spot in spots)
			{
				if(spot.type != Spot.Type.Land)
					continue;

				if(spot.isAvailable == false)
					continue;

				// Offsets from camera to spot on the ground plane. Height is ignored for the
				// bearing but counts in the distance below.
				float a = spot.position.x - Camera.main.transform.position.x;
				float b = spot.position.z - Camera.main.transform.position.z;
				
				// a + bi = r * cos@ + r * sin@i
				float theta = Mathf.Atan2(b, a);
				// Turns the bearing into degrees and then into Unity's yaw convention, clockwise
				// from +z, so it can be compared with eulerAngles.y. Example: with the camera at
				// the origin and a spot at (0,0,100), atan2(100,0) is 90 degrees, so angle is 0,
				// matching a camera yaw of 0.
				float degrees = theta * (180/Mathf.PI);
				float angle = -degrees + 90;
				// Signed difference between -180 and 180. Example: a spot at (0,0,-30) with camera
				// yaw 0 gives angle 180 and deltaAngle 180, so that spot lies behind the camera.
				float deltaAngle = Mathf.DeltaAngle(angle, Camera.main.transform.eulerAngles.y);
				float distance = Vector3.Distance(spot.position, Camera.main.transform.position);

				// Take _min 50 and _max 150. The spot ahead at distance 100 from the earlier
				// example passes. The spot behind passes even though it is only 30 away.
				if(Mathf.Abs(deltaAngle) < 90f && (distance < _min || distance > _max))
					continue;

				objects.Add(spot);
			}

			// Integer Random.Range excludes its upper bound, so index is a valid position whenever
			// objects is not empty.
			int index = Random.Range(0, objects.Count);
			
			return objects.Count > 0 ? objects[index] : null;
		}

		/// <summary>
		/// Debug helper that logs every spot's id and position as one multi-line message.
		/// </summary>
		public void PrintSpots()
		{
			string text = string.Empty;
			foreach(SpotNpc s in spots)
			{
				text += s.id + ": " + s.position + "\n";
			}
			Debug.Log(text);
		}

		/// <summary>
		/// True when the id appears in any crossroad's enter list. GetPath stops on this, and
		/// AddNpcCar branches on it.
		/// </summary>
		public bool IsCrossroadEnter(string _id)
		{
			foreach(Crossroad crossroad in crossroads)
			{
				if(crossroad.enterSpotIds.IndexOf(_id) != -1)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Every id must name an existing spot, because FindSpot yields null for an unknown one and
		/// the loop below then sets blocked through it. The local list shadows the spots field.
		/// </summary>
		public void BlockSpots(params string[] _ids)
		{
			List<Spot> spots = new List<Spot>();
			foreach(string s in _ids)
			{
				spots.Add(this.FindSpot(s));
			}

			spots.ForEach(delegate(Spot _spot) {
				_spot.blocked = true;
			});
		}

		/// <summary>
		/// Counterpart of BlockSpots that clears blocked. The same rule on unknown ids applies.
		/// </summary>
		public void OpenSpots(params string[] _ids)
		{
			List<Spot> spots = new List<Spot>();
			foreach(string s in _ids)
			{
				spots.Add(this.FindSpot(s));
			}

			spots.ForEach(delegate(Spot _spot) {
				_spot.blocked = false;
			});
		}

		/// <summary>
		/// Checks only the car and airplane lists. A car queued in npcDeposes stays in npcCars
		/// until RemoveNpcCar runs.
		/// </summary>
		public bool IsNpc(Vehicle _vehicle)
		{
			return npcCars.Contains(_vehicle) || npcAirplanes.Contains(_vehicle);
		}

		/// <summary>
		/// Builds a random route from the given spot. The start spot is not included, each step
		/// follows GetRandomNext, and the walk ends at the first spot that enters a crossroad.
		/// Example: from 002 the only next id is 054, which crossroad 7 lists as an entry, so the
		/// path is just [054]. An unknown id gives an empty list.
		/// </summary>
		public List<Spot> GetPath(string spotId)
		{
			List<Spot> path = new List<Spot>();
			SpotNpc root = this.FindSpot(spotId);

			if(root == null)
				return path;

			// The do-while takes at least one step, so a start spot that is itself a crossroad
			// entry still yields a path beyond it. AddNpcCar handles that case separately.
			do
			{
				root = root.GetRandomNext();
				path.Add(root);
			
			} while(this.IsCrossroadEnter(root.id) == false);

			return path;
		}

		/// <summary>
		/// Must run before the other members, because it publishes Global, which AddNpcSpot relies
		/// on. It builds spots before crossroads. Calling it again starts new empty lists, and
		/// objects created earlier are not destroyed here.
		/// </summary>
		public void Init()
		{
			g_Manager = this;
			spots = new List<SpotNpc>();
			crossroads = new List<Crossroad>();
			npcCars = new List<Vehicle>();
			npcAirplanes = new List<Vehicle>();
			npcDeposes = new List<Vehicle>();

			this.AddNpcSpots();
			this.AddCrossroads();

			// Zero timers make the first OnFixedUpdate spawn an airplane and top up the cars
			// immediately.
			nextNpcAirplane = 0;
			nextNpcCars = 0;
		}

		/// <summary>
		/// Creates the hard-coded waypoint graph. Each spot is added and then immediately given its
		/// next ids through spots[i], which holds only while every AddNpcSpot call appends exactly
		/// one entry to a list that starts empty. Ids 000 to 133 become land spots and ids from 197
		/// on become air spots, so from there the index is 63 lower than the id (spots[134] is
		/// 197).
		/// </summary>
		private void AddNpcSpots()
		{
			// Creating the parent here lets each AddNpcSpot call find it by name instead of making
			// its own.
			GameObject parent = new GameObject("NpcSpots");

			// Spots mostly come in pairs two units apart with opposite headings, one per travel
			// direction, such as 000 at yaw 180 and 001 at yaw 0.
			this.AddNpcSpot("000", new Vector3(194, 0, 206), new Vector3(0, 180, 0));
				spots[0].SetNextIds(new string[]{"002"});

			this.AddNpcSpot("001", new Vector3(196, 0, 206), new Vector3(0, 0, 0));
				spots[1].SetNextIds(new string[]{"083"});

			this.AddNpcSpot("002", new Vector3(188, 0, 200), new Vector3(0, 270, 0));
				spots[2].SetNextIds(new string[]{"054"});

			this.AddNpcSpot("003", new Vector3(188, 0, 198), new Vector3(0, 90, 0));
				spots[3].SetNextIds(new string[]{"004", "001"});

			this.AddNpcSpot("004", new Vector3(195, 0, 198), new Vector3(0, 90, 0));
				spots[4].SetNextIds(new string[]{"008", "006"});

			this.AddNpcSpot("005", new Vector3(195, 0, 200), new Vector3(0, 270, 0));
				spots[5].SetNextIds(new string[]{"002", "002"});

			this.AddNpcSpot("006", new Vector3(201, 0, 192), new Vector3(0, 180, 0));
				spots[6].SetNextIds(new string[]{"022"});

			this.AddNpcSpot("007", new Vector3(203, 0, 192), new Vector3(0, 0, 0));
				spots[7].SetNextIds(new string[]{"008"});

			this.AddNpcSpot("008", new Vector3(209, 0, 198), new Vector3(0, 90, 0));
				spots[8].SetNextIds(new string[]{"010"});

			this.AddNpcSpot("009", new Vector3(209, 0, 200), new Vector3(0, 270, 0));
				spots[9].SetNextIds(new string[]{"002", "006", "132"});

			this.AddNpcSpot("010", new Vector3(222, 0, 198), new Vector3(0, 90, 0));
				spots[10].SetNextIds(new string[]{"012", "015"});

			this.AddNpcSpot("011", new Vector3(222, 0, 200), new Vector3(0, 270, 0));
				spots[11].SetNextIds(new string[]{"009"});

			this.AddNpcSpot("012", new Vector3(228, 0, 192), new Vector3(0, 180, 0));
				spots[12].SetNextIds(new string[]{"016"});

			this.AddNpcSpot("013", new Vector3(230, 0, 192), new Vector3(0, 0, 0));
				spots[13].SetNextIds(new string[]{"011", "015"});

			this.AddNpcSpot("014", new Vector3(228, 0, 206), new Vector3(0, 180, 0));
				spots[14].SetNextIds(new string[]{"011", "012"});

			this.AddNpcSpot("015", new Vector3(230, 0, 206), new Vector3(0, 0, 0));
				spots[15].SetNextIds(new string[]{"091"});

			this.AddNpcSpot("016", new Vector3(228, 0, 166), new Vector3(0, 180, 0));
				spots[16].SetNextIds(new string[]{"018"});

			this.AddNpcSpot("017", new Vector3(230, 0, 166), new Vector3(0, 0, 0));
				spots[17].SetNextIds(new string[]{"013", "015"});

			this.AddNpcSpot("018", new Vector3(222, 0, 160), new Vector3(0, 270, 0));
				spots[18].SetNextIds(new string[]{"020"});

			this.AddNpcSpot("019", new Vector3(222, 0, 158), new Vector3(0, 90, 0));
				spots[19].SetNextIds(new string[]{"017"});

			this.AddNpcSpot("020", new Vector3(209, 0, 160), new Vector3(0, 270, 0));
				spots[20].SetNextIds(new string[]{"023", "024", "026"});

			this.AddNpcSpot("021", new Vector3(209, 0, 158), new Vector3(0, 90, 0));
				spots[21].SetNextIds(new string[]{"019"});

			this.AddNpcSpot("022", new Vector3(201, 0, 166), new Vector3(0, 180, 0));
				spots[22].SetNextIds(new string[]{"024", "021", "026"});

			this.AddNpcSpot("023", new Vector3(203, 0, 166), new Vector3(0, 0, 0));
				spots[23].SetNextIds(new string[]{"007"});

			this.AddNpcSpot("024", new Vector3(195, 0, 160), new Vector3(0, 270, 0));
				spots[24].SetNextIds(new string[]{"062"});

			this.AddNpcSpot("025", new Vector3(195, 0, 158), new Vector3(0, 90, 0));
				spots[25].SetNextIds(new string[]{"026", "023", "021"});

			this.AddNpcSpot("026", new Vector3(201, 0, 152), new Vector3(0, 180, 0));
				spots[26].SetNextIds(new string[]{"028"});

			this.AddNpcSpot("027", new Vector3(203, 0, 152), new Vector3(0, 0, 0));
				spots[27].SetNextIds(new string[]{"021", "024", "023"});

			this.AddNpcSpot("028", new Vector3(201, 0, 82), new Vector3(0, 180, 0));
				spots[28].SetNextIds(new string[]{"030", "032", "035"});

			this.AddNpcSpot("029", new Vector3(203, 0, 82), new Vector3(0, 0, 0));
				spots[29].SetNextIds(new string[]{"027"});

			this.AddNpcSpot("030", new Vector3(195, 0, 76), new Vector3(0, 270, 0));
				spots[30].SetNextIds(new string[]{"070"});

			this.AddNpcSpot("031", new Vector3(195, 0, 74), new Vector3(0, 90, 0));
				spots[31].SetNextIds(new string[]{"032", "035", "029"});

			this.AddNpcSpot("032", new Vector3(201, 0, 68), new Vector3(0, 180, 0));
				spots[32].SetNextIds(new string[]{"044"});

			this.AddNpcSpot("033", new Vector3(203, 0, 68), new Vector3(0, 0, 0));
				spots[33].SetNextIds(new string[]{"035", "029", "030"});

			this.AddNpcSpot("034", new Vector3(209, 0, 76), new Vector3(0, 270, 0));
				spots[34].SetNextIds(new string[]{"029", "030", "032"});

			this.AddNpcSpot("035", new Vector3(209, 0, 74), new Vector3(0, 90, 0));
				spots[35].SetNextIds(new string[]{"037"});

			this.AddNpcSpot("036", new Vector3(247, 0, 76), new Vector3(0, 270, 0));
				spots[36].SetNextIds(new string[]{"034"});

			this.AddNpcSpot("037", new Vector3(247, 0, 74), new Vector3(0, 90, 0));
				spots[37].SetNextIds(new string[]{"038"});

			this.AddNpcSpot("038", new Vector3(253, 0, 68), new Vector3(0, 180, 0));
				spots[38].SetNextIds(new string[]{"040"});

			this.AddNpcSpot("039", new Vector3(255, 0, 68), new Vector3(0, 0, 0));
				spots[39].SetNextIds(new string[]{"036"});

			this.AddNpcSpot("040", new Vector3(253, 0, 42), new Vector3(0, 180, 0));
				spots[40].SetNextIds(new string[]{"042"});

			this.AddNpcSpot("041", new Vector3(255, 0, 42), new Vector3(0, 0, 0));
				spots[41].SetNextIds(new string[]{"039"});

			this.AddNpcSpot("042", new Vector3(247, 0, 36), new Vector3(0, 270, 0));
				spots[42].SetNextIds(new string[]{"048"});

			this.AddNpcSpot("043", new Vector3(247, 0, 34), new Vector3(0, 90, 0));
				spots[43].SetNextIds(new string[]{"041"});

			this.AddNpcSpot("044", new Vector3(201, 0, 42), new Vector3(0, 180, 0));
				spots[44].SetNextIds(new string[]{"046", "049"});

			this.AddNpcSpot("045", new Vector3(203, 0, 42), new Vector3(0, 0, 0));
				spots[45].SetNextIds(new string[]{"033"});

			this.AddNpcSpot("046", new Vector3(195, 0, 36), new Vector3(0, 270, 0));
				spots[46].SetNextIds(new string[]{"076"});

			this.AddNpcSpot("047", new Vector3(195, 0, 34), new Vector3(0, 90, 0));
				spots[47].SetNextIds(new string[]{"045", "049"});

			this.AddNpcSpot("048", new Vector3(209, 0, 36), new Vector3(0, 270, 0));
				spots[48].SetNextIds(new string[]{"045", "046"});

			this.AddNpcSpot("049", new Vector3(209, 0, 34), new Vector3(0, 90, 0));
				spots[49].SetNextIds(new string[]{"043"});

			this.AddNpcSpot("050", new Vector3(37, 0, 200), new Vector3(0, 270, 0));
				spots[50].SetNextIds(new string[]{"100"});

			this.AddNpcSpot("051", new Vector3(37, 0, 198), new Vector3(0, 90, 0));
				spots[51].SetNextIds(new string[]{"052", "055"});

			this.AddNpcSpot("052", new Vector3(43, 0, 192), new Vector3(0, 180, 0));
				spots[52].SetNextIds(new string[]{"056"});

			this.AddNpcSpot("053", new Vector3(45, 0, 192), new Vector3(0, 0, 0));
				spots[53].SetNextIds(new string[]{"050", "055"});

			this.AddNpcSpot("054", new Vector3(51, 0, 200), new Vector3(0, 270, 0));
				spots[54].SetNextIds(new string[]{"050", "052"});

			this.AddNpcSpot("055", new Vector3(51, 0, 198), new Vector3(0, 90, 0));
				spots[55].SetNextIds(new string[]{"003"});

			this.AddNpcSpot("056", new Vector3(43, 0, 166), new Vector3(0, 180, 0));
				spots[56].SetNextIds(new string[]{"058", "060", "063"});

			this.AddNpcSpot("057", new Vector3(45, 0, 166), new Vector3(0, 0, 0));
				spots[57].SetNextIds(new string[]{"053"});

			this.AddNpcSpot("058", new Vector3(37, 0, 160), new Vector3(0, 270, 0));
				spots[58].SetNextIds(new string[]{"120"});

			this.AddNpcSpot("059", new Vector3(37, 0, 158), new Vector3(0, 90, 0));
				spots[59].SetNextIds(new string[]{"057", "063", "060"});

			this.AddNpcSpot("060", new Vector3(43, 0, 152), new Vector3(0, 180, 0));
				spots[60].SetNextIds(new string[]{"064"});

			this.AddNpcSpot("061", new Vector3(45, 0, 152), new Vector3(0, 0, 0));
				spots[61].SetNextIds(new string[]{"058", "057", "063"});

			this.AddNpcSpot("062", new Vector3(51, 0, 160), new Vector3(0, 270, 0));
				spots[62].SetNextIds(new string[]{"058", "057", "060"});

			this.AddNpcSpot("063", new Vector3(51, 0, 158), new Vector3(0, 90, 0));
				spots[63].SetNextIds(new string[]{"025"});

			this.AddNpcSpot("064", new Vector3(43, 0, 82), new Vector3(0, 180, 0));
				spots[64].SetNextIds(new string[]{"066", "068", "071"});

			this.AddNpcSpot("065", new Vector3(45, 0, 82), new Vector3(0, 0, 0));
				spots[65].SetNextIds(new string[]{"061"});

			this.AddNpcSpot("066", new Vector3(37, 0, 76), new Vector3(0, 270, 0));
				spots[66].SetNextIds(new string[]{"126"});

			this.AddNpcSpot("067", new Vector3(37, 0, 74), new Vector3(0, 90, 0));
				spots[67].SetNextIds(new string[]{"065", "068", "071"});

			this.AddNpcSpot("068", new Vector3(43, 0, 68), new Vector3(0, 180, 0));
				spots[68].SetNextIds(new string[]{"072"});

			this.AddNpcSpot("069", new Vector3(45, 0, 68), new Vector3(0, 0, 0));
				spots[69].SetNextIds(new string[]{"071", "065", "066"});

			this.AddNpcSpot("070", new Vector3(51, 0, 76), new Vector3(0, 270, 0));
				spots[70].SetNextIds(new string[]{"065", "066", "068"});

			this.AddNpcSpot("071", new Vector3(51, 0, 74), new Vector3(0, 90, 0));
				spots[71].SetNextIds(new string[]{"031"});

			this.AddNpcSpot("072", new Vector3(43, 0, 42), new Vector3(0, 180, 0));
				spots[72].SetNextIds(new string[]{"074", "077"});

			this.AddNpcSpot("073", new Vector3(45, 0, 42), new Vector3(0, 0, 0));
				spots[73].SetNextIds(new string[]{"069"});

			this.AddNpcSpot("074", new Vector3(37, 0, 36), new Vector3(0, 270, 0));
				spots[74].SetNextIds(new string[]{"130"});

			this.AddNpcSpot("075", new Vector3(37, 0, 34), new Vector3(0, 90, 0));
				spots[75].SetNextIds(new string[]{"073", "077"});

			this.AddNpcSpot("076", new Vector3(51, 0, 36), new Vector3(0, 270, 0));
				spots[76].SetNextIds(new string[]{"074", "073"});

			this.AddNpcSpot("077", new Vector3(51, 0, 34), new Vector3(0, 90, 0));
				spots[77].SetNextIds(new string[]{"047"});

			this.AddNpcSpot("078", new Vector3(194, 0, 232), new Vector3(0, 180, 0));
				spots[78].SetNextIds(new string[]{"080", "082"});

			this.AddNpcSpot("079", new Vector3(196, 0, 232), new Vector3(0, 0, 0));
				spots[79].SetNextIds(new string[]{"085"});

			this.AddNpcSpot("080", new Vector3(188, 0, 226), new Vector3(0, 270, 0));
				spots[80].SetNextIds(new string[]{"092"});

			this.AddNpcSpot("081", new Vector3(188, 0, 224), new Vector3(0, 90, 0));
				spots[81].SetNextIds(new string[]{"079", "082"});

			this.AddNpcSpot("082", new Vector3(194, 0, 218), new Vector3(0, 180, 0));
				spots[82].SetNextIds(new string[]{"000", "000"});

			this.AddNpcSpot("083", new Vector3(196, 0, 218), new Vector3(0, 0, 0));
				spots[83].SetNextIds(new string[]{"080", "079"});

			this.AddNpcSpot("084", new Vector3(194, 0, 395), new Vector3(0, 180, 0));
				spots[84].SetNextIds(new string[]{"078"});

			this.AddNpcSpot("085", new Vector3(196, 0, 395), new Vector3(0, 0, 0));
				spots[85].SetNextIds(new string[]{"087"});

			this.AddNpcSpot("086", new Vector3(202, 0, 403), new Vector3(0, 270, 0));
				spots[86].SetNextIds(new string[]{"084"});

			this.AddNpcSpot("087", new Vector3(202, 0, 401), new Vector3(0, 90, 0));
				spots[87].SetNextIds(new string[]{"089"});

			this.AddNpcSpot("088", new Vector3(222, 0, 403), new Vector3(0, 270, 0));
				spots[88].SetNextIds(new string[]{"086"});

			this.AddNpcSpot("089", new Vector3(222, 0, 401), new Vector3(0, 90, 0));
				spots[89].SetNextIds(new string[]{"090"});

			this.AddNpcSpot("090", new Vector3(228, 0, 395), new Vector3(0, 180, 0));
				spots[90].SetNextIds(new string[]{"014"});

			this.AddNpcSpot("091", new Vector3(230, 0, 395), new Vector3(0, 0, 0));
				spots[91].SetNextIds(new string[]{"088"});

			this.AddNpcSpot("092", new Vector3(-87, 0, 226), new Vector3(0, 270, 0));
				spots[92].SetNextIds(new string[]{"094"});

			this.AddNpcSpot("093", new Vector3(-87, 0, 224), new Vector3(0, 90, 0));
				spots[93].SetNextIds(new string[]{"081"});

			this.AddNpcSpot("094", new Vector3(-95, 0, 218), new Vector3(0, 180, 0));
				spots[94].SetNextIds(new string[]{"096"});

			this.AddNpcSpot("095", new Vector3(-93, 0, 218), new Vector3(0, 0, 0));
				spots[95].SetNextIds(new string[]{"093"});

			this.AddNpcSpot("096", new Vector3(-95, 0, 206), new Vector3(0, 180, 0));
				spots[96].SetNextIds(new string[]{"133"});

			this.AddNpcSpot("097", new Vector3(-93, 0, 206), new Vector3(0, 0, 0));
				spots[97].SetNextIds(new string[]{"095"});

			this.AddNpcSpot("098", new Vector3(-94, 0, 200), new Vector3(0, 270, 0));
				spots[98].SetNextIds(new string[]{"104", "102"});

			this.AddNpcSpot("099", new Vector3(-94, 0, 198), new Vector3(0, 90, 0));
				spots[99].SetNextIds(new string[]{"101"});

			this.AddNpcSpot("100", new Vector3(-87, 0, 200), new Vector3(0, 270, 0));
				spots[100].SetNextIds(new string[]{"097", "098"});

			this.AddNpcSpot("101", new Vector3(-87, 0, 198), new Vector3(0, 90, 0));
				spots[101].SetNextIds(new string[]{"051"});

			this.AddNpcSpot("102", new Vector3(-108, 0, 200), new Vector3(0, 270, 0));
				spots[102].SetNextIds(new string[]{"108"});

			this.AddNpcSpot("103", new Vector3(-108, 0, 198), new Vector3(0, 90, 0));
				spots[103].SetNextIds(new string[]{"104", "099"});

			this.AddNpcSpot("104", new Vector3(-102, 0, 192), new Vector3(0, 180, 0));
				spots[104].SetNextIds(new string[]{"114"});

			this.AddNpcSpot("105", new Vector3(-100, 0, 192), new Vector3(0, 0, 0));
				spots[105].SetNextIds(new string[]{"099", "102"});

			this.AddNpcSpot("106", new Vector3(-129.5f, 0, 192), new Vector3(0, 180, 0));
				spots[106].SetNextIds(new string[]{"110"});

			this.AddNpcSpot("107", new Vector3(-127.5f, 0, 192), new Vector3(0, 0, 0));
				spots[107].SetNextIds(new string[]{"109"});

			this.AddNpcSpot("108", new Vector3(-121.5f, 0, 200), new Vector3(0, 270, 0));
				spots[108].SetNextIds(new string[]{"106"});

			this.AddNpcSpot("109", new Vector3(-121.5f, 0, 198), new Vector3(0, 90, 0));
				spots[109].SetNextIds(new string[]{"103"});

			this.AddNpcSpot("110", new Vector3(-129.5f, 0, 166), new Vector3(0, 180, 0));
				spots[110].SetNextIds(new string[]{"112"});

			this.AddNpcSpot("111", new Vector3(-127.5f, 0, 166), new Vector3(0, 0, 0));
				spots[111].SetNextIds(new string[]{"107"});

			this.AddNpcSpot("112", new Vector3(-121.5f, 0, 158), new Vector3(0, 90, 0));
				spots[112].SetNextIds(new string[]{"117"});

			this.AddNpcSpot("113", new Vector3(-121.5f, 0, 160), new Vector3(0, 270, 0));
				spots[113].SetNextIds(new string[]{"111"});

			this.AddNpcSpot("114", new Vector3(-102, 0, 166), new Vector3(0, 180, 0));
				spots[114].SetNextIds(new string[]{"116", "118", "121"});

			this.AddNpcSpot("115", new Vector3(-100, 0, 166), new Vector3(0, 0, 0));
				spots[115].SetNextIds(new string[]{"105"});

			this.AddNpcSpot("116", new Vector3(-108, 0, 160), new Vector3(0, 270, 0));
				spots[116].SetNextIds(new string[]{"113"});

			this.AddNpcSpot("117", new Vector3(-108, 0, 158), new Vector3(0, 90, 0));
				spots[117].SetNextIds(new string[]{"115", "121", "118"});

			this.AddNpcSpot("118", new Vector3(-102, 0, 152), new Vector3(0, 180, 0));
				spots[118].SetNextIds(new string[]{"122"});

			this.AddNpcSpot("119", new Vector3(-100, 0, 152), new Vector3(0, 0, 0));
				spots[119].SetNextIds(new string[]{"121", "115", "116"});

			this.AddNpcSpot("120", new Vector3(-94, 0, 160), new Vector3(0, 270, 0));
				spots[120].SetNextIds(new string[]{"115", "116", "118"});

			this.AddNpcSpot("121", new Vector3(-94, 0, 158), new Vector3(0, 90, 0));
				spots[121].SetNextIds(new string[]{"059"});

			this.AddNpcSpot("122", new Vector3(-102, 0, 82), new Vector3(0, 180, 0));
				spots[122].SetNextIds(new string[]{"127", "124"});

			this.AddNpcSpot("123", new Vector3(-100, 0, 82), new Vector3(0, 0, 0));
				spots[123].SetNextIds(new string[]{"119"});

			this.AddNpcSpot("124", new Vector3(-102, 0, 68), new Vector3(0, 180, 0));
				spots[124].SetNextIds(new string[]{"128"});

			this.AddNpcSpot("125", new Vector3(-100, 0, 68), new Vector3(0, 0, 0));
				spots[125].SetNextIds(new string[]{"127", "123"});

			this.AddNpcSpot("126", new Vector3(-94, 0, 76), new Vector3(0, 270, 0));
				spots[126].SetNextIds(new string[]{"123", "124"});

			this.AddNpcSpot("127", new Vector3(-94, 0, 74), new Vector3(0, 90, 0));
				spots[127].SetNextIds(new string[]{"067"});

			this.AddNpcSpot("128", new Vector3(-102, 0, 42), new Vector3(0, 180, 0));
				spots[128].SetNextIds(new string[]{"131"});

			this.AddNpcSpot("129", new Vector3(-100, 0, 42), new Vector3(0, 0, 0));
				spots[129].SetNextIds(new string[]{"125"});

			this.AddNpcSpot("130", new Vector3(-94, 0, 36), new Vector3(0, 270, 0));
				spots[130].SetNextIds(new string[]{"129"});

			this.AddNpcSpot("131", new Vector3(-94, 0, 34), new Vector3(0, 90, 0));
				spots[131].SetNextIds(new string[]{"075"});

			this.AddNpcSpot("132", new Vector3(202, 0, 200), new Vector3(0, 270, 0));
				spots[132].SetNextIds(new string[]{"001"});

			this.AddNpcSpot("133", new Vector3(-101, 0, 200), new Vector3(0, 270, 0));
				spots[133].SetNextIds(new string[]{"102"});

			// The air chain starts here. Spots 197, 198 and 199 keep x at 428.5 and drop in height
			// from 250 to 50 to 0, while z rises from -800 to 0. These are the three points
			// AddNpcAirplane passes to Land.
			this.AddNpcSpot("197", new Vector3(428.5f, 250, -800), new Vector3(0, 0, 0));
				spots[134].SetNextIds(new string[]{"198"});

			this.AddNpcSpot("198", new Vector3(428.5f, 50, -400), new Vector3(0, 0, 0));
				spots[135].SetNextIds(new string[]{"199"});

			this.AddNpcSpot("199", new Vector3(428.5f, 0, 0), new Vector3(0, 0, 0));
				spots[136].SetNextIds(new string[]{"200"});

			// From 200 on, the chain stays at height 0 and winds through turns, such as 206 to 208
			// at yaw 235 to 245, ending at 216.
			this.AddNpcSpot("200", new Vector3(428.5f, 0, 492), new Vector3(0, 0, 0));
				spots[137].SetNextIds(new string[]{"201"});

			this.AddNpcSpot("201", new Vector3(408.5f, 0, 512), new Vector3(0, 270, 0));
				spots[138].SetNextIds(new string[]{"202"});

			this.AddNpcSpot("202", new Vector3(311, 0, 512), new Vector3(0, 270, 0));
				spots[139].SetNextIds(new string[]{"203"});

			this.AddNpcSpot("203", new Vector3(291, 0, 492), new Vector3(0, 180, 0));
				spots[140].SetNextIds(new string[]{"204"});

			this.AddNpcSpot("204", new Vector3(291, 0, 156), new Vector3(0, 180, 0));
				spots[141].SetNextIds(new string[]{"205"});

			this.AddNpcSpot("205", new Vector3(271, 0, 136), new Vector3(0, 270, 0));
				spots[142].SetNextIds(new string[]{"206"});

			this.AddNpcSpot("206", new Vector3(260, 0, 132.5f), new Vector3(0, 235, 0));
				spots[143].SetNextIds(new string[]{"207"});

			this.AddNpcSpot("207", new Vector3(251.5f, 0, 126.5f), new Vector3(0, 235, 0));
				spots[144].SetNextIds(new string[]{"208"});

			this.AddNpcSpot("208", new Vector3(243, 0, 120), new Vector3(0, 245, 0));
				spots[145].SetNextIds(new string[]{"209"});

			this.AddNpcSpot("209", new Vector3(232, 0, 117), new Vector3(0, 270, 0));
				spots[146].SetNextIds(new string[]{"210"});

			this.AddNpcSpot("210", new Vector3(-131.5f, 0, 117), new Vector3(0, 270, 0));
				spots[147].SetNextIds(new string[]{"211"});

			this.AddNpcSpot("211", new Vector3(-142, 0, 120.5f), new Vector3(0, 307, 0));
				spots[148].SetNextIds(new string[]{"212"});

			this.AddNpcSpot("212", new Vector3(-151, 0, 126.5f), new Vector3(0, 307, 0));
				spots[149].SetNextIds(new string[]{"213"});

			this.AddNpcSpot("213", new Vector3(-159.5f, 0, 133), new Vector3(0, 307, 0));
				spots[150].SetNextIds(new string[]{"214"});

			this.AddNpcSpot("214", new Vector3(-170.5f, 0, 136.5f), new Vector3(0, 270, 0));
				spots[151].SetNextIds(new string[]{"215"});

			this.AddNpcSpot("215", new Vector3(-191, 0, 156.5f), new Vector3(0, 0, 0));
				spots[152].SetNextIds(new string[]{"216"});

			// The last spot in the chain is given no next ids.
			this.AddNpcSpot("216", new Vector3(-191, 0, 512), new Vector3(0, 0, 0));
		}

		/// <summary>
		/// Creates one spot object under the NpcSpots parent and appends it to Global.spots. The id
		/// must parse as an integer or int.Parse throws.
		/// </summary>
		private void AddNpcSpot(string _id, Vector3 _position, Vector3 _rotation)
		{
			GameObject parent = GameObject.Find("NpcSpots") == null ? new GameObject("NpcSpots") : GameObject.Find("NpcSpots");
			GameObject gameObject = new GameObject();
			gameObject.name = "NpcSpot_" + _id;
			gameObject.transform.parent = parent.transform;
			MonoBehaviour.DestroyImmediate(gameObject.GetComponent<Collider>());

			SpotNpc spot = gameObject.AddComponent<SpotNpc>();
			spot.Init();
			spot.id = _id;
			// Example: 133 becomes Land and 197 becomes Air. RandomSpotInRange and RemoveNpcCar
			// only look at Land spots.
			spot.type = int.Parse(_id) <= 133 ? Spot.Type.Land : Spot.Type.Air;
			spot.position = _position;
			spot.rotation = _rotation;
			spot.localScale = Vector3.one;

			// The spot is added through Global rather than this, so Global must already point at
			// the manager being built.
			Manager.Global.spots.Add(spot);
		}

		/// <summary>
		/// Tops up NPC cars to npcMax, choosing a random type from five and a spawn spot from
		/// RandomSpotInRange(50, 150). When the count already equals or exceeds npcMax, i is zero
		/// or negative and nothing is added.
		/// </summary>
		private void RandomAddNpcCars()
		{
			int i, j;
			List<Vehicle.Type> objects = new List<Vehicle.Type>();
			objects.Add(Vehicle.Type.Pushback);
			objects.Add(Vehicle.Type.CargoLoader);
			objects.Add(Vehicle.Type.Refuel);
			objects.Add(Vehicle.Type.Catering);
			objects.Add(Vehicle.Type.FollowMe);

			i = npcMax - npcCars.Count;
			for(j = 0; j < i; j++)
			{
				int index = Random.Range(0, objects.Count);
				Spot spot = this.RandomSpotInRange(50f, 150f);
				if(spot == null) // In case all of npcCars are destroyed.
				{
					break;
				}
				this.AddNpcCar(objects[index], spot);
			}
		}

		/// <summary>
		/// Spawns one NPC car of the given type at the spot. It loads properties, instantiates the
		/// asset at world.directory plus a per-type folder, attaches the matching vehicle
		/// component, configures it, gives it a route and registers it.
		/// </summary>
		private void AddNpcCar(Vehicle.Type _vehicleType, Spot _spot)
		{
			// Properties are looked up by the enum name, such as "Refuel".
			Properties.Vehicle properties = XML.Manager.Global.ReadPropertiesVehicle(_vehicleType.ToString());
			string directory = world.directory;

			// Example: Refuel appends "05Oil" directly to world.directory, and no separator is
			// added here.
			switch(_vehicleType)
			{
			case Vehicle.Type.Pushback: directory += "01PT"; break;
			case Vehicle.Type.CargoLoader: directory += "03CL"; break;
			case Vehicle.Type.CargoTransporter: directory += "04CPT"; break;
			case Vehicle.Type.Refuel: directory += "05Oil"; break;
			case Vehicle.Type.Catering: directory += "06FD"; break;
			case Vehicle.Type.Deice: directory += "07DI"; break;
			case Vehicle.Type.SnowPlow: directory += "08SP"; break;
			case Vehicle.Type.SnowBlower: directory += "09SB"; break;
			case Vehicle.Type.SnowBroom: directory += "10SS"; break;
			case Vehicle.Type.PassengerStair: directory += "11PS"; break;
			case Vehicle.Type.PassengerBus: directory += "12BUS"; break;
			case Vehicle.Type.ElectricityTransporter: directory += "13ELE"; break;
			case Vehicle.Type.FollowMe: directory += "14FM"; break;
			}

			GameObject gameObject = GameObject.Instantiate(Resources.Load(directory)) as GameObject;
			// Drops Unity's (Clone) suffix and appends [NPC] with the object's hash code, so
			// copies of one asset get distinct names.
			gameObject.name = gameObject.name.Replace("(Clone)", string.Empty) + " [NPC] (" + gameObject.GetHashCode() + ")";
			gameObject.transform.position = _spot.position;
			gameObject.transform.eulerAngles = _spot.rotation;
			gameObject.tag = "NpcCar";
			Vehicle vehicle = null;

			switch(_vehicleType)
			{
			case Vehicle.Type.Pushback: vehicle = gameObject.AddComponent<Pushback>(); break;
			case Vehicle.Type.CargoLoader: vehicle = gameObject.AddComponent<CargoLoader>(); break;
			case Vehicle.Type.CargoTransporter: vehicle = gameObject.AddComponent<CargoTransporter>(); break;
			case Vehicle.Type.Refuel: vehicle = gameObject.AddComponent<Refuel>(); break;
			case Vehicle.Type.Catering: vehicle = gameObject.AddComponent<Catering>(); break;
			case Vehicle.Type.Deice: vehicle = gameObject.AddComponent<Deice>(); break;
			case Vehicle.Type.SnowPlow: vehicle = gameObject.AddComponent<SnowPlow>(); break;
			case Vehicle.Type.SnowBlower: vehicle = gameObject.AddComponent<SnowBlower>(); break;
			case Vehicle.Type.SnowBroom: vehicle = gameObject.AddComponent<SnowBroom>(); break;
			case Vehicle.Type.PassengerStair: vehicle = gameObject.AddComponent<PassengerStair>(); break;
			case Vehicle.Type.PassengerBus: vehicle = gameObject.AddComponent<PassengerBus>(); break;
			case Vehicle.Type.ElectricityTransporter: vehicle = gameObject.AddComponent<ElectricityTransporter>(); break;
			case Vehicle.Type.FollowMe: vehicle = gameObject.AddComponent<FollowMe>(); break;
			}

			// Fields are set before Init and properties are applied after it. The auto driver is
			// added next, and its destinations are set once it exists.
			vehicle.world = world;
			vehicle.type = _vehicleType;
			vehicle.isNpc = true;
			vehicle.Init();
			vehicle.SetProperties(properties);
			vehicle.AddAutoDriver(AutoDriver.Type.Npc);

			// A car spawned on a crossroad entry gets that spot as its only destination. Otherwise
			// GetPath supplies the random chain up to the next entry. Example: spawning on 001
			// gives [083], since 083 enters crossroad 12.
			if(this.IsCrossroadEnter(_spot.id))
			{
				vehicle.autoDriver.SetDestinations(new Spot[]{_spot});
			}
			else
			{
				List<Spot> path = this.GetPath(_spot.id);
				vehicle.autoDriver.SetDestinations(path);
			}

			vehicle.AutomaticHeadlight();
			Manager.Global.npcCars.Add(vehicle);

			ObjectManager.SetLayer(gameObject.transform, "Npc");

			// The car is registered with its starting spot last, after it is in npcCars.
			// RemoveNpcCar undoes this through Exit.
			_spot.Enter(vehicle);
		}

		/// <summary>
		/// Unregisters the car from every crossroad and land spot that contains it, drops it from
		/// npcCars, then destroys the component and its GameObject. Because it changes npcCars,
		/// OnFixedUpdate calls it only after its foreach over that list has finished.
		/// </summary>
		public void RemoveNpcCar(Vehicle vehicle)
		{
			foreach(Crossroad crossroad in crossroads)
			{
				if(crossroad.Contains(vehicle))
					crossroad.Exit(vehicle);
			}

			foreach(SpotNpc spot in spots)
			{
				if(spot.type != Spot.Type.Land)
					continue;

				if(spot.Contains(vehicle))
					spot.Exit(vehicle);
			}

			npcCars.Remove(vehicle);

			GameObject gameObject = vehicle.gameObject;
			// Unity's Destroy takes effect at the end of the frame, so the object is still present
			// for the rest of this step.
			GameObject.Destroy(vehicle);
			GameObject.Destroy(gameObject);
		}

		/// <summary>
		/// Spawns one random NPC airplane at the first approach point and starts its landing along
		/// spots 197 to 199.
		/// </summary>
		private void AddNpcAirplane()
		{
			string directory = world.directory;
			List<Vehicle.Type> planes = new List<Vehicle.Type>();
			planes.Add(Vehicle.Type.Jumbo737);
			planes.Add(Vehicle.Type.Jumbo747);
			planes.Add(Vehicle.Type.AirbusA380);
			planes.Add(Vehicle.Type.AirbusA380F);
			planes.Add(Vehicle.Type.JetC550);
			// Integer Random.Range excludes its upper bound, giving an index from 0 to 4 across
			// the five types.
			int index = Random.Range(0, planes.Count);

			switch(planes[index])
			{
			case Vehicle.Type.Jumbo747: directory += "B747"; break;
			case Vehicle.Type.Jumbo737: directory += "B737"; break;
			case Vehicle.Type.AirbusA380: directory += "A380"; break;
			// A380F reuses the A380 asset, while its component type and properties stay its own.
			case Vehicle.Type.AirbusA380F: directory += "A380"; break;
			case Vehicle.Type.JetC550: directory += "C550"; break;
			}

			Properties.Vehicle properties = XML.Manager.Global.ReadPropertiesVehicle(planes[index].ToString());
			GameObject gameObject = GameObject.Instantiate(Resources.Load(directory)) as GameObject;
			gameObject.name = gameObject.name.Replace("(Clone)", string.Empty) + " [NPC] (" + gameObject.GetHashCode() + ")";
			gameObject.tag = "Airplane";
			// This is the position of spot 197, with yaw 0 facing +z, the direction in which the
			// approach points advance.
			gameObject.transform.position = new Vector3(428.5f, 250, -800);
			gameObject.transform.eulerAngles = new Vector3(0, 0, 0);
			Airplane airplane = null;

			switch(planes[index])
			{
			case Vehicle.Type.Jumbo747: airplane = gameObject.AddComponent<Jumbo747>(); break;
			case Vehicle.Type.Jumbo737: airplane = gameObject.AddComponent<Jumbo737>(); break;
			case Vehicle.Type.AirbusA380: airplane = gameObject.AddComponent<Airbus380>(); break;
			case Vehicle.Type.AirbusA380F: airplane = gameObject.AddComponent<Airbus380F>(); break;
			case Vehicle.Type.JetC550: airplane = gameObject.AddComponent<JetC550>(); break;
			}

			airplane.world = world;
			airplane.operation = null;
			airplane.type = planes[index];
			airplane.Init();
			airplane.SetProperties(properties);

			// FindSpot returns null for a missing id, so these three air spots must exist, which
			// AddNpcSpots ensures.
			Vector3[] positions = new Vector3[]{FindSpot("197").position, FindSpot("198").position, FindSpot("199").position};
			(airplane.autoDriver as AutoDriverAirplane).Land(positions);
			Manager.Global.npcAirplanes.Add(airplane);

			// Picks the minimap icon: 747, A380 and A380F use the aircraftA sprite, while C550 and
			// 737 use aircraftB. Both marks use a pivot of (0.5, 0.5) and relative orientation.
			switch(airplane.type)
			{
			case Vehicle.Type.Jumbo747:
			case Vehicle.Type.AirbusA380:
			case Vehicle.Type.AirbusA380F:
				world.minimap.AddMark(airplane.gameObject, Resources.Load<Sprite>("UI/Minimap/minimap_aircraftA_mission"), Mark.Type.Vehicle, Mark.Orientation.Relative, new Vector2(0.5f, 0.5f));
				break;
			case Vehicle.Type.JetC550:
			case Vehicle.Type.Jumbo737:
				world.minimap.AddMark(airplane.gameObject, Resources.Load<Sprite>("UI/Minimap/minimap_aircraftB_mission"), Mark.Type.Vehicle, Mark.Orientation.Relative, new Vector2(0.5f, 0.5f));
				break;
			}
		}

		public void RemoveNpcAirplane(Vehicle _vehicle)
		{
			_vehicle.Terminate();

			world.minimap.RemoveMarks(_vehicle.gameObject, null);

			// The GameObject is captured before the component is destroyed, since it is reached
			// through the component.
			GameObject gameObject = _vehicle.gameObject;
			npcAirplanes.Remove(_vehicle);
			GameObject.Destroy(_vehicle);
			GameObject.Destroy(gameObject);
		}

		/// <summary>
		/// Creates a separate sphere sensor object bound to the vehicle by reference and parent
		/// transform, sized by vehicle type. It is not stored in any list here.
		/// </summary>
		public void SetupPhysicalSensor(Vehicle _vehicle)
		{
			GameObject gameObject = new GameObject();
			gameObject.name = "PhysicalSensorSphere (" + gameObject.GetHashCode() + ")";

			PhysicalSensor sensor = gameObject.AddComponent<PhysicalSensor>();
			sensor.world = world;
			sensor.vehicle = _vehicle;
			sensor.parent = _vehicle.transform;
			sensor.type = PhysicalSensor.Type.Sphere;
			// A380 and A380F use radius 20 at (0,0,-5), 747 uses 17 at (0,0,-8), 737 uses 9 at
			// (0,0,-1) and C550 uses 6 at (0,0,-0.5). Any other type, cars included, falls back to
			// the A380 values.
			switch(_vehicle.type)
			{
			case Vehicle.Type.AirbusA380:
			case Vehicle.Type.AirbusA380F:
				sensor.sensorRadius = 20;
				sensor.sensorCenter = new Vector3(0, 0, -5);
				break;
			case Vehicle.Type.Jumbo747:
				sensor.sensorRadius = 17;
				sensor.sensorCenter = new Vector3(0, 0, -8);
				break;
			case Vehicle.Type.Jumbo737:
				sensor.sensorRadius = 9;
				sensor.sensorCenter = new Vector3(0, 0, -1);
				break;
			case Vehicle.Type.JetC550:
				sensor.sensorRadius = 6;
				sensor.sensorCenter = new Vector3(0, 0, -0.5f);
				break;
			default:
				sensor.sensorRadius = 20;
				sensor.sensorCenter = new Vector3(0, 0, -5);
				break;
			}

			// Init runs last, after every field it may read has been set.
			sensor.Init();
		}

		/// <summary>
		/// Builds 13 crossroads, each with the spot ids where vehicles arrive (enter) and leave
		/// (exit). Next ids from AddNpcSpots join them: entry 020, for example, continues only to
		/// 023, 024 or 026, all exits of crossroad 2. Every position is Vector3.zero, so the id
		/// lists are what tell the crossroads apart.
		/// </summary>
		private void AddCrossroads()
		{
			this.AddCrossroad(Vector3.zero);
			// Indexing crossroads[n] right after AddCrossroad relies on the list growing by
			// exactly one per call.
			crossroads[0].SetEnterSpotIds(new string[]{"114", "117", "119", "120"});
			crossroads[0].SetExitSpotIds(new string[]{"115", "116", "118", "121"});

			this.AddCrossroad(Vector3.zero);
			crossroads[1].SetEnterSpotIds(new string[]{"056", "059", "061", "062"});
			crossroads[1].SetExitSpotIds(new string[]{"057", "058", "060", "063"});

			this.AddCrossroad(Vector3.zero);
			crossroads[2].SetEnterSpotIds(new string[]{"020", "022", "025", "027"});
			crossroads[2].SetExitSpotIds(new string[]{"021", "023", "024", "026"});

			this.AddCrossroad(Vector3.zero);
			crossroads[3].SetEnterSpotIds(new string[]{"122", "125", "126"});
			crossroads[3].SetExitSpotIds(new string[]{"123", "124", "127"});

			this.AddCrossroad(Vector3.zero);
			crossroads[4].SetEnterSpotIds(new string[]{"064", "067", "069", "070"});
			crossroads[4].SetExitSpotIds(new string[]{"065", "066", "068", "071"});

			this.AddCrossroad(Vector3.zero);
			crossroads[5].SetEnterSpotIds(new string[]{"028", "031", "033", "034"});
			crossroads[5].SetExitSpotIds(new string[]{"029", "030", "032", "035"});

			this.AddCrossroad(Vector3.zero);
			// This crossroad has four entries but three exits.
			crossroads[6].SetEnterSpotIds(new string[]{"096", "098", "103", "105"});
			crossroads[6].SetExitSpotIds(new string[]{"099", "102", "104"});

			this.AddCrossroad(Vector3.zero);
			crossroads[7].SetEnterSpotIds(new string[]{"051", "053", "054"});
			crossroads[7].SetExitSpotIds(new string[]{"050", "052", "055"});

			this.AddCrossroad(Vector3.zero);
			crossroads[8].SetEnterSpotIds(new string[]{"000", "003", "007", "009"});
			crossroads[8].SetExitSpotIds(new string[]{"001", "002", "006", "008"});

			this.AddCrossroad(Vector3.zero);
			crossroads[9].SetEnterSpotIds(new string[]{"010", "013", "014"});
			crossroads[9].SetExitSpotIds(new string[]{"011", "012", "015"});

			this.AddCrossroad(Vector3.zero);
			crossroads[10].SetEnterSpotIds(new string[]{"072", "075", "076"});
			crossroads[10].SetExitSpotIds(new string[]{"073", "074", "077"});

			this.AddCrossroad(Vector3.zero);
			crossroads[11].SetEnterSpotIds(new string[]{"044", "047", "048"});
			crossroads[11].SetExitSpotIds(new string[]{"045", "046", "049"});

			this.AddCrossroad(Vector3.zero);
			crossroads[12].SetEnterSpotIds(new string[]{"078", "081", "083"});
			crossroads[12].SetExitSpotIds(new string[]{"079", "080", "082"});
		}

		/// <summary>
		/// Finds or creates the Crossroads parent, then names the new object by the current count,
		/// so Crossroad_0 is crossroads[0].
		/// </summary>
		private void AddCrossroad(Vector3 position)
		{
			GameObject parent = GameObject.Find("Crossroads") == null ? new GameObject("Crossroads") : GameObject.Find("Crossroads");
			GameObject gameObject = new GameObject("Crossroad_" + crossroads.Count);
			gameObject.transform.parent = parent.transform;
			gameObject.transform.position = position;

			Crossroad crossroad = gameObject.AddComponent<Crossroad>();
			crossroad.Init();

			crossroads.Add(crossroad);
		}

		/// <summary>
		/// Per-step traffic update that a caller must invoke, since its name differs from Unity's
		/// FixedUpdate message. It updates cars and queues those to depose, updates airplanes,
		/// removes the queued cars, then runs the spawn timers.
		/// </summary>
		public void OnFixedUpdate()
		{
			// npcCars may not change inside this foreach, so DetermineDepose only queues cars and
			// the removal happens in the later loop.
			foreach(Vehicle car in npcCars)
			{
				car.OnFixedUpdate();
				car.autoDriver.OnFixedUpdate();

				this.DetermineDepose(car);
			}

			// Backward iteration keeps the remaining indices valid if an entry leaves npcAirplanes
			// during the loop.
			for(int i = npcAirplanes.Count - 1; i >= 0; i--)
			{
				Vehicle airplane = npcAirplanes[i];
				airplane.OnFixedUpdate();
			}

			// Each queued car is removed and its queue slot cleared, which leaves npcDeposes empty
			// for the next step.
			for(int i = npcDeposes.Count - 1; i >= 0; i--)
			{
				this.RemoveNpcCar(npcDeposes[i]);
				npcDeposes.RemoveAt(i);
			}

			// The timer advances every time it fires, but an airplane is added only if none
			// exists, so this path keeps at most one NPC airplane. Integer Random.Range(10, 15)
			// gives a whole-number wait of 10 to 14 seconds.
			if(Time.time >= nextNpcAirplane)
			{
				nextNpcAirplane = Time.time + UnityEngine.Random.Range(10, 15);
				if(npcAirplanes.Count == 0)
				{
					this.AddNpcAirplane();
				}
			}

			// Every 10 seconds the cars are topped up to npcMax. If no spot qualifies, the next
			// attempt still waits the full 10 seconds.
			if(Time.time >= nextNpcCars)
			{
				nextNpcCars = Time.time + 10f;

				this.RandomAddNpcCars();
			}
		}

		/// <summary>
		/// Adjusts the driver's depose timer by distance from Camera.main, and queues the car when
		/// the driver reports isDepose. A driver that is not deviated and lies beyond the camera's
		/// far clip plane has nextDepose pushed 10 seconds ahead on each call. A deviated driver
		/// back within that plane has nextDepose set to -1.
		/// </summary>
		public void DetermineDepose(Vehicle vehicle)
		{
			bool deviate = true;

			AutoDriver driver = vehicle.autoDriver;
			// Full 3D distance. Example: with farClipPlane 1000, a car 1200 away counts as beyond
			// it.
			float distance = Vector3.Distance(vehicle.position, Camera.main.transform.position);
			bool currentDeviate = driver.isDeviated;
			if(currentDeviate == false)
			{
				if(distance > Camera.main.farClipPlane)
				{
					driver.nextDepose = Time.time + 10f;
				}
			}
			else if(currentDeviate == deviate)
			{
				// deviate is always true, so this branch covers every deviated driver.
				if(distance <= Camera.main.farClipPlane)
				{
					driver.nextDepose = -1f;
				}
			}

			// When called from OnFixedUpdate, a car is queued at most once per step, because the
			// queue is emptied before that call returns.
			if(driver.isDepose)
			{
				npcDeposes.Add(vehicle);
			}
		}

		/// <summary>
		/// Moves a vehicle past a spot. It leaves the spot, then each crossroad that lists the id
		/// as an entry gains the vehicle, and each that lists it as an exit loses it. Other actions
		/// leave a crossroad unchanged. Example: passing 020 enters crossroad 2, and passing 023
		/// later exits it.
		/// </summary>
		public void Across(Vehicle vehicle, string spotId)
		{
			// The id must name an existing spot, because the result is used with no null check.
			SpotNpc spot = this.FindSpot(spotId);
			spot.Exit(vehicle);

			foreach(Crossroad crossroad in crossroads)
			{
				CrossroadAction action = crossroad.GetAction(spotId);
				switch(action)
				{
				case CrossroadAction.Enter:
					crossroad.Enter(vehicle);
					break;
				case CrossroadAction.Exit:
					crossroad.Exit(vehicle);
					break;
				}
			}
		}
	}
}
