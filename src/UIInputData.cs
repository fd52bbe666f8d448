using UnityEngine;

/// <summary>
/// The touch input of one frame. One object is shared by everything in the frame, so Reset uses up
/// a release for the readers after it.
/// </summary>
public class UIInputData
{
	public bool m_pressed;
	public bool m_touching;
	public bool m_released;
	public Vector2 m_position;

	public void Reset()
	{
		m_pressed = false;
		m_touching = false;
		m_released = false;
	}
}
