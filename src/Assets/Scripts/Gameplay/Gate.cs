/*
 * Holds one gate's id, open or closed state, planned use, docked airplanes and jet bridge. Setting
 * status to Close draws a random purpose, and setting it to Open clears the purpose.
 */
using UnityEngine;
using System.Collections.Generic;
using Airport2015.Gameplay.Dynamic;

namespace Airport2015.Gameplay
{
    public class Gate : MonoBehaviour
    {
        public enum Status { None, Open, Close }
        public enum Purpose { None, Arrival, Departure }

        public string id;
        private Status _status = Status.None;
        public Purpose purpose = Purpose.None;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Vector3 rotation
        {
            get { return transform.eulerAngles; }
            set { transform.eulerAngles = value; }
        }

        public int index
        {
            get
            {
                // Parses every character after the first as an integer, so an id whose remaining
                // characters read 12 gives 12. An id that is shorter or not numeric throws.
                return int.Parse(id.Substring(1));
            }
        }

        public Status status
        {
            get { return _status; }
            set
            {
                _status = value;

                Debug.Log("Gate [" + id + "] " + status + ".");

                // Setting None leaves purpose unchanged. Random.Range with int bounds returns 0 or
                // 1, so Arrival and Departure are equally likely.
                switch (status)
                {
                    case Status.Open:
                        purpose = Purpose.None;
                        break;
                    case Status.Close:
                        purpose = Random.Range(0, 2) == 0 ? Purpose.Arrival : Purpose.Departure;
                        break;
                }
            }
        }

        public List<Airplane> airplanes;

        public JetBridge jetBridge;

        public void Add(Airplane airplane)
        {
            airplanes.Add(airplane);
        }

        public void Remove(Airplane airplane)
        {
            airplanes.Remove(airplane);
        }

        /// <summary>
        /// Writes _status directly and bypasses the setter, so there is no log and no purpose draw.
        /// The airplanes list exists only after this call.
        /// </summary>
        public void Init()
        {
            position = Vector3.zero;
            rotation = Vector3.zero;

            id = string.Empty;
            _status = Status.None;
            purpose = Purpose.None;

            airplanes = new List<Airplane>();
        }
    }
}
