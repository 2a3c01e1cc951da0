/*
 * Draws one arrow graphic rotated to face a cardinal direction and bobs it along one axis around
 * originalPosition. Nothing draws until Init gives it a 32 by 25 size. Init also resets the
 * position to the origin, so callers set position after Init, as GuiTutorial.AddArrow does.
 */
using UnityEngine;

namespace Airport2015.Gameplay {
  public class TutorialArrow {
    public Vector2 originalPosition;

    public CardinalDirection direction;

    public Texture2D bg;

    /// <summary>
    /// groupRect holds the arrow's unscaled position and size; bgRect holds the texture's unscaled
    /// size within it.
    /// </summary>
    private Rect groupRect;
    private Rect bgRect;

    public bool visible;

    public Axis animateAxis;
    public float animateMargin;
    public float animateSpeed;

    #region PROPERTIES
    public Vector2 position {
      get {
        return new Vector2 (groupRect.x, groupRect.y);
      }
      set {
        groupRect.x = value.x;
        groupRect.y = value.y;
      }
    }

    public Vector2 size {
      get {
        return new Vector2 (groupRect.width, groupRect.height);
      }
      set {
        groupRect.width = value.x;
        groupRect.height = value.y;
      }
    }

    public float left {
      get {
        return groupRect.x;
      }
    }

    public float right {
      get {
        return groupRect.x + groupRect.width;
      }
    }
    #endregion


    public TutorialArrow () {
      position = Vector2.zero;
      size = Vector2.zero;
      visible = true;
      animateMargin = 10.0f;
      animateSpeed = 5.0f;
    }

    public void Init () {
      AddBg ();
    }

    private void AddBg () {
      size = new Vector2 (32, 25);

      groupRect = new Rect (0, 0, size.x, size.y);
      bg = (Texture2D)Resources.Load ("GUI/Tutorial/ui_Tut_arrow");
      bgRect = new Rect (0, 0, size.x, size.y);
    }

    public void OnDraw () {
      if (!visible) {
        return;
      }

      // A zero-area rect means Init has not run.
      if (groupRect.width * groupRect.height == 0) {
        return;
      }

      // The rect is rescaled for the screen before rotation, so the pivot is the on-screen centre.
      Rect currRect = MultipleScreens.Rescale (groupRect, false);

      Matrix4x4 oldMatrix = GUI.matrix;
      // East draws the texture unrotated; the other directions rotate it by 90, 180 or 270
      // degrees.
      switch (direction) {
        case CardinalDirection.East:
          GUIUtility.RotateAroundPivot (0, currRect.center);
          break;

        case CardinalDirection.South:
          GUIUtility.RotateAroundPivot (270, currRect.center);
          break;

        case CardinalDirection.West:
          GUIUtility.RotateAroundPivot (180, currRect.center);
          break;

        case CardinalDirection.North:
          GUIUtility.RotateAroundPivot (90, currRect.center);
          break;
      }

      GUI.BeginGroup (currRect);
      GUI.enabled = true;
      DrawBg ();
      GUI.EndGroup ();

      // Restoring the matrix keeps the rotation out of later GUI drawing.
      GUI.matrix = oldMatrix;
    }

    private void DrawBg () {
      if (bgRect.width * bgRect.height == 0) {
        return;
      }
      Rect currRect = MultipleScreens.Rescale (bgRect, false);

      GUI.DrawTexture (new Rect (0, 0, currRect.width, currRect.height), bg);
    }

    public void OnFixedUpdate () {
      if (animateAxis == Axis.None) {
        return;
      }
      if (!visible) {
        return;
      }

      // The offset margin + cos(time × speed) × margin swings between 0 and twice the margin, 0 to
      // 20 by default, on the positive side of originalPosition, with a period of about 1.26
      // seconds at speed 5.
      Vector2 newPosition = originalPosition;
      switch (animateAxis) {
        case Axis.Horizontal:
          newPosition.x += animateMargin;
          newPosition.x += Mathf.Cos (Time.time * animateSpeed) * animateMargin;
          break;
        case Axis.Vertical:
          newPosition.y += animateMargin;
          newPosition.y += Mathf.Cos (Time.time * animateSpeed) * animateMargin;
          break;
      }
      position = newPosition;
    }
  }
}
