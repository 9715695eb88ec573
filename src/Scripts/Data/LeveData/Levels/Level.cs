/*
 * Abstract level asset with shared reward and score fields. Each subclass implements Listen to
 * attach to a GameState, Unlisten to detach, and GetLevelInfo to give a progress text.
 */
using VallaTra.Game;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public abstract class Level : ScriptableObject
    {
        public string sceneName;
        public string[] description;
        public bool opened;
        public bool completed;
        public int reward;
        public int xpReward;
        [ReadOnly] public int bestScores;
        public int lastLevelScores;
        public abstract bool RefreshGameInfo { get; }

        public abstract void Listen(GameState state);
        public abstract void Unlisten();
        public abstract string GetLevelInfo();
    }
}
