// Stand-in for Unity's inspector attributes: they mark fields and classes and do nothing at run time.
using System;

namespace UnityEngine {
  [AttributeUsage (AttributeTargets.Field)]
  public sealed class SerializeField : Attribute {
  }

  [AttributeUsage (AttributeTargets.Field)]
  public sealed class HideInInspector : Attribute {
  }

  [AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
  public sealed class RequireComponent : Attribute {
    internal readonly Type type;

    public RequireComponent (Type type) { this.type = type; }
  }
}
