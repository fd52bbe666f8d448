using System.IO;
using UnityEngine;

/// <summary>
/// Runs scenario lines through the example's runner and reads what came of them.
/// </summary>
public static class Play
{
	public static StringWriter output;

	/// <summary>
	/// A lobby of alice's with one game in each list, against bob, carol and dave.
	/// </summary>
	public static readonly string[] World =
	{
		"player alice",
		"user 1 alice alice@mail.example 3 Apprentice 150 100 200 7 4",
		"user 2 bob bob@mail.example 5 Builder 420 400 600 12 9",
		"user 3 carol carol@mail.example 2 Novice 40 0 100 1 3",
		"user 4 dave dave@mail.example 8 Architect 900 800 1200 30 11",
		"game 10 alice bob alice 24 2",
		"game 11 carol alice carol 31 1",
		"finished 12 alice dave alice 40 5",
	};

	public static Scenario Run(params string[] lines)
	{
		output = new StringWriter();
		Scenario scenario = new Scenario(output);
		scenario.Run(lines);
		return scenario;
	}

	public static Scenario RunInWorld(params string[] lines)
	{
		Scenario scenario = Run(World);
		scenario.Run(lines);
		return scenario;
	}

	public static bool Shows(string text)
	{
		return Scenario.FindItem(text, 1) != null;
	}

	public static bool Logged(string text)
	{
		return output.ToString().Contains(text);
	}

	public static UIInputData Release(Rect on)
	{
		UIInputData input = new UIInputData();
		input.m_released = true;
		input.m_position = new Vector2(on.x + on.width / 2f, on.y + on.height / 2f);
		return input;
	}
}
