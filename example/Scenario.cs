using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Does the engine host's part for the lobby: seeds the stand-ins from world commands, builds the
/// scene on "start", runs frames, feeds taps, drags and typing, and prints the screen, the UI
/// stage when it changes and what the stand-ins log.
/// </summary>
public class Scenario
{
	/// <summary>
	/// Frames run after the scene is built, as the engine would load it.
	/// </summary>
	public const int START_FRAMES = 1;
	public const int DRAG_FRAMES = 5;

	public TextWriter output;
	public UIStage lastStage;
	public TaskManagerScript taskMgrScript;
	public OnlineMultiplayerManagerScript onlineMgrScript;
	public MenuControllerScript menuControllerScript;

	public Scenario(TextWriter output)
	{
		this.output = output;
		EngineHost.Reset();
		EngineHost.log = output;
		GameServer.instance = new GameServer();
		SocialLibPlugin.Reset();
		SysInfoLibPlugin.Reset();
		CLLibPlugin.Reset();
	}

	public void Run(IEnumerable<string> lines)
	{
		foreach(string line in lines)
			if(line.Trim().Length > 0 && !line.Trim().StartsWith("#"))
				Execute(line.Trim());
	}

	public void Execute(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(words[0].Length).Trim();
		GameServer server = GameServer.instance;
		switch(words[0])
		{
			case "screen":
				if(words.Length == 3)
				{
					Screen.width = int.Parse(words[1]);
					Screen.height = int.Parse(words[2]);
				}
				else
					PrintScreen();
				break;
			case "player": PlayerPrefs.SetString(ProfileManager.ONLINE_USER_NAME, rest); break;
			case "pref":
				string value = rest.Substring(words[1].Length).Trim();
				if(int.TryParse(value, out int number))
					PlayerPrefs.SetInt(words[1], number);
				else
					PlayerPrefs.SetString(words[1], value);
				break;
			case "user":
				server.accounts.Add(new GameServer.Account { m_id = int.Parse(words[1]), m_name = words[2], m_email = words[3], m_level = int.Parse(words[4]), m_rank = words[5], m_xp = int.Parse(words[6]), m_prevXP = int.Parse(words[7]), m_nextXP = int.Parse(words[8]), m_wins = int.Parse(words[9]), m_losses = int.Parse(words[10]) });
				break;
			case "game":
				server.PutGame(new GameServer.Game { m_id = int.Parse(words[1]), m_user1 = UserID(words[2]), m_user2 = UserID(words[3]), m_turn = UserID(words[4]), m_height = int.Parse(words[5]), m_days = int.Parse(words[6]), m_challenge = Has(words, "challenge"), m_random = Has(words, "random"), m_notify = Has(words, "notify") });
				break;
			case "finished":
				server.PutGame(new GameServer.Game { m_id = int.Parse(words[1]), m_user1 = UserID(words[2]), m_user2 = UserID(words[3]), m_winner = UserID(words[4]), m_height = int.Parse(words[5]), m_days = int.Parse(words[6]), m_resigned = Has(words, "resigned") });
				break;
			case "push":
				server.pushes.Add(new GameServer.Push { m_user = UserID(words[1]), m_type = words[2], m_gameID = int.Parse(words[3]), m_text = string.Join(" ", words, 4, words.Length - 4) });
				break;
			case "waiting": server.randomQueue.Add(UserID(words[1])); break;
			case "server": server.status = words[1]; break;
			case "friend":
				bool hasPicture = !Has(words, "nopicture");
				SocialLibPlugin.AddFriend(words[1], string.Join(" ", words, 2, words.Length - (hasPicture ? 2 : 3)), hasPicture);
				break;
			case "contact": CLLibPlugin.contact = rest; break;
			case "mail": CLLibPlugin.mailOn = (words[1] == "on"); break;
			case "web": SysInfoLibPlugin.connectedToWeb = (words[1] == "on"); break;
			case "start":
				CreateApplication();
				OpenLobby();
				break;
			case "wait": Frames(int.Parse(words[1])); break;
			case "tap": Tap(rest, words); break;
			case "drag": Drag(Float(words[1]), Float(words[2]), Float(words[3]), Float(words[4])); break;
			case "type":
				Input.inputString = (rest.Length > 1 && rest.StartsWith("\"") && rest.EndsWith("\"")) ? rest.Substring(1, rest.Length - 2) : rest;
				Frames(1);
				break;
			default: output.WriteLine("Unknown command: " + line); break;
		}
	}

	/// <summary>
	/// The application controller, at the main menu.
	/// </summary>
	public void CreateApplication()
	{
		GameObject appController = new GameObject("ApplicationController");
		taskMgrScript = (TaskManagerScript)appController.AddComponent(typeof(TaskManagerScript));
		onlineMgrScript = (OnlineMultiplayerManagerScript)appController.AddComponent(typeof(OnlineMultiplayerManagerScript));
		lastStage = taskMgrScript.currentUIStage;
	}

	/// <summary>
	/// The menu object with the lobby on it, as the main menu opens it, then START_FRAMES frames.
	/// </summary>
	public void OpenLobby()
	{
		GameObject menu = new GameObject("Menu");
		menuControllerScript = (MenuControllerScript)menu.AddComponent(typeof(MenuControllerScript));
		menu.AddComponent(typeof(Background));
		menuControllerScript.NavigateToUIStage(UIStage.OnlineLobby);
		menu.AddComponent(typeof(GUIOnlineLobbyScript));
		Frames(START_FRAMES);
	}

	public void Frames(int count)
	{
		for(int i = 0; i < count; i++)
		{
			EngineHost.Frame();
			if(taskMgrScript.currentUIStage != lastStage)
			{
				lastStage = taskMgrScript.currentUIStage;
				output.WriteLine("Stage: " + lastStage);
			}
		}
	}

	/// <summary>
	/// Presses on one frame and releases on the next, at "X Y" or at the centre of the K-th item
	/// drawn last frame with the text or texture NAME.
	/// </summary>
	public void Tap(string target, string[] words)
	{
		Vector2 point = new Vector2();
		bool atPoint = words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out point.x) && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out point.y);
		if(!atPoint)
		{
			int k = 1;
			if(FindItem(target, 1) == null && words.Length > 2 && int.TryParse(words[words.Length - 1], out k))
				target = target.Substring(0, target.LastIndexOf(' '));
			DrawItem item = FindItem(target, k);
			if(item == null)
			{
				output.WriteLine("Not on the screen: " + target);
				return;
			}
			point = new Vector2(item.m_rect.x + item.m_rect.width / 2f, item.m_rect.y + item.m_rect.height / 2f);
		}
		Touch(point, true, true, false);
		Touch(point, false, false, true);
	}

	/// <summary>
	/// Presses at X Y, moves by DX DY over DRAG_FRAMES frames and lets go there.
	/// </summary>
	public void Drag(float x, float y, float dx, float dy)
	{
		Touch(new Vector2(x, y), true, true, false);
		for(int i = 1; i <= DRAG_FRAMES; i++)
			Touch(new Vector2(x + dx * i / DRAG_FRAMES, y + dy * i / DRAG_FRAMES), false, true, false);
		Touch(new Vector2(x + dx, y + dy), false, false, true);
	}

	/// <summary>
	/// The texts and named textures drawn last frame, in draw order, with their rects.
	/// </summary>
	public void PrintScreen()
	{
		output.WriteLine("Screen:");
		foreach(DrawItem item in EngineHost.drawList)
		{
			string what = (item.m_text != null) ? "\"" + item.m_text.Replace("\n", "\\n") + "\"" : item.m_texture;
			if(!string.IsNullOrEmpty(what))
				output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} at {1:0},{2:0} {3:0}x{4:0}", what, item.m_rect.x, item.m_rect.y, item.m_rect.width, item.m_rect.height));
		}
	}

	public static DrawItem FindItem(string name, int k)
	{
		foreach(DrawItem item in EngineHost.drawList)
			if((item.m_text == name || item.m_texture == name) && --k == 0)
				return item;
		return null;
	}

	/// <summary>
	/// One frame of input at a point given with y down, as drawn; no input after it.
	/// </summary>
	void Touch(Vector2 point, bool down, bool held, bool up)
	{
		Input.SetMouse(new Vector2(point.x, Screen.height - point.y), down, held, up);
		Frames(1);
		Input.SetMouse(Input.mousePosition, false, false, false);
	}

	static bool Has(string[] words, string flag)
	{
		return Array.IndexOf(words, flag) > 0;
	}

	static float Float(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	static int UserID(string name)
	{
		return GameServer.instance.FindAccount(name).m_id;
	}
}
