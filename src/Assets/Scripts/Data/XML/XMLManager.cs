/*
 * Loads and saves the game's XML data through a single `Manager` component that lives for the
 * whole session. It reads static definitions bundled as Resources text assets: machines, vehicles,
 * tooltips, decoration anchors, tutorial steps, hints, localized text and achievements. It also
 * reads and writes two XML files under `Application.persistentDataPath`: `settings.xml` for audio
 * volumes and the hint flag, and `preferences.xml` for per-id progress. If either file is missing,
 * it is first seeded from a default asset. Message parsing looks text up in the shared
 * `localization` dictionary, so `ReadAllLocalization` must run before any tutorial step, hint or
 * dialog is read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

using Airport2015.Gameplay;
using Airport2015.Gameplay.UI.Dialog;
using Airport2015.Gameplay.Tutorial;
using Airport2015.Properties;

using Transform = Airport2015.Properties.Transform;

namespace Airport2015.Data.XML {
  public class Manager : MonoBehaviour {
    /// <summary>
    /// Backing field for `Global`, assigned either by `Awake` or by the lazy creation in the
    /// `Global` getter.
    /// </summary>
    static Manager g_Manager = null;

    /// <summary>
    /// Maps localization ids to display text for the current language. `ReadAllLocalization` fills
    /// it and `ReadMessage` reads it by indexer. It stays null until `Init` runs.
    /// </summary>
    public Dictionary<string, string> localization;

    /// <summary>
    /// Lazily creates the shared instance on first access. It builds a new GameObject, attaches
    /// this component, initializes the dictionary and keeps the object alive across scene loads.
    /// </summary>
    public static Data.XML.Manager Global {
      get {
        if (g_Manager == null) {
          GameObject xmlManagerObject = new GameObject("XMLManager");
          // `AddComponent` runs `Awake` before returning, which already stores the new component
          // in `g_Manager`. The assignment here sets the same reference.
          g_Manager = xmlManagerObject.AddComponent<Manager>();
          // `Init` is called only on this lazy path. An instance registered through `Awake` alone
          // keeps a null `localization` until `Init` is called on it.
          g_Manager.Init();
          DontDestroyOnLoad(xmlManagerObject);
        }
        return g_Manager;
      }
    }

    /// <summary>
    /// Shortcut to `World.Global`. It supplies the audio manager for settings and the platform used
    /// to choose localized variants.
    /// </summary>
    public World world {
      get {
        return World.Global;
      }
    }

    /// <summary>
    /// Registers whichever instance wakes last as the global one, replacing any earlier reference.
    /// </summary>
    void Awake() {
      g_Manager = this;
    }

    void Init() {
      localization = new Dictionary<string, string>();
    }

    /// <summary>
    /// Applies saved settings to the audio manager and to `Preferences.Global`. Any of the three
    /// elements may be absent, in which case the current value is kept.
    /// </summary>
    public void ReadSettings() {
      XmlDocument xmlDocument = new XmlDocument();
      string path = Application.persistentDataPath + "/settings.xml";
      // First run: the bundled default is written to disk, and the document is emptied so the load
      // below reads the file that was just saved.
      if (!File.Exists (path)) {
        TextAsset defaultXml = (TextAsset)Resources.Load("Data/settings", typeof(TextAsset));
        xmlDocument.LoadXml (defaultXml.text);

        xmlDocument.Save (path);
        xmlDocument.RemoveAll ();

        Debug.Log("Default Settings. (" + Application.persistentDataPath + ")");
      }

      xmlDocument.Load(path);

      // The settings elements are expected directly under a `root` element. If there is no `root`,
      // `settings` is null and the next lookup throws.
      XmlNode settings = xmlDocument.SelectSingleNode("root");

      XmlNode bgmVolume = settings.SelectSingleNode("BGMVolume");
      // `float.Parse` uses the current culture, matching the `ToString` calls in `WriteSettings`
      // when both run under the same culture.
      if (bgmVolume != null)
        world.audioManager.SetBGMVolume(float.Parse(bgmVolume.InnerText));

      XmlNode sfxVolume = settings.SelectSingleNode("SFXVolume");
      if (sfxVolume != null)
        world.audioManager.SetSFXVolume(float.Parse(sfxVolume.InnerText));

      XmlNode hintEnable = settings.SelectSingleNode("HintEnable");
      if (hintEnable != null) {
        bool hintEnabled = true;
        // Only the exact lowercase text "true" enables hints. Any other text, for example "True",
        // disables them.
        hintEnabled = hintEnable.InnerText == "true" ? true : false;
        Preferences.Global.hintEnabled = hintEnabled;
      }

      Debug.Log("XML loaded (" + Application.persistentDataPath + ")");
    }

    /// <summary>
    /// Rewrites `settings.xml` from the live audio volumes and hint flag. It seeds the file from
    /// defaults first, exactly as `ReadSettings` does.
    /// </summary>
    public void WriteSettings() {
      XmlDocument xmlDocument = new XmlDocument();
      string path = Application.persistentDataPath + "/settings.xml";
      if (!File.Exists (path)) {
        TextAsset defaultXml = (TextAsset)Resources.Load("Data/settings", typeof(TextAsset));
        xmlDocument.LoadXml (defaultXml.text);

        xmlDocument.Save (path);
        xmlDocument.RemoveAll ();

        Debug.Log("Default Settings. (" + Application.persistentDataPath + ")");
      }

      xmlDocument.Load(path);

      XmlNode settings = xmlDocument.SelectSingleNode("root");
      // Clears every child of `root` before rebuilding it, so elements not written below are
      // dropped from the file.
      settings.RemoveAll();

      XmlElement bgmVolume = xmlDocument.CreateElement("BGMVolume");
      bgmVolume.InnerText = world.audioManager.bgmVolume.ToString();
      settings.AppendChild(bgmVolume);

      XmlElement sfxVolume = xmlDocument.CreateElement("SFXVolume");
      sfxVolume.InnerText = world.audioManager.sfxVolume.ToString();
      settings.AppendChild(sfxVolume);

      XmlElement hintEnable = xmlDocument.CreateElement("HintEnable");
      // Writes lowercase "true" or "false", the form `ReadSettings` compares against.
      hintEnable.InnerText = Preferences.Global.hintEnabled ? "true" : "false";
      settings.AppendChild(hintEnable);

      xmlDocument.Save(path);

      Debug.Log("XML saved. (" + Application.persistentDataPath + ")");
    }

    /// <summary>
    /// Copies the saved progress block for one id into `Preferences.Global`. If no block has that
    /// id, it logs a warning and returns without touching any state, including
    /// `Preferences.Global.id`.
    /// </summary>
    public void ReadPreferences(string id) {
      XmlDocument xmlDocument = new XmlDocument();
      string path = Application.persistentDataPath + "/preferences.xml";
      if (!File.Exists (path)) {
        TextAsset defaultXml = (TextAsset)Resources.Load("Data/preferences", typeof(TextAsset));
        xmlDocument.LoadXml (defaultXml.text);

        xmlDocument.Save (path);
        xmlDocument.RemoveAll ();

        Debug.Log("Default Preferences. (" + Application.persistentDataPath + ")");
      }

      xmlDocument.Load(path);

      // The id is placed inside the XPath literal as given. The `//` axis finds a `Preferences`
      // element at any depth, and the first match in document order wins.
      XmlNode preferences = xmlDocument.SelectSingleNode("//Preferences[@id='" + id + "']");
      if (preferences == null) {
        Debug.LogWarning("Selected preferences is not existed.");
        return;
      }
      // The id is recorded only after a matching block is found.
      Preferences.Global.id = id;

      XmlNode achievements = preferences.SelectSingleNode("Achievements");
      if (achievements != null) {
        XmlNodeList achievementList = achievements.SelectNodes("Achievement");
        // Each `Achievement` entry must contain `ID`, `IsView`, `Count` and `GetReward` elements,
        // and `ID` and `Count` must be integer text. A missing element or a non-numeric value
        // makes the read throw partway through.
        foreach (XmlNode achievementNode in achievementList) {
          XmlNode idNode = achievementNode.SelectSingleNode("ID");
          int achievementId = int.Parse(idNode.InnerText);
          // Saved entries only update achievements `FindAchievement` already knows. An id it does
          // not return is skipped, so the achievement list must be populated before this call.
          Achievement achievement = Preferences.Global.FindAchievement(achievementId);
          if (achievement == null)
            continue;

          XmlNode isViewNode = achievementNode.SelectSingleNode("IsView");
          achievement.isView = Convert.ToBoolean(isViewNode.InnerText);

          XmlNode countNode = achievementNode.SelectSingleNode("Count");
          int countInt = int.Parse(countNode.InnerText);
          achievement.count = countInt;

          XmlNode getRewardNode = achievementNode.SelectSingleNode("GetReward");
          achievement.getReward = Convert.ToBoolean(getRewardNode.InnerText);
        }
      }

      // Like the remaining top-level fields, an absent element leaves the current value of that
      // field in place.
      XmlNode expNode = preferences.SelectSingleNode("Exp");
      if (expNode != null) {
        Preferences.Global.exp = float.Parse(expNode.InnerText);
      }

      XmlNode coinNode = preferences.SelectSingleNode("Coin");
      if (coinNode != null) {
        Preferences.Global.coin = float.Parse(coinNode.InnerText);
      }

      XmlNode cashNode = preferences.SelectSingleNode("Cash");
      if (cashNode != null) {
        Preferences.Global.cash = float.Parse(cashNode.InnerText);
      }

      XmlNode machineLevelsNode = preferences.SelectSingleNode("MachineLevels");
      if (machineLevelsNode != null) {
        // The inner text uses whatever string layout the helper conversion expects.
        // `WritePreferences` produces it with the matching `Convert.ToString` overload.
        Preferences.Global.machineLevels = Convert.ToDictionaryStringInt(machineLevelsNode.InnerText);
      }

      XmlNode careerLevelNode = preferences.SelectSingleNode("CareerLevel");
      if (careerLevelNode != null) {
        Preferences.Global.careerLevel = int.Parse(careerLevelNode.InnerText);
      }

      XmlNode requiredCompletedCareerMissionNode = preferences.SelectSingleNode("RequiredCompletedCareerMission");
      if (requiredCompletedCareerMissionNode != null) {
        Preferences.Global.requiredCompletedCareerMission = int.Parse(requiredCompletedCareerMissionNode.InnerText);
      }

      XmlNode completedCareerMissionsNode = preferences.SelectSingleNode("CompletedCareerMissions");
      if (completedCareerMissionsNode != null) {
        Preferences.Global.completedCareerMissions = Convert.ToStringList(completedCareerMissionsNode.InnerText);
      }

      XmlNode showPopupsNode = preferences.SelectSingleNode("ShowPopups");
      if (showPopupsNode != null) {
        Preferences.Global.showPopups = Convert.ToBooleanList(showPopupsNode.InnerText);
      }

      Debug.Log("XML loaded (" + Application.persistentDataPath + ")");
    }

    /// <summary>
    /// Serializes `Preferences.Global` into a fresh `Preferences` element for this id. That element
    /// then replaces the existing block with the same id or is appended to `root`, leaving other
    /// ids' blocks intact.
    /// </summary>
    public void WritePreferences(string id) {
      XmlDocument xmlDocument = new XmlDocument();
      string path = Application.persistentDataPath + "/preferences.xml";
      if (!File.Exists (path)) {
        TextAsset defaultXml = (TextAsset)Resources.Load("Data/preferences", typeof(TextAsset));
        xmlDocument.LoadXml (defaultXml.text);

        xmlDocument.Save (path);
        xmlDocument.RemoveAll ();

        Debug.Log("Default Preferences. (" + Application.persistentDataPath + ")");
      }

      xmlDocument.Load(path);

      // The old block is looked up before the new one is built, because `ReplaceChild` needs the
      // existing node.
      XmlNode selectedPreferences = xmlDocument.SelectSingleNode("//Preferences[@id='" + id + "']");

      // Assumes the file's top element is `root`. A null result would make the replace or append
      // below throw.
      XmlNode root = xmlDocument.SelectSingleNode("root");
      XmlElement preferences = xmlDocument.CreateElement("Preferences");
      XmlAttribute idAttribute = xmlDocument.CreateAttribute ("id");
      idAttribute.Value = id;
      preferences.Attributes.Append (idAttribute);

      // Child order here differs from the read order. `ReadPreferences` selects children by name,
      // so the order has no effect.
      XmlElement requiredCompletedCareerMissionNode = xmlDocument.CreateElement("RequiredCompletedCareerMission");
      requiredCompletedCareerMissionNode.InnerText = Preferences.Global.requiredCompletedCareerMission.ToString();
      preferences.AppendChild(requiredCompletedCareerMissionNode);

      XmlElement completedCareerMissionsNode = xmlDocument.CreateElement("CompletedCareerMissions");
      completedCareerMissionsNode.InnerText = Convert.ToString(Preferences.Global.completedCareerMissions);
      preferences.AppendChild(completedCareerMissionsNode);

      XmlElement expNode = xmlDocument.CreateElement("Exp");
      expNode.InnerText = Preferences.Global.exp.ToString();
      preferences.AppendChild(expNode);

      XmlElement coinNode = xmlDocument.CreateElement("Coin");
      coinNode.InnerText = Preferences.Global.coin.ToString();
      preferences.AppendChild(coinNode);

      XmlElement cashNode = xmlDocument.CreateElement("Cash");
      cashNode.InnerText = Preferences.Global.cash.ToString();
      preferences.AppendChild(cashNode);

      XmlElement machineLevelsNode = xmlDocument.CreateElement("MachineLevels");
      machineLevelsNode.InnerText = Convert.ToString(Preferences.Global.machineLevels);
      preferences.AppendChild(machineLevelsNode);

      XmlElement careerLevelNode = xmlDocument.CreateElement("CareerLevel");
      careerLevelNode.InnerText = Preferences.Global.careerLevel.ToString();
      preferences.AppendChild(careerLevelNode);

      XmlElement showPopupsNode = xmlDocument.CreateElement("ShowPopups");
      showPopupsNode.InnerText = Convert.ToString(Preferences.Global.showPopups);
      preferences.AppendChild(showPopupsNode);

      XmlElement achievementsNode = xmlDocument.CreateElement("Achievements");
      preferences.AppendChild(achievementsNode);
      // Every known achievement is written, including `Name`, `TargetCount` and `Reward`.
      // `ReadPreferences` does not read those three back, so they serve only as a readable record
      // in the file.
      foreach (Achievement achievement in Preferences.Global.achievements) {
        XmlElement achievementNode = xmlDocument.CreateElement("Achievement");
        achievementsNode.AppendChild(achievementNode);

        XmlElement idNode = xmlDocument.CreateElement("ID");
        idNode.InnerText = achievement.id.ToString();
        achievementNode.AppendChild(idNode);

        XmlElement nameNode = xmlDocument.CreateElement("Name");
        nameNode.InnerText = achievement.name;
        achievementNode.AppendChild(nameNode);

        XmlElement isViewNode = xmlDocument.CreateElement("IsView");
        // `bool.ToString` produces "True" or "False".
        isViewNode.InnerText = achievement.isView.ToString();
        achievementNode.AppendChild(isViewNode);

        XmlElement targetCountNode = xmlDocument.CreateElement("TargetCount");
        targetCountNode.InnerText = achievement.targetCount.ToString();
        achievementNode.AppendChild(targetCountNode);

        XmlElement countNode = xmlDocument.CreateElement("Count");
        // `count` is rounded to an integer string because `ReadPreferences` parses it with
        // `int.Parse`. For example, 2.6 is stored as "3" and 2.4 as "2".
        countNode.InnerText = Mathf.RoundToInt(achievement.count).ToString();
        achievementNode.AppendChild(countNode);

        XmlElement rewardNode = xmlDocument.CreateElement("Reward");
        rewardNode.InnerText = achievement.reward.ToString();
        achievementNode.AppendChild(rewardNode);

        XmlElement getRewardNode = xmlDocument.CreateElement("GetReward");
        getRewardNode.InnerText = achievement.getReward.ToString();
        achievementNode.AppendChild(getRewardNode);
      }

      // `ReplaceChild` requires the old block to be a direct child of `root`, which holds for
      // blocks this method created.
      if (selectedPreferences != null) {
        root.ReplaceChild(preferences, selectedPreferences);
      } else {
        root.AppendChild(preferences);
      }

      xmlDocument.Save(path);

      Debug.Log("XML saved. (" + Application.persistentDataPath + ")");
    }

    /// <summary>
    /// Deletes the block for one id and saves the file. Unlike the other preference methods, it
    /// does not seed a missing file from defaults, so `preferences.xml` must already exist.
    /// </summary>
    public void RemovePreferences(string id) {
      // Load & Select
      Debug.Log(id);
      XmlDocument xmlDocument = new XmlDocument();
      string path = Application.persistentDataPath + "/preferences.xml";
      xmlDocument.Load(path);
      XmlNode removeNode = xmlDocument.SelectSingleNode("//Preferences[@id='" + id + "']");
      if (removeNode != null) {
        // Removal is done through the document element, so a match must be its direct child. A
        // match nested deeper would make `RemoveChild` throw.
        xmlDocument.DocumentElement.RemoveChild(removeNode);
      }
      // The file is saved even when nothing matched, which rewrites it unchanged.
      xmlDocument.Save(path);
    }

    /// <summary>
    /// Returns the `id` attribute of every `Preferences` element, at any depth, in document order.
    /// The file is seeded from defaults first if needed.
    /// </summary>
    public List<string> GetIds() {
      // Load
      XmlDocument xmlDocument = new XmlDocument();
      string path = Application.persistentDataPath + "/preferences.xml";
      if (!File.Exists (path)) {
        TextAsset defaultXml = (TextAsset)Resources.Load("Data/preferences", typeof(TextAsset));
        xmlDocument.LoadXml (defaultXml.text);

        xmlDocument.Save (path);
        xmlDocument.RemoveAll ();

        Debug.Log("Default Preferences. (" + Application.persistentDataPath + ")");
      }

      xmlDocument.Load(path);

      // Select & Add
      XmlNodeList preferencesList = xmlDocument.SelectNodes("//Preferences");
      List<string> idList = new List<string>();

      foreach (XmlNode preferences in preferencesList) {
        // A `Preferences` element without an `id` attribute makes the indexer return null and this
        // line throw.
        idList.Add(preferences.Attributes["id"].Value);
      }

      return idList;
    }

    /// <summary>
    /// Builds one machine's `Costs`, `Speeds` and `Bonuses` lists from the bundled garage data. It
    /// returns null when the id is absent.
    /// </summary>
    public Machine ReadPropertiesMachine(string id) {
      // Load
      XmlDocument xmlDocument = new XmlDocument();
      TextAsset dataXml = (TextAsset)Resources.Load("Data/XML/garage", typeof(TextAsset));
      xmlDocument.LoadXml (dataXml.text);

      // Select
      XmlNode machine = xmlDocument.SelectSingleNode("//Machine[@id='" + id + "']");
      if (machine == null) {
        Debug.LogWarning("Selected machine is not existed.");
        return null;
      }
      Machine properties = new Machine ();
      properties.id = id;

      XmlNode costsNode = machine.SelectSingleNode ("Costs");
      // All three list elements are required. A missing one yields a null node and the read
      // throws.
      properties.costs = Convert.ToFloatList (costsNode.InnerText);

      XmlNode speedsNode = machine.SelectSingleNode ("Speeds");
      properties.speeds = Convert.ToFloatList (speedsNode.InnerText);

      XmlNode bonusesNode = machine.SelectSingleNode ("Bonuses");
      properties.bonuses = Convert.ToFloatList(bonusesNode.InnerText);
      return properties;
    }

    /// <summary>
    /// Builds every machine in the garage data, in document order. The guard below does not fire on
    /// an empty result, because `SelectNodes` returns an empty list rather than null when nothing
    /// matches, so the method returns an empty list in that case.
    /// </summary>
    public List<Machine> ReadAllPropertiesMachine() {
      List<Machine> machines = new List<Machine> ();
      // Load
      XmlDocument xmlDocument = new XmlDocument();
      TextAsset dataXml = (TextAsset)Resources.Load("Data/XML/garage", typeof(TextAsset));
      xmlDocument.LoadXml (dataXml.text);

      // Select
      XmlNodeList machineNodeList = xmlDocument.SelectNodes("//Machine");
      if (machineNodeList == null) {
        Debug.LogWarning("all machine is not existed.");
        return null;
      }
      foreach (XmlNode machineNode in machineNodeList) {
        Machine properties = new Machine ();
        // The first attribute is taken as the id regardless of its name, so `id` must be the first
        // attribute on each `Machine` element.
        properties.id = machineNode.Attributes[0].Value;

        XmlNode costsNode = machineNode.SelectSingleNode ("Costs");
        properties.costs = Convert.ToFloatList (costsNode.InnerText);

        XmlNode speedsNode = machineNode.SelectSingleNode ("Speeds");
        properties.speeds = Convert.ToFloatList (speedsNode.InnerText);

        XmlNode bonusesNode = machineNode.SelectSingleNode ("Bonuses");
        properties.bonuses = Convert.ToFloatList (bonusesNode.InnerText);
        machines.Add (properties);
      }
      return machines;
    }

    /// <summary>
    /// Assembles a vehicle definition from the bundled vehicles data. Its anchors, colliders,
    /// headlight and flares go through `ReadPropertiesTransform`, and its driving parameters
    /// through `ReadPropertiesDriver`. It returns null for an unknown id.
    /// </summary>
    public Properties.Vehicle ReadPropertiesVehicle (string _id) {
      // Load
      TextAsset dataXml = (TextAsset)Resources.Load("Data/XML/vehicles", typeof(TextAsset));
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.LoadXml (dataXml.text);

      // Select
      XmlNode vehicle = xmlDocument.SelectSingleNode("//Vehicle[@id='" + _id + "']");
      if (vehicle == null) {
        Debug.Log ("No vehicle from this id");
        return null;
      }
      Properties.Vehicle properties = new Properties.Vehicle ();
      properties.id = _id;

      XmlNode descriptionNode = vehicle.SelectSingleNode ("Description");
      // `InnerXml` keeps any markup inside `Description` as escaped text rather than plain text.
      properties.description = descriptionNode.InnerXml;

      XmlNode centerOfMassNode = vehicle.SelectSingleNode ("CenterOfMass");
      // The transform reader receives a null node when the element is absent, and then throws.
      // `CenterOfMass`, `LookAtAnchor`, `FirstPersonAnchor`, `Headlight` and `Colliders` are
      // therefore required.
      properties.centerOfMass = ReadPropertiesTransform (centerOfMassNode);

      XmlNode lookAtAnchorNode = vehicle.SelectSingleNode ("LookAtAnchor");
      properties.lookAtAnchor = ReadPropertiesTransform (lookAtAnchorNode);

      XmlNode firstPersonAnchorNode = vehicle.SelectSingleNode ("FirstPersonAnchor");
      properties.firstPersonAnchor = ReadPropertiesTransform (firstPersonAnchorNode);

      XmlNode collidersNode = vehicle.SelectSingleNode ("Colliders");
      // Each `Collider` child becomes one `Transform`, appended in document order to the vehicle's
      // collider list.
      XmlNodeList colliderList = collidersNode.SelectNodes ("Collider");
      for (int i = 0; i < colliderList.Count; i++) {
        XmlNode collider = colliderList [i];
        Transform transform = ReadPropertiesTransform(collider);
        transform = ReadPropertiesTransform (collider);
        properties.colliders.Add (transform);
      }

      XmlNode headlightNode = vehicle.SelectSingleNode ("Headlight");
      properties.headlight = ReadPropertiesTransform (headlightNode);

      // Flares are optional: with no `Flares` element, the node list is empty and no flare is
      // added. The `//` step also matches `Flare` elements nested at any depth below `Flares`.
      XmlNodeList flareNodeList = vehicle.SelectNodes ("Flares//Flare");
      foreach (XmlNode flareNode in flareNodeList) {
        properties.flares.Add(ReadPropertiesTransform (flareNode));
      }

      XmlNode driverNode = vehicle.SelectSingleNode ("Driver");
      // A missing `Driver` element passes null here, and `ReadPropertiesDriver` then throws on its
      // first lookup.
      properties.propsDriver = ReadPropertiesDriver (driverNode);
      return properties;
    }
    /// <summary>
    /// Parses a vehicle's driving parameters from its `Driver` element. Every child read here is
    /// required, and each numeric child must parse as a float.
    /// </summary>
    public Driver ReadPropertiesDriver(XmlNode driverNode) {
      Driver properties = new Driver ();

      XmlNode topSpeedNode = driverNode.SelectSingleNode ("TopSpeed");
      properties.topSpeed = float.Parse (topSpeedNode.InnerXml);

      XmlNode wheelMaximumTurnNode = driverNode.SelectSingleNode ("WheelMaximumTurn");
      properties.wheelMaximumTurn = float.Parse (wheelMaximumTurnNode.InnerXml);

      XmlNode wheelMinimumTurnNode = driverNode.SelectSingleNode ("WheelMinimumTurn");
      properties.wheelMinimumTurn = float.Parse (wheelMinimumTurnNode.InnerXml);

      XmlNode rotateAroundTimeNode = driverNode.SelectSingleNode ("RotateAroundTime");
      properties.rotateAroundTime = float.Parse (rotateAroundTimeNode.InnerXml);

      XmlNode enginePowerNode = driverNode.SelectSingleNode ("EnginePower");
      properties.enginePower = float.Parse (enginePowerNode.InnerXml);

      XmlNode skidWidthNode = driverNode.SelectSingleNode ("SkidWidth");
      properties.skidWidth = float.Parse (skidWidthNode.InnerXml);

      XmlNode physicMaterialNode = driverNode.SelectSingleNode ("PhysicMaterial");
      // The physic material is kept as a raw string, which callers presumably resolve to a
      // material by name.
      properties.physicMaterial = physicMaterialNode.InnerXml;

      XmlNode massNode = driverNode.SelectSingleNode ("Mass");
      properties.mass = float.Parse (massNode.InnerXml);

      XmlNode dragNode = driverNode.SelectSingleNode ("Drag");
      properties.drag = float.Parse (dragNode.InnerXml);

      XmlNode angularDragNode = driverNode.SelectSingleNode ("AngularDrag");
      properties.angularDrag = float.Parse (angularDragNode.InnerXml);

      return properties;
    }
    /// <summary>
    /// Turns an element's optional transform children into a `Transform`. Missing position and
    /// rotation fields default to zero, and missing scale fields default to one. For example, an
    /// element with only `&lt;Position&gt;` yields that position, zero rotation and unit scale.
    /// </summary>
    public Transform ReadPropertiesTransform(XmlNode _xml_node){
      Transform properties = new Transform ();

      XmlNode positionNode = _xml_node.SelectSingleNode("Position");
      Vector3 position = positionNode == null ? Vector3.zero : Convert.ToVector3(positionNode.InnerXml);
      properties.position = position;

      XmlNode rotationNode = _xml_node.SelectSingleNode("Rotation");
      Vector3 rotation = rotationNode == null ? Vector3.zero : Convert.ToVector3(rotationNode.InnerXml);
      properties.rotation = rotation;

      XmlNode scaleNode = _xml_node.SelectSingleNode("Scale");
      // Scale defaults to `Vector3.one` rather than zero, so an omitted scale leaves the object at
      // its natural size instead of collapsing it.
      Vector3 scale = scaleNode == null ? Vector3.one : Convert.ToVector3(scaleNode.InnerXml);
      properties.scale = scale;

      XmlNode localPositionNode = _xml_node.SelectSingleNode("LocalPosition");
      Vector3 localPosition = localPositionNode == null ? Vector3.zero : Convert.ToVector3(localPositionNode.InnerXml);
      properties.localPosition = localPosition;

      XmlNode localRotationNode = _xml_node.SelectSingleNode("LocalRotation");
      Vector3 localRotation = localRotationNode == null ? Vector3.zero : Convert.ToVector3(localRotationNode.InnerXml);
      properties.localRotation = localRotation;

      XmlNode localScaleNode = _xml_node.SelectSingleNode("LocalScale");
      Vector3 localScale = localScaleNode == null ? Vector3.one : Convert.ToVector3(localScaleNode.InnerXml);
      properties.localScale = localScale;

      return properties;
    }

    /// <summary>
    /// Returns the tooltip text stored under the child element named by `_phase`, inside the
    /// `Tooltip` whose id matches the vehicle type. It returns null for an unknown vehicle type.
    /// </summary>
    public string ReadTooltip(string _vehicleType, string _phase){
      string result = string.Empty;

      TextAsset dataXml = (TextAsset)Resources.Load("Data/XML/tooltip", typeof(TextAsset));

      XmlDocument xmlDocument = new XmlDocument ();
      xmlDocument.LoadXml (dataXml.text);
      XmlNode tooltip = xmlDocument.SelectSingleNode("//Tooltip[@id='" + _vehicleType + "']");
      if (tooltip == null) {
        Debug.Log ("No tooltip from this id");
        return null;
      }
      // `_phase` is used as an XPath child name. An unknown phase gives a null node, and the next
      // line throws.
      XmlNode tip = tooltip.SelectSingleNode(_phase);
      result = tip.InnerXml;
      return result;
    }

    /// <summary>
    /// Collects the `Position` and `Rotation` of every element named by `type`, at any depth, in
    /// the bundled decoration anchor data.
    /// </summary>
    public List<B2Transform> ReadDecorationAnchors(string type){
      TextAsset dataXml = (TextAsset)Resources.Load("Data/XML/decoration_anchors", typeof(TextAsset));

      XmlDocument xmlDocument = new XmlDocument ();
      xmlDocument.LoadXml (dataXml.text);
      // `SelectNodes` gives an empty list rather than null for an unknown type, so the guard below
      // is not reached and the method returns an empty list.
      XmlNodeList anchorNodeList = xmlDocument.SelectNodes ("//" + type);
      if (anchorNodeList == null) {
        Debug.Log ("Anchor type is not existed");
        return null;
      }

      List<B2Transform> properties = new List<B2Transform> ();
      foreach (XmlNode anchorNode in anchorNodeList) {
        B2Transform anchorProperties = new B2Transform ();
        XmlNode positionNode = anchorNode.SelectSingleNode ("Position");
        // Missing `Position` or `Rotation` falls back to `Vector3.zero`, as in
        // `ReadPropertiesTransform`.
        anchorProperties.position = positionNode == null ? Vector3.zero : Convert.ToVector3 (positionNode.InnerXml);

        XmlNode rotationNode = anchorNode.SelectSingleNode ("Rotation");
        anchorProperties.rotation = rotationNode == null ? Vector3.zero : Convert.ToVector3 (rotationNode.InnerXml);

        properties.Add (anchorProperties);
      }
      return properties;
    }

    // Tutorial
    public Step ReadTutorialStep(string id) {
      // Load
      TextAsset dataXml = (TextAsset)Resources.Load("Data/XML/tutorial", typeof(TextAsset));
      // Loads a tutorial step by id: an integer type, a delay in float form and a dialog whose
      // messages are resolved through `localization`. It returns null for an unknown id.
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.LoadXml (dataXml.text);

      // Select
      XmlNode step = xmlDocument.SelectSingleNode("//Step[@id='" + id + "']");
      if (step == null) {
        Debug.Log("Step[" + id + "] is not existed!");
        return null;
      }
      Step properties = new Step ();
      properties.id = id;

      XmlNode typeNode = step.SelectSingleNode("Type");
      // The integer is cast directly to the enum, so "2" becomes the `Step.Type` member whose
      // value is 2. An out-of-range number still casts without error.
      properties.type = (Step.Type)int.Parse(typeNode.InnerXml);

      XmlNode delayNode = step.SelectSingleNode("Delay");
      properties.delay = float.Parse(delayNode.InnerXml);

      XmlNode dialogNode = step.SelectSingleNode("Dialog");
      // `ReadPropertiesDialog` returns null when it finds no message list, and that null is stored
      // as is.
      properties.propsDialog = ReadPropertiesDialog(dialogNode);

      return properties;
    }

    /// <summary>
    /// Returns the messages of one hint, in document order, each built by `ReadMessage`. It returns
    /// null for an unknown hint id.
    /// </summary>
    public List<Message> ReadHint(string _id) {
      TextAsset dataXml = (TextAsset)Resources.Load("Data/XML/hints", typeof(TextAsset));
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.LoadXml (dataXml.text);

      XmlNode hint = xmlDocument.SelectSingleNode("//Hint[@id='" + _id + "']");
      if (hint == null) {
        Debug.LogWarning("Hint[" + _id + "] is not existed!");
        return null;
      }
      List<Message> properties = new List<Message>();

      // Finds `Message` elements at any depth under `Messages`. When `Messages` is absent the list
      // is empty rather than null, and an empty list of messages is returned.
      XmlNodeList messageNodeList = hint.SelectNodes("Messages//Message");
      if (messageNodeList == null) {
        Debug.LogWarning("Message nodes of Hint[" + _id + "] is not existed.");
        return null;
      }
      foreach (XmlNode messageNode in messageNodeList) {
        properties.Add(ReadMessage(messageNode));
      }

      return properties;
    }

    // Dialog
    public global::Airport2015.Properties.Dialog ReadPropertiesDialog(XmlNode dialogNode) {
      // Builds a dialog from its `Alignment` element and its `Message` entries. A null
      // `dialogNode` throws at the first lookup.
      global::Airport2015.Properties.Dialog properties = new global::Airport2015.Properties.Dialog ();

      XmlNode alignmentNode = dialogNode.SelectSingleNode ("Alignment");
      // `Alignment` is an integer cast directly to `Box.Alignment`.
      properties.alignment = (Box.Alignment)int.Parse (alignmentNode.InnerXml);

      XmlNodeList messageNodeList = dialogNode.SelectNodes("Messages//Message");
      if (messageNodeList == null) {
        Debug.LogWarning("Message nodes is not existed.");
        return null;
      }
      foreach (XmlNode messageNode in messageNodeList) {
        // The message list comes from the `Dialog` constructor. Each parsed message is appended to
        // it in document order.
        properties.messages.Add(ReadMessage(messageNode));
      }

      return properties;
    }

    /// <summary>
    /// Parses one message. `Emotion` and `EventType` are integers cast to their enums, `Text` is a
    /// localization key, and `Duration` becomes the message counter.
    /// </summary>
    public Message ReadMessage(XmlNode messageNode) {
      Message properties = new Message();

      XmlNode emotionNode = messageNode.SelectSingleNode("Emotion");
      properties.emotion = (Message.Emotion)int.Parse(emotionNode.InnerText);

      XmlNode textNode = messageNode.SelectSingleNode("Text");
      // The key must already be in `localization`, which `ReadAllLocalization` fills. An unknown
      // key, or an empty dictionary, throws `KeyNotFoundException`.
      properties.text = localization[textNode.InnerText];

      XmlNode durationNode = messageNode.SelectSingleNode("Duration");
      properties.counter = float.Parse(durationNode.InnerText);

      XmlNode eventTypeNode = messageNode.SelectSingleNode("EventType");
      properties.eventType = (Message.EventType)int.Parse(eventTypeNode.InnerText);

      return properties;
    }

    /// <summary>
    /// Looks up one string in the language stored in `PlayerPrefs`, loading the whole localization
    /// asset on every call. For an unknown id it returns a "not existed" message string instead of
    /// null.
    /// </summary>
    public string ReadLocalization(string _id) {
      // `PlayerPrefs` key "Language" holds the language enum as an integer. If it has never been
      // set, value 0 is used.
      string langCode = Language.TypeToCode ((Language.Type) PlayerPrefs.GetInt ("Language", 0));
      Debug.Log ("Data/XML/localization_" + langCode);
      TextAsset dataXml = (TextAsset)Resources.Load ("Data/XML/localization_" + langCode, typeof(TextAsset));
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.LoadXml (dataXml.text);

      XmlNode localization = xmlDocument.SelectSingleNode ("//Localization[@id='" + _id + "']");
      if (localization == null) {
        Debug.LogWarning("Localization[" + _id + "] is not existed!");
        return "Localization[" + _id + "] is not existed!";
      }

      XmlNode lNode = null;
      // On mobile, the `Mobile` variant is preferred. Every other platform, and a mobile entry
      // without that variant, falls back to `Default` on the next line.
      switch (world.platform) {
      case Platform.Mobile:
        lNode = localization.SelectSingleNode ("Mobile");
        break;
      }
      lNode = lNode == null ? localization.SelectSingleNode ("Default") : lNode;

      // An entry with neither a usable `Mobile` nor a `Default` child leaves `lNode` null, and
      // this line throws.
      return lNode.InnerText;
    }

    /// <summary>
    /// Same lookup as the overload above, but for an explicitly given language instead of the one
    /// in `PlayerPrefs`.
    /// </summary>
    public string ReadLocalization(Language.Type _languageType, string _id) {
      string langCode = Language.TypeToCode (_languageType);
      Debug.Log ("Data/XML/localization_" + langCode);
      TextAsset dataXml = (TextAsset)Resources.Load ("Data/XML/localization_" + langCode, typeof(TextAsset));
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.LoadXml (dataXml.text);

      XmlNode localization = xmlDocument.SelectSingleNode ("//Localization[@id='" + _id + "']");
      if (localization == null) {
        Debug.LogWarning("Localization[" + _id + "] is not existed!");
        return "Localization[" + _id + "] is not existed!";
      }

      XmlNode lNode = null;
      switch (world.platform) {
      case Platform.Mobile:
        lNode = localization.SelectSingleNode("Mobile");
        break;
      }
      lNode = lNode == null ? localization.SelectSingleNode("Default") : lNode;

      return lNode.InnerText;
    }

    /// <summary>
    /// Rebuilds the whole `localization` dictionary for the language in `PlayerPrefs`. Each entry
    /// uses the same Mobile/Default choice as `ReadLocalization` and is post-processed for `&gt;`
    /// and line breaks.
    /// </summary>
    public void ReadAllLocalization() {
      // The dictionary is cleared first so that switching language leaves no keys from the
      // previous one.
      localization.Clear ();

      string langCode = Language.TypeToCode ((Language.Type) PlayerPrefs.GetInt ("Language", 0));
      Debug.Log ("Data/XML/localization_" + langCode);
      TextAsset dataXml = (TextAsset)Resources.Load ("Data/XML/localization_" + langCode, typeof(TextAsset));
      XmlDocument xmlDocument = new XmlDocument();
      xmlDocument.LoadXml (dataXml.text);

      XmlNodeList xmlNodeList = xmlDocument.SelectNodes ("//Localization");
      // `SelectNodes` does not return null here, so a file with no entries simply leaves the
      // dictionary empty.
      if (xmlNodeList == null) {
        Debug.Log ("All Localization is not existed!");
        return;
      }

      Debug.Log ("localization.Count" + xmlNodeList.Count);

      foreach (XmlNode xmlNode in xmlNodeList) {
        XmlNode lNode = null;
        switch (world.platform) {
        case Platform.Mobile:
          lNode = xmlNode.SelectSingleNode ("Mobile");
          break;
        }
        lNode = lNode == null ? xmlNode.SelectSingleNode ("Default") : lNode;
        // `Dictionary.Add` throws on a duplicate key, so two `Localization` entries with the same
        // id stop the load partway through. `InnerXml` keeps escaped markup, which the next two
        // lines partly restore.
        localization.Add (xmlNode.Attributes["id"].Value, lNode.InnerXml);

        // replace
        localization[xmlNode.Attributes["id"].Value] = localization[xmlNode.Attributes["id"].Value].Replace("&gt;", ">");
        localization[xmlNode.Attributes["id"].Value] = localization[xmlNode.Attributes["id"].Value].Replace("[NewLine]", "\n");
      }
    }

    /// <summary>
    /// Parses every `Achievement` under `root` in the bundled achievement data into a fresh list.
    /// It returns null when there is no `root` element.
    /// </summary>
    public List<Achievement> ReadAchievements() {
      List<Achievement> properties = new List<Achievement>();
      XmlDocument xmlDocument = new XmlDocument();

      TextAsset dataXml = (TextAsset)Resources.Load ("Data/XML/achievement", typeof(TextAsset));
      xmlDocument.LoadXml (dataXml.text);

      XmlNode achievementRoot = xmlDocument.SelectSingleNode ("root");
      if (achievementRoot == null) {
        Debug.LogWarning ("Achievements root is not existed.");
        return null;
      }

      XmlNodeList achievementNodeList = achievementRoot.SelectNodes ("Achievement");
      // When at least one achievement is defined, `Preferences.Global.achievements` is replaced by
      // a new empty list. The parsed achievements are returned to the caller and are not added to
      // that list here.
      if (achievementNodeList.Count > 0) {
        Preferences.Global.achievements = new List<Achievement> ();
      }
      foreach (XmlNode achievementNode in achievementNodeList) {
        Achievement achievement = new Achievement ();
        // Every child read in this loop is required. A missing element makes `SelectSingleNode`
        // return null, and the read throws on `.InnerXml`.
        achievement.id = int.Parse (achievementNode.SelectSingleNode ("ID").InnerXml);
        achievement.androidName = achievementNode.SelectSingleNode ("AndroidName").InnerXml;
        achievement.iOSName = achievementNode.SelectSingleNode ("IOSName").InnerXml;
        achievement.steamApiName = achievementNode.SelectSingleNode ("SteamApiName").InnerXml;
        achievement.name = achievementNode.SelectSingleNode ("Name").InnerXml;
        achievement.description = achievementNode.SelectSingleNode ("Description").InnerXml;
        achievement.lockIcon = achievementNode.SelectSingleNode ("LockIcon").InnerXml;
        achievement.unlockIcon = achievementNode.SelectSingleNode ("UnlockIcon").InnerXml;
        // `isView` always starts false here. Saved progress from `ReadPreferences` can set it
        // later.
        achievement.isView = false;
        achievement.targetCount = int.Parse (achievementNode.SelectSingleNode ("TargetCount").InnerXml);
        achievement.count = int.Parse (achievementNode.SelectSingleNode ("Count").InnerXml);
        // Exactly the text "Boolean" maps to enum value 1, and any other text maps to value 2.
        achievement.type = (Achievement.CountType) ((achievementNode.SelectSingleNode ("Type").InnerXml) == "Boolean" ? 1 : 2);
        achievement.hidden = Convert.ToBoolean (achievementNode.SelectSingleNode ("Hidden").InnerXml);
        achievement.reward = int.Parse (achievementNode.SelectSingleNode ("Reward").InnerXml);
        achievement.getReward = Convert.ToBoolean (achievementNode.SelectSingleNode ("GetReward").InnerXml);

        properties.Add (achievement);
      }
      return properties;
    }

    /// <summary>
    /// Rewrites the achievement asset from the current `Preferences.Global.achievements`. Each
    /// entry's definition fields are kept, and its `Count` is reset to 0 and its `GetReward` to
    /// "False".
    /// </summary>
    public void ResetAchievementData() {
      XmlDocument xmlDocument = new XmlDocument();

      TextAsset dataXml = (TextAsset)Resources.Load ("Data/XML/achievement", typeof(TextAsset));
      xmlDocument.LoadXml (dataXml.text);

      XmlNode achievementRoot = xmlDocument.SelectSingleNode ("root");
      // `RemoveAll` drops every child and attribute of `root` before the entries are rebuilt.
      achievementRoot.RemoveAll ();

      XmlElement achievementsNode = xmlDocument.CreateElement("Achievements");
      foreach (Achievement achievement in Preferences.Global.achievements) {
        XmlElement achievementNode = xmlDocument.CreateElement("Achievement");
        achievementsNode.AppendChild(achievementNode);

        XmlElement idNode = xmlDocument.CreateElement("ID");
        idNode.InnerText = achievement.id.ToString();
        achievementNode.AppendChild(idNode);

        XmlElement androidNameNode = xmlDocument.CreateElement("AndroidName");
        androidNameNode.InnerText = achievement.androidName;
        achievementNode.AppendChild(androidNameNode);

        XmlElement iOSNameNode = xmlDocument.CreateElement("IOSName");
        iOSNameNode.InnerText = achievement.iOSName;
        achievementNode.AppendChild(iOSNameNode);

        XmlElement steamApiNameNode = xmlDocument.CreateElement("SteamApiName");
        steamApiNameNode.InnerText = achievement.steamApiName;
        achievementNode.AppendChild(steamApiNameNode);

        XmlElement nameNode = xmlDocument.CreateElement("Name");
        nameNode.InnerText = achievement.name;
        achievementNode.AppendChild(nameNode);

        XmlElement descriptionNode = xmlDocument.CreateElement("Description");
        descriptionNode.InnerText = achievement.description;
        achievementNode.AppendChild(descriptionNode);

        XmlElement lockIconNode = xmlDocument.CreateElement("LockIcon");
        lockIconNode.InnerText = achievement.lockIcon;
        achievementNode.AppendChild(lockIconNode);

        XmlElement unlockIconNode = xmlDocument.CreateElement("UnlockIcon");
        unlockIconNode.InnerText = achievement.unlockIcon;
        achievementNode.AppendChild(unlockIconNode);

        XmlElement targetCountNode = xmlDocument.CreateElement("TargetCount");
        targetCountNode.InnerText = achievement.targetCount.ToString();
        achievementNode.AppendChild(targetCountNode);

        XmlElement countNode = xmlDocument.CreateElement("Count");
        // Progress is cleared in the rewritten data: every count is written as 0.
        countNode.InnerText = 0.ToString();
        achievementNode.AppendChild(countNode);

        XmlElement typeNode = xmlDocument.CreateElement("Type");
        // The enum is written by member name through `ToString`.
        typeNode.InnerText = achievement.type.ToString();
        achievementNode.AppendChild(typeNode);

        XmlElement hiddenNode = xmlDocument.CreateElement("Hidden");
        hiddenNode.InnerText = achievement.hidden.ToString();
        achievementNode.AppendChild(hiddenNode);

        XmlElement rewardNode = xmlDocument.CreateElement("Reward");
        rewardNode.InnerText = achievement.reward.ToString();
        achievementNode.AppendChild(rewardNode);

        XmlElement isGotRewardNode = xmlDocument.CreateElement("GetReward");
        isGotRewardNode.InnerText = "False";
        achievementNode.AppendChild(isGotRewardNode);

        // Each `Achievement` element is appended directly under `root`, the level at which
        // `ReadAchievements` selects `Achievement` children.
        achievementRoot.AppendChild(achievementNode);
      }

      // This path is the project's own Resources folder under `Application.dataPath`, the location
      // the bundled achievement asset is loaded from, not the persistent data folder the settings
      // and preferences use.
      string path = Application.dataPath + "/Resources/Data/XML/achievement.xml";
      xmlDocument.Save(path);

      Debug.Log ("XML achievement reset. (" + Application.persistentDataPath + ")");
    }
  }
}
