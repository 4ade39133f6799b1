/*
 * Measures the seconds elapsed since the last Start call, using one static tick count shared by
 * all callers, and returns them as formatted text.
 */
using System;

namespace ActionEnumeration
{
public sealed class ElapsedTimer
{
	private static long startTicks;

	public static void Start()
	{
		startTicks = DateTime.Now.Ticks;
	}

	private static double GetElapsedSeconds()
	{
		long num = DateTime.Now.Ticks - startTicks;
		// A tick is 100 nanoseconds, so 25,000,000 ticks gives 2.5 seconds.
		double num2 = (double)num / 1E+07;
		return num2;
	}

	public static string ElapsedText()
	{
		return GetElapsedSeconds().ToString(StringTable.GetResourceString(179228));
	}
}
}
