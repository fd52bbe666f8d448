using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Hosts the friends browser the way the lobby does: input from the engine each Update, drawn in
/// OnGUI.
/// </summary>
public class BrowserHost : MonoBehaviour
{
	public FacebookFriendsBrowser browser;
	public UIInputData input = new UIInputData();

	public void Update()
	{
		input.m_pressed = Input.GetMouseButtonDown(0);
		input.m_touching = Input.GetMouseButton(0);
		input.m_released = Input.GetMouseButtonUp(0);
		input.m_position = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		browser.Update(input);
	}

	public void OnGUI()
	{
		browser.Draw();
		browser.DrawDialog();
	}
}

public class BrowserTests
{
	BrowserHost host;

	BrowserHost Open(int friends, int withoutPicture)
	{
		EngineHost.Reset();
		SocialLibPlugin.Reset();
		for(int i = 0; i < friends; i++)
			SocialLibPlugin.AddFriend("id" + i, "Friend " + i, i != withoutPicture);
		new GameObject("ApplicationController").AddComponent(typeof(TaskManagerScript));
		SocialLibPlugin.SL_LoginToFacebook();
		Frames(SocialLibPlugin.LOGIN_FRAMES);
		host = (BrowserHost)new GameObject("Menu").AddComponent(typeof(BrowserHost));
		host.browser = new FacebookFriendsBrowser(true, "Invite %FB_NAME%?");
		Frames(1);
		return host;
	}

	static void Frames(int n)
	{
		for(int i = 0; i < n; i++)
			EngineHost.Frame();
	}

	/// <summary>
	/// Presses on one frame and releases on the next; settle runs one more frame without input.
	/// </summary>
	internal static void Tap(string text, bool settle = true)
	{
		Rect r = EngineHost.drawList.Find(item => item.m_text == text || item.m_texture == text).m_rect;
		Vector2 position = new Vector2(r.x + r.width / 2f, Screen.height - (r.y + r.height / 2f));
		Input.SetMouse(position, true, true, false);
		EngineHost.Frame();
		Input.SetMouse(position, false, false, true);
		EngineHost.Frame();
		Input.SetMouse(position, false, false, false);
		if(settle)
			EngineHost.Frame();
	}

	static bool Shows(string text)
	{
		return EngineHost.drawList.Exists(item => item.m_text == text);
	}

	[Fact]
	public void PagesWrapAroundAndTheLastHoldsTheRest()
	{
		Open(30, -1);
		Assert.True(Shows("Page 1 of 3"));
		Tap("Large_Left_Arrow");
		Assert.True(Shows("Page 3 of 3"));
		Assert.True(Shows("Friend 29"));
		Assert.Equal(2, EngineHost.drawList.FindAll(item => item.m_text != null && item.m_text.StartsWith("Friend ")).Count);
		Tap("Large_Right_Arrow");
		Assert.True(Shows("Page 1 of 3"));
		Assert.True(Shows("Friend 13"));
	}

	[Fact]
	public void PicturesComeOneAtATimeAndAFailedOneKeepsTheDefault()
	{
		Open(5, 2);
		for(int frame = 0; frame < 60; frame++)
		{
			Frames(1);
			Assert.True(SocialLibPlugin.friends.FindAll(friend => friend.m_requestFrame == Time.frameCount).Count <= 1);
		}
		for(int i = 0; i < 5; i++)
			Assert.Equal(i == 2, host.browser.pFriendButtons[i].m_textureObject.m_texture == host.browser.pDefaultFriendPicture);
		Assert.Equal(51, host.browser.pFriendPictures[1].width);
	}

	[Fact]
	public void AFriendIsPickedOnlyOnceYesConfirms()
	{
		Open(3, -1);
		Tap("Friend 1");
		Assert.True(Shows("Invite Friend 1?"));
		Assert.Equal(-1, host.browser.GetPressedFriendIndex());
		Tap("No");
		Assert.Equal(-1, host.browser.GetPressedFriendIndex());
		Assert.False(host.browser.IsDialogOpen());
		Tap("Friend 1");
		Tap("Yes", false);
		Assert.Equal(1, host.browser.GetPressedFriendIndex());
		Frames(1);
		Assert.Equal(-1, host.browser.GetPressedFriendIndex());
	}
}
