using System;

namespace ActionEnumeration
{
    /// <summary>
    /// A simple watch for illustrating quickly how long animation takes.
    /// </summary>
    internal sealed class ElapsedClock
    {
        private static long startTicks;

        /// <summary>
        /// Start the StopWatch counting time.
        /// </summary>
        public static void Restart()
        {
            // The start time is static and shared by every manager, so a restart from any manager
            // resets the reading for all of them.
            startTicks = DateTime.Now.Ticks;
        }

        /// <summary>
        /// Return the time in seconds that the StopWatch has been counting since Restart().
        /// </summary>
        private static double ElapsedSeconds()
        {
            long ticks = DateTime.Now.Ticks - startTicks;
            // DateTime ticks are 100 ns, so 10e6 (ten million) ticks make one second. For example,
            // 25,000,000 ticks give 2.5.
            double seconds = ticks / 10e6;
            return seconds;
        }

        /// <summary>
        /// Return the formatted time in seconds that the StopWatch has been counting since Restart().
        /// </summary>
        public static string ElapsedText()
        {
            return ElapsedSeconds().ToString(StringTable.GetResourceString(179228));
        }
    }
}
