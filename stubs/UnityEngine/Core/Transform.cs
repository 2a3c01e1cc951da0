// Stand-in for Unity's Transform: the parent/child hierarchy, local and world position, rotation and scale, and their conversions.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public enum Space { World, Self }

  public class Transform : Component, IEnumerable {
    internal Transform parentTransform;
    internal List<Transform> children = new List<Transform> ();
    Vector3 localPositionValue;
    Quaternion localRotationValue = Quaternion.identity;
    Vector3 localScaleValue = Vector3.one;

    public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }

    public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }

    public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

    public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler (value); } }

    public Vector3 position {
      get { return parentTransform == null ? localPosition : parentTransform.TransformPoint (localPosition); }
      set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint (value); }
    }

    public Quaternion rotation {
      get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
      set { localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
    }

    public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler (value); } }

    /// <summary>
    /// Multiplies the scales axis by axis and ignores rotation, unlike Unity, whose lossyScale also
    /// shows the skew a rotated child gets under a parent's non-uniform scale.
    /// </summary>
    public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale (parentTransform.lossyScale, localScale); } }

    public Matrix4x4 localToWorldMatrix {
      get {
        Matrix4x4 local = Matrix4x4.TRS (localPosition, localRotation, localScale);
        return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
      }
    }

    public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

    public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation (value); } }

    public Vector3 right { get { return rotation * Vector3.right; } }

    public Vector3 up { get { return rotation * Vector3.up; } }

    public Transform parent { get { return parentTransform; } set { SetParent (value, true); } }

    public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

    public int childCount { get { return children.Count; } }

    public int GetChildCount () { return children.Count; }

    /// <summary>
    /// An index out of range throws the list's ArgumentOutOfRangeException here, unlike Unity,
    /// which throws a UnityException.
    /// </summary>
    public Transform GetChild (int index) { return children[index]; }

    public IEnumerator GetEnumerator () { return children.ToList ().GetEnumerator (); }

    public void SetParent (Transform newParent) { SetParent (newParent, true); }

    public void SetParent (Transform newParent, bool worldPositionStays) {
      Vector3 worldPosition = position, worldScale = lossyScale;
      Quaternion worldRotation = rotation;
      bool wasActive = gameObject.activeInHierarchy;
      parentTransform?.children.Remove (this);
      parentTransform = newParent;
      Runtime.Changed ();
      newParent?.children.Add (this);
      if (worldPositionStays) {
        position = worldPosition;
        rotation = worldRotation;
        Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
        localScale = new Vector3 (Divide (worldScale.x, parentScale.x), Divide (worldScale.y, parentScale.y), Divide (worldScale.z, parentScale.z));
      }
      if (!wasActive && gameObject.activeInHierarchy) {
        gameObject.Activate ();
      }
    }

    static float Divide (float a, float b) { return b == 0f ? a : a / b; }

    public void SetAsFirstSibling () { SetSiblingIndex (0); }

    public void SetAsLastSibling () { SetSiblingIndex (int.MaxValue); }

    public void SetSiblingIndex (int index) {
      Runtime.Changed ();
      if (parentTransform != null) {
        parentTransform.children.Remove (this);
        parentTransform.children.Insert (Mathf.Min (index, parentTransform.children.Count), this);
      } else {
        Runtime.Scene.Remove (gameObject);
        Runtime.Scene.Insert (Mathf.Min (index, Runtime.Scene.Count), gameObject);
      }
    }

    public int GetSiblingIndex () { return parentTransform == null ? Runtime.Scene.IndexOf (gameObject) : parentTransform.children.IndexOf (this); }

    // Finds a child by name, or by a path "a/b" of names below this transform; inactive children are found too.
    public Transform Find (string name) {
      Transform current = this;
      foreach (string part in name.Split ('/')) {
        current = current.children.FirstOrDefault (c => c.gameObject.name == part);
        if (current == null) {
          return null;
        }
      }
      return current;
    }

    public Transform FindChild (string name) { return Find (name); }

    public bool IsChildOf (Transform parent) {
      for (Transform t = this; t != null; t = t.parentTransform) {
        if (t == parent) {
          return true;
        }
      }
      return false;
    }

    public void DetachChildren () {
      foreach (Transform child in children.ToArray ()) {
        child.SetParent (null, true);
      }
    }

    public Vector3 TransformPoint (Vector3 point) { return localToWorldMatrix.MultiplyPoint3x4 (point); }

    public Vector3 TransformPoint (float x, float y, float z) { return TransformPoint (new Vector3 (x, y, z)); }

    public Vector3 InverseTransformPoint (Vector3 point) { return worldToLocalMatrix.MultiplyPoint3x4 (point); }

    public Vector3 TransformDirection (Vector3 direction) { return rotation * direction; }

    public Vector3 InverseTransformDirection (Vector3 direction) { return Quaternion.Inverse (rotation) * direction; }

    public Vector3 TransformVector (Vector3 vector) { return localToWorldMatrix.MultiplyVector (vector); }

    public Vector3 InverseTransformVector (Vector3 vector) { return worldToLocalMatrix.MultiplyVector (vector); }

    public void Rotate (Vector3 eulerAngles) { Rotate (eulerAngles, Space.Self); }

    public void Rotate (Vector3 eulerAngles, Space relativeTo) {
      Quaternion turn = Quaternion.Euler (eulerAngles);
      if (relativeTo == Space.Self) {
        localRotation = localRotation * turn;
      } else {
        rotation = turn * rotation;
      }
    }

    public void Rotate (float x, float y, float z) { Rotate (new Vector3 (x, y, z), Space.Self); }

    public void Rotate (float x, float y, float z, Space relativeTo) { Rotate (new Vector3 (x, y, z), relativeTo); }

    public void Rotate (Vector3 axis, float angle) { Rotate (axis, angle, Space.Self); }

    public void Rotate (Vector3 axis, float angle, Space relativeTo) {
      Quaternion turn = Quaternion.AngleAxis (angle, axis);
      if (relativeTo == Space.Self) {
        localRotation = localRotation * turn;
      } else {
        rotation = turn * rotation;
      }
    }

    public void RotateAround (Vector3 point, Vector3 axis, float angle) {
      Quaternion turn = Quaternion.AngleAxis (angle, axis);
      position = point + turn * (position - point);
      rotation = turn * rotation;
    }

    public void Translate (Vector3 translation) { Translate (translation, Space.Self); }

    public void Translate (Vector3 translation, Space relativeTo) {
      position += relativeTo == Space.Self ? TransformDirection (translation) : translation;
    }

    public void Translate (float x, float y, float z) { Translate (new Vector3 (x, y, z), Space.Self); }

    public void Translate (float x, float y, float z, Space relativeTo) { Translate (new Vector3 (x, y, z), relativeTo); }

    public void Translate (Vector3 translation, Transform relativeTo) {
      position += relativeTo == null ? translation : relativeTo.TransformDirection (translation);
    }

    public void LookAt (Transform target) { LookAt (target.position, Vector3.up); }

    public void LookAt (Transform target, Vector3 worldUp) { LookAt (target.position, worldUp); }

    public void LookAt (Vector3 worldPosition) { LookAt (worldPosition, Vector3.up); }

    public void LookAt (Vector3 worldPosition, Vector3 worldUp) {
      Vector3 direction = worldPosition - position;
      if (direction != Vector3.zero) {
        rotation = Quaternion.LookRotation (direction, worldUp);
      }
    }

    // A RectTransform added to an object takes the place of its plain Transform, as in Unity.
    internal void ReplaceWith (Transform replacement) {
      replacement.parentTransform = parentTransform;
      Runtime.Changed ();
      replacement.children = children;
      replacement.localPosition = localPosition;
      replacement.localRotation = localRotation;
      replacement.localScale = localScale;
      foreach (Transform child in children) {
        child.parentTransform = replacement;
      }
      if (parentTransform != null) {
        parentTransform.children[parentTransform.children.IndexOf (this)] = replacement;
      }
      owner.components[0] = replacement;
      destroyed = true;
    }
  }
}
