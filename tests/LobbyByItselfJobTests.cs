/*
 * Covers what the lobby does when it opens, before any tap: pending challenges, queued push
 * notices, an announced random match, an automatic challenge, server errors and the one-time
 * e-mail request. Each test seeds the world or prefs with script lines, waits some frames and
 * answers popups in order. It then checks popup text, log lines and the resulting server games,
 * pushes and prefs.
 */
using UnityEngine;
using Xunit;

public class LobbyByItselfJobTests
{
	[Fact]
	public void ChallengesAreAcceptedOrDeclinedOneAfterTheOther()
	{
		// Two challenges are pending. dave's game 31 is asked about first, and eve's game 30 comes
		// only after the first answer closes.
		Scenario scenario = Play.RunInWorld("user 5 eve eve@mail.example 1 Novice 0 0 100 0 0", "game 30 eve alice alice 18 0 challenge", "game 31 dave alice alice 18 0 challenge", "start", "wait 1");
		Assert.True(Play.Shows("dave has challenged you to a game!"));
		scenario.Run(new[] { "tap Yes", "wait 2" });
		Assert.True(Play.Logged("Stat: ACCEPT_GAME"));
		Assert.False(GameServer.instance.games.Find(game => game.m_id == 31).m_challenge);
		Assert.False(scenario.menuControllerScript.GetDisplayPopup());
		scenario.Execute("wait 1");
		Assert.True(Play.Shows("eve has challenged you to a game!"));
		scenario.Run(new[] { "tap No", "wait 3" });
		Assert.True(Play.Logged("Stat: REJECT_GAME"));
		// Declining deletes game 30 and pushes a DECLINE_NOTICE to eve (user 5).
		Assert.DoesNotContain(GameServer.instance.games, game => game.m_id == 30);
		Assert.Contains(GameServer.instance.pushes, push => push.m_user == 5 && push.m_type == "DECLINE_NOTICE");
		Assert.False(scenario.menuControllerScript.GetDisplayPopup());
	}

	[Fact]
	public void PushNotificationsShowOneAtATime()
	{
		// Four pushes are queued, and each appears only after OK on the one before.
		Scenario scenario = Play.RunInWorld("push alice RESIGNED_GAME 11 carol has resigned.", "push alice DECLINE_NOTICE 11 eve has declined your challenge.", "push alice REMATCH_REMINDER 12 -", "push alice WON_GAME 10 You beat bob!", "start", "wait 1");
		Assert.True(Play.Shows("carol has resigned."));
		scenario.Run(new[] { "tap OK", "wait 1" });
		Assert.True(Play.Shows("eve has declined your challenge."));
		scenario.Run(new[] { "tap OK", "wait 1" });
		// The rematch reminder names dave, alice's history opponent, and sets
		// REMINDED_ABOUT_REMATCH to 1.
		Assert.True(Play.Shows("You can challenge dave to a rematch from your History!"));
		scenario.Run(new[] { "tap OK", "wait 1" });
		Assert.Equal(1, PlayerPrefs.GetInt(ProfileManager.REMINDED_ABOUT_REMATCH));
		Assert.True(Play.Shows("You beat bob!\nDo you want to see what happened?"));
		scenario.Run(new[] { "tap No", "wait 2" });
		// No on the won-game notice leaves game 10 with winner 1 and no games waiting on alice's
		// turn.
		Assert.Equal(1, GameServer.instance.games.Find(game => game.m_id == 10).m_winner);
		Assert.False(scenario.menuControllerScript.GetDisplayPopup());
		Assert.Equal(0, scenario.onlineMgrScript.GetNumberGamesWaitingMyTurn());
	}

	[Fact]
	public void YesOnAWonGameShowsWhatHappened()
	{
		Scenario scenario = Play.RunInWorld("push alice WON_GAME 10 You beat bob!", "start", "wait 1", "tap Yes", "wait 2");
		Assert.True(Play.Logged("Stage: Idle"));
		Assert.Equal(OnlineMgrState.ResumeGame, scenario.onlineMgrScript.state);
		// The notice comes after the nudge's own Yes, and still waits for its answer.
		scenario = Play.RunInWorld("start", "wait 3", "push alice WON_GAME 10 You beat bob!", "tap Button_Nudge", "tap Yes", "wait 5");
		Assert.True(Play.Shows("You beat bob!\nDo you want to see what happened?"));
		scenario.Run(new[] { "tap Yes", "wait 2" });
		Assert.True(Play.Logged("Stage: Idle"));
		Assert.Equal(OnlineMgrState.ResumeGame, scenario.onlineMgrScript.state);
	}

	[Fact]
	public void ARandomGameFoundWhileAwayIsAnnouncedOnce()
	{
		// A random game found while away is announced at start. After OK, a forced refresh does
		// not announce it again.
		Scenario scenario = Play.RunInWorld("user 5 eve eve@mail.example 1 Novice 0 0 100 0 0", "game 40 eve alice eve 18 0 random notify", "start");
		Assert.True(Play.Shows("Success! You're playing against\neve!"));
		scenario.Execute("tap OK");
		scenario.onlineMgrScript.ForceGameRefresh();
		scenario.Execute("wait 2");
		Assert.False(scenario.menuControllerScript.GetDisplayPopup());
	}

	[Fact]
	public void AnAutoChallengeStartsAGameAtOnceAndOnlyOnce()
	{
		Scenario scenario = Play.RunInWorld("start");
		// Opponent 4 is dave. The flag is cleared to 0 once used, so the next frames create only
		// one game.
		scenario.onlineMgrScript.SetAutoChallengeOpponent(4);
		scenario.Execute("wait 1");
		Assert.True(Play.Logged("Stage: Idle"));
		Assert.Equal(0, scenario.onlineMgrScript.GetAutoChallengeOpponent());
		scenario.Execute("wait 2");
		Assert.Single(GameServer.instance.games.FindAll(game => game.m_user1 == 1 && game.m_user2 == 4 && game.m_winner == 0));
		Assert.True(Play.Logged("Level loaded: Game"));
	}

	[Fact]
	public void ServerErrorsLeaveForTheMainMenu()
	{
		// Both down and maintenance show their own notice, and OK on either leads to the main
		// menu.
		foreach(string status in new[] { "down", "maintenance" })
		{
			Play.RunInWorld("server " + status, "start", "wait 1");
			Assert.True(Play.Shows((status == "down") ? "Could not connect to the game server.\nPlease try again later." : "The game server is down for maintenance.\nPlease try again later."));
			Play.RunInWorld("server " + status, "start", "wait 1", "tap OK");
			Assert.True(Play.Logged("Stage: MainMenu"));
		}

		// An outdated server asks a Yes or No question. Only Yes opens the purchase link, and both
		// answers return to the main menu.
		Play.RunInWorld("server outdated", "start", "wait 1", "tap Yes");
		Assert.True(Play.Logged("Opened the purchase link"));
		Assert.True(Play.Logged("Stage: MainMenu"));
		Play.RunInWorld("server outdated", "start", "wait 1", "tap No");
		Assert.False(Play.Logged("Opened the purchase link"));
		Assert.True(Play.Logged("Stage: MainMenu"));

		// An unknown player name opens the lobby without an error or a popup.
		Scenario scenario = Play.RunInWorld("player nobody", "start", "wait 1");
		Assert.Equal(OnlineMgrErrorCodes.None, scenario.onlineMgrScript.GetError());
		Assert.False(scenario.menuControllerScript.GetDisplayPopup());
	}

	[Fact]
	public void AfterSixGamesThePlayerIsAskedOnceForAnEmail()
	{
		// After six games played the request appears. Yes raises currency from 10 to 35, a reward
		// of 25, and opens account settings.
		Play.RunInWorld("pref Tracker_PT_GAMES_PLAYED 6", "pref Currency 10", "start", "tap Yes");
		Assert.Equal(35, ProfileManager.GetCurrency());
		Assert.True(Play.Logged("Stage: GameOptions_AccountSetting"));
		Assert.True(ProfileManager.GetEmailMessageDisplayed());

		Scenario scenario = Play.RunInWorld("pref Tracker_PT_GAMES_PLAYED 6", "start", "tap No");
		Assert.False(scenario.menuControllerScript.GetDisplayPopup());
		// After No, reopening the lobby does not ask again.
		scenario.OpenLobby();
		Assert.NotEqual(PopupMessageType.FILL_USER_EMAIL, scenario.menuControllerScript.GetPopupMessageType());

		// A stored e-mail suppresses the request even at nine games.
		scenario = Play.RunInWorld("pref Tracker_PT_GAMES_PLAYED 9", "pref OnlineEmail alice@mail.example", "start");
		Assert.NotEqual(PopupMessageType.FILL_USER_EMAIL, scenario.menuControllerScript.GetPopupMessageType());
	}
}
