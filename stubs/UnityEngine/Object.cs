// Stand-in for the Unity engine's object model (Object, GameObject, Component, MonoBehaviour).
// Written from what the game's scripts call; EngineHost runs the frame loop over these objects.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name = string.Empty;
		internal bool m_destroyed;

		/// <summary>
		/// False when the reference is null or the object has been destroyed, as the engine does.
		/// </summary>
		public static implicit operator bool(Object obj)
		{
			return obj != null && !obj.m_destroyed;
		}

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if(obj != null)
				EngineHost.m_destroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			((GameObject)obj).m_keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach(Component component in EngineHost.m_components)
				if(component && type.IsInstanceOfType(component))
					return component;
			return null;
		}
	}

	public class GameObject : Object
	{
		public List<Component> m_components = new List<Component>();
		public bool m_keepOnLoad;

		public GameObject(string name)
		{
			this.name = name;
			EngineHost.m_gameObjects.Add(this);
		}

		public static GameObject Find(string name)
		{
			foreach(GameObject gameObject in EngineHost.m_gameObjects)
				if(gameObject && gameObject.name == name)
					return gameObject;
			return null;
		}

		/// <summary>
		/// Runs the new component's Awake at once, as the engine does.
		/// </summary>
		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			component.name = name;
			m_components.Add(component);
			EngineHost.m_components.Add(component);
			EngineHost.Invoke(component, "Awake");
			return component;
		}

		public Component GetComponent(Type type)
		{
			foreach(Component component in m_components)
				if(component && type.IsInstanceOfType(component))
					return component;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}
	}

	public class Coroutine
	{
		public MonoBehaviour m_owner;
		public IEnumerator m_routine;
		public int m_startFrame;
	}

	public class MonoBehaviour : Component
	{
		/// <summary>
		/// Runs the routine to its first yield now; EngineHost steps it once a frame from the next
		/// frame on.
		/// </summary>
		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine();
			coroutine.m_owner = this;
			coroutine.m_routine = routine;
			coroutine.m_startFrame = Time.frameCount;
			if(routine.MoveNext())
				EngineHost.m_coroutines.Add(coroutine);
			return coroutine;
		}
	}
}
