using System.Text;
using UnityEngine;

/// <summary>
/// The player's saved data, kept in PlayerPrefs: the online account, trackers, currency, reminders
/// and the friends list with the recorded results against each friend.
/// </summary>
public static class ProfileManager
{
	public const string ONLINE_USER_NAME = "OnlineUserName";
	public const string ONLINE_EMAIL = "OnlineEmail";
	public const string EMAIL_MESSAGE_DISPLAYED = "EmailMessageDisplayed";
	public const string TRACKER = "Tracker_";
	public const string CURRENCY = "Currency";
	public const string REMINDED_ABOUT_REMATCH = "RemindedAboutRematch";
	/// <summary>
	/// The friends' IDs, each followed by a comma.
	/// </summary>
	public const string FRIENDS = "Friends";
	public const string FRIEND_WINS = "FriendWins_";
	public const string FRIEND_LOSSES = "FriendLosses_";
	public const string FRIEND_STREAK = "FriendStreak_";
	/// <summary>
	/// What a user name or e-mail may hold besides letters and digits.
	/// </summary>
	public const string USER_NAME_SYMBOLS = "_-.@+";

	public static string GetOnlineUserName_Display() { return PlayerPrefs.GetString(ONLINE_USER_NAME); }
	public static string GetOnlineEmail() { return PlayerPrefs.GetString(ONLINE_EMAIL); }
	public static bool GetEmailMessageDisplayed() { return PlayerPrefs.GetInt(EMAIL_MESSAGE_DISPLAYED) != 0; }
	public static void SetEmailMessageDisplayed(bool displayed) { PlayerPrefs.SetInt(EMAIL_MESSAGE_DISPLAYED, displayed ? 1 : 0); }
	public static int GetTrackerValue(EProfileTrackers tracker) { return PlayerPrefs.GetInt(TRACKER + tracker); }
	public static int GetCurrency() { return PlayerPrefs.GetInt(CURRENCY); }
	public static void SetCurrency(int currency) { PlayerPrefs.SetInt(CURRENCY, currency); }
	public static void SetRemindedAboutRematch(bool reminded) { PlayerPrefs.SetInt(REMINDED_ABOUT_REMATCH, reminded ? 1 : 0); }

	public static bool HaveFriendID(int id)
	{
		return ("," + PlayerPrefs.GetString(FRIENDS)).Contains("," + id + ",");
	}

	public static void AddFriend(int id)
	{
		if(!HaveFriendID(id))
			PlayerPrefs.SetString(FRIENDS, PlayerPrefs.GetString(FRIENDS) + id + ",");
	}

	public static int GetRecordedWinsAgainstFriendID(int id) { return PlayerPrefs.GetInt(FRIEND_WINS + id); }
	public static int GetRecordedLossesAgainstFriendID(int id) { return PlayerPrefs.GetInt(FRIEND_LOSSES + id); }

	/// <summary>
	/// The current run of results against the friend: wins above 0, losses below.
	/// </summary>
	public static int GetRecordedStreakAgainstFriendID(int id) { return PlayerPrefs.GetInt(FRIEND_STREAK + id); }

	public static void RecordWinAgainstFriendID(int id)
	{
		int streak = GetRecordedStreakAgainstFriendID(id);
		PlayerPrefs.SetInt(FRIEND_WINS + id, GetRecordedWinsAgainstFriendID(id) + 1);
		PlayerPrefs.SetInt(FRIEND_STREAK + id, (streak > 0) ? streak + 1 : 1);
	}

	public static void RecordLossAgainstFriendID(int id)
	{
		int streak = GetRecordedStreakAgainstFriendID(id);
		PlayerPrefs.SetInt(FRIEND_LOSSES + id, GetRecordedLossesAgainstFriendID(id) + 1);
		PlayerPrefs.SetInt(FRIEND_STREAK + id, (streak < 0) ? streak - 1 : -1);
	}

	public static bool ContainsOnlySpaces(string text)
	{
		return text.Trim(' ').Length == 0;
	}

	/// <summary>
	/// Keeps only what a user name or e-mail may hold; may leave nothing.
	/// </summary>
	public static string SanitiseOnlineUserName(string name)
	{
		StringBuilder sanitised = new StringBuilder();
		foreach(char c in name)
			if(char.IsLetterOrDigit(c) || USER_NAME_SYMBOLS.IndexOf(c) >= 0)
				sanitised.Append(c);
		return sanitised.ToString();
	}
}
