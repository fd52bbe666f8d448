/// <summary>
/// The screens of the menus, the main menu first. Idle is none: the game itself is playing.
/// </summary>
public enum UIStage
{
	MainMenu,
	Idle,
	OnlineLobby,
	FriendsList,
	GameOptions_AccountSetting
}
