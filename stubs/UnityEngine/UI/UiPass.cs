// Not part of Unity's API: the UI system's part of each frame: answers the pointer (clicks on Buttons, drags of ScrollRects), then records what the canvases show.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {
  internal static class UiPass {
    // A graphic as drawn this frame, in drawing order: its screen rectangle (origin bottom left) and the masks' clip around it.
    struct Drawn {
      public Graphic graphic;
      public Rect rect;
      public Rect clip;
      public bool clickable;
    }

    /// <summary>
    /// A press becomes a drag after 5 pixels here; Unity's EventSystem defaults its
    /// pixelDragThreshold to 10.
    /// </summary>
    const float DragThreshold = 5f;
    static Button pressed;
    static ScrollRect dragged;
    static bool dragging;
    static Vector2 pressPoint, lastPoint;

    internal static void UiFrame () {
      HandlePointer (Collect ());
      Record (Collect ());
    }

    // Every enabled graphic of the active root canvases, camera canvases first, then overlays, each in hierarchy order.
    static List<Drawn> Collect () {
      var canvases = new List<Canvas> ();
      foreach (GameObject root in Runtime.ActiveObjects ().Where (g => g.transform.parent == null)) {
        FindCanvases (root.transform, canvases);
      }
      var drawn = new List<Drawn> ();
      foreach (Canvas canvas in canvases.OrderBy (c => c.renderMode == RenderMode.ScreenSpaceOverlay ? 1 : 0)) {
        canvas.Drive ();
        GraphicRaycaster raycaster = canvas.GetComponent<GraphicRaycaster> ();
        Walk (canvas.transform, new Rect (0f, 0f, Screen.width, Screen.height), raycaster != null && raycaster.enabled, drawn);
      }
      return drawn;
    }

    static void FindCanvases (Transform t, List<Canvas> found) {
      Canvas canvas = t.GetComponent<Canvas> ();
      if (canvas != null) {
        if (canvas.enabled) {
          found.Add (canvas);
        }
        return;
      }
      foreach (Transform child in t.children.ToArray ()) {
        if (child.gameObject.activeSelf) {
          FindCanvases (child, found);
        }
      }
    }

    static void Walk (Transform t, Rect clip, bool clickable, List<Drawn> drawn) {
      var rectTransform = t as RectTransform;
      Rect rect = rectTransform == null ? new Rect () : rectTransform.ScreenRect ();
      foreach (Graphic graphic in t.GetComponents<Graphic> ()) {
        if (graphic.enabled) {
          drawn.Add (new Drawn { graphic = graphic, rect = rect, clip = clip, clickable = clickable });
        }
      }
      Mask mask = t.GetComponent<Mask> ();
      if (mask != null && mask.enabled && rectTransform != null) {
        // The mask clips to its rectangle only; Unity's Mask clips by the shape of its graphic
        // through the stencil buffer.
        clip = Rect.MinMaxRect (Mathf.Max (clip.xMin, rect.xMin), Mathf.Max (clip.yMin, rect.yMin), Mathf.Min (clip.xMax, rect.xMax), Mathf.Min (clip.yMax, rect.yMax));
      }
      foreach (Transform child in t.children.ToArray ()) {
        if (child.gameObject.activeSelf) {
          Walk (child, clip, clickable, drawn);
        }
      }
    }

    // As Unity's event system: the top-most graphic under the point that takes clicks, then the first T on it or above it.
    static T Handler<T> (List<Drawn> drawn, Vector2 point) where T : Behaviour {
      for (int i = drawn.Count - 1; i >= 0; i--) {
        Drawn d = drawn[i];
        if (d.clickable && d.graphic.raycastTarget && d.rect.Contains (point) && d.clip.Contains (point)) {
          for (Transform t = d.graphic.transform; t != null; t = t.parent) {
            T handler = t.GetComponent<T> ();
            if (handler != null && handler.enabled) {
              return handler;
            }
          }
          return null;
        }
      }
      return null;
    }

    // Mouse button 0, or the first touch on a phone; nothing happens without an active EventSystem.
    static void HandlePointer (List<Drawn> drawn) {
      if (EventSystem.current == null) {
        pressed = null;
        dragged = null;
        return;
      }
      bool down = Input.GetMouseButtonDown (0), held = Input.GetMouseButton (0), up = Input.GetMouseButtonUp (0);
      Vector2 point = Input.mousePosition;
      // Only the first touch is followed, unlike Unity's input module, which handles each touch.
      if (Input.touchCount > 0) {
        Touch touch = Input.GetTouch (0);
        point = touch.position;
        down = touch.phase == TouchPhase.Began;
        up = touch.phase == TouchPhase.Ended;
        held = !up;
      }
      if (down) {
        pressed = Handler<Button> (drawn, point);
        dragged = Handler<ScrollRect> (drawn, point);
        dragging = false;
        pressPoint = point;
      } else if (held && dragged != null) {
        if (!dragging && (point - pressPoint).magnitude >= DragThreshold) {
          dragging = true;
          if (pressed != null && pressed.gameObject != dragged.gameObject) {
            pressed = null;
          }
        } else if (dragging && dragged.content != null) {
          // Content follows the pointer one for one here, with none of the inertia, elasticity or
          // movement-type clamping of Unity's ScrollRect.
          dragged.content.MoveOnScreen (point - lastPoint);
        }
      }
      if (up) {
        Button button = Handler<Button> (drawn, point);
        if (button != null && button == pressed && button.interactable) {
          button.onClick.Invoke ();
        }
        pressed = null;
        dragged = null;
      }
      lastPoint = point;
    }

    static void Record (List<Drawn> drawn) {
      foreach (Drawn d in drawn) {
        Graphic graphic = d.graphic;
        Mask mask = graphic.GetComponent<Mask> ();
        Rect rect = d.rect;
        if (graphic is Image image && image.type == Image.Type.Filled) {
          // Any filled image shrinks its width from the left here, whatever its fillMethod and
          // fillOrigin; Unity also fills vertically and radially.
          rect.width *= Mathf.Clamp01 (image.fillAmount);
        }
        bool clipped = rect.xMax <= d.clip.xMin || rect.xMin >= d.clip.xMax || rect.yMax <= d.clip.yMin || rect.yMin >= d.clip.yMax;
        if (clipped || rect.width <= 0f || rect.height <= 0f || graphic.color.a * graphic.fadeAlpha <= 0f || (mask != null && mask.enabled && !mask.showMaskGraphic)) {
          continue;
        }
        var shown = new Rect (rect.x, Screen.height - rect.yMax, rect.width, rect.height);
        if (graphic is Text text && !string.IsNullOrEmpty (text.text)) {
          ScreenRecord.Add ("UI.Text", shown, text.text, null);
        } else if (graphic is Image shownImage) {
          Sprite sprite = shownImage.sprite;
          ScreenRecord.Add ("UI.Image", shown, null, sprite == null ? null : sprite.name != "" ? sprite.name : sprite.texture == null ? null : sprite.texture.name);
        }
      }
    }
  }
}
