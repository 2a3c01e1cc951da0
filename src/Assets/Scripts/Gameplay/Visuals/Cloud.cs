/*
 * Moves a cloud particle system on a circle around its parent, and tints its shared material by
 * time of day and weather.
 */
using UnityEngine;

namespace Airport2015.Gameplay.Visuals
{
    public class Cloud : B2Base
    {
        public float height;    //雲的高度
        public float speed;     //雲的飄動速度
        public float yaw;       //雲的偏航值
        public float distance;  //雲的距離

        public override void Awake() {
        }

        public override void Init()
        {
            // SetMaterial runs before the fields are set, because it reads only world state.
            SetMaterial ();
            height = 50f;
            speed = 0.25f;
            distance = 500f;
            yaw = 0f;
        }

        public override void OnFixedUpdate()
        {
            yaw += speed * Time.fixedDeltaTime;
            // 0.017453292 is π/180, which turns the degree yaw into radians for Cos and Sin; with
            // speed 0.25, one full circle of radius 500 takes 1440 seconds.
            float _yaw = 0.017453292f * yaw;

            localPosition = new Vector3 (Mathf.Cos (_yaw) * distance, height, Mathf.Sin (_yaw) * distance);
            localRotation = new Vector3 (0, -yaw - 90, 0);
        }

        public void SetMaterial()
        {
            switch (world.period) {
            case World.Period.Day:
                {
                    switch (world.weather.type) {
                        case Weather.Type.None: 
                        case Weather.Type.Snow: 
                            // Writes to the shared material, so every renderer using it changes;
                            // weather types not listed keep their current tint.
                            particleSystem.renderer.sharedMaterial.SetColor ("_TintColor", new Color (0.5019608f, 0.5019608f, 0.5019608f, 0.5019608f));
                            break;
                        case Weather.Type.Rain: 
                            particleSystem.renderer.sharedMaterial.SetColor ("_TintColor", new Color (0.039215688f, 0.039215688f, 0.039215688f, 0.5019608f));
                            break;
                    }
                }
                break;

            case World.Period.Night:
                particleSystem.renderer.sharedMaterial.SetColor ("_TintColor", new Color (0.019607844f, 0.019607844f, 0.019607844f, 0.5019608f));
                break;
            }
        }
    }
}
