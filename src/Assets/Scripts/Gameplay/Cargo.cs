/*
 * Tags a cargo object with its type and the operation it belongs to.
 */
using UnityEngine;
using Airport2015.Gameplay.Mission;

namespace Airport2015.Gameplay {
public class Cargo : MonoBehaviour {
    public CargoType m_CargoType;
    public Operation m_Operation;
}

}
