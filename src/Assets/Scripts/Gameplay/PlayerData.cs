/*
 * Holds the player's career level, experience, coins and per-vehicle levels in a lazily created
 * shared instance, whose constructor fills fixed starting values through FakeData.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Airport2015.Gameplay
{
    public class PlayerData
    {
        private static PlayerData g_Data;

        public int careerLevel;
        public float careerExp;
        public int coins;

        public List<int> vehicleLevels;

        public PlayerData()
        {
            FakeData();
        }

        public static PlayerData Global
        {
            get
            {
                if (PlayerData.g_Data == null)
                {
                    PlayerData.g_Data = new PlayerData();
                }
                return PlayerData.g_Data;
            }
        }

        public bool IsVehicleUnlocked(CarType carType)
        {
            // CarType values start at 1 for the first list entry: value 1 maps to index 0 and
            // value 14 to index 13, and anything outside that logs an error and counts as locked.
            int index = (int)carType - 1;
            if (index < 0 || index > 13)
            {
                Debug.LogError("index is out of range!");
                return false;
            }
            return this.vehicleLevels[index] > 0;
        }

        public void FakeData()
        {
            this.careerLevel = 1;
            this.careerExp = 0;
            this.coins = 10000;
            // Fourteen entries, one for each index IsVehicleUnlocked accepts; all are 10, so every
            // vehicle reports as unlocked.
            this.vehicleLevels = new List<int>(new int[] { 
                10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10, 10 
            });
        }

        private void LoadData()
        {
        }

        public void Save()
        {
        }
    }
}
