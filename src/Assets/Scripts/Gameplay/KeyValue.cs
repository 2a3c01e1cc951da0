/*
 * Holds one key's smoothed value, which Update moves toward 1 while the mapped key is held and
 * toward 0 otherwise.
 */
using UnityEngine;

namespace Airport2015.Gameplay
{
    [System.Serializable]
    public class KeyValue
    {
        public string _name;
        public KeyType _type;
        public float _value;

        public KeyValue(KeyType type)
        {
            _type = type;
            _name = type.ToString();
            _value = 0;
        }

        public KeyCode Code
        {
            get
            {
                // Looks up the code through myKeycode on each access instead of storing it.
                return myKeycode.GetKeyCode(_type);
            }
        }

        public bool KeyUp
        {
            get
            {
                return Input.GetKeyUp(Code);
            }
        }

        public bool KeyDown
        {
            get
            {
                return Input.GetKeyDown(Code);
            }
        }

        public bool KeyActive
        {
            get
            {
                return Input.GetKey(Code);
            }
        }

        public void Update()
        {
            float sign = KeyActive ? 1 : -1;
            // Moves one unit per second and is clamped to 0..1. For example, 0.25 s of holding
            // from 0 gives 0.25, and a full second gives 1.
            _value += Time.deltaTime * sign;
            _value = Mathf.Clamp(_value, 0, 1);
        }
    }
}
