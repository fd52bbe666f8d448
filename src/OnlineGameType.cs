/// <summary>
/// The lobby's lists: games waiting for the player, games waiting for the opponent, finished games.
/// </summary>
public enum OnlineGameType
{
	MY_TURN,
	THEIR_TURN,
	PREVIOUS
}
