/*
 * Draws two centered, textured boxes that change from a birth size to a death size, then removes
 * itself from the world. Init starts the inner tween at once, schedules the outer tween after
 * startDelays[1] seconds and schedules removal after both delays and both durations have passed.
 * Each GUI pass, OnGUI looks up the two tweens in Manager by name and draws the inner box, then
 * the outer one, inside a single rotated group.
 */
using UnityEngine;
using System.Collections;
using Airport2015.B2Transitions;
using Airport2015.Gameplay;
using WrapMode = Airport2015.B2Transitions.WrapMode;

namespace Airport2015.Fading
{
	public class Box : B2Base2D
	{
		/// <summary>
		/// startDelays, durations, birthSize, deathSize and textures are each read at indexes 0 and
		/// 1, so each needs at least two entries; index 0 drives the inner box and index 1 the
		/// outer one.
		/// </summary>
		public float[] startDelays;
		public float[] durations;
		public Vector2[] birthSize;
		public Vector2[] deathSize;
		public Texture2D[] textures;

		protected GUIStyle innerStyle;
		protected GUIStyle outerStyle;

		public Box() : base()
		{
		}
		
		public override void Awake()
		{
			base.Awake();
		}
		
		public override void Init()
		{
			alpha = 1f;

			base.Init();
			AddGUIStyles();
			
			visible = true;
			active = true;
			
			Manager.Add("InnerMagnify", new Tween(birthSize[0], deathSize[0], durations[0], Easing.EaseOut, WrapMode.Once));
			
			// start second part
			StartCoroutine("WaitAndOuter", startDelays[1]);
			
			// The removal time is the sum of four values. With startDelays 0.5 and 0.2 and
			// durations 1 and 1, removal happens 2.7 seconds after Init, even though the inner
			// tween itself starts immediately.
			float waitTime = startDelays[0] + durations[0] + startDelays[1] + durations[1];
			StartCoroutine("WaitAndSuicide", waitTime);
		}
		
		private IEnumerator WaitAndOuter(float _waitTime)
		{
			yield return new WaitForSeconds(_waitTime);
			
			// The outer tween starts startDelays[1] seconds after Init, not after the inner tween
			// has finished.
			Manager.Add("OuterMagnify", new Tween(birthSize[1], deathSize[1], durations[1], Easing.EaseOut, WrapMode.Once));
		}
		
		private IEnumerator WaitAndSuicide(float _waitTime)
		{
			yield return new WaitForSeconds(_waitTime);
			
			world.RemoveFadingBox(this);
		}
		
		private void OnGUI()
		{
			if (!isVisible)
			{
				return;
			}
			
			GUI.depth = -1;
			GUI.enabled = true;
			// GUI.enabled was just set to true, so active becomes true on every frame that is
			// drawn.
			active = GUI.enabled;
			
			Rect fadingBoxRect = new Rect(x + offset.x, y + offset.y, width, height);
			
			fadingBoxRect = MultipleScreens.Rescale(fadingBoxRect, false);
			
			// RotateAroundPivot changes GUI.matrix, so the matrix is saved here and restored at
			// the end to keep the rotation from reaching later GUI calls.
			Matrix4x4 saveMatrix4x4 = GUI.matrix;
			if (rotation != 0f)
			{
				GUIUtility.RotateAroundPivot(rotation, MultipleScreens.Rescale(center, false));
			}
			
			GUI.BeginGroup(fadingBoxRect);
			GUI.color = GUI.enabled ? new Color(1f, 1f, 1f, alpha) : new Color(1f, 1f, 1f, alpha * 2f);
			
			DrawInner();
			DrawOuter();
			
			GUI.EndGroup();
			
			GUI.matrix = saveMatrix4x4;
		}
		
		protected void DrawInner()
		{
			Tween tween = Manager.Find("InnerMagnify");
			
			if (tween == null)
			{
				return;
			}
			
			Rect innerRect = new Rect();
			
			innerRect.width = tween.vector2Value.x;
			innerRect.height = tween.vector2Value.y;
			// The box is centered in the MultipleScreens reference size before rescaling: with
			// width 1024 and a tween width of 200, x is 512 - 100 = 412. When the tween is
			// missing, as the outer one is before its delay has passed, nothing is drawn.
			innerRect.x = MultipleScreens.width * 0.5f - innerRect.width * 0.5f;
			innerRect.y = MultipleScreens.height * 0.5f - innerRect.height * 0.5f;
			
			innerRect = MultipleScreens.Rescale(innerRect, false);
			
			GUI.Box(innerRect, string.Empty, innerStyle);
		}
		
		protected void DrawOuter()
		{
			Tween tween = Manager.Find("OuterMagnify");
			
			if (tween == null)
			{
				return;
			}
			
			Rect outerRect = new Rect();
			
			outerRect.width = tween.vector2Value.x;
			outerRect.height = tween.vector2Value.y;
			outerRect.x = MultipleScreens.width * 0.5f - outerRect.width * 0.5f;
			outerRect.y = MultipleScreens.height * 0.5f - outerRect.height * 0.5f;
			
			outerRect = MultipleScreens.Rescale(outerRect, false);
			
			GUI.Box(outerRect, string.Empty, outerStyle);
		}

		void FixedUpdate()
		{
		}

		void Update()
		{
		}

		public void AddGUIStyles()
		{
			innerStyle = new GUIStyle();
			innerStyle.normal.background = textures[0];
			
			outerStyle = new GUIStyle();
			outerStyle.normal.background = textures[1];
		}

		public override void Terminate()
		{
		}

		public override void Eliminate()
		{
		}
	}
}
