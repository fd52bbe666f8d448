/// <summary>
/// Enumerates profile trackers; PT_GAMES_PLAYED, with value 0, is the only member.
/// </summary>
public enum EProfileTrackers
{
	PT_GAMES_PLAYED
}
