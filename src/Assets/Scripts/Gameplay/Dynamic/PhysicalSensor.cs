/*
 * Trigger volume attached to a parent transform that sets the warning box's NPC-airplane flag when
 * an object tagged Player enters and clears it when that object leaves. Init builds the collider
 * first, then copies the parent's pose and parents under it, so parent must be set beforehand.
 * Both trigger handlers ignore a contact unless a vehicle is being driven and the other root's
 * vehicle either has the same type or is the matching dolly of a driven cargo or electricity
 * transporter. Only the Sphere type builds a collider or reacts.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using UnityEngine;
using Transform = UnityEngine.Transform;
using Airport2015.Properties;
using Airport2015.Gameplay;
using Airport2015.Gameplay.Capture;
using Airport2015.Gameplay.UI;
using Airport2015.Gameplay.Mission;
using Airport2015.Gameplay.Minigame;
using Airport2015.Gameplay.AutoParts;

namespace Airport2015.Gameplay.Dynamic
{
    //======================================================
    //  Class: PhysicalSensor
    //======================================================
    public class PhysicalSensor : B2Base
    {
        //------------------------------------------------------
        //  enum
        //------------------------------------------------------
        public enum Type
        {
            None = 0,
            Sphere,
            Cube,
            Capsule,
            Cylinder,
        }

        //------------------------------------------------------
        //  public
        //------------------------------------------------------
        public PhysicalSensor.Type type;
        public Vehicle vehicle;
        public Vector3 sensorScale;
        /// <summary>
        /// Radius of the sphere trigger in the object's local units.
        /// </summary>
        public float sensorRadius;
        /// <summary>
        /// Centre of the sphere trigger in the object's local space.
        /// </summary>
        public Vector3 sensorCenter;
        public Transform parent;

        //------------------------------------------------------
        //  virtual
        //------------------------------------------------------
        public void Init()
        {
            AddTrigger();
            // World position and rotation are copied before parenting, so the sensor keeps the
            // parent's pose once attached.
            transform.position = parent.transform.position;
            transform.eulerAngles = parent.transform.eulerAngles;
            transform.parent = parent;
        } 

        private void OnTriggerEnter(Collider collision)
        {
            // Nothing reacts while no vehicle is being driven.
            if (world.vehicle == null)
                return;
            // Reads the Vehicle on the root of the touching collider, so a collider on any child
            // of a vehicle counts.
            Vehicle v = collision.transform.root.GetComponent<Vehicle>();
            if (v == null)
                return;
            // Contacts of the same type pass. Otherwise only a transporter's own dolly type
            // passes: a driven cargo transporter lets a CargoDolly through and returns for
            // anything else, and every other driven type returns.
            if (world.vehicle.type != v.type)
            {
                switch (world.vehicle.type)
                {
                    case Vehicle.Type.ElectricityTransporter:
                        if (v.type != Vehicle.Type.ElectricityDolly)
                            return;
                        break;
                    case Vehicle.Type.CargoTransporter:
                        if (v.type != Vehicle.Type.CargoDolly)
                            return;
                        break;
                    default:
                        return;
                }
            }
            switch (type)
            {
                case Type.Sphere:
                    // Only a root tagged Player raises the flag.
                    if (collision.transform.root.tag == "Player")
                    {
                        world.uiManager.warningBox.isNpcAirplane = true;
                    }
                    break;
            }
        }

        private void OnTriggerExit(Collider collision)
        {
            // Uses the same filters as OnTriggerEnter, so the flag is cleared under the same
            // conditions that set it.
            if (world.vehicle == null)
                return;
            Vehicle v = collision.transform.root.GetComponent<Vehicle>();
            if (v == null)
                return;
            if (world.vehicle.type != v.type)
            {
                switch (world.vehicle.type)
                {
                    case Vehicle.Type.ElectricityTransporter:
                        if (v.type != Vehicle.Type.ElectricityDolly)
                            return;
                        break;
                    case Vehicle.Type.CargoTransporter:
                        if (v.type != Vehicle.Type.CargoDolly)
                            return;
                        break;
                    default:
                        return;
                }
            }
            switch (type)
            {
                case Type.Sphere:
                    if (collision.transform.root.tag == "Player")
                    {
                        world.uiManager.warningBox.isNpcAirplane = false;
                    }
                    break;
            }
        }

        protected void AddTrigger()
        {
            // Types other than Sphere add no collider, so such a sensor gets no trigger calls from
            // this component.
            switch (type)
            {
                case Type.Sphere:
                    SphereCollider collider = gameObject.AddComponent<SphereCollider>();
                    collider.center = sensorCenter;
                    collider.radius = sensorRadius;
                    // A trigger collider reports overlaps through OnTriggerEnter and OnTriggerExit
                    // instead of blocking other bodies.
                    collider.isTrigger = true;
                    break;
            }
        }
    }
}
