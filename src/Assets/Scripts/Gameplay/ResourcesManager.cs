/*
 * Central store for GUI button texture sets, GUI color styles and prefabs, loaded from Unity
 * Resources into a shared instance that survives scene loads. The ResManager accessor creates a
 * GameObject with this component on demand, and Awake fills the arrays, so static getters such as
 * GetPrefab, GetBtnTextureSet and GetColorStyle work on first use. The car and vehicle enums are
 * both translated to PrefabsType, which indexes the prefab array directly. The remaining helpers
 * load textures and materials by building Resources paths.
 */
using System;
using UnityEngine;

using Airport2015.Gameplay.Dynamic;

using Object = UnityEngine.Object;

namespace Airport2015.Gameplay
{
    public class ResourcesManager : MonoBehaviour
    {
        private static ResourcesManager g_ResManager;

        public BtnTexSet[] m_ButtonTextureSets;

        public GameObject[] m_Prefabs;
        public GuiColorStyle[] m_GuiColorStyle;

		public World world;

        public static ResourcesManager ResManager
        {
            get
            {
                if (ResourcesManager.g_ResManager == null)
                {
                    GameObject rsm = new GameObject("ResManager");
                    ResourcesManager.g_ResManager = rsm.AddComponent<ResourcesManager>();
					// Keeps the created manager and the prefabs it loaded across scene changes, so
					// the loading done in Awake is not repeated after a scene change.
					Object.DontDestroyOnLoad(rsm);
                }
                return ResourcesManager.g_ResManager;
            }
        }

        private void Awake()
        {
            int count;

            // ButtonTextureSets
            this.m_ButtonTextureSets = new BtnTexSet[8];
            // Builds one BtnTexSet for each ButtonType value from 0 to 7, and GetBtnTextureSet
            // indexes by the same value, so the ButtonType values it receives must stay within 0
            // to 7.
            for (count = 0; count < 8; count++)
            {
                this.m_ButtonTextureSets[count] = new BtnTexSet((ButtonType)count);
            }

            // Color
            this.m_GuiColorStyle = new GuiColorStyle[5];
            // One style for each ColorType value from 0 to 4, matching the index GetColorStyle
            // uses.
            for (count = 0; count < 5; count++)
            {
                this.m_GuiColorStyle[count] = new GuiColorStyle((ColorType)count);
            }

            // Loads every GameObject under the "iOS/Prefabs" Resources folder, since
            // GetPlatformType returns that fixed name.
            this.m_Prefabs = LoadAllPrefab(GetPlatformType() + "/Prefabs");
        }

        #region
        /// <summary>
        /// Maps each handled CarType to its prefab, with REFUEL using OIL and the snow vehicles
        /// using PLOW, BLOWER and BROOM; any other value returns null, so callers must check the
        /// result.
        /// </summary>
        public static GameObject GetCarPrefab(CarType type)
        {
            switch (type)
            {
                case CarType.PUSHBACK:
                    return GetPrefab(PrefabsType.PUSHBACK);
                case CarType.CARGO_LOADER:
                    return GetPrefab(PrefabsType.CARGO_LOADER);
                case CarType.CARGO_TRANSPORTER:
                    return GetPrefab(PrefabsType.CARGO_TRANSPORTER);
                case CarType.REFUEL:
                    return GetPrefab(PrefabsType.OIL);
                case CarType.DEICE:
                    return GetPrefab(PrefabsType.DEICE);
                case CarType.SNOW_PLOW:
                    return GetPrefab(PrefabsType.PLOW);
                case CarType.SNOW_BLOWER:
                    return GetPrefab(PrefabsType.BLOWER);
                case CarType.SNOW_BROOM:
                    return GetPrefab(PrefabsType.BROOM);
                case CarType.PASSENGER_STAIR:
                    return GetPrefab(PrefabsType.PASSENGER_STAIR);
                case CarType.PASSENGER_BUS:
                    return GetPrefab(PrefabsType.PASSENGER_BUS);
                case CarType.FOLLOW_ME:
                    return GetPrefab(PrefabsType.FOLLOW_ME);
                case CarType.ELECTRICITY_TRANSPORTER:
                    return GetPrefab(PrefabsType.ELECTRICITY_TRANSPORTER);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Same mapping as GetCarPrefab, but for Vehicle.Type; keep both switches in step when
        /// adding a vehicle.
        /// </summary>
        public static GameObject GetVehiclePrefab(Vehicle.Type type)
        {
            switch (type)
            {
                case Vehicle.Type.Pushback:
                    return GetPrefab(PrefabsType.PUSHBACK);
                case Vehicle.Type.CargoLoader:
                    return GetPrefab(PrefabsType.CARGO_LOADER);
                case Vehicle.Type.CargoTransporter:
                    return GetPrefab(PrefabsType.CARGO_TRANSPORTER);
                case Vehicle.Type.Refuel:
                    return GetPrefab(PrefabsType.OIL);
                case Vehicle.Type.Deice:
                    return GetPrefab(PrefabsType.DEICE);
                case Vehicle.Type.SnowPlow:
                    return GetPrefab(PrefabsType.PLOW);
                case Vehicle.Type.SnowBlower:
                    return GetPrefab(PrefabsType.BLOWER);
                case Vehicle.Type.SnowBroom:
                    return GetPrefab(PrefabsType.BROOM);
                case Vehicle.Type.PassengerStair:
                    return GetPrefab(PrefabsType.PASSENGER_STAIR);
                case Vehicle.Type.PassengerBus:
                    return GetPrefab(PrefabsType.PASSENGER_BUS);
                case Vehicle.Type.FollowMe:
                    return GetPrefab(PrefabsType.FOLLOW_ME);
                case Vehicle.Type.ElectricityTransporter:
                    return GetPrefab(PrefabsType.ELECTRICITY_TRANSPORTER);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The PrefabsType value is used as a position in the array that LoadAll returned, so the
        /// prefab at each position must match its enum value.
        /// </summary>
        public static GameObject GetPrefab(PrefabsType type)
        {
            return ResManager.m_Prefabs[(int)type];
        }

        public static BtnTexSet GetBtnTextureSet(ButtonType type)
        {
            return ResManager.m_ButtonTextureSets[(int)type];
        }

        public static Texture2D LoadTexture2D(string path)
        {
            // Resources.Load returns null for a missing asset, and the cast passes that null
            // through.
            Object o = Resources.Load(path, typeof(Texture2D));
            Texture2D t = (Texture2D)o;
            return t;
        }

        public static Texture2D[] LoadAllTexture2D(string path)
        {
            Object[] temp = Resources.LoadAll(path, typeof(Texture2D));
            Texture2D[] t = new Texture2D[temp.Length];
            for (int i = 0; i < temp.Length; i++)
            {
                t[i] = (Texture2D)temp[i];
            }
            return t;
        }

		public static GameObject[] LoadAllPrefab(string path)
        {
            Object[] temp = Resources.LoadAll(path, typeof(GameObject));
            GameObject[] t = new GameObject[temp.Length];
            for (int i = 0; i < temp.Length; i++)
			{
				t[i] = (GameObject)temp[i];
			}
            return t;
        }

        public static string GetPath(ButtonType type)
        {
            // A ButtonType member named X gives "GUI/Button/X/", a folder path ending in a slash.
            return "GUI/Button/" + type.ToString() + "/";
        }

        public static Material GetLampMat(LampType type, bool lighton)
        {
            // Builds lamp_<type>_on or lamp_<type>_off under Material/Lamp; a missing material
            // yields null.
            string name = "Material/Lamp/lamp_" + type.ToString() + "_" + (lighton ? "on" : "off");
            Material mat = (Material)Resources.Load(name);
            return mat;
        }

        public static string GetPlatformType()
        {
            return "iOS";
        }

        public static GuiColorStyle GetColorStyle(ColorType type)
        {

            return ResourcesManager.ResManager.m_GuiColorStyle[(int)type];
        }
        #endregion
    }
}
