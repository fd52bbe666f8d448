// Stand-in for the Unity engine's runtime services: Time, Screen, Input (set by the host each frame),
// GUI and Graphics (which draw nothing but add to EngineHost.drawList), PlayerPrefs (in memory),
// Debug, Application and WWW.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime;
		public static int frameCount;
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
	}

	public static class Input
	{
		/// <summary>
		/// Screen pixels, y up from the bottom edge.
		/// </summary>
		public static Vector2 mousePosition;
		/// <summary>
		/// What was typed this frame.
		/// </summary>
		public static string inputString = string.Empty;
		static bool m_down;
		static bool m_held;
		static bool m_up;

		public static void SetMouse(Vector2 position, bool down, bool held, bool up)
		{
			mousePosition = position;
			m_down = down;
			m_held = held;
			m_up = up;
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && m_down; }
		public static bool GetMouseButton(int button) { return button == 0 && m_held; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && m_up; }
	}

	public static class GUI
	{
		internal static object m_focusedField;

		public static void Label(Rect position, string text)
		{
			EngineHost.Draw(text, null, position);
		}

		/// <summary>
		/// A press inside the field gives it the keyboard focus; the focused field takes the text
		/// typed this frame.
		/// </summary>
		public static string TextField(Rect position, string text)
		{
			Vector2 point = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			if(Input.GetMouseButtonDown(0))
				m_focusedField = position.Contains(point) ? (object)position : null;
			if(position.Equals(m_focusedField))
			{
				text = text + Input.inputString;
				Input.inputString = string.Empty;
			}
			EngineHost.Draw(text, null, position);
			return text;
		}
	}

	public static class Graphics
	{
		public static void DrawTexture(Rect position, Texture texture)
		{
			EngineHost.Draw(null, texture ? texture.name : null, position);
		}

		public static void DrawTexture(Rect position, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color)
		{
			DrawTexture(position, texture);
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> m_values = new Dictionary<string, object>();

		public static int GetInt(string key) { return m_values.TryGetValue(key, out object value) && value is int ? (int)value : 0; }
		public static void SetInt(string key, int value) { m_values[key] = value; }
		public static string GetString(string key) { return m_values.TryGetValue(key, out object value) && value is string ? (string)value : string.Empty; }
		public static void SetString(string key, string value) { m_values[key] = value; }
		public static void DeleteAll() { m_values.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			EngineHost.log.WriteLine(message);
		}
	}

	public static class Application
	{
		public static string loadedLevelName;

		/// <summary>
		/// Ends the scene's objects, but those kept by DontDestroyOnLoad, at the frame's end.
		/// </summary>
		public static void LoadLevel(string name)
		{
			loadedLevelName = name;
			foreach(GameObject gameObject in EngineHost.m_gameObjects)
				if(!gameObject.m_keepOnLoad)
					Object.Destroy(gameObject);
			Debug.Log("Level loaded: " + name);
		}
	}

	public class WWW
	{
		public static string EscapeURL(string s)
		{
			return System.Net.WebUtility.UrlEncode(s);
		}
	}
}
