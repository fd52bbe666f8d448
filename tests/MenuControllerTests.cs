/*
 * Unit-checks the menu controller's popups inside a started lobby: Yes, No and OK hit tests, a
 * null message falling back to the popup type's own text, and picking from a selection list.
 * Release inputs come from Play.Release, which aims at a rectangle's centre.
 */
using System.Collections.Generic;
using Xunit;

public class MenuControllerTests
{
	[Fact]
	public void AYesNoPopupAnswersYesOnlyToAReleaseOverYes()
	{
		MenuControllerScript menu = Play.RunInWorld("start").menuControllerScript;
		menu.DefinePopup(PopupMessageType.CONFIRM_RESIGN_GAME, null, PopupType.YES_NO, PopupSize.SMALL);
		UIInputData onYes = Play.Release(menu.yesButton.m_position);
		Assert.True(menu.CheckPopupYesClicked(onYes));
		// Checking again with the same input still answers Yes, so a check does not consume the
		// release.
		Assert.True(menu.CheckPopupYesClicked(onYes));
		Assert.False(menu.CheckPopupNoClicked(onYes));
		Assert.False(menu.CheckPopupOKClicked(onYes));
		// After Reset there is no release, so Yes no longer answers.
		onYes.Reset();
		Assert.False(menu.CheckPopupYesClicked(onYes));
		Assert.False(menu.CheckPopupNoClicked(Play.Release(menu.yesButton.m_position)));
		Assert.True(menu.CheckPopupNoClicked(Play.Release(menu.noButton.m_position)));
	}

	[Fact]
	public void ANullMessageShowsTheTypesOwnTextAndClosingClearsTheType()
	{
		Scenario scenario = Play.RunInWorld("start");
		// With a null message the popup shows the text tied to the message type. Closing the popup
		// resets the type to NONE.
		scenario.menuControllerScript.DefinePopup(PopupMessageType.CAN_NOT_PLAY_YOURSELF, null, PopupType.OKAY, PopupSize.SMALL);
		scenario.Frames(1);
		Assert.True(Play.Shows("You can't play against yourself!"));
		Assert.True(Play.Shows("OK"));
		scenario.menuControllerScript.ClosePopup();
		Assert.False(scenario.menuControllerScript.GetDisplayPopup());
		Assert.Equal(PopupMessageType.NONE, scenario.menuControllerScript.GetPopupMessageType());
	}

	[Fact]
	public void ASelectionPopupReportsThePickedEntry()
	{
		Scenario scenario = Play.RunInWorld("start");
		// The search result list is set directly to two accounts so the selection popup has
		// entries.
		scenario.onlineMgrScript.usersFound = new List<GameServer.Account> { GameServer.instance.FindAccount("bob"), GameServer.instance.FindAccount("carol") };
		MenuControllerScript menu = scenario.menuControllerScript;
		menu.DefinePopup(PopupMessageType.CHOOSE_OPPONENT_FROM_SEARCH, null, PopupType.SELECTION, PopupSize.LARGE);
		scenario.Frames(1);
		// Selection indexes start at 0, so carol, the second entry, answers only at index 1.
		UIInputData onCarol = Play.Release(Scenario.FindItem("carol", 2).m_rect);
		Assert.False(menu.CheckPopupSelectionButtonsClicked(onCarol, 0));
		Assert.True(menu.CheckPopupSelectionButtonsClicked(onCarol, 1));
		Assert.False(menu.CheckPopupSelectionButtonsClicked(onCarol, 2));
	}
}
