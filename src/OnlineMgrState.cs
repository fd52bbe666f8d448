/// <summary>
/// The online manager's mode: SetState starts the matching coroutine for each, and ResetMode sets
/// None.
/// </summary>
public enum OnlineMgrState
{
	None,
	FindRandomOpponent,
	ResumeGame,
	StartNewAgainstUser
}
