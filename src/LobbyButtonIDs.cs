/// <summary>
/// The buttons of the lobby. The first ones index a row's m_gameButtons; index 3 is the resign slot
/// of both active lists.
/// </summary>
public enum LobbyButtonIDs
{
	MY_TURN_PLAY = 0,
	MY_TURN_ADDFRIEND = 1,
	MY_TURN_NUDGE = 2,
	MY_TURN_RESIGN = 3,
	THEIR_TURN_RESIGN = 3,
	NEWGAME_START = 5,
	NEWGAME_FRIENDS,
	NEWGAME_RANDOM,
	NEWGAME_FACEBOOK,
	NEWGAME_SEARCH,
	HISTORY_REPLAY,
	BACK,
	NUMBER_ID
}
