/*
 * Draws a level-map marker that toggles when pressed and shows a lock icon while its mission is
 * not fully available. It starts transparent, and Tweening changes alpha or size each fixed step
 * until nextTween passes. NextTween then snaps to the end values and removes the first entry from
 * the tween and delay queues. OnUp hit-tests a click or touch start against the marker's bounds,
 * flips its Up/Down status and sends OnToggleUp or OnToggleDown to callbackObj.
 */
using Airport2015.Data;
using Airport2015.Gameplay.Mission;
using System;
using UnityEngine;

namespace Airport2015.Gameplay.UI.LevelMap
{
	public class Mark : Toggle
	{
		public Texture2D lockOn;
		public Vector3 worldPoint;
		/// <summary>
		/// OnDraw calls IsAllOperationAvailable on this with no null check, so it must be assigned
		/// before the marker becomes visible.
		/// </summary>
		public Base mission;
		
		public Mark()
		{
		}
		
		public override void Init()
		{
			base.Init();
			// Starts fully transparent so a FadeIn tween has something to raise towards 1.
			this.alpha = 0f;
			this.lockOn = (Resources.Load("UI/LevelMap/lock") as Texture2D);
		}
		
		public override void OnDraw()
		{
			base.OnDraw();
			if (!this.isVisible)
			{
				return;
			}
			Rect rect = new Rect(this.x + this.offset.x, this.y + this.offset.y, this.width, this.height);
			rect = MultipleScreens.Rescale(rect, false);
			// RotateAroundPivot changes GUI.matrix, so the matrix is saved here and restored after
			// EndGroup to keep the rotation off later controls.
			Matrix4x4 matrix = GUI.matrix;
			if (this.rotation != 0f)
			{
				GUIUtility.RotateAroundPivot(this.rotation, MultipleScreens.Rescale(this.center, false));
			}
			GUI.BeginGroup(rect);
			GUI.color = ((!GUI.enabled) ? new Color(0.5f, 0.5f, 0.5f, 2f) : new Color(1f, 1f, 1f, this.alpha));
			// Puts the lock in the lower-right quarter of the group: for an 80x80 marker it is a
			// 40x40 rect at (40,40).
			rect = new Rect(this.width * 0.5f, this.height * 0.5f, this.width * 0.5f, this.height * 0.5f);
			rect = MultipleScreens.Rescale(rect, false);
			if(!this.mission.IsAllOperationAvailable())
				GUI.DrawTexture(rect, this.lockOn);
			GUI.EndGroup();
			GUI.matrix = matrix;
		}
		
		protected override void Tweening()
		{
			if (this.tween.Contains("FadeIn"))
			{
				// Fades at 2 per second, so going from 0 to 1 takes about 0.5 s; NextTween sets
				// the exact end value.
				this.alpha += 2f * Time.fixedDeltaTime;
			}
			if (this.tween.Contains("FadeOut"))
			{
				this.alpha -= 2f * Time.fixedDeltaTime;
			}
			if (this.tween.Contains("Drop"))
			{
				// Shrinks both axes by 160 units per second; NextTween then fixes the size at
				// 80x80.
				this.size -= new Vector2(160f, 160f) * Time.fixedDeltaTime;
			}
			// The per-step effects above keep running until Time.time reaches nextTween.
			if (Time.time < this.nextTween)
			{
				return;
			}
			this.NextTween();
		}
		
		protected override void OnUp()
		{
			Rect rect = Rect.MinMaxRect(this.left, this.top, this.right, this.bottom);
			rect = MultipleScreens.Rescale(rect, false);
			// (-1,-1) is outside any on-screen rect, so when no press began this frame the
			// Contains test below fails.
			Vector2 vector = new Vector2(-1f, -1f);
			switch (this.world.platform)
			{
			case Platform.PC:
				if (this.world.b2Input.GetMouseButtonDown(0))
				{
					vector = this.world.b2Input.mousePosition;
					// Input positions count y from the bottom and GUI rects count it from the top,
					// so y is flipped; with a 1080-high screen, y 1000 becomes 80.
					vector.y = (float)Screen.height - vector.y;
				}
				break;
			case Platform.Mobile:
				if (this.world.b2Input.GetTouchBegan(out this.fingerId))
				{
					Touch touch = this.world.b2Input.FindTouch(this.fingerId);
					vector = touch.position;
					vector.y = (float)Screen.height - vector.y;
				}
				break;
			}
			if (!rect.Contains(vector))
			{
				return;
			}
			// Each press flips the state; releases are not looked at.
			switch (this.status)
			{
			case Button.Status.Up:
				this.status = Button.Status.Down;
				break;
			case Button.Status.Down:
				this.status = Button.Status.Up;
				break;
			}
			if (this.callbackObj != null)
			{
				switch (this.status)
				{
				case Button.Status.Up:
					Debug.Log(string.Concat(new string[]
					{
						"SendMessage (",
						base.name,
						") -> OnToggleUp (parameter: ",
						this.label,
						") (",
						this.callbackObj.name,
						")"
					}));
					this.callbackObj.SendMessage("OnToggleUp", this.label);
					break;
				case Button.Status.Down:
					Debug.Log(string.Concat(new string[]
					{
						"SendMessage (",
						base.name,
						") -> OnToggleDown (parameter: ",
						this.label,
						") (",
						this.callbackObj.name,
						")"
					}));
					this.callbackObj.SendMessage("OnToggleDown", this.label);
					break;
				}
			}
			// The click sound plays on every hit, even when there is no callbackObj.
			this.world.audioManager.Play("ui_click", null, false,128);
		}
		
		/// <summary>
		/// Snaps every tween named in the current tween string to its end value, then drops the
		/// head of tweens and delays. It reads delay after the removal to schedule the next step.
		/// </summary>
		protected virtual void NextTween()
		{
			if (this.tween.Contains("FadeIn"))
			{
				this.alpha = 1f;
			}
			if (this.tween.Contains("FadeOut"))
			{
				this.alpha = 0f;
			}
			if (this.tween.Contains("Drop"))
			{
				this.size = new Vector2(80f, 80f);
			}
			this.tweens.RemoveAt(0);
			this.delays.RemoveAt(0);
			this.nextTween = Time.time + this.delay;
			Debug.Log("ApplyTween (" + this.tween + ")");
		}
	}
}
