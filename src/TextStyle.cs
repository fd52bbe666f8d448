/// <summary>
/// Text looks; only DROP_SHADOW_SMALL gives UITextObject its narrower 9-unit character width.
/// </summary>
public enum TextStyle
{
	BLACK,
	WHITE,
	DROP_SHADOW,
	DROP_SHADOW_SMALL
}
