using UnityEngine;

/// <summary>
/// The game's usage statistics.
/// </summary>
public static class StatLog
{
	public static void LogStat(EStatItem item, int value)
	{
		Debug.Log("Stat: " + item + " " + value);
	}
}
