/*
 * Box collider that follows the machine's "06FD box" child each fixed step, offset by
 * relativePosition; Cart keeps itself inside its bounds.
 */
using UnityEngine;

namespace Airport2015.Gameplay {
public class Container : B2Base {

    public Vector3 relativePosition;
    public Bounds bounds { get { return collider.bounds; }}
    public CarMachine_Food machine;
    public override void Awake() {
    }
    public override void OnFixedUpdate() {
        // Throws if the machine has no child of that name.
        GameObject obj = machine.transform.Find("06FD box").gameObject;
        localPosition = obj.transform.localPosition + relativePosition;
    }
    public override void Init() {
        relativePosition = new Vector3(0.0f, 0.5f, -1.0F);
        base.Init ();
        AddCollider();
    }

    public void AddCollider() {
        BoxCollider _collider = gameObject.AddComponent<BoxCollider>();
        _collider.size = new Vector3(1f, 0.8f, 3.3f);
    }
}

}
