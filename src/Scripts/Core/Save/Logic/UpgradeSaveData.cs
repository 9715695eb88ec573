/*
 * Saves upgrade levels as an int array matched to the upgrade list by index and restores them on
 * load, so reordering the upgrade list shifts the saved levels.
 */
using UnityEngine;
using VallaTra.Menu.Upgrades;
using VallaTra.Utils;

namespace VallaTra.Data
{
    [System.Serializable]
    public class UpgradeSaveData : ISavable
    {
        public UpgradeData Data { get { return Singleton<GameData>.Instance.upgradeData; } }

        private int[] currentUpgradeLevel;

        public void Load()
        {
            for (int i = 0; i < Data.Count; i++)
            {
                // Upgrades beyond the saved array's length start at level 0.
                Data[i].CurrentUpgradeLevel = i < currentUpgradeLevel.Length ? currentUpgradeLevel[i] : 0;
            }
        }

        public void LoadDefault()
        {
            for (int i = 0; i < Data.Count; i++)
            {
                Data[i].CurrentUpgradeLevel = 0;
            }
        }

        public void Save()
        {
            // The array is rebuilt on every save, so its length always follows the current upgrade
            // count.
            currentUpgradeLevel = new int[Data.Count];
            for (int i = 0; i < Data.Count; i++)
            {
                currentUpgradeLevel[i] = Data[i].CurrentUpgradeLevel;
            }
        }
    }
}
