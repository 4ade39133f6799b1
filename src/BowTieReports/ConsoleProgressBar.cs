using System;

namespace BowTieReports
{
    /// <summary>
    /// Draws a download's progress on one console line: a bar, the percentage and a message.
    /// </summary>
    public sealed class ConsoleProgressBar
    {
        const int BarWidth = 30;

        public void DrawProgress(int current, int total, string message)
        {
            int percent = total > 0 ? (int)Math.Min(100L, Math.Max(0L, current * 100L / total)) : 0;
            int filled = percent * BarWidth / 100;
            Console.Write("\r[" + new string('#', filled) + new string(' ', BarWidth - filled) + "] " + percent.ToString().PadLeft(3) + "% " + message);
            if (total > 0 && current >= total)
                Console.WriteLine();
        }
    }
}
