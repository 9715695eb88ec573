/*
 * Timed flight level: Listen switches the jetpack on and passes the configured time to the
 * GameState's timer. It subscribes to no events, so Unlisten is empty, and it shares LevelFly's
 * localized info text.
 */
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Fly Time", menuName = "Data/Level Data/ Level Fly Time", order = 1)]
    public class LevelFlyTime : Level
    {
        [SerializeField] private float time;

        public override void Listen(GameState state)
        {
            state.ActivateJetpack();
            state.StartTimer(time);
        }

        public override void Unlisten()
        {
            
        }
        public override bool RefreshGameInfo => true;
        public override string GetLevelInfo() => Singleton<LocalizationService>.Instance.GetTextByKey("flyAllCircles");
    }
}
