/// <summary>
/// The buttons a popup has: none, OK, one per found user, or Yes and No.
/// </summary>
public enum PopupType
{
	NOTICE,
	OKAY,
	SELECTION,
	YES_NO
}
