/// <summary>
/// The edit (resign) mode of the lobby's lists: the resign buttons grow, wait for cancel, shrink.
/// </summary>
public enum LobbyState
{
	NONE,
	EDIT_MY_TURN,
	EDIT_MY_TURN_WAITING_CANCEL,
	CANCEL_MY_TURN,
	EDIT_THEIR_TURN,
	EDIT_THEIR_TURN_WAITING_CANCEL,
	CANCEL_THEIR_TURN
}
