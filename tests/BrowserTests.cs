/*
 * Drives the friends browser through the stubbed engine and social plug-in, frame by frame. Open
 * seeds friends, logs in and builds a menu object whose BrowserHost feeds the browser each Update
 * and draws it in OnGUI. Each test then taps or waits and checks the frame's draw list or the
 * browser's fields. All of this is static state shared across tests, so parallel runs are switched
 * off.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Hosts the friends browser the way the lobby does: the menu's input each Update, the picked
/// friend read right after it, drawn in OnGUI.
/// </summary>
public class BrowserHost : MonoBehaviour
{
	public FacebookFriendsBrowser browser;
	public int picked = -1;

	public void Update()
	{
		// GetComponent finds the menu script only because Open adds it to this object first; the
		// pressed index is copied because the last test sees it back at -1 a frame later.
		browser.Update(((MenuControllerScript)GetComponent(typeof(MenuControllerScript))).GetUIInputData());
		if(browser.GetPressedFriendIndex() != -1)
			picked = browser.GetPressedFriendIndex();
	}

	public void OnGUI()
	{
		browser.Draw();
		browser.DrawDialog();
	}
}

public class BrowserTests
{
	Scenario scenario;
	BrowserHost host;

	void Open(int friends, int withoutPicture)
	{
		scenario = Play.Run();
		for(int i = 0; i < friends; i++)
			scenario.Execute("friend id" + i + " Friend " + i + ((i == withoutPicture) ? " nopicture" : string.Empty));
		scenario.CreateApplication();
		SocialLibPlugin.SL_LoginToFacebook();
		// Login finishes LOGIN_FRAMES frames after it starts, so this wait makes the plug-in
		// report logged in before the browser is built.
		scenario.Frames(SocialLibPlugin.LOGIN_FRAMES);
		GameObject menu = new GameObject("Menu");
		menu.AddComponent(typeof(MenuControllerScript));
		host = (BrowserHost)menu.AddComponent(typeof(BrowserHost));
		host.browser = new FacebookFriendsBrowser(true, "Invite %FB_NAME%?");
		scenario.Frames(1);
	}

	[Fact]
	public void PagesWrapAroundAndTheLastHoldsTheRest()
	{
		Open(30, -1);
		Assert.True(Play.Shows("Page 1 of 3"));
		scenario.Run(new[] { "tap Large_Left_Arrow", "wait 1" });
		Assert.True(Play.Shows("Page 3 of 3"));
		Assert.True(Play.Shows("Friend 29"));
		// Two friend labels on page 3 fit fourteen a page: 14 + 14 + 2 = 30, with Friend 13 on
		// page 1.
		Assert.Equal(2, EngineHost.drawList.FindAll(item => item.m_text != null && item.m_text.StartsWith("Friend ")).Count);
		scenario.Run(new[] { "tap Large_Right_Arrow", "wait 1" });
		Assert.True(Play.Shows("Page 1 of 3"));
		Assert.True(Play.Shows("Friend 13"));
	}

	[Fact]
	public void PicturesComeOneAtATimeAndAFailedOneKeepsTheDefault()
	{
		Open(5, 2);
		for(int frame = 0; frame < 60; frame++)
		{
			scenario.Frames(1);
			Assert.True(SocialLibPlugin.friends.FindAll(friend => friend.m_requestFrame == Time.frameCount).Count <= 1);
		}
		for(int i = 0; i < 5; i++)
			Assert.Equal(i == 2, host.browser.pFriendButtons[i].m_textureObject.m_texture == host.browser.pDefaultFriendPicture);
		// The stub gives friend i a width of 50 + i, so friend 1's picture is 51 wide.
		Assert.Equal(51, host.browser.pFriendPictures[1].width);
	}

	[Fact]
	public void AFriendIsPickedOnlyWhenYesConfirms()
	{
		Open(3, -1);
		scenario.Execute("tap Friend 1");
		Assert.True(Play.Shows("Invite Friend 1?"));
		scenario.Execute("tap No");
		Assert.False(host.browser.IsDialogOpen());
		Assert.Equal(-1, host.picked);
		scenario.Execute("tap Friend 1");
		scenario.Execute("tap Yes");
		Assert.Equal(1, host.picked);
		Assert.Equal(1, host.browser.GetPressedFriendIndex());
		scenario.Execute("wait 1");
		Assert.Equal(-1, host.browser.GetPressedFriendIndex());
	}
}
