/*
 * Pauses and resumes the whole game by setting Time.timeScale to 0 or 1. It also reports the time
 * since level load as a GameTime.
 */
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Game
{
    public class GameTimeController : MonoBehaviour
    {
        public GameTime GetLevelTime()
        {
            // timeSinceLevelLoad is scaled time, so it stops advancing while paused.
            return new GameTime(Time.timeSinceLevelLoad);
        }

        public void Pause()
        {
            Time.timeScale = 0;
        }

        public void Resume()
        {
            Time.timeScale = 1;
        }
    }
}
