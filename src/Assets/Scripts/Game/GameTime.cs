/*
 * Minutes-and-seconds value used to present elapsed level time, folding seconds above 59 into
 * minutes.
 */
namespace VallaTra.Game
{
    public struct GameTime
    {
        private int minutes, seconds;

        /// <summary>
        /// Fractional seconds are truncated, so 125.9 becomes 0 minutes and 125 seconds before
        /// normalizing.
        /// </summary>
        public GameTime(float sec) : this(0, (int)sec)
        {
        }
        
        public GameTime(int min, int sec)
        {
            if (sec > 59)
            {
                // 125 seconds gives 2 extra minutes and leaves 5 seconds.
                int additionalMinutes = sec / 60;
                min += additionalMinutes;
                sec -= additionalMinutes * 60;
            }
            
            minutes = min;
            seconds = sec;
        }

        public int Minutes => minutes;
        public int Seconds => seconds;

        public override string ToString()
        {
            // Single-digit seconds get a leading zero: 2 minutes 5 seconds prints "2:05".
            return minutes + ":" + (seconds > 9 ? string.Empty : "0") + seconds;
        }
    }
}
