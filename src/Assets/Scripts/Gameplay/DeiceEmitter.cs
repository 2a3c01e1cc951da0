/*
 * Spawns spray particles from a prefab, at a rate derived from a ParticleEmitter's settings, and
 * steps each particle itself every frame. Init copies lifetime, rate and velocity from the
 * emitter. Update spawns while Emit is set, then updates every live particle and destroys those
 * that report themselves dead. SwitchEmit toggles spawning, the emitter and the looping spray
 * sound together. Update does nothing until Init has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Airport2015.Gameplay
{
    public class DeiceEmitter : MonoBehaviour
    {
        public GameObject prefab;
        public ParticleEmitter m_Emitter;
        public bool Emit= false;
        public float durition;
        public float emission;
        public Vector3 LocalVelocity;
        public Vector3 Ellipsoid;
        private List<ParticleDetector> particles;
        private float time = 0;
        private float targetTime = 0;
        private AudioSource m_ShootSound;
        public World world;
        private bool init;

        public void Init()
        {
            particles = new List<ParticleDetector>();
            // Each particle lives for the emitter's maxEnergy. The rate is a tenth of maxEmission,
            // so maxEmission 50 gives 5 per second, or one spawn every 0.2 s. Starting time at
            // that interval makes the first spawn happen on the first Update with Emit set. A
            // maxEmission of 0 gives an infinite interval and no spawns.
            durition = m_Emitter.maxEnergy;
            emission = m_Emitter.maxEmission * 0.1f;
            targetTime = 1 / emission;
            time = targetTime;

            LocalVelocity = m_Emitter.localVelocity;

            m_ShootSound = null;

            init = true;
        }
    
        void EmitParticle()
        {
            GameObject obj = (GameObject)Instantiate(prefab);
            obj.transform.position = transform.position;
            // The offset is uniform within a box with half-sizes Ellipsoid.
            float x = UnityEngine.Random.Range(-Ellipsoid.x, Ellipsoid.x);
            float y = UnityEngine.Random.Range(-Ellipsoid.y, Ellipsoid.y);
            float z = UnityEngine.Random.Range(-Ellipsoid.z, Ellipsoid.z);
            float length = 1;
            // p is always 0.5 + 1/10 = 0.6, because length is fixed at 1.
            float p = 0.5f + length / 10.0f;

            obj.transform.position += new Vector3(x,y,z);
            obj.transform.rotation = transform.rotation;
            obj.transform.localScale = new Vector3(p, p, p);

            // This is LocalVelocity rotated into world space with its magnitude kept.
            Vector3 dire = transform.TransformDirection(LocalVelocity.normalized);
            Vector3 push = dire * LocalVelocity.magnitude;


            ParticleDetector pd = obj.GetComponent<ParticleDetector>();
            pd.m_Life = durition;
            pd.m_Velocity = push;
            particles.Add(pd);
        }

        void Update()
        {
            if (!init) return;

            targetTime = 1 / emission;
            time += Time.deltaTime;
            // At most one particle is spawned per frame. time is reset to zero rather than
            // reduced, so leftover time is dropped.
            if (Emit && time > targetTime)
            {
                time = 0;
                EmitParticle();
            }
            ParticleDetector[] pds = particles.ToArray();
            if (pds.Length > 0)
            {
                // Walking the snapshot backwards keeps RemoveAt indexes valid, because the list
                // and the array share order and only higher entries have been removed.
                for (int i = pds.Length - 1; i >= 0; i--)
                {
                    pds[i].MainUpdate();
                    if (pds[i].m_IsDead)
                    {
                        particles.RemoveAt(i);
                        Destroy(pds[i].gameObject);
                    }
                }
            }
        }

        public void SwitchEmit(bool flag)
        {
            // animated is always true, so switching on always starts the looping spray sound at
            // pitch 2.
            bool animated = true;
            if (Emit == flag) return;
            Emit = flag;
            m_Emitter.emit = flag;
            switch (flag)
            {
                case false:
                    world.audioManager.Stop("07DI_spray", transform.root);
                    break;
                case true:
                    if (flag == animated)
                    {
                        world.audioManager.Play("07DI_spray", transform.root, true, 128);
                        world.audioManager.SetPitch("07DI_spray", transform.root, 2.0f);
                    }
                    break;
            }
        }

        /// <summary>
        /// Destroys every particle whatever its remaining life, but leaves Emit as it is.
        /// </summary>
        public void SetAllDead()
        {
            ParticleDetector[] pds = particles.ToArray();
            for (int i = pds.Length - 1; i >= 0; i--)
            {
                particles.RemoveAt(i);
                Destroy(pds[i].gameObject);
            }
        }
    }
}
