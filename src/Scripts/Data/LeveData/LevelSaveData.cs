/*
 * Copies each level's opened and completed flags between the shared level data and serializable
 * arrays. Save snapshots the flags into arrays sized to the current level count, and Load writes
 * them back into the level entries. LoadDefault resets progress instead, which opens everything in
 * debug builds and opens only the first level otherwise.
 */
using System;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [Serializable]
    public class LevelSaveData : ISavable
    {
        private bool[] openedLevels;
        private bool[] completedLevels;
        private int[] collectedWeaponFragments;
        public LevelData Data => Singleton<GameData>.Instance.levelData;
     

        public void Load()
        {
            for (int i = 0; i < Data.Count; i++)
            {
                // If the saved arrays are shorter than the level list, the extra levels stay
                // closed; for example, 3 saved flags and 5 levels leave levels 3 and 4 false.
                Data[i].opened = i < openedLevels.Length && openedLevels[i];
                Data[i].completed = i < completedLevels.Length && completedLevels[i];
            }
        }

        public void LoadDefault()
        {
            for (int i = 0; i < Data.Count; i++)
            {
                Data[i].opened = false;
                Data[i].completed = false;
            }

            // Debug builds open and complete every level, which overrides the reset above.
            if (Debug.isDebugBuild)
            {
                for (int i = 0; i < Data.Count; i++)
                {
                    Data[i].opened = true;
                    Data[i].completed = true;
                }
            }

            // The first level is opened in every build type, so the list needs at least one level.
            Data[0].opened = true;
        }

        public void Save()
        {
            collectedWeaponFragments = new int[Data.Count];
            openedLevels = new bool[Data.Count];
            completedLevels = new bool[Data.Count];

            for (int i = 0; i < Data.Count; i++)
            {
                openedLevels[i] = Data[i].opened;
                completedLevels[i] = Data[i].completed;
            }
        }
    }
}
