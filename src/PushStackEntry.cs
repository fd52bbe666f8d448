/// <summary>
/// A push notification waiting to be shown; iValue is its game's ID.
/// </summary>
public class PushStackEntry
{
	public PushNotificationType m_type;
	public string m_message;
	public int iValue;
}
