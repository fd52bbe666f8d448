using UnityEngine;

/// <summary>
/// The blocks that fill the screen beside the UI column when the screen is wider than it. They
/// slide in, and out after SetTransistionOut.
/// </summary>
public class UISideBlocks
{
	public float m_slide;
	public bool m_transitioningOut;
	public Texture2D m_texture;

	public UISideBlocks()
	{
		m_texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
		m_texture.name = "SideBlock";
	}

	public void Update(UIInputData uiInput)
	{
		m_slide = Mathf.Clamp(m_slide + (m_transitioningOut ? -4f : 4f) * Time.deltaTime, 0f, 1f);
	}

	public void SetTransistionOut()
	{
		m_transitioningOut = true;
	}

	public void Draw(int smallWindowWidth, UIStage stage)
	{
		float width = (Screen.width - smallWindowWidth * TaskManagerScript.uiScaleFactor.x) / 2f * m_slide;
		if(Screen.width <= smallWindowWidth || width <= 0f)
			return;
		Graphics.DrawTexture(new Rect(0f, 0f, width, Screen.height), m_texture);
		Graphics.DrawTexture(new Rect(Screen.width - width, 0f, width, Screen.height), m_texture);
	}
}
