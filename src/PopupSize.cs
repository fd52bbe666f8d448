/// <summary>
/// Three sizes, SMALL through LARGE, numbered 0 to 2 in that order.
/// </summary>
public enum PopupSize
{
	SMALL,
	MEDIUM,
	LARGE
}
