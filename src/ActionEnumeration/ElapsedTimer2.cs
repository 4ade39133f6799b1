/*
 * Measures seconds since the last Start call, held in one static timestamp that all callers share,
 * and formats them as text.
 */
using System;

namespace ActionEnumeration {
    internal sealed class ElapsedTimer2 {
        private static long startTicks;

        public ElapsedTimer2() {
        }

        public static void Start() {
            startTicks = DateTime.Now.Ticks;
        }

        private static double GetElapsedSeconds() {
            long elapsedTicks = DateTime.Now.Ticks - startTicks;
            // A tick is 100 ns, so 25,000,000 ticks gives 2.5 seconds.
            return elapsedTicks/1e7;
        }

        public static string FormatElapsed() {
            return GetElapsedSeconds().ToString(StringTable.GetResourceString(179228));
        }
    }
}
