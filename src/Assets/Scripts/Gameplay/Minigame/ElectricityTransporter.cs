/*
 * Runs a minigame in which an electricity transporter is hooked up to an airplane and power is
 * delivered. TaskBegin builds a "ChargeTools" rig (panel, plug, invisible drag plane) far above
 * the scene, points a fixed camera at it and sets the LocatePlug phase. Per-frame input then drags
 * the plug, clamped by RestrictPlugPosition, until it seats in the slot. Seating the plug starts a
 * timed charge that OnCharge advances on fixed steps by lighting lamps. OnChargeComplete then
 * completes the task, disconnects the transporter and tears the rig down. Every rig lookup goes
 * through GameObject.Find by name, so the rig must exist under exactly these names while
 * LocatePlug, Charge or ChargeComplete is active.
 */
using UnityEngine;

using System.Collections.Generic;

namespace Airport2015.Gameplay.Minigame {

public class ElectricityTransporter : Base {
   /// <summary>
   /// Methods here assign LocatePlug, Charge, ChargeComplete and TaskCompleted; PickUpPlug and
   /// TowardPlugIn are only read, in the update hooks and Terminate.
   /// </summary>
   public enum Phase { None, PickUpPlug, TowardPlugIn, LocatePlug, Charge, ChargeComplete, TaskCompleted };

   Phase _phase;
   /// <summary>
   /// Each assignment logs and, when hints are enabled, shows a right-aligned hint whose key is the
   /// vehicle type and phase joined by an underscore, e.g. "ElectricityTransporter_Charge".
   /// </summary>
   public Phase phase {
      get { return _phase; }
      set {
         Debug.Log("Phase["+value+"] ("+name+")");
         _phase = value;

         // dialog
         if (Data.Preferences.Global.hintEnabled == true) {
            string element = Dynamic.Vehicle.Type.ElectricityTransporter.ToString()+"_"+_phase.ToString();
            world.uiManager.AddDialogBox(UI.Dialog.Box.Alignment.Right, Data.XML.Manager.Global.ReadHint(element));
         }
      }
   }

   public Reception reception;

   public List<BoxCollider> walls;

   List<Transform> lights;
   /// <summary>
   /// Showing the minigame is refused while the airplane is still marshalling: a gentle 5-second
   /// popup appears and false is stored instead.
   /// </summary>
   public override bool visible {
      get { return _visible; }
      set {
         if (value == true &&
             airplane != null &&
             airplane.isMarshalling == true) {
            UI.Dialog.Message message = new UI.Dialog.Message(UI.Dialog.Message.Emotion.Gentle,
               Data.XML.Manager.Global.localization["Popup_FollowmeFirst"], 5.0f,
               UI.Dialog.Message.EventType.Timer);
            world.uiManager.AddDialogBox(UI.Dialog.Box.Alignment.Left,
               new List<UI.Dialog.Message>{message});
            value = false;
         }
         _visible = value;
      }
   }
   int lightIndex;

   /// <summary>
   /// chargeTime is the total charge duration in seconds; chargeRate is the gap between lamp
   /// lights; nextLight and nextCharge are absolute World.time deadlines.
   /// </summary>
   float chargeTime, chargeRate;
   float nextLight, nextCharge;
   public float nextComplete;
   /// <summary>
   /// Progress toward nextCharge, clamped to 0..100. With chargeTime 10 and 4 seconds elapsed,
   /// nextCharge-now is 6, so (1-0.6)*100 = 40.
   /// </summary>
   public float percentage {
      get {
         float p = (1.0f-((nextCharge-World.time)/chargeTime))*100.0f;
         p = Mathf.Clamp(p, 0.0f, 100.0f);
         return p;
      }
   }

   protected Dynamic.ElectricityTransporter electricityTransporter {
      // Valid only while the receiver has a sender attached, whose body is cast to the transporter
      // type.
      get { return (Dynamic.ElectricityTransporter)receiver.sender.body; }
   }
   protected Dynamic.ElectricityDolly electricityDolly {
      get {
         return electricityTransporter.dollies[0];
      }
   }

   public override void Awake(){
      base.Awake();

      // Writes the field directly so the phase setter's log and hint dialog do not fire during
      // Awake.
      this._phase = Phase.None;
      walls = new List<BoxCollider>();
   }

   public override void Init() {
      base.Init();

      // The receiver box is (0.6,1,1.25) scaled by 1.5, giving (0.9,1.5,1.875). It accepts only
      // the electricity transporter, within an angular range of -10 to 10.
      AddReceiver(new Vector3(0, 0.5f, 0.15f), Vector3.zero, new Vector3(0.6f, 1, 1.25f)*1.5f,
                  Dynamic.Vehicle.Type.ElectricityTransporter, new B2Range(-10, 10), true, null);

      AddFixedAnchor(new Vector3(6.2f, 2.7f, -7.2f), new Vector3(14f, 320, 0));
      AddAdjustAnchor(new Vector3(0f, 0f, 0f), new Vector3(0, 0, 0));

      inputPhase = InputPhase.Up;
      // Goes through the visible override, which stores false without the marshalling popup.
      visible = false;
   }

   public override void OnDraw() {
   }

   public override void OnFixedUpdate(){
      base.OnFixedUpdate();
   }

   protected override void OnFixedConnected() {
      // Fixed-step work by phase: the walking phases tick the human and the reception, and the
      // charge phases advance the timers. LocatePlug input is handled in OnConnected instead.
      switch (phase) {
      case Phase.PickUpPlug:
      case Phase.TowardPlugIn:
         if (world.human != null) {
            world.human.OnFixedUpdate();
         }
         if (reception != null) {
            reception.OnFixedUpdate();
         }
         break;
      case Phase.LocatePlug:
         // Do nothing
         break;
      case Phase.Charge:
         OnCharge();
         break;
      case Phase.ChargeComplete:
         OnChargeComplete();
         break;
      default:
         break;
      }
   }

   public override void OnUpdate(){
      base.OnUpdate();
   }

   protected override void OnConnected() {
      switch (phase) {
      case Phase.PickUpPlug:
      case Phase.TowardPlugIn:
         if (world.human != null) {
            world.human.OnUpdate();
         }
         break;
      case Phase.LocatePlug:
         OnLocatePlug();
         break;
      }
   }

   #region OnLocatePlug
   public void OnLocatePlug() {
      // Input state machine: Up becomes Down on a press over the plug, Down becomes Drag once the
      // pointer moves, and a release from either returns to Up.
      switch (inputPhase) {
      case InputPhase.Up:
         OnUpLocatePlug();
         break;
      case InputPhase.Down:
         OnDownLocatePlug();
         break;
      case InputPhase.Drag:
         OnDragLocatePlug();
         break;
      }
   }

   /// <summary>
   /// A press starts only if the pointer ray hits the plug's collider within 10 units. The press
   /// position becomes the baseline for measuring movement.
   /// </summary>
   void OnUpLocatePlug() {
      Vector3 inputPosition = world.b2Input.mousePosition;
      Ray inputRay = Camera.main.ScreenPointToRay(inputPosition);
      RaycastHit hit;
      GameObject channel = GameObject.Find("ChargeTools");
      GameObject plugObj = channel.transform.Find("Plug").gameObject;
      if (world.b2Input.GetMouseButtonDown(0) == true) {
         if (plugObj.collider.Raycast(inputRay, out hit, 10.0f) == true) {
            Debug.Log("OnDown");
            inputPhase = InputPhase.Down;
            lastInputPosition = inputPosition;
         }
      }
   }
   /// <summary>
   /// A move of 2 screen units or more since the last frame promotes the press to a drag. Release
   /// resets the baseline to NaN to mark that there is none.
   /// </summary>
   void OnDownLocatePlug() {
      Vector3 inputPosition = world.b2Input.mousePosition;
      Vector3 move = inputPosition-lastInputPosition;
      lastInputPosition = inputPosition;
      if (Vector3.Distance(Vector3.zero, move) >= 2.0f) {
         Debug.Log("OnDrag");
         inputPhase = InputPhase.Drag;
      }
      if (world.b2Input.GetMouseButtonUp(0) == true) {
         Debug.Log("OnUp");
         inputPhase = InputPhase.Up;
         lastInputPosition = new Vector3(float.NaN, float.NaN, float.NaN);
      }
   }
   /// <summary>
   /// Both the previous and the current screen points are cast onto the flat RaycastCube, and the
   /// plug moves by the difference in x and y only. For example, previous hit x 0.00 and current
   /// 0.03 moves the plug 0.03 right. If the current ray misses the cube, the plug and the baseline
   /// stay unchanged.
   /// </summary>
   void OnDragLocatePlug() {
      Vector3 inputPosition = world.b2Input.mousePosition;
      Ray upRay = Camera.main.ScreenPointToRay(inputPosition);
      Ray rayRay = Camera.main.ScreenPointToRay(lastInputPosition);
      RaycastHit upHit, rayHit;
      GameObject channel = GameObject.Find("ChargeTools");
      GameObject cubeObj = channel.transform.Find("RaycastCube").gameObject;
      GameObject plugObj = channel.transform.Find("Plug").gameObject;
      cubeObj.collider.Raycast(rayRay, out rayHit, 10.0f);
      if (cubeObj.collider.Raycast(upRay, out upHit, 10.0f) == true) {
         Vector3 move = (upHit.point-rayHit.point);
         Vector3 localPosition = plugObj.transform.localPosition;
         bool lastWasInSlot = IsPlugInSlot(plugObj);
         localPosition.x += move.x;
         localPosition.y += move.y;
         // The slot test is made on the position before this move, so a plug that was in the slot
         // stays confined to the slot's x band.
         localPosition = RestrictPlugPosition(localPosition, IsPlugInSlot(plugObj));
         // y can reach 0 only inside the slot band, because RestrictPlugPosition caps y at -0.10
         // elsewhere. Reaching it snaps the plug to (-0.12,0), ends the drag, hides the analog
         // controller and starts charging.
         if (localPosition.y >= 0) {
            localPosition.x = -0.12f;
            localPosition.y = 0;
            inputPhase = InputPhase.Up;
            phase = Phase.Charge;
            world.uiManager.controlPanel.Hide("AnalogController[0]");
            ChargeStart();
         }
         plugObj.transform.localPosition = localPosition;
         lastInputPosition = inputPosition;
      }
      if (world.b2Input.GetMouseButtonUp(0) == true) {
         Debug.Log("OnUp");
         inputPhase = InputPhase.Up;
         lastInputPosition = new Vector3(float.NaN, float.NaN, float.NaN);
      }
   }

   /// <summary>
   /// In the slot means x lies within -0.125..-0.115 and y is strictly above -0.10. (-0.12,-0.05)
   /// is in; (-0.12,-0.10) is out.
   /// </summary>
   bool IsPlugInSlot(GameObject plugObj) {
      float xMin, xMax;
      float slotX = float.NaN, slotX1 = float.NaN, slotX2 = float.NaN, slotY = -0.10f;
      slotX = -0.12f;
      slotX1 = slotX-0.005f; slotX2 = slotX+0.005f;
      xMin = slotX1; xMax = slotX2;
      if (plugObj.transform.localPosition.x < xMin) {
         return false;
      }
      if (plugObj.transform.localPosition.x > xMax) {
         return false;
      }
      if (plugObj.transform.localPosition.y <= slotY) {
         return false;
      }
      return true;
   }
   /// <summary>
   /// Limits: x stays within -0.25..0.13 and y never drops below top (-0.30). y may rise above
   /// bottom (-0.10) only when x is within the slot band. The slot clamp runs first so the bottom
   /// check sees the clamped x. Example: in slot, moved to (-0.05,-0.05), x is clamped to -0.115
   /// and y survives. Out of slot at (0,-0.05), y is pushed down to -0.10.
   /// </summary>
   Vector3 RestrictPlugPosition(Vector3 localPosition, bool inSlot) {
      float bottom = -0.10f, top = -0.30f;
      float left = float.NaN, right = float.NaN;
      float slotX = float.NaN, slotX1 = float.NaN, slotX2 = float.NaN;

      left = -0.25f;
      right = 0.13f;
      slotX = -0.12f;
      slotX1 = slotX-0.005f; slotX2 = slotX+0.005f;

      // slot left and right boundaries
      if (inSlot == true) {
         if (localPosition.x < slotX1)      localPosition.x = slotX1;
         else if (localPosition.x > slotX2) localPosition.x = slotX2;
      }

      // cable bottom boundary
      if (localPosition.y > bottom) {
         if (localPosition.x < slotX1 || localPosition.x > slotX2) {
            localPosition.y = bottom;
         }
      }

      // cable top boundary
      if (localPosition.y < top)           localPosition.y = top;

      // left and right boundaries
      if (localPosition.x < left)          localPosition.x = left;
      else if (localPosition.x > right)    localPosition.x = right;
      return localPosition;
   }
   #endregion

   /// <summary>
   /// A 10-second charge with a lamp every 10/3, about 3.33, seconds. The looping electricity sound
   /// is stopped later by OnChargeComplete or Terminate.
   /// </summary>
   void ChargeStart() {
      chargeTime = 10;
      chargeRate = chargeTime/3;
      lightIndex = 0;
      nextLight = World.time+chargeRate;
      nextCharge = World.time+chargeTime;
      world.audioManager.Play("crash_03");
      world.audioManager.Play("electricity_02", null, true);
   }
   /// <summary>
   /// Lamps turn red at about 3.33, 6.67, 10 and 13.33 seconds, which needs at least four lights.
   /// After the fourth, lightIndex is 4, every lamp turns green and completion is scheduled 2
   /// seconds later on Time.time, the clock OnChargeComplete checks.
   /// </summary>
   public void OnCharge() {
      if (World.time >= nextLight) {
         nextLight = World.time+chargeRate;
         TurnLightOn(lightIndex, new Color(0.75f, 0.0f, 0.0f, 1));
         lightIndex++;
         if (lightIndex > 3) {
            for (int i = 0; i < lights.Count; i++) {
               TurnLightOn(i, new Color(0.0f, 0.75f, 0.0f, 1));
            }
            phase = Phase.ChargeComplete;
            nextComplete = Time.time+2;
         }
      }
   }
   /// <summary>
   /// If the mission's time is up, this returns on every tick, so the phase stays at
   /// ChargeComplete. Otherwise the task is reported and the transporter is disconnected before
   /// hiding. Achievements are then credited and the rig and popups removed.
   /// </summary>
   public void OnChargeComplete() {
      if (Time.time >= nextComplete) {
         if (world.mission.isTimesUp == true) {
            return;
         }
         world.audioManager.Stop("electricity_02");
         phase = Phase.TaskCompleted;
         status = Status.Completed;
         operation.CompleteTask(Mission.Task.Type.Electricity);

         electricityTransporter.Disconnect(receiver);

         visible = false;
         receiver.visible = false;

         // Other airplane types add 0. The same amount is added to all three power achievement
         // tiers.
         int kilowattHours = 0;
         switch (airplane.type) {
         case Dynamic.Vehicle.Type.Jumbo747:    kilowattHours = 214503;  break;
         case Dynamic.Vehicle.Type.AirbusA380:  kilowattHours = 369000;  break;
         case Dynamic.Vehicle.Type.AirbusA380F: kilowattHours = 402000;  break;
         }
         Data.Preferences.Global.AddAchievementValues(Data.Achievement.Type.ACH_POWER_BRONZE, kilowattHours);
         Data.Preferences.Global.AddAchievementValues(Data.Achievement.Type.ACH_POWER_SILVER, kilowattHours);
         Data.Preferences.Global.AddAchievementValues(Data.Achievement.Type.ACH_POWER_GOLD, kilowattHours);

         RemoveChargeTools();
         world.uiManager.RemovePopupBoxes(gameObject);
      }
   }

   #region AddReception/ChargeTools
   /// <summary>
   /// The trigger box takes its size from localScale while the transform itself keeps unit scale.
   /// The reception is linked back to this minigame and then initialised.
   /// </summary>
   public void AddReception(Vector3 localPosition, Vector3 localRotation, Vector3 localScale) {

      GameObject receptionObj = new GameObject();
      receptionObj.name = "Reception ("+receptionObj.GetHashCode()+")";
      receptionObj.transform.parent = transform;
      receptionObj.transform.localPosition = localPosition;
      receptionObj.transform.localEulerAngles = localRotation;
      receptionObj.transform.localScale = Vector3.one;

      BoxCollider collider = receptionObj.AddComponent<BoxCollider>();
      collider.isTrigger = true;
      collider.center = Vector3.zero;
      collider.size = localScale;

      reception = receptionObj.AddComponent<Reception>();
      reception.world = world;
      reception.body = body;
      reception.minigame = this;
      reception.angularRange = new B2Range(-10, 10);
      reception.Init();
      reception.visible = true;
   }

   public void AddChargeTools() {
      // The rig sits at y=100, apart from the scene; TaskBegin focuses the camera at y=100.5.
      // AddPanel must run before SetupLights, which looks the panel up by name.
      GameObject chargeTools = new GameObject("ChargeTools");
      chargeTools.transform.position = new Vector3(0, 100, 0);
      chargeTools.transform.eulerAngles = new Vector3(0, 0, 0);
      AddPanel();
      AddPlug();
      AddRaycastCube();
      SetupLights();
   }
   /// <summary>
   /// The children are destroyed first, each found through the root, and the root last.
   /// </summary>
   void RemoveChargeTools() {
      RemovePanel();
      RemovePlug();
      RemoveRaycastCube();

      GameObject channel = GameObject.Find("ChargeTools");
      Object.Destroy(channel);
   }
   /// <summary>
   /// Expects children named light_0 to light_(count-1) under the panel's "Lights" object. Each
   /// gets the lamp material set to a dim red that OnCharge later brightens.
   /// </summary>
   void SetupLights() {
      GameObject channel = GameObject.Find("Panel");
      GameObject lightsObj = channel.transform.Find("Lights").gameObject;
      int count = lightsObj.transform.GetChildCount();
      lights = new List<Transform>();
      for (int i = 0; i < count; i++) {
         string element = "light_"+i;
         Transform light = lightsObj.transform.Find(element);
         light.renderer.material = Resources.Load("Materials/Lamp/lamp_material") as Material;
         light.renderer.material.SetColor("_Color", new Color(0.25f, 0.0f, 0.0f, 1.0f));
         lights.Add(light);
      }
   }
   void TurnLightOn(int _index, Color _color) {
      lights[_index].renderer.material.SetColor("_Color", _color);
      world.audioManager.Play("fuel-lighton");
   }

   void AddPanel() {
      GameObject channel = GameObject.Find("ChargeTools");
      Object item = Resources.Load(world.directory+"13ELE_Panel");
      GameObject panel = (GameObject)Instantiate(item);
      panel.name = "Panel";
      panel.transform.parent = channel.transform;
      panel.transform.localPosition = Vector3.zero;
      panel.transform.eulerAngles = new Vector3(0, 180, 0);
   }
   void RemovePanel() {
      GameObject channel = GameObject.Find("ChargeTools");
      GameObject panel = channel.transform.Find("Panel").gameObject;
      Object.Destroy(panel);
   }

   void AddPlug() {
      GameObject channel = GameObject.Find("ChargeTools");
      Object item = Resources.Load(world.directory+"13ELE_Pipe");
      GameObject plug = (GameObject)Instantiate(item);
      plug.name = "Plug";
      plug.transform.parent = channel.transform;
      // The plug starts at (-0.05,-0.2), outside the slot band and below -0.10, so it begins
      // outside the slot.
      plug.transform.localPosition = new Vector3(-0.05f, -0.2f, 0.00f);
      plug.transform.eulerAngles = new Vector3(0, 180, 0);
      // This collider is the target of the press raycast in OnUpLocatePlug.
      BoxCollider collider = plug.AddComponent<BoxCollider>();
      collider.center = new Vector3(0, 0.55f, 0);
      collider.size = new Vector3(0.1f, 0.65f, 0.1f);
   }
   void RemovePlug() {
      GameObject channel = GameObject.Find("ChargeTools");
      GameObject plug = channel.transform.Find("Plug").gameObject;
      Object.Destroy(plug);
   }

   void AddRaycastCube() {
      GameObject channel = GameObject.Find("ChargeTools");
      GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
      cube.name = "RaycastCube";
      cube.transform.parent = channel.transform;
      cube.transform.localPosition = Vector3.zero;
      cube.transform.localEulerAngles = new Vector3(-90, 0, 0);
      // Zero thickness and alpha 0 make the cube an invisible plane that serves only as the
      // surface for drag raycasts.
      cube.transform.localScale = new Vector3(2, 0, 2);
      cube.renderer.material.shader = Shader.Find("Transparent/Diffuse");
      cube.renderer.material.color = new Color(1, 1, 1, 0);
   }
   void RemoveRaycastCube() {
      GameObject channel = GameObject.Find("ChargeTools");
      GameObject cube = channel.transform.Find("RaycastCube").gameObject;
      Object.Destroy(cube);
   }
   #endregion

   #region AddWalls/RemoveWalls
   /// <summary>
   /// Builds four box colliders: two long ones (x scale 5) at z -1.5 and 0.3, and two short ones (x
   /// scale 2) turned 90 degrees at x -4.1 and 0.7. All are collected in walls.
   /// </summary>
   public void AddWalls() {
      for (int i = 0; i < 4; i++) {
         GameObject channel = new GameObject();
         channel.name = "walls["+i+"] ("+channel.GetHashCode()+")";
         channel.transform.parent = transform;
         switch (i) {
         case 0:
            channel.transform.localPosition = new Vector3(-1.7f, 0.5f, -1.5f);
            channel.transform.localEulerAngles = new Vector3(0, 0, 0);
            channel.transform.localScale = new Vector3(5, 1, 0.25f);
            break;
         case 1:
            channel.transform.localPosition = new Vector3(-1.7f, 0.5f, 0.3f);
            channel.transform.localEulerAngles = new Vector3(0, 180, 0);
            channel.transform.localScale = new Vector3(5, 1, 0.25f);
            break;
         case 2:
            channel.transform.localPosition = new Vector3(-4.1f, 0.5f, -0.6f);
            channel.transform.localEulerAngles = new Vector3(0, 90, 0);
            channel.transform.localScale = new Vector3(2, 1, 0.25f);
            break;
         case 3:
            channel.transform.localPosition = new Vector3(0.7f, 0.5f, -0.6f);
            channel.transform.localEulerAngles = new Vector3(0, 90, 0);
            channel.transform.localScale = new Vector3(2, 1, 0.25f);
            break;
         }
         BoxCollider collider = channel.AddComponent<BoxCollider>();
         walls.Add(collider);
      }
   }
   public void RemoveWalls() {
      // The count is captured first because the list shrinks; each pass destroys and removes the
      // current first element.
      for (int i = walls.Count, j = 0; j < i; j++) {
         Object.Destroy(walls[0].gameObject);
         walls.Remove(walls[0]);
      }
   }
   #endregion

   public override void TaskBegin() {
      base.TaskBegin();

      // LocatePlug is set before the rig exists, but its input is first read on a later update,
      // after AddChargeTools has run.
      phase = Phase.LocatePlug;
      AddChargeTools();
      world.b2Camera.mode = Capture.B2Camera.Mode.Fixed;
      world.b2Camera.Focus(new Vector3(-0.06f, 100.5f, -0.3f),
                               new Vector3(330, 0, 0), false);
   }

   /// <summary>
   /// Teardown depends on phase. Walking phases remove the human and return control to the
   /// transporter. Plug and charge phases restore the machine menu, stop the loop and remove the
   /// rig. TaskCompleted needs neither, since OnChargeComplete already removed the rig.
   /// </summary>
   public override void Terminate() {
      switch (phase) {
      case Phase.PickUpPlug:
      case Phase.TowardPlugIn:
         world.RemoveHuman();
         world.Control(Dynamic.Vehicle.Type.ElectricityTransporter);
         break;
      case Phase.LocatePlug:
      case Phase.Charge:
      case Phase.ChargeComplete:
         world.uiManager.machineMenu.visible = true;
         world.audioManager.Stop("electricity_02");
         RemoveChargeTools();
         break;
      }
      base.Terminate();
   }
}

}
