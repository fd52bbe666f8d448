// Stand-in for the native social-network plug-in (sign-in, friend list, profile pictures, wall
// posts). Seeded by the host with the player's friends. Login takes LOGIN_FRAMES frames; a profile
// picture arrives the frame after it is asked for, or fails for a friend without one. Posts are
// logged. Calls answer 1 for yes and 0 for no, as the native plug-in does.
using System.Collections.Generic;
using UnityEngine;

public static class SocialLibPlugin
{
	public const int LOGIN_FRAMES = 3;

	public class Friend
	{
		public string m_id;
		public string m_name;
		public bool m_hasPicture;
		/// <summary>
		/// The frame the picture was asked for; 0 when it was not, or was cleared.
		/// </summary>
		public int m_requestFrame;
	}

	public static List<Friend> friends = new List<Friend>();
	public static string playerID = "0";
	/// <summary>
	/// The frame the login finishes; -1 before a login.
	/// </summary>
	static int m_loggedInFrame = -1;

	public static void Reset()
	{
		friends.Clear();
		m_loggedInFrame = -1;
	}

	public static void AddFriend(string id, string name, bool hasPicture)
	{
		Friend friend = new Friend();
		friend.m_id = id;
		friend.m_name = name;
		friend.m_hasPicture = hasPicture;
		friends.Add(friend);
	}

	public static void SL_LoginToFacebook()
	{
		if(m_loggedInFrame == -1)
			m_loggedInFrame = Time.frameCount + LOGIN_FRAMES;
	}

	public static int SL_IsLoggingIntoFacebook() { return (m_loggedInFrame != -1 && Time.frameCount < m_loggedInFrame) ? 1 : 0; }
	public static int SL_IsLoggedIntoFacebook() { return (m_loggedInFrame != -1 && Time.frameCount >= m_loggedInFrame) ? 1 : 0; }
	public static int SL_HaveFacebookFriends() { return SL_IsLoggedIntoFacebook(); }
	public static int SL_GetFacebookFriendCount() { return SL_IsLoggedIntoFacebook() != 0 ? friends.Count : 0; }
	public static string SL_GetFacebookID() { return playerID; }
	public static string SL_GetFacebookFriendID(int i) { return friends[i].m_id; }
	public static string SL_GetFacebookFriendName(int i) { return friends[i].m_name; }

	public static void SL_PostToUsersFacebook(string id, string line, string caption, string description, string pictureUrl, string link, string linkName)
	{
		Debug.Log("Wall post to " + id + ": " + line + " | " + caption + " | " + description + " | " + pictureUrl);
	}

	public static void SL_RequestFacebookFriendProfilePic(int i) { friends[i].m_requestFrame = Time.frameCount; }
	public static int SL_RequestingFacebookFriendProfilePic(int i) { return (friends[i].m_requestFrame == Time.frameCount) ? 1 : 0; }
	public static int SL_HaveFacebookFriendProfilePic(int i) { return (PictureArrived(i) && friends[i].m_hasPicture) ? 1 : 0; }
	public static int SL_FacebookFriendProfilePicRequestFailed(int i) { return (PictureArrived(i) && !friends[i].m_hasPicture) ? 1 : 0; }
	public static void SL_ClearFacebookFriendProfilePic(int i) { friends[i].m_requestFrame = 0; }
	public static int SL_GetFacebookFriendProfilePicPNGWidth(int i) { return 50 + i; }
	public static int SL_GetFacebookFriendProfilePicPNGHeight(int i) { return 50; }
	public static int SL_GetFacebookFriendProfilePicPNGByteSize(int i) { return 24; }

	/// <summary>
	/// Copies the picture's PNG signature and header (its size) into bytes.
	/// </summary>
	public static int SL_GetFacebookFriendProfilePicPNG(int i, byte[] bytes)
	{
		if(SL_HaveFacebookFriendProfilePic(i) == 0 || bytes.Length < 24)
			return 0;
		byte[] header = { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 };
		header.CopyTo(bytes, 0);
		WriteInt(bytes, 16, SL_GetFacebookFriendProfilePicPNGWidth(i));
		WriteInt(bytes, 20, SL_GetFacebookFriendProfilePicPNGHeight(i));
		return 1;
	}

	static bool PictureArrived(int i)
	{
		return friends[i].m_requestFrame != 0 && Time.frameCount > friends[i].m_requestFrame;
	}

	static void WriteInt(byte[] bytes, int offset, int value)
	{
		bytes[offset] = (byte)(value >> 24);
		bytes[offset + 1] = (byte)(value >> 16);
		bytes[offset + 2] = (byte)(value >> 8);
		bytes[offset + 3] = (byte)value;
	}
}
