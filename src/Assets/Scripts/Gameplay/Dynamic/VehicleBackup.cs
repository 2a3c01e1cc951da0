/*
 * Empty B2Base subclass with no members of its own.
 */
using UnityEngine;
using Airport2015.Gameplay;

namespace Airport2015.Gameplay.Dynamic
{
    public class VehicleBackup : B2Base {
    }
}
