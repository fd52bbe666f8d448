/// <summary>
/// The screens of the menus. Idle is none: the game itself is playing.
/// </summary>
public enum UIStage
{
	Idle,
	MainMenu,
	OnlineLobby,
	FriendsList,
	GameOptions_AccountSetting
}
