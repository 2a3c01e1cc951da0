/*
 * Describes a collider as the eight world-space corners of its oriented box and tests whether
 * points lie inside this trigger's collider. Contains(Vector3[]) checks a corner set point by
 * point. Passing it another object's GetVertices result therefore tests whether that object's box
 * lies fully within this trigger.
 */
using UnityEngine;
using Airport2015.Gameplay.Dynamic;

namespace Airport2015.Gameplay.Minigame
{
    public class Trigger : B2Base
    {
        public Vehicle.Type type;

        public Body body;

        /// <summary>
        /// Recomputed on every read from this object's own collider.
        /// </summary>
        public Vector3[] vertices
        {
            get
            {
                return GetVertices(gameObject);
            }
        }

        public Vehicle vehicle
        {
            get
            {
                // Null when the body is not a Vehicle.
                return body as Vehicle;
            }
        }

        public override void Awake()
        {
 
        }
        
        public override void Init()
        {

        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        private void OnDrawGizmos()
        {
        }

        public Vector3[] GetVertices(GameObject obj)
        {
            Vector3[] vertices = new Vector3[8];
            // Scale is left at one because bounds extents are already in world units; only
            // position and rotation are applied here.
            Matrix4x4 l2wMatrix = Matrix4x4.TRS(obj.transform.position, obj.transform.rotation, Vector3.one);
            Quaternion rotation = obj.transform.rotation;

            // Bounds are axis-aligned in world space. The object is briefly unrotated so they give
            // its true half-sizes, and its rotation is restored below.
            obj.transform.rotation = Quaternion.identity;

            Vector3 extents = obj.collider.bounds.extents;

            #region 본체
            // Indices 0–3 are the +Y face and 4–7 the −Y face, each ordered (+X,+Z), (−X,+Z),
            // (+X,−Z), (−X,−Z).
            vertices[0] = l2wMatrix.MultiplyPoint3x4(extents);
            vertices[1] = l2wMatrix.MultiplyPoint3x4(new Vector3(-extents.x, extents.y, extents.z));
            vertices[2] = l2wMatrix.MultiplyPoint3x4(new Vector3(extents.x, extents.y, -extents.z));
            vertices[3] = l2wMatrix.MultiplyPoint3x4(new Vector3(-extents.x, extents.y, -extents.z));

            vertices[4] = l2wMatrix.MultiplyPoint3x4(new Vector3(extents.x, -extents.y, extents.z));
            vertices[5] = l2wMatrix.MultiplyPoint3x4(new Vector3(-extents.x, -extents.y, extents.z));
            vertices[6] = l2wMatrix.MultiplyPoint3x4(new Vector3(extents.x, -extents.y, -extents.z));
            vertices[7] = l2wMatrix.MultiplyPoint3x4(-extents);
            #endregion

            obj.transform.rotation = rotation;

            return vertices;
        }

        public bool Contains(Vector3[] vertices)
        {
            // Stops at the first point outside; an empty array counts as contained.
            foreach (Vector3 v in vertices)
            {
                if (!Contains(v))
                {
                    return false;
                }
            }

            return true;
        }

        public bool Contains(Vector3 point)
        {
            Vector3 center = collider.bounds.center;
            Vector3 toCenter = center - point;
            // The ray runs from the point toward the bounds centre. It crosses the collider's
            // surface only when the point starts outside, because Collider.Raycast does not hit
            // from within. No hit therefore means inside.
            Ray ray = new Ray(point, toCenter);

            Debug.DrawRay(point, toCenter, Color.red);

            RaycastHit hit;
            // The length is capped at the distance to the centre, so surfaces beyond it are
            // ignored.
            bool hitted = collider.Raycast(ray, out hit, toCenter.magnitude);

            return !hitted;
        }
    }
}
