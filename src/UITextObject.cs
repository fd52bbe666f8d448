using UnityEngine;

/// <summary>
/// A line of text in a rect. The editable one is drawn as a text field and GetText returns what
/// was typed into it.
/// </summary>
[System.Serializable]
public class UITextObject : UIObject
{
	public string m_text;
	public TextStyle m_style;
	public TextAnchor m_anchor = TextAnchor.MiddleCenter;
	public bool m_editable;

	public UITextObject(Rect position, string text, TextStyle style, bool editable)
	{
		m_position = position;
		m_text = text;
		m_style = style;
		m_editable = editable;
	}

	public void SetText(string text)
	{
		m_text = text;
	}

	public string GetText()
	{
		return m_text;
	}

	/// <summary>
	/// Cuts the text short with "..." when it is wider than its rect.
	/// </summary>
	public void SetTextWithinBounds(string text)
	{
		int fit = (int)(m_position.width / GetCharWidth());
		if(text.Length > fit && fit > 3)
			text = text.Substring(0, fit - 3) + "...";
		m_text = text;
	}

	public Vector2 GetTextSize()
	{
		return new Vector2(m_text.Length * GetCharWidth(), GetCharWidth() * 2f);
	}

	public bool Check(Vector2 position, bool released)
	{
		return m_enabled && m_position.Contains(position);
	}

	public override void Draw()
	{
		if(!m_enabled)
			return;
		if(m_editable)
			m_text = GUI.TextField(m_position, m_text);
		else if(!string.IsNullOrEmpty(m_text))
			GUI.Label(m_position, m_text);
	}

	/// <summary>
	/// Half the font size: 15 at the design scale, 9 for the small style.
	/// </summary>
	float GetCharWidth()
	{
		return ((m_style == TextStyle.DROP_SHADOW_SMALL) ? 9f : 15f) * TaskManagerScript.uiScaleFactor.y;
	}
}
