/*
 * A trigger box that moves inside a food machine's container. After each move it is kept within
 * the container's bounds on the x and z axes.
 */
using UnityEngine;

namespace Airport2015.Gameplay {
public class Cart : B2Base {
    public CarMachine_Food machine;
    public Container container {get{return machine.container;}}
    public override void Awake() {
    }
    public override void Init() {
        base.Init ();
        AddCollider();
    }

    public void AddCollider() {
        BoxCollider _collider = gameObject.AddComponent<BoxCollider>();
        _collider.isTrigger = true;
    }

    public void Move(Vector3 velocity) {
        localPosition += velocity * Time.fixedDeltaTime;

        Bounds bounds = container.collider.bounds;
        // Expand(-0.1f) shrinks the size by 0.1 on each axis, which leaves a 0.05 margin at each
        // face.
        bounds.Expand(-0.1f);
        position = RestrictInBounds(bounds);
    }
        
    public Vector3 RestrictInBounds(Bounds bounds) {
        Vector3 pos = position;
        // Corrects only one side per axis and leaves y as it is; e.g. a collider min.x of 1.9
        // against a bound of 2.0 shifts pos.x by 0.1.
        if (collider.bounds.min.x < bounds.min.x) {
            pos.x += bounds.min.x - collider.bounds.min.x;
        }
        else if (collider.bounds.max.x > bounds.max.x) {
            pos.x += bounds.max.x - collider.bounds.max.x;
        }  

        if (collider.bounds.min.z < bounds.min.z) {
            pos.z += bounds.min.z - collider.bounds.min.z;
        }
        else if (collider.bounds.max.z > bounds.max.z) {
            pos.z += bounds.max.z - collider.bounds.max.z;
        }  

        return pos;
    }
}

}
