// Stand-in for Unity's UI controls (UnityEngine.UI): Selectable, Button (onClick, invoked by the UI pass on a click) and ScrollRect (its content follows a drag).
namespace UnityEngine.UI {
  public class Selectable : MonoBehaviour {
    /// <summary>
    /// Only ColorTint here; Unity also has None, SpriteSwap and Animation.
    /// </summary>
    public enum Transition { ColorTint }

    public Transition transition { get; set; } = Transition.ColorTint;

    public Graphic targetGraphic { get; set; }

    public bool interactable { get; set; } = true;
  }

  public class Button : Selectable {
    public class ButtonClickedEvent : Events.UnityEvent {
    }

    public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent ();
  }

  [RequireComponent (typeof (RectTransform))]
  public class ScrollRect : MonoBehaviour {
    public enum MovementType { Unrestricted, Elastic }

    public RectTransform content { get; set; }

    public MovementType movementType { get; set; } = MovementType.Elastic;
  }
}
