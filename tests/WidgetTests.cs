/*
 * Unit-checks the widgets without a scene. A button answers only to a release over it while
 * enabled, runs its intro and shrink animations even when disabled, and a scroll collection starts
 * scrolling only after a move beyond a small threshold. Helpers build a fixed 100 by 100 button at
 * the origin and inputs at x 50.
 */
using UnityEngine;
using Xunit;

public class WidgetTests
{
	/// <summary>
	/// The x is fixed at 50, inside the helper button, so only y varies.
	/// </summary>
	static UIInputData Input(bool pressed, bool touching, bool released, float y)
	{
		UIInputData input = new UIInputData();
		input.m_pressed = pressed;
		input.m_touching = touching;
		input.m_released = released;
		input.m_position = new Vector2(50f, y);
		return input;
	}

	static UIButtonObject Button()
	{
		return new UIButtonObject(new Rect(0f, 0f, 100f, 100f), new Rect(0f, 0f, 100f, 100f), 0, string.Empty, TextStyle.WHITE, null, 12f, 0f, new Vector2(0.1f, 0.1f));
	}

	[Fact]
	public void APressHighlightsAndOnlyAReleaseOverTheButtonAnswers()
	{
		UIButtonObject button = Button();
		// Hovering without a release returns false but sets the hover flag.
		Assert.False(button.Check(new Vector2(50f, 50f), false));
		Assert.True(button.m_hoveredOver);
		Assert.True(button.Check(new Vector2(50f, 50f), true));
		Assert.False(button.Check(new Vector2(150f, 50f), true));
		button.SetEnabled(false);
		Assert.False(button.Check(new Vector2(50f, 50f), true));
	}

	[Fact]
	public void TheIntroAndTheShrinkRunOnADisabledButton()
	{
		EngineHost.Reset();
		UIButtonObject button = Button();
		button.SetEnabled(false);
		button.m_transitionState = 0;
		// Thirty frames carry the intro to transition state 4 even though the button is disabled.
		for(int i = 0; i < 30; i++)
		{
			EngineHost.Frame();
			button.PerformShakeAnimation();
		}
		Assert.Equal(4, button.m_transitionState);
		button.SetTransitioningOut(true);
		for(int i = 0; i < 30; i++)
		{
			EngineHost.Frame();
			button.PerformShakeAnimation();
			button.PerformShrinkAnimation();
		}
		// Transitioning out shrinks the button back to state 0. Re-enabling it then still gives no
		// answer at that state.
		Assert.Equal(0, button.m_transitionState);
		button.SetEnabled(true);
		Assert.False(button.Check(new Vector2(50f, 50f), true));
	}

	[Fact]
	public void ADragScrollsTheItemsWithinTheSize()
	{
		EngineHost.Reset();
		ScreenCollection collection = new ScreenCollection(new Rect(0f, 0f, 640f, 1160f), 1);
		UIButtonObject button = Button();
		collection.AddItem(button);
		collection.Move(Input(true, true, false, 500f));
		// A 5-unit move from the press does not start scrolling.
		collection.Move(Input(false, true, false, 495f));
		Assert.False(collection.GetScrolling());
		collection.Move(Input(false, true, false, 400f));
		Assert.True(collection.GetScrolling());
		// Once scrolling starts, the offset follows only the move since the last sample: 400 minus
		// 495 gives -95.
		Assert.Equal(-95f, collection.m_positionOffset.y);
		Assert.Equal(-95f, button.m_position.y);
		collection.Move(Input(false, false, true, 0f));
		// On release the offset settles at -200, and the button's text object has moved with it.
		Assert.Equal(-200f, collection.m_positionOffset.y);
		Assert.Equal(-200f, button.m_textObject.m_position.y);
		collection.Move(Input(false, false, false, 0f));
		Assert.False(collection.GetScrolling());
	}
}
