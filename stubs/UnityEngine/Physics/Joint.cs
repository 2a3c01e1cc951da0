// Stand-in for Unity's ConfigurableJoint (UnityEngine): it keeps its connected body where it was, relative to the joint's body, when it was
// connected (its position with the anchors apart as they were, or, as in Unity, with them together when autoConfigureConnectedAnchor is off):
// Locked axes stay there, Limited ones within their limits, Free ones go where the body's own motion takes them.
// The joint's frame is its body's local axes (axis and secondaryAxis are kept only); drives and projection are kept only.
namespace UnityEngine {
  [RequireComponent (typeof (Rigidbody))]
  public class ConfigurableJoint : Component {
    Rigidbody connected;
    // The connected anchor's offset from the anchor, in this body's frame, and the connected body's rotation in it, when connected.
    Vector3 restOffset;
    Quaternion restRotation;

    // Setting it records the rest pose (the game sets the anchors first).
    public Rigidbody connectedBody {
      get { return connected; }
      set {
        connected = value;
        if (value != null) {
          Quaternion inverse = Quaternion.Inverse (transform.rotation);
          restOffset = autoConfigureConnectedAnchor ? inverse * (value.transform.TransformPoint (connectedAnchor) - transform.TransformPoint (anchor)) : Vector3.zero;
          restRotation = inverse * value.transform.rotation;
        }
      }
    }

    public Vector3 anchor { get; set; }

    public Vector3 connectedAnchor { get; set; }

    public bool autoConfigureConnectedAnchor { get; set; } = true;

    public Vector3 axis { get; set; } = Vector3.right;

    public Vector3 secondaryAxis { get; set; } = Vector3.up;

    public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;

    public ConfigurableJointMotion yMotion { get; set; } = ConfigurableJointMotion.Free;

    public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;

    public ConfigurableJointMotion angularXMotion { get; set; } = ConfigurableJointMotion.Free;

    public ConfigurableJointMotion angularYMotion { get; set; } = ConfigurableJointMotion.Free;

    public ConfigurableJointMotion angularZMotion { get; set; } = ConfigurableJointMotion.Free;

    public SoftJointLimit linearLimit { get; set; }

    public SoftJointLimit lowAngularXLimit { get; set; }

    public SoftJointLimit highAngularXLimit { get; set; }

    public SoftJointLimit angularYLimit { get; set; }

    public JointDrive angularXDrive { get; set; }

    public JointDrive angularYZDrive { get; set; }

    public JointDrive zDrive { get; set; }

    public JointProjectionMode projectionMode { get; set; }

    public float projectionDistance { get; set; } = 0.1f;

    public float projectionAngle { get; set; } = 5f;

    // Puts a non-kinematic connected body back within the motions: first its rotation, then its position, so that it turns about the anchor.
    internal void Hold () {
      Rigidbody other = connectedBody;
      if (other == null || other.isKinematic) {
        return;
      }
      Transform target = other.transform;
      Quaternion frame = transform.rotation, inverse = Quaternion.Inverse (frame);
      Vector3 turn = (Quaternion.Inverse (restRotation) * inverse * target.rotation).eulerAngles;
      float low = lowAngularXLimit.limit, high = highAngularXLimit.limit, swing = Mathf.Abs (angularYLimit.limit);
      turn = new Vector3 (Keep (angularXMotion, Signed (turn.x), Mathf.Min (low, high), Mathf.Max (low, high)),
        Keep (angularYMotion, Signed (turn.y), -swing, swing), Keep (angularZMotion, Signed (turn.z), -180f, 180f));
      target.rotation = frame * restRotation * Quaternion.Euler (turn);
      Vector3 hitch = transform.TransformPoint (anchor), end = target.TransformPoint (connectedAnchor);
      Vector3 shift = inverse * (end - hitch) - restOffset;
      float limit = Mathf.Abs (linearLimit.limit);
      shift = new Vector3 (Keep (xMotion, shift.x, -limit, limit), Keep (yMotion, shift.y, -limit, limit), Keep (zMotion, shift.z, -limit, limit));
      target.position += hitch + frame * (restOffset + shift) - end;
    }

    static float Keep (ConfigurableJointMotion motion, float value, float low, float high) {
      return motion == ConfigurableJointMotion.Locked ? 0f : motion == ConfigurableJointMotion.Limited ? Mathf.Clamp (value, low, high) : value;
    }

    static float Signed (float degrees) { return degrees > 180f ? degrees - 360f : degrees; }
  }

  public enum ConfigurableJointMotion { Locked, Limited, Free }

  public enum JointProjectionMode { None, PositionAndRotation, PositionOnly }

  public enum JointDriveMode { None, Position, Velocity, PositionAndVelocity, VelocityAndForce }

  public struct SoftJointLimit {
    public float limit { get; set; }
  }

  public struct JointDrive {
    public JointDriveMode mode { get; set; }

    public float maximumForce { get; set; }
  }
}
