using UnityEngine;

/// <summary>
/// A texture in a rect. m_textureCoords picks the part of the texture shown (all of it by default).
/// </summary>
[System.Serializable]
public class UITextureObject : UIObject
{
	public Texture2D m_texture;
	public Rect m_textureCoords = new Rect(0f, 0f, 1f, 1f);
	public float m_rotation;

	public UITextureObject(Rect position, Texture2D texture)
	{
		m_position = position;
		m_texture = texture;
	}

	public void SetTexture(Texture2D texture)
	{
		m_texture = texture;
	}

	public override void Draw()
	{
		Draw(Color.white);
	}

	public void Draw(Color colour)
	{
		if(m_enabled)
			Graphics.DrawTexture(m_position, m_texture, m_textureCoords, 0, 0, 0, 0, colour);
	}
}
