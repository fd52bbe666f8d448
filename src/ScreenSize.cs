/// <summary>
/// The screen layouts: the phone, the desktop window and the others (tablets).
/// </summary>
public enum ScreenSize
{
	GAME_SCREEN_PHONE,
	GAME_SCREEN_MAC,
	GAME_SCREEN_OTHER
}
