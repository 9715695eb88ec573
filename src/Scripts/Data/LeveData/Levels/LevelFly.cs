/*
 * Flight level: starting it only switches the jetpack on in the GameState. It subscribes to
 * nothing, so Unlisten has nothing to undo, and its info text comes from a fixed localized key.
 */
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Fly Data", menuName = "Data/Level Data/ Level Fly ", order = 1)]
    public class LevelFly : Level
    {
        public override void Listen(GameState state)
        {
            state.ActivateJetpack();
        }

        public override void Unlisten()
        {
            
        }
        public override bool RefreshGameInfo => true;
        public override string GetLevelInfo() => Singleton<LocalizationService>.Instance.GetTextByKey("flyAllCircles");
    }
}
