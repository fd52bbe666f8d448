using UnityEngine;

/// <summary>
/// Base of every widget: a rect that can be turned off, moved, updated and drawn.
/// </summary>
[System.Serializable]
public class UIObject
{
	public bool m_enabled = true;
	public Rect m_position;

	public virtual void SetEnabled(bool enabled)
	{
		m_enabled = enabled;
	}

	public virtual void MoveTo(Vector2 position)
	{
		m_position.x = position.x;
		m_position.y = position.y;
	}

	public virtual void Update(UIInputData uiInput)
	{
	}

	public virtual void Draw()
	{
	}
}
