// Stand-in for the Unity engine's player loop. The host program calls Frame() once a frame: it runs
// Update on every live behaviour in the order added, steps each coroutine started before this frame
// once, runs OnGUI with a Repaint event (filling the frame's draw list) and then destroys what
// Destroy queued.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// One thing drawn this frame: a text or a texture (by name), and where.
	/// </summary>
	public class DrawItem
	{
		public string m_text;
		public string m_texture;
		public Rect m_rect;
	}

	public static class EngineHost
	{
		internal static List<GameObject> m_gameObjects = new List<GameObject>();
		internal static List<Component> m_components = new List<Component>();
		internal static List<Coroutine> m_coroutines = new List<Coroutine>();
		internal static List<Object> m_destroyQueue = new List<Object>();

		public static List<DrawItem> drawList = new List<DrawItem>();
		/// <summary>
		/// Where Debug.Log writes.
		/// </summary>
		public static TextWriter log = Console.Out;

		/// <summary>
		/// Empties the scene and puts every engine setting back to its start value.
		/// </summary>
		public static void Reset()
		{
			m_gameObjects.Clear();
			m_components.Clear();
			m_coroutines.Clear();
			m_destroyQueue.Clear();
			drawList.Clear();
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Screen.width = 640;
			Screen.height = 960;
			Input.SetMouse(new Vector2(0f, 0f), false, false, false);
			Input.inputString = string.Empty;
			PlayerPrefs.DeleteAll();
			GUI.m_focusedField = null;
			Application.loadedLevelName = null;
		}

		public static void Frame()
		{
			Time.frameCount++;
			Time.deltaTime = Time.timeScale / 30f;

			foreach(Component component in m_components.ToArray())
				if(component)
					Invoke(component, "Update");

			foreach(Coroutine coroutine in m_coroutines.ToArray())
				if(coroutine.m_startFrame != Time.frameCount && (!coroutine.m_owner || !coroutine.m_routine.MoveNext()))
					m_coroutines.Remove(coroutine);

			drawList.Clear();
			Event.current.type = EventType.Repaint;
			foreach(Component component in m_components.ToArray())
				if(component)
					Invoke(component, "OnGUI");

			foreach(Object obj in m_destroyQueue)
			{
				obj.m_destroyed = true;
				if(obj is GameObject)
					foreach(Component component in ((GameObject)obj).m_components)
						component.m_destroyed = true;
			}
			m_destroyQueue.Clear();
			m_components.RemoveAll(component => !component);
			m_gameObjects.RemoveAll(gameObject => !gameObject);
			Input.inputString = string.Empty;
		}

		internal static void Invoke(Component component, string method)
		{
			MethodInfo info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if(info != null)
				info.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		internal static void Draw(string text, string texture, Rect rect)
		{
			DrawItem item = new DrawItem();
			item.m_text = text;
			item.m_texture = texture;
			item.m_rect = rect;
			drawList.Add(item);
		}
	}
}
