using UnityEngine;

/// <summary>
/// A texture with a text on it that answers taps. Its transition state runs from 0 (not shown) to
/// 4 (fully shown): PerformShakeAnimation grows it, SetTransitioningOut(true) with
/// PerformShrinkAnimation takes it back to 0. Both run whether or not the button is enabled.
/// </summary>
[System.Serializable]
public class UIButtonObject : UIObject
{
	public UITextureObject m_textureObject;
	public UITextObject m_textObject;
	public bool m_hoveredOver;
	public int m_transitionState;
	public float m_transitionTime;
	public bool m_transitioningOut;
	public float m_shakeTime;
	public bool m_bPulse;
	public float m_fPulseSize;
	public float m_fPulseDuration;
	public float m_pulseTime;

	/// <summary>
	/// The texture fills position; the text fills style. Each transition step takes 1/shakeTime
	/// seconds. A new button is fully shown.
	/// </summary>
	public UIButtonObject(Rect position, Rect style, int layer, string text, TextStyle textStyle, Texture2D texture, float shakeTime, float shakeDelay, Vector2 shakeParams)
	{
		m_position = position;
		m_textureObject = new UITextureObject(position, texture);
		m_textObject = new UITextObject(style, text, textStyle, false);
		m_shakeTime = shakeTime;
		m_transitionState = 4;
	}

	public void SetText(string text)
	{
		m_textObject.SetText(text);
	}

	public override void MoveTo(Vector2 position)
	{
		float dx = position.x - m_position.x;
		float dy = position.y - m_position.y;
		base.MoveTo(position);
		m_textureObject.MoveTo(new Vector2(m_textureObject.m_position.x + dx, m_textureObject.m_position.y + dy));
		m_textObject.MoveTo(new Vector2(m_textObject.m_position.x + dx, m_textObject.m_position.y + dy));
	}

	public void GoToFullSize()
	{
		m_transitionState = 4;
		m_transitionTime = 0f;
		m_transitioningOut = false;
	}

	public void Update(UIInputData uiInput, bool scrolling)
	{
		if(scrolling)
			m_hoveredOver = false;
	}

	/// <summary>
	/// A press only highlights the button under it; a release returns whether it was over it. The
	/// button answers on its texture and on its text.
	/// </summary>
	public bool Check(Vector2 position, bool released)
	{
		bool onText = !string.IsNullOrEmpty(m_textObject.m_text) && m_textObject.m_position.Contains(position);
		bool inside = m_enabled && m_transitionState > 0 && (GetScaledRect(m_position).Contains(position) || onText);
		m_hoveredOver = !released && inside;
		return released && inside;
	}

	public void SetTransitioningOut(bool transitioningOut)
	{
		m_transitioningOut = transitioningOut;
	}

	/// <summary>
	/// Grows the button a step at a time up to state 4, then pulses it while m_bPulse is set.
	/// </summary>
	public void PerformShakeAnimation()
	{
		if(m_transitioningOut)
			return;
		if(m_transitionState < 4)
			StepTransition(1);
		else if(m_bPulse)
			m_pulseTime += Time.deltaTime;
	}

	public void PerformShrinkAnimation()
	{
		if(m_transitioningOut && m_transitionState > 0)
			StepTransition(-1);
	}

	/// <summary>
	/// Moves a third of the way to the destination each frame.
	/// </summary>
	public void PerformSlideAnimation(Vector2 destination)
	{
		MoveTo(new Vector2(m_position.x + (destination.x - m_position.x) / 3f, m_position.y + (destination.y - m_position.y) / 3f));
	}

	public override void Draw()
	{
		if(!m_enabled || m_transitionState == 0)
			return;
		Rect position = m_textureObject.m_position;
		m_textureObject.m_position = GetScaledRect(position);
		m_textureObject.Draw();
		m_textureObject.m_position = position;
		m_textObject.Draw();
	}

	void StepTransition(int step)
	{
		m_transitionTime += Time.deltaTime;
		if(m_transitionTime * m_shakeTime >= 1f)
		{
			m_transitionTime = 0f;
			m_transitionState += step;
		}
	}

	/// <summary>
	/// The rect scaled about its centre by the transition (a quarter a state) and the pulse.
	/// </summary>
	Rect GetScaledRect(Rect rect)
	{
		float scale = m_transitionState / 4f;
		if(m_bPulse && m_transitionState == 4 && m_fPulseDuration > 0f)
			scale += m_fPulseSize * Mathf.Abs(Mathf.Sin(3.14159f * m_pulseTime / m_fPulseDuration));
		return new Rect(rect.x + rect.width * (1f - scale) / 2f, rect.y + rect.height * (1f - scale) / 2f, rect.width * scale, rect.height * scale);
	}
}
