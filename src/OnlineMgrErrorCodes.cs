/// <summary>
/// The online manager's last error: Succeeded sets server failures, and ClearError resets it to
/// None.
/// </summary>
public enum OnlineMgrErrorCodes
{
	None,
	ServerError,
	AppVersionOutdated,
	ServerDownForMaintenance,
	AccountDoesNotExist,
	CanNotPlayYourself,
	UserMaxNumberGamesReached,
	RandomMatchNotFound
}
