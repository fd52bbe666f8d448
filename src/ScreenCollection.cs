using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The widgets of a screen that scroll together. A drag of more than DRAG_THRESHOLD pixels scrolls
/// them; m_positionOffset is how far they have scrolled, kept within the size set.
/// </summary>
public class ScreenCollection
{
	public const float DRAG_THRESHOLD = 10f;

	public List<UIObject> m_items;
	public Rect m_size;
	public Vector2 m_positionOffset;
	public bool m_scrolling;
	public float m_dragDistance;
	public Vector2 m_lastPosition;

	public ScreenCollection(Rect size, int capacity)
	{
		m_items = new List<UIObject>(capacity);
		m_size = size;
	}

	public void AddItem(UIObject item)
	{
		m_items.Add(item);
	}

	public void SetSize(Rect size)
	{
		m_size = size;
		Scroll(0f);
	}

	public bool GetScrolling()
	{
		return m_scrolling;
	}

	/// <summary>
	/// A press starts a drag; while touching, and on the release that ends it, the list follows
	/// the finger once the drag is past the threshold.
	/// </summary>
	public void Move(UIInputData uiInput)
	{
		if(uiInput.m_pressed)
		{
			m_lastPosition = uiInput.m_position;
			m_dragDistance = 0f;
			m_scrolling = false;
		}
		else if(uiInput.m_touching || uiInput.m_released)
		{
			float dy = uiInput.m_position.y - m_lastPosition.y;
			m_lastPosition = uiInput.m_position;
			m_dragDistance += Mathf.Abs(dy);
			if(m_dragDistance > DRAG_THRESHOLD)
				m_scrolling = true;
			if(m_scrolling)
				Scroll(dy);
		}
		else
			m_scrolling = false;
	}

	public void Draw()
	{
		foreach(UIObject item in m_items)
			if(item.m_enabled)
				item.Draw();
	}

	void Scroll(float dy)
	{
		float offsetY = Mathf.Clamp(m_positionOffset.y + dy, Mathf.Min(0f, Screen.height - m_size.height), 0f);
		dy = offsetY - m_positionOffset.y;
		m_positionOffset.y = offsetY;
		foreach(UIObject item in m_items)
			item.MoveTo(new Vector2(item.m_position.x, item.m_position.y + dy));
	}
}
