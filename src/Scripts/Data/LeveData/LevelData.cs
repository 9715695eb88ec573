/*
 * Asset holding the ordered level list and the index of the level being played, from which the
 * current and following level are resolved.
 */
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Data", menuName = "Data/Level Data", order = 4)]
    public class LevelData : ScriptableObject
    {
        [SerializeField] private Level[] levels;
        public Level this[int index] => levels[index];
        public int CurrentLevelIndex { get; set; }
        public Level CurrentLevel => levels[CurrentLevelIndex];
        /// <summary>
        /// With three levels and index 2, the test 2 &gt; 2 fails, so the last level yields null.
        /// </summary>
        public Level NextLevel => levels.Length - 1 > CurrentLevelIndex ? levels[CurrentLevelIndex + 1] : null;
        public int Count => levels.Length;
    }
}
