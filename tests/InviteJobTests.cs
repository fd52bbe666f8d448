/*
 * Covers the two invite paths on the new-game popup: mailing a contact picked from the device, and
 * posting on a social-network friend's wall. Each test opens the popup on a given world and adds
 * script lines that supply contacts or friends, or switch mail or web access off. It then checks
 * the mail and post lines in the log and the lobby's browser flags.
 */
using Xunit;

public class InviteJobTests
{
	/// <summary>
	/// Uses only the given lines, so callers pass the shared world themselves.
	/// </summary>
	static Scenario OpenInvites(params string[] world)
	{
		Scenario scenario = Play.Run(world);
		scenario.Run(new[] { "start", "tap Button_NewGame", "wait 15" });
		return scenario;
	}

	static GUIOnlineLobbyScript Lobby()
	{
		return (GUIOnlineLobbyScript)UnityEngine.Object.FindObjectOfType(typeof(GUIOnlineLobbyScript));
	}

	[Fact]
	public void APickedContactIsMailedAnInvitationForTheLayout()
	{
		// The player name contains an ampersand and the contact address is capitalised. The
		// address is lowercased in the search field and in the mail.
		Scenario scenario = OpenInvites("player a&b", "user 1 a&b ab@mail.example 3 Apprentice 150 100 200 7 4", "contact Zoe@Mail.Example");
		scenario.Run(new[] { "tap Invite from Contact List", "wait 1" });
		Assert.Equal("zoe@mail.example", Lobby().manualSearchTextField.GetText());
		Assert.True(Play.Logged("Mail to zoe@mail.example: Invitation To Play Jenga | <html><body><p>My username is a&b. "));
		Assert.False(Lobby().emailClientOpen);
		Assert.True(Play.Shows("Invite from Contact List"));

		scenario = OpenInvites("screen 1024 768", "player a&b", "user 1 a&b ab@mail.example 3 Apprentice 150 100 200 7 4", "contact zoe@mail.example");
		scenario.Run(new[] { "tap Invite from Contact List", "wait 1" });
		// On a 1024 by 768 screen the mail is percent-encoded instead of HTML, so spaces become
		// %20 and the ampersand %26.
		Assert.True(Play.Logged("Mail to zoe@mail.example: Invitation%20To%20Play%20Jenga | My%20username%20is%20a%26b.%20Just"));
	}

	[Fact]
	public void NoContactOrNoMailEndsTheInvitation()
	{
		Scenario scenario = OpenInvites(Play.World);
		scenario.Run(new[] { "tap Invite from Contact List", "wait 1" });
		// Without any contact the picker closes and no mail is sent.
		Assert.False(Lobby().contactListOpened);
		Assert.False(Play.Logged("Mail to"));

		scenario = OpenInvites(Play.World);
		// With mail switched off the invitation ends on a notice, and OK closes it.
		scenario.Run(new[] { "contact zoe@mail.example", "mail off", "tap Invite from Contact List", "wait 1" });
		Assert.True(Play.Shows("Mail is not set up on this device.\nThe invitation could not be sent."));
		scenario.Run(new[] { "tap OK", "wait 1" });
		Assert.False(scenario.menuControllerScript.GetDisplayPopup());
	}

	[Fact]
	public void ASocialNetworkFriendIsInvitedOnTheirWall()
	{
		Scenario scenario = OpenInvites(Play.World);
		scenario.Run(new[] { "friend f1 Fay Friend", "friend f2 Gus Friend nopicture", "tap Invite a Facebook friend", "wait 1" });
		Assert.False(Lobby().facebookFriendsBrowserOpen);
		// The browser is not open one frame after the tap but shows its page two frames later.
		scenario.Execute("wait 2");
		Assert.True(Play.Shows("Page 1 of 1"));
		scenario.Run(new[] { "tap Gus Friend", "tap Button_Back" });
		// Declining the wall-post question returns to the same browser page.
		Assert.True(Play.Shows("Post a Jenga Game Invite to Gus Friend's Wall?"));
		scenario.Run(new[] { "tap No", "wait 1" });
		Assert.True(Play.Shows("Page 1 of 1"));
		scenario.Run(new[] { "tap Fay Friend", "tap Yes", "wait 1" });
		// Exactly one wall-post line for f1 must appear, so confirming posts once.
		Assert.Single(Play.output.ToString().Split('\n'), line => line.StartsWith("Wall post to f1: Think you can beat me? My Player Name is 'alice' | I challenge you at Jenga on the Phone | http://store.example/app"));
		Assert.True(Play.Logged("Stat: INVITED_PLAYER"));
		Assert.False(Play.Shows("Page 1 of 1"));
		Assert.True(Play.Shows("Create Game"));
	}

	[Fact]
	public void BackClosesTheBrowserAndNoFriendsOrNoWebDropTheRequest()
	{
		Scenario scenario = OpenInvites(Play.World);
		scenario.Run(new[] { "friend f1 Fay Friend", "tap Invite a Facebook friend", "wait 5", "tap Button_Back", "wait 1" });
		Assert.False(Lobby().facebookFriendsBrowserOpen);
		Assert.True(Play.Shows("Create Game"));

		scenario = OpenInvites(Play.World);
		// With the web off the browser never opens and the request flag is cleared.
		scenario.Run(new[] { "web off", "friend f1 Fay Friend", "tap Invite a Facebook friend", "wait 5" });
		Assert.False(Lobby().facebookFriendsBrowserOpen);
		Assert.False(Lobby().wantFacebookFriendsBrowser);
	}
}
