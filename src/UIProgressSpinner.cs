using UnityEngine;

/// <summary>
/// A square that turns while it is enabled, to show that something is loading.
/// </summary>
[System.Serializable]
public class UIProgressSpinner : UIObject
{
	public float m_rotation;
	public Texture2D m_texture;

	public UIProgressSpinner(Vector2 position, float size)
	{
		m_position = new Rect(position.x, position.y, size, size);
		m_texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
		m_texture.name = "ProgressSpinner";
	}

	public override void Update(UIInputData uiInput)
	{
		if(m_enabled)
			m_rotation = (m_rotation + 360f * Time.deltaTime) % 360f;
	}

	public override void Draw()
	{
		if(m_enabled)
			Graphics.DrawTexture(m_position, m_texture);
	}
}
