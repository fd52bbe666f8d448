/*
 * Exercises the lobby's new-game popup end to end. Each test builds a scenario from script lines,
 * usually the shared world plus extra users, games or settings. It then drives the scenario with
 * taps, typed text and frame waits, and checks drawn text, log output, and the GameServer's games
 * and random queue. The five-game limit is reached by adding running games to the ones already in
 * the world. The same arithmetic serves both the player's limit and an opponent's.
 */
using UnityEngine;
using Xunit;

public class CreateGameJobTests
{
	/// <summary>
	/// Shared by two tests so both compare against the exact message text.
	/// </summary>
	const string Whoops = "Whoops, you have 5 games running at the same time! Please retire from one to free up a slot.";

	/// <summary>
	/// Runs the shared world plus any extra lines, opens the search sheet and submits the text. The
	/// scenario is returned right after the Search tap, so callers add their own waits before
	/// checking the reply.
	/// </summary>
	static Scenario Search(string text, params string[] world)
	{
		Scenario scenario = Play.RunInWorld(world);
		scenario.Run(new[] { "start", "tap Button_NewGame", "wait 15", "tap Search for a friend", "tap 320 330", "type " + text, "tap Button_Search" });
		return scenario;
	}

	[Fact]
	public void TheNewGameButtonOpensThePopupAndBackClosesItLayerByLayer()
	{
		// A fresh player built from its own user line, not the shared world.
		Scenario scenario = Play.Run("player zed", "user 9 zed zed@mail.example 0 Novice 0 0 0 0 0", "start", "tap Button_NewGame", "wait 15");
		foreach(string text in new[] { "Create Game", "Invite Friends", "Search for a friend", "Choose from friends list", "Find random opponent", "Invite from Contact List", "Invite a Facebook friend" })
			Assert.True(Play.Shows(text), text);
		// Each Back tap below removes one layer: first the search sheet, then the whole popup.
		scenario.Run(new[] { "tap Search for a friend", "wait 1" });
		Assert.True(Play.Shows("Enter your friend's e-mail or username"));
		Assert.True(Play.Shows(""));
		scenario.Run(new[] { "tap Button_Back", "wait 1" });
		Assert.True(Play.Shows("Find random opponent"));
		scenario.Run(new[] { "tap Button_Back", "wait 10" });
		Assert.False(Play.Shows("Create Game"));
		// Once the popup is gone the new-game button is drawn wider than 150 again.
		Assert.True(Scenario.FindItem("Button_NewGame", 1).m_rect.width > 150f);
	}

	[Fact]
	public void WithoutSocialNetworkThePopupHasNoInviteSheet()
	{
		Scenario scenario = Play.Run(Play.World);
		// The application is created before the lobby opens so the social-network switch can be
		// turned off in between.
		scenario.CreateApplication();
		scenario.taskMgrScript.disableFacebook = true;
		scenario.OpenLobby();
		scenario.Run(new[] { "tap Button_NewGame", "wait 15", "tap Invite Friends", "tap 110 630" });
		Assert.True(Play.Shows("Find random opponent"));
		Assert.False(Play.Shows("Invite Friends"));
		Assert.False(Play.Shows("Invite from Contact List"));
		// With the invite rows gone, the search option moves up to y 378.
		Assert.Equal(378f, Scenario.FindItem("Search for a friend", 1).m_rect.y);
	}

	[Fact]
	public void AtFiveGamesThePopupSaysWhoopsInstead()
	{
		// The three added games plus the world's running games 10 and 11 make five. That is why
		// the popup opens on the limit message.
		Play.RunInWorld("game 20 alice dave alice 18 0", "game 21 alice dave alice 18 0", "game 22 alice dave alice 18 0", "start", "tap Button_NewGame", "wait 1");
		Assert.True(Play.Shows(Whoops));
		Assert.False(Play.Shows("Create Game"));
	}

	[Fact]
	public void ASearchWithOneHitStartsTheGameOnceTheNoticeHasShown()
	{
		Scenario scenario = Search("Bob");
		// The text is typed as Bob, yet the notice names bob, so the account is matched regardless
		// of case here.
		Assert.True(Play.Shows("Finding Bob..."));
		scenario.Execute("wait 1");
		Assert.True(Play.Shows("Success! Starting game with\nbob"));
		scenario.Execute("wait 60");
		// Sixty frames after the notice the game has not started, but it has after forty more. The
		// notice therefore holds the start for some time within that span.
		Assert.False(Play.Logged("Stage: Idle"));
		scenario.Execute("wait 40");
		Assert.True(Play.Logged("Stat: CREATE_USERNAME_GAME"));
		Assert.True(Play.Logged("Stage: Idle"));
		Assert.Equal(OnlineMgrState.StartNewAgainstUser, scenario.onlineMgrScript.state);
		// Users 1 and 2 are alice and bob in the world, and the new game is marked as a challenge.
		Assert.Contains(GameServer.instance.games, game => game.m_user1 == 1 && game.m_user2 == 2 && game.m_challenge);
	}

	[Fact]
	public void ASearchWithSeveralHitsLetsThePlayerPick()
	{
		// The extra account shares bob's e-mail address, so the search returns two hits and a
		// choice is offered.
		Scenario scenario = Search("bob@mail.example", "user 5 bobby bob@mail.example 1 Novice 0 0 100 0 0");
		scenario.Execute("wait 100");
		Assert.True(Play.Shows("Choose your opponent:"));
		scenario.Run(new[] { "tap bobby", "wait 2" });
		Assert.Contains(GameServer.instance.games, game => game.m_user1 == 1 && game.m_user2 == 5);
		Assert.True(Play.Logged("Level loaded: Game"));
	}

	[Fact]
	public void ASearchWithNoHitOffersAnInvitationByMail()
	{
		// No account uses this address, which leads to the invitation offer.
		Scenario scenario = Search("zoe@mail.example");
		scenario.Execute("wait 1");
		Assert.True(Play.Shows("It looks like zoe@mail.example has not played Jenga Online yet.\nInvite them?"));
		scenario.Execute("tap Yes");
		Assert.True(Play.Logged("Mail to zoe@mail.example: Invitation To Play Jenga"));
		Assert.False(scenario.menuControllerScript.GetDisplayPopup());
	}

	[Fact]
	public void ASearchIsRefusedForThePlayerAFullOpponentOrBlankText()
	{
		// alice is the signed-in player, so searching for her is refused.
		Search("alice").Execute("wait 1");
		Assert.True(Play.Shows("You can't play against yourself!"));

		// Five running games between dave and eve fill dave's slots.
		Search("dave", "user 5 eve eve@mail.example 1 Novice 0 0 100 0 0", "game 20 dave eve dave 18 0", "game 21 dave eve dave 18 0", "game 22 dave eve dave 18 0", "game 23 dave eve dave 18 0", "game 24 dave eve dave 18 0").Execute("wait 1");
		Assert.True(Play.Shows("dave has no more free game slots."));

		// Text made only of spaces clears the field and opens no popup.
		Scenario scenario = Search("\"   \"");
		Assert.Equal(string.Empty, Lobby().manualSearchTextField.GetText());
		Assert.False(scenario.menuControllerScript.GetDisplayPopup());
		// Characters that sanitising strips leave nothing to search for, so again no popup opens.
		scenario.Run(new[] { "type */?", "tap Button_Search", "wait 1" });
		Assert.False(scenario.menuControllerScript.GetDisplayPopup());
	}

	[Fact]
	public void ARandomSearchWaitsInTheQueueWithTheOptionGreyed()
	{
		Scenario scenario = Play.RunInWorld("start", "tap Button_NewGame", "wait 15", "tap Find random opponent");
		Assert.True(Play.Shows("Finding a random opponent..."));
		scenario.Execute("wait 1");
		Assert.False(scenario.menuControllerScript.GetDisplayPopup());
		// While queued, the lobby shows a Random Opponent row at y 479, and user 1 (alice) is in
		// the queue.
		Assert.Equal(479f, Scenario.FindItem("Random Opponent", 1).m_rect.y);
		Assert.Contains(1, GameServer.instance.randomQueue);
		scenario.Run(new[] { "tap Button_NewGame", "wait 15" });
		// Reopening the popup while queued draws two Buttons_OnlineOptions items at y 316 for the
		// random option.
		Assert.Equal(2, EngineHost.drawList.FindAll(item => item.m_texture == "Buttons_OnlineOptions" && item.m_rect.y == 316f).Count);
		scenario.Run(new[] { "tap Find random opponent", "wait 1" });
		// Splitting on the stat name yields one more piece than it has occurrences. One occurrence
		// means the second tap sent no second request.
		Assert.Equal(1, Play.output.ToString().Split("CREATE_RANDOM_GAME").Length - 1);
	}

	[Fact]
	public void ARandomSearchIsMatchedWithAWaitingPlayer()
	{
		// eve is already waiting in the queue, so alice is matched at once and the queue ends
		// empty.
		Scenario scenario = Play.RunInWorld("user 5 eve eve@mail.example 1 Novice 0 0 100 0 0", "waiting eve", "start", "tap Button_NewGame", "wait 15", "tap Find random opponent", "wait 1");
		Assert.True(Play.Shows("Success! You're playing against\neve!"));
		Assert.True(Play.Shows("eve"));
		Assert.Empty(GameServer.instance.randomQueue);
	}

	[Fact]
	public void ARandomSearchIsRefusedAtFiveGames()
	{
		// When the popup opens there are four running games (two added plus 10 and 11). The third
		// is added afterwards and only counts once the refresh runs.
		Scenario scenario = Play.RunInWorld("game 20 alice dave alice 18 0", "game 21 alice dave alice 18 0", "start", "tap Button_NewGame", "wait 15", "game 22 alice dave alice 18 0");
		scenario.onlineMgrScript.ForceGameRefresh();
		scenario.Run(new[] { "wait 1", "tap Find random opponent" });
		Assert.True(Play.Shows(Whoops));
		Assert.Empty(GameServer.instance.randomQueue);
	}

	[Fact]
	public void ANewPlayersFirstVisitLooksForAnOpponentOnce()
	{
		Scenario scenario = Play.Run("player zed", "user 9 zed zed@mail.example 0 Novice 0 0 0 0 0");
		scenario.CreateApplication();
		// The flag must be set before the lobby opens. The first opening consumes it and queues
		// zed (user 9) exactly once.
		scenario.onlineMgrScript.SetAutoCreateGameForNewUser(true);
		scenario.OpenLobby();
		Assert.Equal("Finding your opponent...", scenario.menuControllerScript.popupText.GetText());
		Assert.False(scenario.onlineMgrScript.GetAutoCreateGameForNewUser());
		Assert.Equal(new[] { 9 }, GameServer.instance.randomQueue);
		Assert.True(Play.Shows("Random Opponent"));
	}

	[Fact]
	public void ARandomSearchWhileWaitingClosesThePopups()
	{
		// zed is already waiting here, so the automatic search closes the popups instead of
		// showing the finding notice, and the queue keeps a single entry.
		Scenario scenario = Play.Run("player zed", "user 9 zed zed@mail.example 0 Novice 0 0 0 0 0", "waiting zed");
		scenario.CreateApplication();
		scenario.onlineMgrScript.SetAutoCreateGameForNewUser(true);
		scenario.OpenLobby();
		Assert.False(scenario.menuControllerScript.GetDisplayPopup());
		Assert.Equal(new[] { 9 }, GameServer.instance.randomQueue);
	}

	[Fact]
	public void FriendsListLeavesTheLobbyForTheFriendsList()
	{
		Play.RunInWorld("start", "tap Button_NewGame", "wait 15", "tap Choose from friends list", "wait 1");
		Assert.True(Play.Logged("Stage: FriendsList"));
		// Leaving for the friends list destroys the lobby script.
		Assert.Null(Object.FindObjectOfType(typeof(GUIOnlineLobbyScript)));
	}

	/// <summary>
	/// Returns the live lobby script, or null once the lobby has gone.
	/// </summary>
	static GUIOnlineLobbyScript Lobby()
	{
		return (GUIOnlineLobbyScript)Object.FindObjectOfType(typeof(GUIOnlineLobbyScript));
	}
}
