/*
 * Lays a drop-shadow title over a texture in one shared rect. A move reaches all three rects, and
 * drawing puts the texture first so the title shows on top; both are skipped when the sticker is
 * disabled.
 */
using UnityEngine;

/// <summary>
/// The sticker with a title that sits on top of a sheet.
/// </summary>
[System.Serializable]
public class UIHeaderStickerObject : UIObject
{
	public UITextureObject m_textureObject;
	public UITextObject m_textObject;

	public UIHeaderStickerObject(Rect position, float rotation, Texture2D texture, string text)
	{
		m_position = position;
		m_textureObject = new UITextureObject(position, texture);
		m_textureObject.m_rotation = rotation;
		m_textObject = new UITextObject(position, text, TextStyle.DROP_SHADOW, false);
	}

	public override void MoveTo(Vector2 position)
	{
		base.MoveTo(position);
		// Both parts get the same point, since both started at the sticker's rect.
		m_textureObject.MoveTo(position);
		m_textObject.MoveTo(position);
	}

	public override void Draw()
	{
		if(!m_enabled)
			return;
		m_textureObject.Draw();
		m_textObject.Draw();
	}
}
