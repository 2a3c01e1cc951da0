/*
 * Refuel truck that, while stabilized, lets the player back out of the refuel minigame only in its
 * early phases. On connect it hides the machine menu, the speedometer and every driving control,
 * leaving only the second analog controller. On disconnect it restores these and returns control
 * to this truck type. Per-tick work is left to the Vehicle base class.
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
    //  Class: Refuel
    //======================================================
    public class Refuel : Vehicle
    {
        //------------------------------------------------------
        //  virtual
        //------------------------------------------------------
        public override void Awake()
        {
            base.Awake();
        }

        public override void Init()
        {
            visible = true;
            base.Init();
            // The sender box is centred 0.5 up with a height of 1, so it starts at the origin; it
            // is 1 unit wide, 2.4 long and shifted 0.05 back.
            AddSender(new Vector3(0.0f, 0.5f, -0.05f), Vector3.zero, new Vector3(1.0f, 1.0f, 2.4f), type);
        }

        public override void OnFixedUpdate()
        {
            base.OnFixedUpdate();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected override void OnNormal()
        {
            base.OnNormal();
        }

        protected override void OnStabilized()
        {
            base.OnStabilized();
            // Reads the phase of the receiver's refuel minigame every frame while stabilized.
            Minigame.Refuel refuelMinigame = sender.receiver.minigame as Minigame.Refuel;
            switch (refuelMinigame.phase)
            {
                // Backing out is allowed only in phase None or RisePlatform; in any other phase
                // the Stabilize key is ignored here.
                case Minigame.Refuel.Phase.None:
                case Minigame.Refuel.Phase.RisePlatform:
                    if (world.b2Input.GetKeyUp(Key.Stabilize))
                    {
                        // Plays the arrow clip backwards at speed -1 before disconnecting.
                        animation["arrow"].speed = -1.0f;
                        animation.CrossFade("arrow");
                        Disconnect(sender.receiver);
                    }
                    break;
                default:
                    break;
            }
        }

        public override void Connect(Receiver receiver)
        {
            base.Connect(receiver);
            world.uiManager.machineMenu.visible = false;
            world.uiManager.speedometer.visible = false;
            
            // Analog controller 1 is the only control left visible while connected.
            world.uiManager.controlPanel.Show("AnalogController[1]");
            world.uiManager.controlPanel.Hide("Throttle", "Brake", "SteeringWheel", "AnalogController[0]", "Stabilize");
        }

        public override void Disconnect(Receiver _receiver)
        {
            // While the refuel task is unfinished, its minigame phase is reset to None; a finished
            // task keeps its phase.
            if (!world.mission.IsTaskFinished(Task.Type.Refuel))
            {
                Minigame.Refuel refuelMinigame = _receiver.minigame as Minigame.Refuel;
                refuelMinigame.phase = Minigame.Refuel.Phase.None;
            }
            base.Disconnect(_receiver);
            world.uiManager.machineMenu.visible = true;
            world.uiManager.speedometer.visible = true;
            // Control returns to the refuel truck whether or not the mission is complete.
            world.Control(Type.Refuel);
            world.uiManager.controlPanel.Show("Throttle", "Brake", "SteeringWheel", "Stabilize");
            world.uiManager.controlPanel.Hide("AnalogController[0]", "AnalogController[1]");
        }

        protected override void SetupWiper()
        {
            base.SetupWiper();
        }

        protected override void SetupLamps()
        {
            base.SetupLamps();
        }

        protected override void AddLookAtAnchor(Vector3 localPosition, Vector3 localRotation)
        {
            base.AddLookAtAnchor(localPosition, localRotation);
        }

        protected override void AddFirstPersonAnchor(Vector3 localPosition, Vector3 localRotation)
        {
            base.AddFirstPersonAnchor(localPosition, localRotation);
        }

        public override void AddSender(Vector3 localPosition, Vector3 localRotation, Vector3 localScale, Type type, Transform parent = null)
        {
            base.AddSender(localPosition, localRotation, localScale, type, parent);
        }
    }
}
