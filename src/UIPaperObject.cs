using UnityEngine;

/// <summary>
/// A sheet of paper: a top, a number of middle strips and a bottom, drawn one under the other.
/// m_position.height is kept at the sheet's total height.
/// </summary>
[System.Serializable]
public class UIPaperObject : UIObject
{
	public Texture2D m_top;
	public Texture2D m_middle;
	public Texture2D m_bottom;
	public int m_midSections;
	public float m_rotation;
	public float m_topHeight;
	public float m_midSectionHeight;
	public float m_bottomHeight;
	public float m_totalHeight;

	/// <summary>
	/// position is the top's rect; the middle and bottom are scaled like the top.
	/// </summary>
	public UIPaperObject(Rect position, int midSections, float rotation, Texture2D top, Texture2D middle, Texture2D bottom, bool shareTextures)
	{
		float scale = position.height / top.height;
		m_position = position;
		m_rotation = rotation;
		m_topHeight = position.height;
		m_midSectionHeight = middle.height * scale;
		m_bottomHeight = bottom.height * scale;
		ReSize(top, middle, bottom, midSections);
	}

	/// <summary>
	/// Middle strips only, each as high as position.
	/// </summary>
	public UIPaperObject(Rect position, int midSections, float rotation, Texture2D middle)
	{
		m_position = position;
		m_rotation = rotation;
		m_midSectionHeight = position.height;
		ReSize(null, middle, null, midSections);
	}

	public void SetMidSectionHeight(float height)
	{
		m_midSectionHeight = height;
		ReSize(m_top, m_middle, m_bottom, m_midSections);
	}

	public void ReSize(Texture2D top, Texture2D middle, Texture2D bottom, int midSections)
	{
		m_top = top;
		m_middle = middle;
		m_bottom = bottom;
		m_midSections = midSections;
		m_totalHeight = m_topHeight + m_midSectionHeight * midSections + m_bottomHeight;
		m_position.height = m_totalHeight;
	}

	public float GetTotalHeight()
	{
		return m_totalHeight;
	}

	public override void Draw()
	{
		if(!m_enabled)
			return;
		float y = m_position.y;
		if(m_top)
			Graphics.DrawTexture(new Rect(m_position.x, y, m_position.width, m_topHeight), m_top);
		y += m_topHeight;
		Graphics.DrawTexture(new Rect(m_position.x, y, m_position.width, m_midSectionHeight * m_midSections), m_middle);
		y += m_midSectionHeight * m_midSections;
		if(m_bottom)
			Graphics.DrawTexture(new Rect(m_position.x, y, m_position.width, m_bottomHeight), m_bottom);
	}
}
