// Stand-in for the Unity engine's value types and enums (Rect, Vector2, Color, Mathf, ...), with
// only the members the game's scripts use.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains(Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
	}

	public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter }

	public enum TextureFormat { RGB24, ARGB32 }

	public enum EventType { Layout, Repaint }

	public class Event
	{
		/// <summary>
		/// This stub always holds an instance, outside OnGUI too, where Unity gives null.
		/// </summary>
		public static Event current = new Event();
		public EventType type;
	}

	public static class Mathf
	{
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
		public static float Sin(float f) { return (float)System.Math.Sin(f); }
		public static float Abs(float f) { return f < 0f ? -f : f; }
	}
}
