/*
 * Shows a guide marker on a minigame receiver. The marker can be a bobbing, spinning arrow, a
 * scrolling highlight sized to the receiver's box collider, or both, chosen by type. Init builds
 * the pieces from Resources prefabs under this transform and paints them yellow at full opacity.
 * OnFixedUpdate then animates them each fixed step while isVisible holds. The color, alpha and
 * visible setters write straight to the "_Color" of each piece's material, and SetVisibles also
 * switches their renderers; Terminate destroys whatever pieces exist.
 */
using UnityEngine;

namespace Airport2015.Gameplay.Minigame
{
    public class Tips : B2Base
    {
        public enum Type
        {
            None,
            Arrow,
            Grow,
            Both,
        }

        public enum Shape
        {
            None,
            Circular,
            Rectangular,
        }

        public Type type;
        public Shape shape;
        public Color _color;

        public GameObject arrowObj;
        public GameObject growObj;
        public B2Transform arrowAnchor;
        public B2Transform growAnchor;

        public Receiver receiver;

        /// <summary>
        /// Setting the color stores it and pushes it to both materials. Getting it returns the
        /// stored value, so a later alpha change never alters it.
        /// </summary>
        public Color color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;

                if (arrowObj)
                {
                    arrowObj.renderer.material.SetColor("_Color", color);
                }
                if (growObj)
                {
                    growObj.renderer.material.SetColor("_Color", color);
                }
            }
        }
        /// <summary>
        /// Write-only. It copies the stored color with the new alpha into the materials and leaves
        /// _color untouched, so the next color assignment brings back the stored alpha.
        /// </summary>
        public float alpha
        {
            set
            {
                Color c = color;
                c.a = value;

                if (arrowObj)
                {
                    arrowObj.renderer.material.SetColor("_Color", c);
                }
                if (growObj)
                {
                    growObj.renderer.material.SetColor("_Color", c);
                }
            }
        }

        public Base minigame
        {
            get
            {
                return receiver.minigame;
            }
        }

        /// <summary>
        /// Setting visible resets the color to yellow and then fades with alpha only, 1 or 0. The
        /// renderers stay enabled; SetVisibles is what switches them.
        /// </summary>
        public override bool visible
        {
            get
            {
                return _visible;
            }
            set
            {
                bool show = true;

                _visible = value;
                color = Color.yellow;

                switch (value)
                {
                    case true:
                        alpha = 1.0f;
                        break;
                    case false:
                        alpha = 0.0f;
                        break;
                }
            }
        }

        public override void Awake()
        {
 
        }
        
        public override void Init()
        {
            base.Init();

            // Type.None adds nothing, so the color and visibility steps below find no material to
            // change.
            switch (type)
            {
                case Type.Arrow:
                    AddArrow();
                    break;
                case Type.Both:
                    AddArrow();
                    AddGrow();
                    break;
                case Type.Grow:
                    AddGrow();
                    break;
            }

            color = Color.yellow;
            visible = true;

        }

        public override void OnFixedUpdate()
        {

            if (!isVisible)
            {
                return;
            }

            Animate();
        }

        public override void OnUpdate()
        {

        }

        protected virtual void AddArrow()
        {
            // The arrow sits half a unit above the receiver. With an unlimited angular range it is
            // turned -90° about Y, otherwise -90° about X.
            arrowAnchor = new B2Transform(new Vector3(0.0f, 0.5f, 0.0f), Vector3.zero, Vector3.one);
            arrowAnchor.rotation = receiver.angularRange.isUnlimited ? new Vector3(0.0f, -90.0f, 0.0f) : new Vector3(-90.0f, 0.0f, 0.0f);

            arrowObj = (GameObject)Instantiate(Resources.Load("Commons/Prefabs/arrow")) as GameObject;
            // The pose is copied from the anchor in local space, so the arrow follows this
            // transform.
            arrowObj.transform.parent = transform;
            arrowObj.transform.localPosition = arrowAnchor.position;
            arrowObj.transform.localEulerAngles = arrowAnchor.rotation;
            arrowObj.transform.localScale = arrowAnchor.scale;
        }

        protected virtual void RemoveArrow()
        {
            if (arrowObj == null)
            {
                return;
            }

            Destroy(arrowObj);
            arrowObj = null;
        }

        protected virtual void AddGrow()
        {
            // The receiver's collider must be a BoxCollider, since its size sets the highlight's
            // scale.
            BoxCollider boxCol = receiver.collider as BoxCollider;
            growAnchor = new B2Transform(Vector3.zero, new Vector3(-90.0f, 0.0f, 0.0f), boxCol.size);

            growObj = (GameObject)Instantiate(Resources.Load("Commons/Prefabs/grow")) as GameObject;
            growObj.transform.parent = transform;
            growObj.transform.localPosition = growAnchor.position;
            growObj.transform.localEulerAngles = growAnchor.rotation;
            // After the -90° turn about X, the object's local Y runs along the parent's Z, so the
            // size's Y and Z are swapped: a box of (2, 1, 3) gives a scale of (2, 3, 1).
            growObj.transform.localScale = new Vector3(growAnchor.scale.x, growAnchor.scale.z, growAnchor.scale.y);
        }

        protected virtual void RemoveGrow()
        {
            if (growObj == null)
            {
                return;
            }

            Destroy(growObj);
            growObj = null;
        }

        public virtual void Animate()
        {
            if (arrowObj)
            {
                // y = anchor.y + 0.2 + 0.2·cos(4t). With the anchor at 0.5, the arrow bobs between
                // 0.5 and 0.9, one cycle every π/2 seconds (about 1.57 s).
                float amplitude = 0.2f;
                Vector3 pos = arrowAnchor.position;
                pos.y += amplitude;
                pos.y += Mathf.Cos(Time.time * 4.0f) * amplitude;
                arrowObj.transform.localPosition = pos;
                // Spins 180° per second about the world up axis, separately from the bob.
                arrowObj.transform.Rotate(new Vector3(0.0f, 180.0f, 0.0f) * Time.deltaTime, Space.World);
            }

            if (growObj)
            {
                // Scrolls the main texture one unit along X per second; fixedDeltaTime matches the
                // OnFixedUpdate caller.
                Vector2 textureOffset = growObj.renderer.material.GetTextureOffset("_MainTex");
                textureOffset.x += 1.0f * Time.fixedDeltaTime;
                growObj.renderer.material.SetTextureOffset("_MainTex", textureOffset);
            }
        }

        public void SetVisibles(bool visible)
        {
            // Runs the alpha fade first, then enables or disables each piece's renderer.
            this.visible = visible;

            if (arrowObj)
            {
                SetVisible(arrowObj.transform, visible);
            }

            if (growObj)
            {
                SetVisible(growObj.transform, visible);
            }
        }

        public void SetVisible(Transform trm, bool visible)
        {
            // A prefab without a renderer on its root is expected to carry one on its first child.
            if (trm.renderer)
            {
                trm.renderer.enabled = visible;
            }
            else
            {
                trm.GetChild(0).renderer.enabled = visible;
            }
        }

        public override void Terminate()
        {
            // Both removals return early on null, so Terminate works for every type.
            RemoveArrow();
            RemoveGrow();
        }
    }
}
