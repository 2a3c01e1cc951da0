/*
 * Collects mission-scoped objects (dialog boxes, minigames, airplanes, cargo centers and bus
 * stations) in one list per type, then tears them all down through the world and the UI manager.
 * Each Add overload ignores an item that is already queued. The airplane, cargo center and bus
 * station overloads also queue every minigame their object holds. Empty drains the lists in a
 * fixed order: dialog boxes, minigames, airplanes, cargo centers, bus stations. Awake must run
 * before any Add, because it creates the lists.
 */
namespace Airport2015.Gameplay
{
    using System.Collections.Generic;
    using UnityEngine;
    using Gameplay.Dynamic;
    using Gameplay.Minigame;
    using Gameplay.UI;
    using Dialog = Gameplay.UI.Dialog;
    /// <summary>
    /// Recycle everything when mission end.
    /// Such as:
    /// (Dynamic) Aircraft.
    /// (Mini Game) Passenger, Cargo, Gas, etc...
    /// (Dialog Box)
    /// </summary>
    public class Trash : B2Base
    {
        /// <summary>
        /// Each list holds items waiting for removal; Awake creates them and Empty drains them.
        /// </summary>
        public List<Dialog.Box> dialogBoxes;
        public List<Base> minigames;
        public List<Airplane> airplanes;
        public List<Dynamic.CargoCenter> cargoCenters;
        public List<Dynamic.BusStation> busStations;

        #region Functions

        #region Add

        /// <summary>
        /// Queues a dialog box. Adding the same box a second time only logs and changes nothing.
        /// </summary>
        public void Add(Dialog.Box _item)
        {
            if (dialogBoxes.Contains(_item))
            {
                Debug.Log(_item.name + " is already existed in Trash.");
                return;
            }

            Debug.Log(_item.name + " added to Trash.");
            dialogBoxes.Add(_item);
        }

        public void Add(Base _item)
        {
            if (minigames.Contains(_item))
            {
                Debug.Log(_item.name + " is already existed in Trash.");
                return;
            }

            Debug.Log(_item.name + " added to Trash.");
            minigames.Add(_item);
        }

        /// <summary>
        /// Queues an airplane together with its minigames. The duplicate check returns before the
        /// minigame loop, so re-adding an airplane does not rescan them.
        /// </summary>
        public void Add(Airplane _item)
        {
            if (airplanes.Contains(_item))
            {
                Debug.Log(_item.name + " is already existed in Trash.");
                return;
            }

            Debug.Log(_item.name + " added to Trash.");

            // Save all minigames the airplane had.
            foreach (Base minigame in _item.minigames)
                Add(minigame);

            airplanes.Add(_item);
        }

        public void Add(Dynamic.CargoCenter _item)
        {
            if (cargoCenters.Contains(_item))
            {
                Debug.Log(_item.name + " is already existed in Trash.");
                return;
            }

            Debug.Log(_item.name + " added to Trash.");

            // Save all minigames the CargoCenter had.
            foreach (Base minigame in _item.minigames)
                Add(minigame);

            cargoCenters.Add(_item);
        }

        public void Add(Dynamic.BusStation _item)
        {
            if (busStations.Contains(_item))
            {
                Debug.Log(_item.name + " is already existed in Trash.");
                return;
            }

            Debug.Log(_item.name + " added to Trash.");

            // Save all minigames the BusStation had.
            foreach (Base minigame in _item.minigames)
                Add(minigame);

            busStations.Add(_item);
        }

        #endregion

        /// <summary>
        /// Replaces every list, so anything queued before Awake is discarded.
        /// </summary>
        public override void Awake()
        {
            base.Awake();

            dialogBoxes = new List<Dialog.Box>();
            minigames = new List<Base>();
            airplanes = new List<Airplane>();
            cargoCenters = new List<Dynamic.CargoCenter>();
            busStations = new List<Dynamic.BusStation>();
        }

        /// <summary>
        /// Removes every queued item through its owner. Minigames go before airplanes, cargo
        /// centers and bus stations, so the owners still exist when RemoveMinigame is called on
        /// them.
        /// </summary>
        public void Empty()
        {
            // Dialog Boxes.
            int length = dialogBoxes.Count;
            // The count is read before the loop because RemoveAt(0) shrinks the list. With three
            // boxes the loop runs three times, each time passing the current head to the UI
            // manager and then dropping it.
            for (int i = 0; i < length; i++)
            {
                world.uiManager.RemoveDialogBox(dialogBoxes[0]);
                dialogBoxes.RemoveAt(0);
            }

            // Minigames.
            length = minigames.Count;
            for (int i = 0; i < length; i++)
            {
                // The minigame's body decides who removes it. Vehicle, Airplane, BusStation and
                // CargoCenter are tried in that order. A body of any other type, or a null body,
                // makes every cast null, so the minigame falls through to world.RemoveMinigame.
                if (minigames[0].body as Vehicle != null)
                    (minigames[0].body as Vehicle).RemoveMinigame(minigames[0]);
                else if (minigames[0].body as Airplane != null)
                    (minigames[0].body as Airplane).RemoveMinigame(minigames[0]);
                else if (minigames[0].body as Dynamic.BusStation != null)
                    (minigames[0].body as Dynamic.BusStation).RemoveMinigame(minigames[0]);
                else if (minigames[0].body as Dynamic.CargoCenter != null)
                    (minigames[0].body as Dynamic.CargoCenter).RemoveMinigame(minigames[0]);
                else
                    world.RemoveMinigame(minigames[0]);
                minigames.RemoveAt(0);
            }

            // Airplanes.
            length = airplanes.Count;
            for (int i = 0; i < length; i++)
            {
                world.RemoveAirplane(airplanes[0]);
                airplanes.RemoveAt(0);
            }

            // CargoCenters.
            length = cargoCenters.Count;
            for (int i = 0; i < length; i++)
            {
                world.RemoveCargoCenter(cargoCenters[0]);
                cargoCenters.RemoveAt(0);
            }

            // BusStations.
            length = busStations.Count;
            for (int i = 0; i < length; i++)
            {
                world.RemoveBusStation(busStations[0]);
                busStations.RemoveAt(0);
            }
        }

        #endregion
    }
}
