/*
 * Base class for a vehicle's working machine. Init binds an Animation component and builds one
 * AnimationState and one MachineAniState slot for each name in m_ClipsNames. AnimationHandle then
 * steps through those clips as a chain, playing each forward or backward at m_AniSpeed scaled by
 * the input sign. Subclasses override the empty hooks (MachineUpdate, control changes, snow
 * clearing, HUD values), and Init must run before any animation call.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
	public class CarMachine : MonoBehaviour {

		public Animation m_Animation;
		public Transform m_AnimateTrm;  //土地機特殊部分 因為 Fork 會移動 而 Camera 是依附於Body (target in car trigger)
		public string[] m_ClipsNames;
		public AnimationState[] m_ClipState;
		public int m_CurrAniIdx;
		public float m_AniSpeed;
		/// <summary>
		/// Clip time recorded on the last AnimationHandle call while the animation was playing;
		/// used to decide where a clip that stopped should settle.
		/// </summary>
		public float m_PrevAniFrame;
		public bool m_Autoback;
		/// <summary>
		/// One state per clip, indexed like m_ClipsNames and m_ClipState.
		/// </summary>
		public MachineAniState[] m_MachineAniState;
		public MinigameBackup m_PlayingMinigame;
		public World world;

		public virtual void Init() {
			world = World.Global;
			// With m_AnimateTrm set, clips are looked up on that transform's Animation; otherwise
			// both fall back to this object, so m_AnimateTrm is never null after Init.
			if (m_AnimateTrm) {
				m_Animation = m_AnimateTrm.animation;
			} else {
				m_Animation = animation;
				m_AnimateTrm = transform;
			}


			// A null name list becomes empty, so the arrays below get length zero instead of
			// throwing.
			if (m_ClipsNames == null) {
				m_ClipsNames = new string[0];
			}

			m_ClipState = new AnimationState[m_ClipsNames.Length];
			m_MachineAniState = new MachineAniState[m_ClipsNames.Length];
			for (int i = 0; i < m_ClipsNames.Length; i++) {
				m_ClipState[i] = m_AnimateTrm.animation[m_ClipsNames[i]];
			}

			// Every clip plays at half speed times the input direction (see PlayAnimation).
			m_AniSpeed = 0.5f;
		}

		public virtual void Reset() {
			m_Autoback = false;
		}

		public virtual void MachineUpdate() {

		}
	

		public virtual void LossControl() {

		}

		public virtual void TakeControl() {

		}


		/// <summary>
		/// Expects m_CurrAniIdx to point at a valid clip. A positive speed moves the current clip
		/// from NORMAL toward FINISHED, a negative one moves it back, and a finished or unstarted
		/// clip hands over to the next or previous clip through ChangeCurrAni.
		/// </summary>
		public virtual void AnimationHandle(float speed) {

			int dir = speed > 0 ? 1 : (speed < 0 ? -1 : 0);

			switch (m_MachineAniState[m_CurrAniIdx]) {
			case MachineAniState.ANI_NORMAL:
				PlayAnimation(speed);
				// 判定指定動作是否已開始
				if (dir > 0) {
					// 開始指定動作
					if (!m_Animation.isPlaying) {
						CrossFade(m_CurrAniIdx);
					}
					ChangeMachineAniState(MachineAniState.ANI_PLAYING);
				} else {
					//換前後的動作
					ChangeCurrAni(dir);
				}
				break;
			case MachineAniState.ANI_PLAYING:
				// Playback stopped while PLAYING: settle by the last recorded frame. For a 2 s
				// clip, a frame of 1.4 is past the 1 s midpoint, so it snaps to the end as
				// FINISHED; 0.6 snaps to 0 as NORMAL.
				if (!m_Animation.isPlaying) {
					// 是否已經進入後半段動作判定
					if (m_PrevAniFrame > m_ClipState[m_CurrAniIdx].length / 2f) {
						//已進入後半段動作
						ChangeMachineAniState(MachineAniState.ANI_FINISHED);
						CrossFade(m_CurrAniIdx);
						SetAniTime(m_ClipState[m_CurrAniIdx].length);
						PlayAnimation(0f);
					} else if (m_PrevAniFrame < m_ClipState[m_CurrAniIdx].length / 2f) {
						//未進入後半段動作 回到一開始動作
						ChangeMachineAniState(MachineAniState.ANI_NORMAL);
						CrossFade(m_CurrAniIdx);
						SetAniTime(0f);
						PlayAnimation(0f);
					} else {
						// 動作在正中間 接著繼續
						CrossFade(m_CurrAniIdx);
						// Exactly at the midpoint the clip resumes from that frame at the current
						// speed.
						SetAniTime(m_PrevAniFrame);
						PlayAnimation(speed);
					}
				} else {
					//開始指定動作
					PlayAnimation(speed);
				}
				break;
			case MachineAniState.ANI_FINISHED:
				PlayAnimation(speed);
				// 判定指定動作是否已開始(反向)
				if (dir < 0) {
					// 開始指定動作
					if (!m_Animation.isPlaying) {
						CrossFade(m_CurrAniIdx);
						SetAniTime(m_ClipState[m_CurrAniIdx].length);
					}
					ChangeMachineAniState(MachineAniState.ANI_PLAYING);
				} else {
					//換前後的動作
					ChangeCurrAni(dir);
				}
				break;
			}

			// Only sampled while playing, so the value from the moment playback stopped survives
			// for the check above.
			if (m_Animation.isPlaying) {
				m_PrevAniFrame = m_ClipState[m_CurrAniIdx].time;
			}
		}

		public virtual void SetAniTime(float time) {
			SetAniTime(m_CurrAniIdx, time);
		}
		public virtual void SetAniTime(int idx, float time) {
			m_ClipState[idx].time = time;
		}

		public virtual void CrossFade(int idx) {
			m_Animation.CrossFade(m_ClipsNames[idx]);
		}

		/// <summary>
		/// The index is clamped to [0, Length-1]. With 3 clips at index 2 and dir +1 the index
		/// stays 2, and nothing is faded.
		/// </summary>
		public virtual void ChangeCurrAni(int dir) {

			if (dir == 0) {
				return;
			}

			int oldAni = m_CurrAniIdx;
			//換動作時 處理前後的動作
			m_CurrAniIdx += dir;
			m_CurrAniIdx = Mathf.Max(m_CurrAniIdx, 0);
			m_CurrAniIdx = Mathf.Min(m_CurrAniIdx, m_ClipsNames.Length - 1);

			if (oldAni == m_CurrAniIdx) {
				return;
			}

			CrossFade(m_CurrAniIdx);

			//轉換動作 若為反向從最後一個動作開始做起 否則從第一個動作
			if (dir < 0) {
				// Moving backward starts the previous clip at its end so it can play in reverse;
				// moving forward keeps the clip's current time.
				SetAniTime(m_ClipState[m_CurrAniIdx].length);
			}

		}

		public virtual void ChangeMachineAniState(MachineAniState state) {
			ChangeMachineAniState(m_CurrAniIdx, state);
		}

		public virtual void ChangeMachineAniState(int idx, MachineAniState state) {
			m_MachineAniState[idx] = state;
		}

		public virtual void PlayAnimation(float dir) {
			PlayAnimation(m_CurrAniIdx, dir);
		}
		/// <summary>
		/// With m_AniSpeed 0.5, dir -1 gives speed -0.5 (reverse) and 0 freezes the clip.
		/// </summary>
		public virtual void PlayAnimation(int idx, float dir) {

			//PLayAni
			m_ClipState[idx].speed = m_AniSpeed * dir;
		}

		public virtual void AutobackStart() {
			m_Autoback = true;
		}

		public virtual void AutobackFinish() {
			m_Autoback = false;
		}

		/// <summary>
		/// Drives the chain backward one step per call and clears the flag once the first clip is
		/// back in NORMAL.
		/// </summary>
		public virtual void AutobackUpdate() {
			AnimationHandle(-1f);
			if (m_MachineAniState[0] == MachineAniState.ANI_NORMAL) {
				AutobackFinish();
			}
		}

		public virtual bool CanReleaseMachine() {
			return false;
		}

		public virtual void SetMinigame(MinigameBackup game) {
			m_PlayingMinigame = game;
		}

		public virtual void ReleaseMinigame() {
			SetMinigame(null);
			MachineRelease();
		}

		public virtual void MachineInit() {

		}

		public virtual void MachineRelease() {

		}

		/// <summary>
		/// Defaults shown on the HUD when a subclass has nothing to report; the Snow subclasses
		/// call these when they have no snow plane.
		/// </summary>
		public virtual string GetMachineValue(int id = 1) {
			return "-";
		}

		public virtual float GetMachinePercentage() {
			return -1f;
		}

	}
}
