/*
 * Runs a scripted tutorial that points at on-screen controls with animated arrows. steps acts as a
 * queue whose head is the current step. Init seeds it with SelectMission and places that step's
 * arrow, OnFixedUpdate polls the head's completion condition, and NextStep pops the head and
 * places the arrow for the new one. When one or no steps remain, NextStep replaces the queue with
 * the enum's default value and clears every arrow, so currentStep always has an element to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay {
  public class GuiTutorial : MonoBehaviour {
    private List<TutorialStep> steps;
    private List<TutorialArrow> arrows;

    private Texture2D arrowTexture;

    #region PRIVATE_REGION
    /// <summary>
    /// Replaces the whole queue; the first argument becomes the current step.
    /// </summary>
    private void SetSteps (params TutorialStep [] args) {
      steps.Clear ();
      foreach (TutorialStep step in args) {
        steps.Add (step);
      }
    }
    #endregion

    #region PROPERTIES
    /// <summary>
    /// Reads the head of the queue; an empty list would throw, which the refill in NextStep
    /// prevents.
    /// </summary>
    private TutorialStep currentStep {
      get {
        return steps [0];
      }
    }

    public World world { get; set; }
    public InProgress mission { get { return world.mission; } }
    #endregion

    private void Start () {

    }

    /// <summary>
    /// The arrow texture loads before ExecuteStep, which uses its height.
    /// </summary>
    public void Init () {
      arrows = new List<TutorialArrow> ();

      InitTextures ();
      steps = new List<TutorialStep> ();

      SetSteps (TutorialStep.SelectMission);
      ExecuteStep (currentStep);
    }

    public void OnDraw () {
      foreach (TutorialArrow arrow in arrows) {
        arrow.OnDraw ();
      }
    }

    public void OnFixedUpdate () {
      TutorialUpdate ();
      foreach (TutorialArrow arrow in arrows) {
        arrow.OnFixedUpdate ();
      }
    }

    private void InitTextures () {
      arrowTexture = (Texture2D)Resources.Load ("GUI/Tutorial/ui_Tut_arrow");
    }

    /// <summary>
    /// North and South arrows bob vertically and East and West ones horizontally; any other
    /// direction leaves animateAxis unset here.
    /// </summary>
    private void AddArrow (Vector2 position, CardinalDirection direction) {
      TutorialArrow arrow = new TutorialArrow ();
      arrow.Init ();
      arrow.position = position;
      arrow.originalPosition = position;
      arrow.direction = direction;
      switch (direction) {
        case CardinalDirection.North:
        case CardinalDirection.South:
          arrow.animateAxis = Axis.Vertical;
          break;

        case CardinalDirection.East:
        case CardinalDirection.West:
          arrow.animateAxis = Axis.Horizontal;
          break;
      }
      arrows.Add (arrow);
    }

    private void RemoveArrows () {
      int count = arrows.Count;
      // Removes from the end so the remaining indices stay valid while the list shrinks.
      for (int i = count - 1; i >= 0; i--) {
        RemoveArrow (i);
      }
    }

    private void RemoveArrow (int index) {
      TutorialArrow arrow = arrows [index];
      arrows.RemoveAt (index);
    }

    /// <summary>
    /// Steps with no case here, such as SelectMission, advance only through an outside call to
    /// NextStep.
    /// </summary>
    private void TutorialUpdate () {
      switch (currentStep) {
        case TutorialStep.SelectPlow:
          SelectCarUpdate (CarType.SNOW_PLOW);
          break;

        case TutorialStep.SelectBlower:
          SelectCarUpdate (CarType.SNOW_BLOWER);
          break;

        case TutorialStep.SelectBroom:
          SelectCarUpdate (CarType.SNOW_BROOM);
          break;

        case TutorialStep.WaitPlowFinish:
          WaitSnowFinishUpdate (CarType.SNOW_PLOW);
          break;

        case TutorialStep.WaitBlowerFinish:
          WaitSnowFinishUpdate (CarType.SNOW_BLOWER);
          break;

        case TutorialStep.WaitBroomFinish:
          WaitSnowFinishUpdate (CarType.SNOW_BROOM);
          break;
      }
    }

    /// <summary>
    /// Advances once the currently driven car is of the requested type, clearing the arrows first.
    /// </summary>
    private void SelectCarUpdate (CarType type) {
      CarDriver driver = World.CurrDriver;
      if (driver == null) {
        return;
      }

      if (driver.m_CarBase.m_CarType == type) {
        RemoveArrows ();
        NextStep ();
      }
    }

    /// <summary>
    /// Walks driver, snow machine and snow plane, returning if any is missing, then advances when
    /// the plane reports that pass finished.
    /// </summary>
    private void WaitSnowFinishUpdate (CarType type) {
      CarDriver driver = World.CurrDriver;
      if (driver == null) {
        return;
      }

      CarMachine_Snow machine = driver.gameObject.GetComponent<CarMachine_Snow> ();
      if (machine == null) {
        return;
      }

      SnowPlane plane = machine.m_Snowplane;
      if (plane == null) {
        return;
      }

      bool isFinish = false;
      switch (type) {
        case CarType.SNOW_PLOW:
          if (plane.PlowFinished) {
            isFinish = true;
          }
          break;
        case CarType.SNOW_BLOWER:
          if (plane.BlowerFinished) {
            isFinish = true;
          }
          break;
        case CarType.SNOW_BROOM:
          if (plane.BroomFinished) {
            isFinish = true;
          }
          break;
      }

      if (isFinish) {
        NextStep ();
      }
    }

    /// <summary>
    /// Public so other code can advance steps that have no polling case.
    /// </summary>
    public void NextStep () {
      if (steps.Count <= 1) {
        SetSteps (new TutorialStep ());
        RemoveArrows ();
        return;
      }

      steps.RemoveAt (0);
      ExecuteStep (currentStep);
    }

    /// <summary>
    /// Car-selection arrows sit at x 160 pointing West, each centred vertically on y 505, 585 or
    /// 665; with a 24-high texture the plow arrow's top is 505 − 12 = 493.
    /// </summary>
    private void ExecuteStep (TutorialStep step) {
      Vector2 arrowPosition = Vector2.zero;
      switch (currentStep) {
        case TutorialStep.SelectPlow:
          arrowPosition.x = 160;
          arrowPosition.y = 505 - arrowTexture.height / 2.0f;
          AddArrow (arrowPosition, CardinalDirection.West);
          break;

        case TutorialStep.SelectBlower:
          arrowPosition.x = 160;
          arrowPosition.y = 585 - arrowTexture.height / 2.0f;
          AddArrow (arrowPosition, CardinalDirection.West);
          break;

        case TutorialStep.SelectBroom:
          arrowPosition.x = 160;
          arrowPosition.y = 665 - arrowTexture.height / 2.0f;
          AddArrow (arrowPosition, CardinalDirection.West);
          break;

        case TutorialStep.SelectMission:
          // The mission arrow sits 195 left of the screen width, pointing North.
          arrowPosition.x = MultipleScreens.width - 195;
          arrowPosition.y = 50;
          AddArrow (arrowPosition, CardinalDirection.North);
          break;
      }
    }
  }
}
