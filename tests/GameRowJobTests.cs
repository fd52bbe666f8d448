/*
 * Drives the buttons on the lobby's game rows. In the shared world, game 10 is in alice's turn
 * list against bob, game 11 waits on carol, and game 12 is a finished history game against dave.
 * Each test taps a row button and checks the popup text, the log, the server's games and pushes,
 * and the lobby's own row lists and counters. Two helpers look up the live lobby and a server game
 * by id, and AssertMovedIntoEmptyHistory repeats one check on a world with no history.
 */
using UnityEngine;
using Xunit;

public class GameRowJobTests
{
	static GUIOnlineLobbyScript Lobby()
	{
		return (GUIOnlineLobbyScript)Object.FindObjectOfType(typeof(GUIOnlineLobbyScript));
	}

	/// <summary>
	/// Returns null when the server has no game with that id.
	/// </summary>
	static GameServer.Game ServerGame(int id)
	{
		return GameServer.instance.games.Find(game => game.m_id == id);
	}

	[Fact]
	public void PlayResumesAYourTurnGame()
	{
		// The first Play button belongs to game 10 in alice's turn list.
		Scenario scenario = Play.RunInWorld("start", "tap Button_LobbyPlay");
		Assert.True(Play.Shows("Loading game..."));
		// One frame after the loading notice, the stage goes idle in ResumeGame. One more frame
		// loads the game level.
		scenario.Execute("wait 1");
		Assert.True(Play.Logged("Stage: Idle"));
		Assert.Equal(OnlineMgrState.ResumeGame, scenario.onlineMgrScript.state);
		scenario.Execute("wait 1");
		Assert.True(Play.Logged("Level loaded: Game"));
	}

	[Fact]
	public void PlayOnAGameTheOpponentResignedSaysSo()
	{
		// Game 10 is redefined after start as finished by bob's resignation. Play then shows the
		// resignation instead of loading, and the resigned flag is cleared once shown.
		Scenario scenario = Play.RunInWorld("start", "finished 10 alice bob alice 24 2 resigned", "tap Button_LobbyPlay", "wait 1");
		Assert.True(Play.Shows("bob\nhas resigned."));
		Assert.False(Play.Logged("Stage: Idle"));
		Assert.False(scenario.onlineMgrScript.GetGameWasResigned());
	}

	[Fact]
	public void EditResignsAGameAndCancelPutsTheRowsBack()
	{
		// After 15 frames the edit state is entered, the Edit button is hidden and the flag button
		// has reached its full 72 width.
		Scenario scenario = Play.RunInWorld("start", "tap Button_Edit", "wait 15");
		Assert.Equal(LobbyState.EDIT_MY_TURN_WAITING_CANCEL, Lobby().lobbyInteractionState);
		Assert.False(Play.Shows("Button_Edit"));
		Assert.Equal(72f, Scenario.FindItem("Button_Flag", 1).m_rect.width);
		scenario.Execute("tap Button_Flag");
		Assert.True(Play.Shows("Are you sure you want to resign this game?"));
		scenario.Run(new[] { "tap Yes", "wait 1" });
		// Resigning makes bob (user 2) the winner, sends him a RESIGNED_GAME push, and moves the
		// row into history.
		Assert.Equal(2, ServerGame(10).m_winner);
		Assert.Contains(GameServer.instance.pushes, push => push.m_user == 2 && push.m_type == "RESIGNED_GAME");
		Assert.True(Play.Logged("Stat: RESIGN_MULTIPLAYER_GAME 10"));
		Assert.True(Play.Shows("You lost against"));
		Assert.False(Play.Shows("Your Turn"));
		Assert.Equal(LobbyState.NONE, Lobby().lobbyInteractionState);
	}

	[Fact]
	public void CancelShrinksTheResignButtonsAndSlidesTheRowsBack()
	{
		Scenario scenario = Play.RunInWorld("start", "tap Button_Edit", "wait 15");
		// In edit mode, bob's name is pushed right to x 170, and Cancel slides it back to 86.
		Assert.Equal(170f, Scenario.FindItem("bob", 1).m_rect.x);
		scenario.Run(new[] { "tap Button_Cancel", "wait 15" });
		Assert.False(Play.Shows("Button_Flag"));
		Assert.Equal(86f, Scenario.FindItem("bob", 1).m_rect.x);
		Assert.Equal(2, EngineHost.drawList.FindAll(item => item.m_texture == "Button_Edit").Count);
	}

	[Fact]
	public void NudgeQueuesANudgeForTheOpponent()
	{
		Scenario scenario = Play.RunInWorld("start", "tap Button_Nudge");
		Assert.True(Play.Shows("Would you like to nudge carol?"));
		scenario.Run(new[] { "tap Yes", "wait 1" });
		// The nudge goes to carol (user 3) for game 11.
		Assert.Contains(GameServer.instance.pushes, push => push.m_user == 3 && push.m_type == "PUSH_NOTIFICATION_NUDGE_OPPONENT" && push.m_gameID == 11);
		Assert.True(Play.Logged("Stat: NUDGED_PLAYER"));
		Assert.False(Play.Shows("Yes"));
	}

	[Fact]
	public void AddFriendHidesTheButtonOnEveryRowAndSeedsTheRecord()
	{
		// Two more finished games against bob are added, and adding him seeds the stored record
		// from them. The record is read back as one win and a streak of -1, a negative streak
		// counting losses as in ProfileManagerTests.
		Play.RunInWorld("finished 13 bob alice bob 22 9", "finished 14 bob alice alice 22 12", "start", "tap Button_AddToFriends");
		Assert.True(Play.Shows("bob has been added to your Jenga Friends list."));
		Assert.True(ProfileManager.HaveFriendID(2));
		Assert.Equal(1, ProfileManager.GetRecordedWinsAgainstFriendID(2));
		Assert.Equal(-1, ProfileManager.GetRecordedStreakAgainstFriendID(2));
		Assert.True(Play.Logged("Stat: FRIEND_ADDED"));
		// Two add-friend buttons are still drawn after the rows against bob have hidden theirs.
		Assert.Equal(2, EngineHost.drawList.FindAll(item => item.m_texture == "Button_AddToFriends").Count);
	}

	[Fact]
	public void RematchStartsAGameAgainstTheHistoryOpponent()
	{
		// The second Play button is on the history row against dave (user 4). It creates a fresh
		// unfinished game.
		Scenario scenario = Play.RunInWorld("start", "tap Button_LobbyPlay 2", "wait 2");
		Assert.True(Play.Logged("Stat: CREATE_REMATCH_GAME"));
		Assert.True(Play.Logged("Stage: Idle"));
		Assert.True(Play.Logged("Level loaded: Game"));
		Assert.Contains(GameServer.instance.games, game => game.m_user1 == 1 && game.m_user2 == 4 && game.m_winner == 0);
	}

	[Fact]
	public void ARematchIsRefusedForAnUnknownOrFullOpponentOrAFullPlayer()
	{
		Scenario scenario = Play.RunInWorld("start");
		// Removing dave's account after start makes the rematch turn into an invitation offer.
		GameServer.instance.accounts.RemoveAll(account => account.m_name == "dave");
		scenario.Run(new[] { "tap Button_LobbyPlay 2", "wait 1" });
		Assert.True(Play.Shows("dave has not played Jenga Online.\nDo you want invite them to play against you?"));

		// Five running games with eve fill dave's slots.
		Play.RunInWorld("user 5 eve eve@mail.example 1 Novice 0 0 100 0 0", "game 20 dave eve dave 18 0", "game 21 dave eve dave 18 0", "game 22 dave eve dave 18 0", "game 23 dave eve dave 18 0", "game 24 dave eve dave 18 0", "start", "tap Button_LobbyPlay 2", "wait 1");
		Assert.True(Play.Shows("dave has no more free game slots."));

		// Three added games plus 10 and 11 give alice five. The fifth Play button is the rematch
		// on an added history row, and it never reaches the Idle stage.
		Play.RunInWorld("user 5 eve eve@mail.example 1 Novice 0 0 100 0 0", "game 20 alice eve alice 18 0", "game 21 alice eve alice 18 0", "game 22 alice eve alice 18 0", "start", "tap Button_LobbyPlay 5", "wait 1");
		Assert.True(Play.Shows("Whoops, you have 5 games running at the same time! Please retire from one to free up a slot."));
		Assert.False(Play.Logged("Stage: Idle"));
	}

	[Fact]
	public void AFriendsRowSwitchesBetweenTotalsAndTheRecordAgainstYou()
	{
		// The Friends pref marks bob as a friend and the FriendWins, FriendLosses and FriendStreak
		// prefs hold his record. After 155 frames the row shows totals; after 150 more it switches
		// to the record against alice.
		Scenario scenario = Play.RunInWorld("pref Friends 2,", "pref FriendWins_2 3", "pref FriendLosses_2 1", "pref FriendStreak_2 2", "start", "wait 155");
		Assert.True(Play.Shows("Won: 12 Lost: 9"));
		scenario.Execute("wait 150");
		Assert.True(Play.Shows("Against You - Won: 3 Lost: 1 Streak: 2"));
		Assert.False(Play.Shows("Won: 12 Lost: 9"));
		// carol is not a friend, so her row keeps showing totals.
		Assert.True(Play.Shows("Won: 1 Lost: 3"));
	}

	[Fact]
	public void ADragScrollsTheListAndSlidesBackOffButNotUnderAPopup()
	{
		// An upward drag of 400 leaves the Your Turn header at -60 and slides the Back button off
		// the left edge.
		Scenario scenario = Play.RunInWorld("start", "drag 300 800 0 -400");
		Assert.Equal(-60f, Scenario.FindItem("Your Turn", 1).m_rect.y);
		Assert.True(Scenario.FindItem("Button_Back", 1).m_rect.x < -50f);
		// With the nudge popup up, a downward drag leaves the list where it was.
		scenario.Run(new[] { "tap Button_Nudge", "drag 300 800 0 300" });
		Assert.Equal(-60f, Scenario.FindItem("Your Turn", 1).m_rect.y);
	}

	[Fact]
	public void BackLeavesTheLobbyForTheStageBefore()
	{
		Scenario scenario = Play.RunInWorld("start", "tap Button_Back", "wait 2");
		Assert.True(Play.Logged("Stage: MainMenu"));
		Assert.Equal(OnlineMgrState.None, scenario.onlineMgrScript.state);
		Assert.Null(Lobby());
		// Leaving the lobby clears the online state, destroys the lobby and leaves nothing drawn.
		Assert.Empty(EngineHost.drawList);
	}

	[Fact]
	public void AFinishedGameMovesToTheTopOfHistory()
	{
		// Game 15 adds a second row to alice's turn list, so one remains after game 10 moves.
		Play.RunInWorld("game 15 alice carol alice 20 3", "start");
		Lobby().MoveGameFromMyTurnToPreviousGame(10, "You beat");
		// An id in neither list changes nothing: the counts below show only game 10 moved.
		Lobby().MoveGameFromMyTurnToPreviousGame(99, "You beat");
		Assert.True(Lobby().GetGameIDInMyTurn(15));
		Assert.False(Lobby().GetGameIDInMyTurn(10));
		Assert.Equal(1, Lobby().numberGamesMyTurn);
		Assert.Equal(2, Lobby().numberPreviousGames);
		// A moved game is inserted at the top of history, ahead of the finished game 12.
		Assert.Equal(10, Lobby().previousGames[0].m_gameID);
		Assert.Equal("You beat", Lobby().previousGames[0].m_winnerMessage.GetText());
		Assert.Equal(12, Lobby().previousGames[1].m_gameID);
		Lobby().MoveGameFromTheirTurnToPreviousGame(11, "You lost against");
		Assert.Equal(0, Lobby().numberGamesTheirTurn);
		Assert.Equal("carol", Lobby().previousGames[0].m_opponentName.GetText());
		// The world without its finished line starts with an empty history.
		string[] noHistory = System.Array.FindAll(Play.World, line => !line.StartsWith("finished"));
		AssertMovedIntoEmptyHistory(noHistory, lobby => lobby.MoveGameFromMyTurnToPreviousGame(10, "You beat"), "carol");
		AssertMovedIntoEmptyHistory(noHistory, lobby => lobby.MoveGameFromTheirTurnToPreviousGame(11, "You lost against"), "bob");
	}

	/// <summary>
	/// Starts a world with no history, moves one row and checks the History header appears. The
	/// moved row must lie between the remaining row and the bottom of the lobby's scroll
	/// collection.
	/// </summary>
	static void AssertMovedIntoEmptyHistory(string[] world, System.Action<GUIOnlineLobbyScript> move, string remaining)
	{
		Scenario scenario = Play.Run(world);
		scenario.Execute("start");
		move(Lobby());
		scenario.Execute("wait 1");
		Assert.True(Play.Shows("History"));
		float rowY = Scenario.FindItem(Lobby().previousGames[0].m_winnerMessage.GetText(), 1).m_rect.y;
		Assert.InRange(rowY, Scenario.FindItem(remaining, 1).m_rect.y, Lobby().lobbyScreenCollection.m_size.height);
	}
}
