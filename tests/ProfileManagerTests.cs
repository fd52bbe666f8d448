/*
 * Unit-checks ProfileManager's search-text helpers and its per-friend win, loss and streak record.
 */
using UnityEngine;
using Xunit;

public class ProfileManagerTests
{
	[Fact]
	public void SearchTextIsCheckedAndSanitised()
	{
		Assert.True(ProfileManager.ContainsOnlySpaces("   "));
		Assert.False(ProfileManager.ContainsOnlySpaces(" bob "));
		// Spaces, slash and exclamation mark are stripped, while letters, digits and underscore
		// stay.
		Assert.Equal("BobTheBuilder_1", ProfileManager.SanitiseOnlineUserName(" Bob The/Builder_1! "));
		// The characters of an e-mail address (dot, plus, at sign and hyphen) are kept.
		Assert.Equal("bob.b+1@mail-x.example", ProfileManager.SanitiseOnlineUserName("bob.b+1@mail-x.example"));
		// A string of only strippable characters sanitises to empty, which the lobby search then
		// ignores.
		Assert.Equal(string.Empty, ProfileManager.SanitiseOnlineUserName("*/ ?"));
	}

	[Fact]
	public void AFriendsRecordKeepsTheCurrentStreak()
	{
		EngineHost.Reset();
		ProfileManager.AddFriend(12);
		ProfileManager.AddFriend(2);
		Assert.True(ProfileManager.HaveFriendID(2));
		Assert.False(ProfileManager.HaveFriendID(1));
		// Two wins give a streak of 2. Three losses then give a streak of -3, so a loss restarts
		// the streak counting downward.
		ProfileManager.RecordWinAgainstFriendID(2);
		ProfileManager.RecordWinAgainstFriendID(2);
		Assert.Equal(2, ProfileManager.GetRecordedStreakAgainstFriendID(2));
		ProfileManager.RecordLossAgainstFriendID(2);
		ProfileManager.RecordLossAgainstFriendID(2);
		ProfileManager.RecordLossAgainstFriendID(2);
		Assert.Equal(2, ProfileManager.GetRecordedWinsAgainstFriendID(2));
		Assert.Equal(3, ProfileManager.GetRecordedLossesAgainstFriendID(2));
		Assert.Equal(-3, ProfileManager.GetRecordedStreakAgainstFriendID(2));
		// A friend with no recorded games reads as zero wins.
		Assert.Equal(0, ProfileManager.GetRecordedWinsAgainstFriendID(12));
	}
}
