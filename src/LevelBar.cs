using UnityEngine;

/// <summary>
/// A bar filled to a fraction of its width.
/// </summary>
[System.Serializable]
public class LevelBar : UIObject
{
	public float m_pct;
	public Texture2D m_backTexture;
	public Texture2D m_fillTexture;

	public LevelBar(Rect position, float pct)
	{
		m_position = position;
		m_backTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
		m_backTexture.name = "LevelBar";
		m_fillTexture = new Texture2D(1, 1, TextureFormat.RGB24, false);
		m_fillTexture.name = "LevelBarFill";
		SetPct(pct);
	}

	/// <summary>
	/// Takes a fraction from 0 to 1; anything else (NaN included) is clamped.
	/// </summary>
	public void SetPct(float pct)
	{
		m_pct = (pct > 0f) ? Mathf.Min(pct, 1f) : 0f;
	}

	public override void Draw()
	{
		if(!m_enabled)
			return;
		Graphics.DrawTexture(m_position, m_backTexture);
		Graphics.DrawTexture(new Rect(m_position.x, m_position.y, m_position.width * m_pct, m_position.height), m_fillTexture);
	}
}
