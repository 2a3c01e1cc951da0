/*
 * Steering-wheel button whose angle follows the pointer drag while held, is clamped between the
 * min and max angles, and eases back to zero once released; Axis turns the angle into a value from
 * -1 to 1.
 */
using UnityEngine;

namespace Airport2015.Gameplay {
  public class GuiWheelController : MTGuiButton {
    public float m_RotAngle;

    public float m_MaxAngle = 90.0f;
    public float m_MinAngle = -90.0f;

    public float Axis {
      get {
        // Example: -45 degrees gives 45 / 90 = 0.5, negated to -0.5.
        float axis = Mathf.Abs (m_RotAngle) / m_MaxAngle;
        if (m_RotAngle < 0) {
          axis *= -1.0f;
        }

        return axis;
      }
    }

    public override void MainAwake () {
      BtnTexSet textureSet;
      textureSet = ResourcesManager.GetBtnTextureSet (ButtonType.WHEELCONTROL);

      if (textureSet != null) {
        m_Normal = textureSet.Normal;
      }

      m_KeepActive = true;
      base.MainAwake ();
    }

    public override void MainUpdate () {
      InputUpdate ();

      if (State == MTGuiState.Active) {
        // Each delta is flipped according to which half of the wheel the pointer is in, so
        // dragging around the rim turns the wheel one way consistently.
        float tempDeltaX = m_DeltaPos.x * (WheelControlInverseDirection (true) ? -1.0f : 1.0f);
        float tempDeltaY = m_DeltaPos.y * (WheelControlInverseDirection () ? -1.0f : 1.0f);

        // The larger of the two deltas drives rotation.
        float tempAxis = Mathf.Abs (tempDeltaX) > Mathf.Abs (tempDeltaY) ? tempDeltaX : tempDeltaY;

        m_RotAngle += tempAxis;

        m_RotAngle = Mathf.Max (m_MinAngle, Mathf.Min (m_RotAngle, m_MaxAngle));
      } else {
        float delta = -m_RotAngle;
        // Returns 5 × deltaTime of the angle per update and snaps to zero once that step is under
        // 0.1 degrees.
        float change = delta * 5.0f * Time.deltaTime;
        m_RotAngle += Mathf.Abs (change) < 0.1f ? delta : change;
      }

      GuiTransform.m_Angle = m_RotAngle;
    }

    private bool WheelControlInverseDirection (bool horizontal = false) {
      Vector2 currPos = m_CurrPos;
      Rect rect = GuiTransform.WorldRect;

      if (!horizontal) {
        if (currPos.x <= rect.x + rect.width / 2.0f) {
          return true;
        }
      } else {
        if (currPos.y >= rect.y + rect.height / 2.0f) {
          return true;
        }
      }

      return false;
    }

    public void Reset () {
      m_RotAngle = 0.0f;
    }
  }
}
