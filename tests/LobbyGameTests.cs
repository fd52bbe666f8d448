/*
 * Unit-checks a single lobby game row outside any scene: which of its buttons are created and
 * enabled for different flags, and what Copy carries into a history row.
 */
using UnityEngine;
using Xunit;

public class LobbyGameTests
{
	/// <summary>
	/// The three flags pick a history, nudge or play layout. Textures are left null because only
	/// the enabled state is checked.
	/// </summary>
	static LobbyGame Row(bool history, bool nudge, bool play)
	{
		LobbyGame row = new LobbyGame();
		row.Create(new Rect(26f, 0f, 588f, 150f), 100f, 50f, 146f, 10f, 60f, 120f, 5, history, nudge, play, true, new Vector2(1f, 1f), new Vector2(0f, 0f), null, null, null, null, null, 12f, new Vector2(0.01f, 0.01f));
		return row;
	}

	[Fact]
	public void OnlyANonFriendsRowOffersAddFriend()
	{
		LobbyGame row = Row(false, false, true);
		row.FillData(10, "bob", 2, "today", null, 18, 1, 2, "Level 1: Novice", false, false, false);
		Assert.True(row.GetGameEnable());
		Assert.True(row.m_gameButtons[(int)LobbyButtonIDs.MY_TURN_ADDFRIEND].m_enabled);
		Assert.False(row.m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN].m_enabled);
		// Switching the last three flags from false, false, false to true, true, false turns
		// add-friend off and resign on.
		row.FillData(10, "bob", 2, "today", null, 18, 1, 2, "Level 1: Novice", true, true, false);
		Assert.False(row.m_gameButtons[(int)LobbyButtonIDs.MY_TURN_ADDFRIEND].m_enabled);
		Assert.True(row.m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN].m_enabled);
	}

	[Fact]
	public void CopyCarriesARowsGameIntoAHistoryRow()
	{
		LobbyGame myTurn = Row(false, false, true);
		myTurn.FillData(10, "bob", 2, "today", null, 18, 1, 2, "Level 1: Novice", true, false, false);
		LobbyGame history = Row(true, false, true);
		history.Copy(myTurn);
		Assert.Equal(10, history.m_gameID);
		Assert.Equal(2, history.m_opponentID);
		Assert.Equal("bob", history.m_opponentName.GetText());
		Assert.True(history.GetGameEnable());
		Assert.False(history.m_gameButtons[(int)LobbyButtonIDs.MY_TURN_ADDFRIEND].m_enabled);
		// A history row creates no resign button at all, yet the copied flags still disable
		// add-friend.
		Assert.Null(history.m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN]);
	}
}
