/*
 * Runs the de-icing minigame for the Deice vehicle against an airplane. Init sizes a receiver box
 * by aircraft type and attaches the airplane's ice object with its colliders off. TaskBegin enters
 * the Deice phase. OnUpdate then turns held keys into three smoothed driver values, and
 * OnFixedConnected turns those values into rigidbody motion on the vehicle's slewing base, base
 * arm and extend arm. Progress comes from how many children the ice object still has. At 80% the
 * vehicle is moved to a receiver corner and the Invert phases drive each part back to a fixed pose
 * in order; the last phase either completes the task or disconnects.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Airport2015.Data;
using Airport2015.Data.XML;
using Manager = Airport2015.Data.XML.Manager;
using Airport2015.Gameplay.Audio;
using Airport2015.Gameplay.Dynamic;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.UI.Dialog;

namespace Airport2015.Gameplay.Minigame {
	public class Deice : global::Airport2015.Gameplay.Minigame.Base {

		/// <summary>
		/// In normal play the phases run in declared order. DeiceInvertBackward is set only inside
		/// DeiceBackward and is replaced before that method returns. None means no task is running.
		/// </summary>
		public enum Phase {
			None = 0,
			Deice,
			DeiceInvertBackward,
			DeiceInvertStartAtBaseArm,
			DeiceInvertExtendArm,
			DeiceInvertBaseArm,
			DeiceInvertSlewingBase,
			TaskCompleted
		}

		private float acceleration;
		private float deceleration;

		/// <summary>
		/// Each value stays within [-1, 1]. GetInput writes it, and the fixed-step movers multiply
		/// it into a speed.
		/// </summary>
		public float slewingBaseValue = 0f;
		public float baseArmValue = 0f;
		public float extendArmValue = 0f;

		public float slewingBaseMaxSpeed;
		public float baseArmMaxSpeed;
		public float extendArmMaxSpeed;

		/// <summary>
		/// Counts the ice children that are left against the count taken when the ice was spawned.
		/// For example, with maxIce 40 and 10 children left, this gives 100 - 25 = 75.
		/// </summary>
		private float percentage {
			get {
				return ((100.0f - ((float)iceObj.transform.childCount / (float)maxIce) * 100.0f));
			}
		}

		private GameObject iceObj = null;
		private int maxIce = 0;

		/// <summary>
		/// Pump reading shown in the info box and used for the spray pitch. It is held between 50
		/// and maxPump.
		/// </summary>
		private float pumpNum = 0.0f;
		private float maxPump = 0.0f;

		/// <summary>
		/// DeiceBackward sets this to zero. CheckResetTime lowers it during the Invert phases, and
		/// each Invert step does nothing once it is negative.
		/// </summary>
		private float resetTimer = 0.0f;
		private Phase _phase = Phase.None;

		public Phase phase {
			get {
				return _phase;
			}
			// Every assignment shows a hint keyed by vehicle type and phase, so a method that sets
			// the phase twice shows two hints.
			set {
				Debug.Log("Phase[" + value + "] (" + name + ")");

				_phase = value;

				if (Preferences.Global.hintEnabled) {
					string key = Vehicle.Type.Deice.ToString() + "_" + _phase.ToString();
					world.uiManager.AddDialogBox(global::Airport2015.Gameplay.UI.Dialog.Box.Alignment.Right, Manager.Global.ReadHint(key));
				}
			}
		}

		public override bool visible {
			get {
				return _visible;
			}
			set {
				// Showing the minigame is refused while the airplane is still marshalling. A timed
				// message is shown instead and the stored value is forced to false.
				if (value == true && airplane != null) { // 飛機已讀條件還沒達標
					if (airplane.isMarshalling == true) {
						global::Airport2015.Gameplay.UI.Dialog.Message message = new global::Airport2015.Gameplay.UI.Dialog.Message(
						global::Airport2015.Gameplay.UI.Dialog.Message.Emotion.Gentle,
						Manager.Global.localization["Popup_FollowmeFirst"],
						5.0f,
						global::Airport2015.Gameplay.UI.Dialog.Message.EventType.Timer);

						world.uiManager.AddDialogBox(global::Airport2015.Gameplay.UI.Dialog.Box.Alignment.Left, new List<global::Airport2015.Gameplay.UI.Dialog.Message>() {
						message
					});

						value = false;
					}
				}

				_visible = value;
			}
		}

		public override bool isVisible {
			get {
				// The minigame counts as shown only if it is flagged visible and the world's
				// current vehicle is a Deice vehicle.
				if (visible == false)
					return false;

				if (world.vehicle == null) // 未有車輛
					return false;

				if (world.vehicle.type != Vehicle.Type.Deice)
					return false;

				return true;
			}
		}

		protected global::Airport2015.Gameplay.Dynamic.Deice deice {
			get {
				// This looks up the vehicle again on every access. The as-cast gives null when the
				// found vehicle is not the dynamic Deice type.
				return world.FindVehicle(Vehicle.Type.Deice) as global::Airport2015.Gameplay.Dynamic.Deice;
			}
		}

		public override void Awake() {
			// base.Awake()是呼叫父類別的Awake()，確保父類別也被初始化
			base.Awake();

			_phase = Phase.None;
		}

		public override void Init() {
			//基礎初始化 Init(), 確保父類別的初始化邏輯已經執行
			base.Init();

			pumpNum = 50f;
			slewingBaseMaxSpeed = 0.45f;
			baseArmMaxSpeed = 0.15f;
			extendArmMaxSpeed = 0.15f;
			// Sets the width and depth of the receiver box. It is 30 for the A380 types, 15 for
			// the 737 and the C550, and 24 for all others.
			float channelWidth = 24f; // 依機型設定 channelWidth
			switch (operation.vehicleType) {
					case Vehicle.Type.AirbusA380:
					case Vehicle.Type.AirbusA380F:
						channelWidth = 30f;
						break;
					case Vehicle.Type.Jumbo747:
						channelWidth = 24f;
						break;
					case Vehicle.Type.Jumbo737:
						channelWidth = 15f;
						break;
					case Vehicle.Type.JetC550:
						channelWidth = 15f;
						break;
					default:
						channelWidth = 24f;
						break;
			}
			// The receiver is a square box that is channelWidth on each side and 6 high, raised by
			// 1. DeiceBackward later uses its collider bounds for the corner positions.
			AddReceiver(new Vector3(0, 1f, 0), Vector3.zero, new Vector3(channelWidth, 6f, channelWidth), Vehicle.Type.Deice, new B2Range(float.NaN, float.NaN));

			AddFixedAnchor(new Vector3(0, 0, 0), new Vector3(0, 0, 0));
			AddAdjustAnchor(new Vector3(0, 0, 0), new Vector3(0, 0, 0));

			//產生冰塊物件
			AddIce();

			// The minigame starts hidden; the visible setter decides later whether it may be
			// shown.
			visible = false;
		}

		public override void OnDraw() {
			return;
		}

		public override void OnFixedUpdate() {
			base.OnFixedUpdate();
		}

		protected override void OnFixedConnected() {
		
			// 階段邏輯, states
			switch (phase) {
				case Phase.Deice:
					InfoBoxFixedUpdate();
					SlewingBaseYaw(); // 操控底盤轉動
					BaseArmYaw(); // 操控手臂轉動
					ExtendArm(); // 操控長臂伸縮
					OnDeice(); // 檢查是否結束除冰
					break;
				case Phase.DeiceInvertStartAtBaseArm:
					OnDeiceInvertStartAtBaseArm();
					break;
				case Phase.DeiceInvertExtendArm:
					OnDeiceInvertExtendArm();
					break;
				case Phase.DeiceInvertBaseArm:
					OnDeiceInvertBaseArm();
					break;
				case Phase.DeiceInvertSlewingBase:
					OnDeiceInvertSlewingBase();
					break;
			}

			// 階段結尾部分的ResetTimer
			switch (phase) {
				case Phase.DeiceInvertStartAtBaseArm:
				case Phase.DeiceInvertExtendArm:
				case Phase.DeiceInvertBaseArm:
				case Phase.DeiceInvertSlewingBase:
					CheckResetTime();
					break;
			}

			FrontArm();

			SoundPitch();
			SoundPlay();
		}

		public override void OnUpdate() {
			base.OnUpdate();

			// Input is read only while connected and in the Deice phase. During the Invert phases
			// the arms move only by code.
			if (status == Status.Connected) {
				switch (phase) {
					case Phase.Deice:
						GetInput();
						break;
				}
			}

			return;
		}

		public override void TaskBegin() {
			Debug.Log("Task (Deice) Begin");

			phase = Phase.Deice;
		}

		public void AddIce() {
			Airplane airplane = receiver.minigame.vehicle as Airplane;

			if (airplane == null)
				return;

			// An ice object left on the airplane is reused instead of spawning a new one. This
			// path returns before maxIce is set.
			if (airplane.transform.FindChild("Ice") != null) {
				iceObj = airplane.transform.FindChild("Ice").gameObject;
				return;
			}

			string str = string.Empty;

			switch (operation.vehicleType) {
				case Vehicle.Type.AirbusA380:
				case Vehicle.Type.AirbusA380F:
				str = world.directory + "Ice_380";
				break;
				case Vehicle.Type.JetC550:
				str = world.directory + "Ice_550";
				break;
				case Vehicle.Type.Jumbo737:
				str = world.directory + "Ice_737";
				break;
				case Vehicle.Type.Jumbo747:
				str = world.directory + "Ice_747";
				break;
			}

			iceObj = (GameObject)Instantiate(Resources.Load(str));
			iceObj.name = "Ice";
			iceObj.transform.parent = airplane.transform;
			iceObj.transform.localPosition = Vector3.zero;
			iceObj.transform.localEulerAngles = Vector3.zero;

			// The number of children at spawn time is the 100% reference for percentage.
			maxIce = iceObj.transform.childCount;

			// The ice colliders start off, so particles cannot hit the ice until something turns
			// them back on.
			SetIceEnable(false);
		}

		public void SetIceEnable(bool _visible) {
			for (int i = 0; i < iceObj.transform.childCount; i++) {
				if (iceObj.transform.GetChild(i) == null)
					continue;

				if (iceObj.transform.GetChild(i).collider == null)
					continue;

				iceObj.transform.GetChild(i).collider.enabled = _visible;
			}
		}

		/// <summary>
		/// 除冰階段中的infoBox，顯示除冰的百分比及機械的壓力數值(除冰板塊才會顯示)
		/// </summary>
		public void InfoBoxFixedUpdate() {
			//顯示除冰百分比到資訊盒
			int value = Mathf.FloorToInt(percentage * 1.2f);
			// The shown value is scaled by 1.2. For example, at 75% cleared it shows floor(90.0) =
			// 90%.
			world.uiManager.infoBoxes[0].infoBoxString = Manager.Global.localization["InfoBox_Deice_ClearedPercentage"] + "\n" + value + "%";

			// 顯示壓力值到資訊盒
			maxPump = 109;

			// The pump ceiling is 109 by default and rises to 220 once the Deice machine level is
			// 3 or higher.
			int deiceLV = Preferences.Global.machineLevels["Deice"];

			if (deiceLV >= 3)
				maxPump = 220;

			// The pump rises by one fixed step of time while the gun emits and falls by the same
			// amount while it does not. It is then clamped to [50, maxPump].
			if (deice.gun.emit == true)
				pumpNum += Time.fixedDeltaTime;
			else if (deice.gun.emit == false)
				pumpNum -= Time.fixedDeltaTime;

			if (pumpNum < 50)
				pumpNum = 50;

			if (pumpNum > maxPump)
				pumpNum = maxPump;

			world.uiManager.infoBoxes[1].infoBoxString = Manager.Global.localization["InfoBox_Deice_Pump"] + "\n" + Mathf.CeilToInt(pumpNum);
		}

		/// <summary>
		/// 除冰板塊的 input control
		/// </summary>
		public void GetInput() {
			// Slewing Base Controls
			float value = world.b2Input.values[Key.Right] - world.b2Input.values[Key.Left];
			// Each control follows the same pattern. With no key held, the value moves toward zero
			// by Time.fixedDeltaTime, and it snaps to zero if the step would pass zero. For
			// example, 0.01 with a step of 0.02 becomes 0. While a key is held, the value moves by
			// the same step in the key's direction and is then clamped to [-1, 1].
			float delta = slewingBaseValue == 0 ? 0.0f : -Mathf.Sign(slewingBaseValue) * Time.fixedDeltaTime;
			delta = Mathf.Abs(delta) > Mathf.Abs(slewingBaseValue) ? -slewingBaseValue : delta;
			slewingBaseValue += Mathf.Round(Mathf.Abs(value)) < 1.0f ? delta : Mathf.Sign(value) * Time.fixedDeltaTime;
			slewingBaseValue = Mathf.Clamp(slewingBaseValue, -1.0f, 1.0f);

			// Base Arm Controls
			value = world.b2Input.values[Key.Up] - world.b2Input.values[Key.Down];
			delta = baseArmValue == 0 ? 0.0f : -Mathf.Sign(baseArmValue) * Time.fixedDeltaTime;
			delta = Mathf.Abs(delta) > Mathf.Abs(baseArmValue) ? -baseArmValue : delta;
			baseArmValue += Mathf.Round(Mathf.Abs(value)) < 1.0f ? delta : Mathf.Sign(value) * Time.fixedDeltaTime;
			baseArmValue = Mathf.Clamp(baseArmValue, -1.0f, 1.0f);

			// Extend Arm Controls
			value = world.b2Input.values[Key.Up_Device] - world.b2Input.values[Key.Down_Device];
			delta = extendArmValue == 0 ? 0.0f : -Mathf.Sign(extendArmValue) * Time.fixedDeltaTime;
			delta = Mathf.Abs(delta) > Mathf.Abs(extendArmValue) ? -extendArmValue : delta;
			extendArmValue += Mathf.Round(Mathf.Abs(value)) < 1.0f ? delta : Mathf.Sign(value) * Time.fixedDeltaTime;
			extendArmValue = Mathf.Clamp(extendArmValue, -1.0f, 1.0f);

			// The gun emits only while Shoot is held. This emit flag also drives the pump reading.
			if (world.b2Input.GetKey(Key.Shoot))
				deice.gun.emit = true;
			else
				deice.gun.emit = false;
		}

		/// <summary>
		/// 底盤轉動
		/// </summary>
		public void SlewingBaseYaw() {
			if (deice.slewingBase.rigidbody == null)
				return;

			// The speed multiplier grows with the machine level. For example, level 3 gives 1.5 +
			// 0.6 = 2.1.
			deice.slewingBase.rigidbody.angularVelocity = deice.slewingBase.up * slewingBaseValue * (1.5f + (Preferences.Global.machineLevels["Deice"]/5f));
		}

		/// <summary>
		/// 手臂轉動
		/// </summary>
		public void BaseArmYaw() {
			if (deice.baseArm.rigidbody == null)
				return;

			deice.baseArm.rigidbody.angularVelocity = deice.baseArm.right * -baseArmValue * (1.5f + (Preferences.Global.machineLevels["Deice"]/5f));
		}

		/// <summary>
		/// 延伸段伸縮
		/// </summary>
		public void ExtendArm() {
			if (deice.extendArm.rigidbody == null)
				return;

			deice.extendArm.rigidbody.velocity = deice.extendArm.forward * extendArmValue * (1.5f + (Preferences.Global.machineLevels["Deice"]/5f));
		}

		/// <summary>
		/// 歸回鎖定最前面的三角架懸空的角度
		/// </summary>
		public void FrontArm() {
			if (deice.frontArm.rigidbody == null)
				return;

			// Zeroes the x rotation every fixed step and keeps the y and z rotation. This runs in
			// every connected phase.
			deice.frontArm.transform.eulerAngles = new Vector3(0, deice.frontArm.transform.eulerAngles.y, deice.frontArm.transform.eulerAngles.z);
		}

		public void SoundPlay() {
			switch (phase) {
				case Phase.Deice:
					// The looped sounds start on a key press when they are not already playing.
					// They stop only after every key in their group has been released.
					if (world.audioManager.IsPlaying("mechanical_02", deice.transform.root) == false) { //底盤手臂轉動聲
						if (world.b2Input.GetKeyDown(Key.Left) || world.b2Input.GetKeyDown(Key.Right) || world.b2Input.GetKeyDown(Key.Up) || world.b2Input.GetKeyDown(Key.Down))
							world.audioManager.Play("mechanical_02", deice.transform.root, true, 128);
					}
					else if (world.b2Input.GetKey(Key.Left) == false && world.b2Input.GetKey(Key.Right) == false && world.b2Input.GetKey(Key.Up) == false && world.b2Input.GetKey(Key.Down) == false) {
						world.audioManager.Stop("mechanical_02", deice.transform.root);
					}

					if (world.audioManager.IsPlaying("mechanical_03", deice.transform.root) == false) { //手臂伸長聲
						if (world.b2Input.GetKeyDown(Key.Up) || world.b2Input.GetKeyDown(Key.Down))
							world.audioManager.Play("mechanical_03", deice.transform.root, true, 128);
					}
					else if (world.b2Input.GetKey(Key.Up) == false && world.b2Input.GetKey(Key.Down) == false) {
						world.audioManager.Stop("mechanical_03", deice.transform.root);
					}

					if (world.audioManager.IsPlaying("spray_03", deice.transform.root) == false) { //噴灑聲
						if (world.b2Input.GetKeyDown(Key.Shoot))
							world.audioManager.Play("spray_03", deice.transform.root, true, 128);
					}
					else if (world.b2Input.GetKey(Key.Shoot) == false) {
						world.audioManager.Stop("spray_03", deice.transform.root);
					}
					break;
					// During the Invert steps the sounds are started without looping on every
					// fixed step.
					case Phase.DeiceInvertStartAtBaseArm:
					world.audioManager.Play("mechanical_02", deice.transform.root, false, 128); //底盤手臂轉動聲
					break;
					case Phase.DeiceInvertExtendArm:
					world.audioManager.Play("mechanical_03", deice.transform.root, false, 128); //手臂伸長聲
					break;
					case Phase.DeiceInvertBaseArm:
					world.audioManager.Play("mechanical_02", deice.transform.root, false, 128); //底盤手臂轉動聲
					break;
					case Phase.DeiceInvertSlewingBase:
					world.audioManager.Play("mechanical_02", deice.transform.root, false, 128); //底盤手臂轉動聲
					break;
			}
		}

		/// <summary>
		/// 控制聲音的音調隨對應速度變化
		/// </summary>
		public void SoundPitch() {
			Sound _sound = world.audioManager.Find("mechanical_03", deice.transform.root);
			float _pitch;

			if (_sound != null) {
				_pitch = Mathf.Abs(deice.extendArmValue);
				world.audioManager.SetPitch(_sound, _pitch);
			}

			_sound = world.audioManager.Find("mechanical_02", deice.transform.root);
			if (_sound != null) {
				// The pitch follows the vehicle's own driver values, not the values in this class.
				_pitch = Mathf.Abs(deice.baseArmValue + deice.slewingBaseValue);
				world.audioManager.SetPitch(_sound, _pitch);
			}

			_sound = world.audioManager.Find("spray_03", deice.transform.root);
			if (_sound != null) {
				_pitch = Mathf.Abs(pumpNum / maxPump);
				world.audioManager.SetPitch(_sound, _pitch);
			}
		}

		/// <summary>
		/// 是否結束除冰機板塊，除冰超過80%啟動自動收回成功除冰
		/// </summary>
		public void OnDeice() {
			// Once 80% is reached, spraying stops and the return sequence starts. From then on,
			// input and clearing are no longer updated.
			if (percentage >= 80f) {
				deice.status = Vehicle.Status.Normal;

				DeiceBackward();

				deice.gun.emit = false;
			}
		}

		/// <summary>
		/// 傳送回到起始點，並開始回到起始狀態
		/// </summary>
		public void DeiceBackward() {
			phase = Phase.DeiceInvertBackward;

			List<Vector3> coords = new List<Vector3>();
			Vector3 minCoord = Vector3.zero;
			float distance = 0.0f;
			Vector3 coord;

			coord = Vector3.zero;
			// Builds the four corners of the receiver bounds on the horizontal plane, at the
			// vehicle's current height.
			coord.x = receiver.transform.position.x - receiver.collider.bounds.extents.x;
			coord.y = deice.transform.position.y;
			coord.z = receiver.transform.position.z - receiver.collider.bounds.extents.z;
			coords.Add(coord);

			coord = Vector3.zero;
			coord.x = receiver.transform.position.x + receiver.collider.bounds.extents.x;
			coord.y = deice.transform.position.y;
			coord.z = receiver.transform.position.z + receiver.collider.bounds.extents.z;
			coords.Add(coord);

			coord = Vector3.zero;
			coord.x = receiver.transform.position.x + receiver.collider.bounds.extents.x;
			coord.y = deice.transform.position.y;
			coord.z = receiver.transform.position.z - receiver.collider.bounds.extents.z;
			coords.Add(coord);

			coord = Vector3.zero;
			coord.x = receiver.transform.position.x - receiver.collider.bounds.extents.x;
			coord.y = deice.transform.position.y;
			coord.z = receiver.transform.position.z + receiver.collider.bounds.extents.z;
			coords.Add(coord);

			// Picks the corner closest to the vehicle and moves the vehicle there directly. For
			// example, from (1, 0, 9) with extents 10 around the origin, the corner (-10, y, 10)
			// is the closest.
			minCoord = coords[0];
			distance = Vector3.Distance(coords[0], deice.transform.position);

			foreach (Vector3 temp in coords) {
					float tempDistance = Vector3.Distance(temp, deice.transform.position);
					if (distance > tempDistance) {
							distance = tempDistance;
							minCoord = temp;
					}
			}

			deice.transform.position = minCoord;
			resetTimer = 0f;

			// Going straight on to the first Invert step means DeiceInvertBackward never reaches
			// OnFixedConnected.
			phase = Phase.DeiceInvertStartAtBaseArm;
		}

		/// <summary>
		/// 傳送回到起始點時所執行的歸回方法
		/// </summary>
		public void OnDeiceInvertBackwardCompleted() {
			phase = Phase.DeiceInvertStartAtBaseArm;
		}

		/// <summary>
		/// 歸回到插座
		/// </summary>
		public void OnDeiceInvertStartAtBaseArm() {
			if (resetTimer < 0.0f)
				return;

			// Turns the base arm until its pitch relative to the slewing base is within 0.1
			// degrees of -45. The check is signed, so any negative difference also moves on.
			float value = Mathf.DeltaAngle(deice.baseArm.eulerAngles.x - deice.slewingBase.eulerAngles.x, -45.0f);

			if (value > 0.1f)
				deice.baseArm.rigidbody.angularVelocity = deice.baseArm.right * Mathf.Sign(value) * 1.0f;
			else
				phase = Phase.DeiceInvertExtendArm;
		}

		/// <summary>
		/// 回復伸縮段的原始距離
		/// </summary>
		public void OnDeiceInvertExtendArm() {
			if (resetTimer < 0.0f)
				return;

			// Because the value is an absolute z distance, the sign is always positive. The extend
			// arm therefore always moves backward at speed 1 until it is within 0.5 of the base
			// arm. It is then frozen in place.
			float value = (Mathf.Abs(deice.extendArm.position.z - deice.baseArm.position.z));

			if (Mathf.Abs(value) > 0.5f)
				deice.extendArm.rigidbody.velocity = deice.extendArm.forward * -Mathf.Sign(value) * 1.0f;
			else {
				phase = Phase.DeiceInvertBaseArm;
				deice.extendArm.rigidbody.constraints = RigidbodyConstraints.FreezePosition;
			}
		}

		/// <summary>
		/// 回到除冰機平台
		/// </summary>
		public void OnDeiceInvertBaseArm() {
			if (resetTimer < 0.0f)
				return;

			// Turns the base arm to -18 degrees relative to the slewing base. It then freezes the
			// arm's rotation so the next step cannot move it.
			float value = Mathf.DeltaAngle(deice.baseArm.eulerAngles.x - deice.slewingBase.eulerAngles.x, -18.0f);

			if (Mathf.Abs(value) > 0.1f)
				deice.baseArm.rigidbody.angularVelocity = deice.baseArm.right * Mathf.Sign(value) * 1.0f;
			else {
				phase = Phase.DeiceInvertSlewingBase;
				deice.baseArm.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			}
		}

		/// <summary>
		/// 回復身體角度
		/// </summary>
		public void OnDeiceInvertSlewingBase() {
			if (resetTimer < 0.0f)
				return;

			// Turns the slewing base back until its yaw matches the body of the vehicle.
			float value = Mathf.DeltaAngle(deice.slewingBase.eulerAngles.y - deice.body.eulerAngles.y, 0.0f);

			if (Mathf.Abs(value) > 0.1f)
				deice.slewingBase.rigidbody.angularVelocity = deice.slewingBase.up * Mathf.Sign(value) * 1.0f;
			else {
				// Completes the task only when no ice is left. Otherwise the minigame goes idle
				// and disconnects without completing.
				if (iceObj.transform.childCount <= 0)
					OnDeiceFinish();
				else {
					phase = Phase.None;

					deice.Disconnect(receiver);
				}
			}
		}

		/// <summary>
		/// 檢查復歸時間是否超過時間上限，超過時間上限會強制中斷動畫歸位
		/// </summary>
		public void CheckResetTime() {
			// Runs in all four Invert phases, and it calls OnDeiceFinish as soon as the timer
			// drops below zero.
			resetTimer -= Time.fixedDeltaTime;

			if (resetTimer < 0.0f) {
				OnDeiceFinish();
			}
		}

		/// <summary>
		/// 收回除冰機動畫完成所做的事情 1. 狀態為板塊結束狀態 2. 呼叫除冰機運作結束。
		/// </summary>
		public void OnDeiceFinish() {
			// When the mission's time is up, nothing is completed and the phase and status are
			// left unchanged.
			if (world.mission.isTimesUp)
				return;

			phase = Phase.TaskCompleted;
			status = Status.Completed;

			operation.CompleteTask(Task.Type.Deice);

			// ResetRigidbody
			deice.slewingBase.rigidbody.constraints = RigidbodyConstraints.None;
			// Clears the freezes set by the Invert steps so the arm can move again after the
			// reset.
			deice.baseArm.rigidbody.constraints = RigidbodyConstraints.None;
			deice.extendArm.rigidbody.constraints = RigidbodyConstraints.None;
			deice.frontArm.rigidbody.constraints = RigidbodyConstraints.None;

			deice.Disconnect(receiver);
			visible = false;
			receiver.visible = false;

			// ResetArm
			deice.ResetArm();
		}
	}
}
