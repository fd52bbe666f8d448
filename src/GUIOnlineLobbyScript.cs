/*
 * Runs the online lobby screen: it lists the player's games in a "your turn" section, a "their
 * turn" section and a capped history, and shows a new-game popup for picking an opponent by
 * search, friends list, random match, contacts or Facebook. Awake loads textures, builds every
 * widget once through SetupScreen and CreateLobbyLayout, then UpdateLobbyGames copies the online
 * manager's game lists into fixed-size LobbyGame slots and stacks the visible sections. Each frame
 * Update picks one branch from transitioningOut, lobbyInteractionState and newGamePopupOpen, and
 * OnGUI draws the matching layer. Network results arrive through the Online...Callback methods,
 * which mostly define popups that UpdatePopupMessagesInteractions resolves using processingGameID
 * and the yes/no flags.
 */
using UnityEngine;
using System;

public class GUIOnlineLobbyScript : MonoBehaviour
{
	/// <summary>
	/// Menu controller on the same GameObject, looked up in Awake; every popup, popup button check
	/// and UI stage change in this class goes through it.
	/// </summary>
	public MenuControllerScript parentScript;
	public TaskManagerScript taskMgrScript;
	public Background backgroundScript;
	public OnlineMultiplayerManagerScript onlineMgrScript;
	public AchievementPopup achievementPopupScript;
	public UISideBlocks sideBlocks;
	
	/// <summary>
	/// Mid-section heights for the create-game sheet in unscaled units, multiplied by
	/// uiScaleFactor.y where used. The large height is used only when the search view opens while
	/// Facebook is enabled.
	/// </summary>
	public float SEARCH_NORMAL_HEIGHT = 204f;
	public float SEARCH_LARGE_HEIGHT = 660f;
	
	/// <summary>
	/// Mirrors the manual search text field, is overwritten by a picked contact, and is later used
	/// as the mail recipient and in the "has not played" invite message.
	/// </summary>
	public string opponentSearchString;
	/// <summary>
	/// Edit-mode state machine for the two game sections: NONE goes to EDIT_x while resign buttons
	/// animate in, then EDIT_x_WAITING_CANCEL, then CANCEL_x while they shrink, then back to NONE.
	/// While one section is in edit mode the other section's edit button is disabled.
	/// </summary>
	public LobbyState lobbyInteractionState;
	/// <summary>
	/// Pending button action, with NUMBER_ID or a cast -1 meaning none. Update consumes
	/// NEWGAME_START, the popup handler consumes NEWGAME_FRIENDS and NEWGAME_FACEBOOK,
	/// UpdateLobbyTransitionOut consumes BACK, and OnlineConfirmUserExistCallback reads
	/// HISTORY_REPLAY.
	/// </summary>
	public LobbyButtonIDs clickedButton;
	/// <summary>
	/// History-row prefixes; FillLobbyGamesData picks winnerString when the game's winner ID equals
	/// the user's ID, otherwise loserString.
	/// </summary>
	public static string winnerString = "You beat";
	public static string loserString = "You lost against";
	
	public Texture2D onlineTexture;
	public Texture2D stickerArrow;
	public Texture2D stickerOnline;
	public Texture2D boostsWhiteBGBox;
	public Texture2D nudgeButtonTexture;
	public Texture2D editActionTexture;
	public Texture2D cancelActionTexture;
	
	public UITextureObject newGameArrorwObject;
	public UITextObject manualSearchTextField;
	public UITextObject searchTitleObject;
	public UITextObject searchExplanation;
	public UITextObject contactListTitleObject;
	public UITextObject friendTitleObject;
	public UITextObject randomOpponentTitleObject;
	public UITextObject facebookOpponentTitleObject;
	public UITextObject userDetailsTextObject;
	public UITextObject userWinLossTextObject;
	public UITextObject userRankDescTextObject;
	public UITextObject userRankValueTextObject;
	public UITextObject userRankTitleTextObject;
	public LevelBar userXPLevelBar;
	public UIPaperObject userDetailsPaper;
	public UITextureObject popupBackground;
	/// <summary>
	/// While true, Update runs the popup's animation and input instead of the lobby list's, and
	/// OnGUI stops drawing the scrolling lobby collection.
	/// </summary>
	public bool newGamePopupOpen;
	/// <summary>
	/// Sub-view of the new-game popup: the text field and search button replace the option buttons,
	/// and back returns to the option list instead of closing the popup.
	/// </summary>
	public bool manualSearchSelected;
	
	public UIButtonObject manualSearchButton;
	
	public UIButtonObject newGameSearchButton;
	public UIButtonObject newGameContactsButton;
	public UIButtonObject newGameFriendsButton;
	public UIButtonObject newGameRandomButton;
	public UIButtonObject newGameFacebookButton;
	public UIButtonObject newGameStartButton;
	public UIButtonObject backButton;
	
	public UIButtonObject myTurnEditActionButton;
	
	public UIButtonObject theirTurnEditActionButton;
	
	public Texture2D addPlayerTexture;
	public Texture2D searchingTexture;
	public Texture2D newGameOptionsTexture;
	public Texture2D facebookIcon;
	public Texture2D resignButtonTexture;
	public Texture2D searchButtonTexture;
	public Texture2D playButtonTexture;
	public Texture2D playButtonStickerTexture;
	public Texture2D newGameButtonTexture;
	
	public UITextureObject titleObject;
	public UITextureObject titleStickerObject;
	
	public Rect linePosition = new Rect(26f, 28f, 180f, 27f);
	
	public FacebookFriendsBrowser facebookFriendsBrowser;
	/// <summary>
	/// wantFacebookFriendsBrowser marks a pending request from the Facebook option; Update creates
	/// the browser and sets facebookFriendsBrowserOpen only once login has finished and the friend
	/// list is loaded.
	/// </summary>
	public bool facebookFriendsBrowserOpen;
	public bool wantFacebookFriendsBrowser;
	
	public UIProgressSpinner progressSpinner;
	
	public bool emailClientOpen;
	/// <summary>
	/// Extra row drawn above the your-turn rows while a random-opponent search is running; its
	/// enable state also locks the random option in the popup.
	/// </summary>
	public LobbyGame randomGameSearch;
	/// <summary>
	/// Counts of used slots in the three row arrays; each array always has MAX_ACTIVE_ONLINE_GAMES
	/// entries and slots from the count onward are disabled.
	/// </summary>
	public int numberGamesMyTurn;
	public int numberGamesTheirTurn;
	public int numberPreviousGames;
	public LobbyGame[] myTurnGames;
	public LobbyGame[] theirTurnGames;
	public LobbyGame[] previousGames;
	

	/// <summary>
	/// Index 0 is the create-game popup sheet, 1 your turn, 2 their turn, 3 history and 4 the
	/// invite-friends sheet; headerSticker uses the same indices.
	/// </summary>
	public UIPaperObject[] backgroundPaper;
	public UIHeaderStickerObject[] headerSticker;
	/// <summary>
	/// Scrollable container holding the lobby list widgets; popup widgets are never added to it and
	/// are drawn directly in OnGUI.
	/// </summary>
	public ScreenCollection lobbyScreenCollection;
	/// <summary>
	/// Set by the back button; from then on Update only runs the transition-out path.
	/// </summary>
	public bool transitioningOut;
	/// <summary>
	/// True only while UpdateLobbyGames rebuilds the rows; Update returns early during that time
	/// unless a popup is showing.
	/// </summary>
	public bool updatingLobbyGameData;
	/// <summary>
	/// Home rectangle of the back button; slide animations aim either at it or one button width to
	/// its left.
	/// </summary>
	public Rect backButtonPosition;
	public Vector2 slideDestination;
	/// <summary>
	/// True from triggering the native contact picker until UpdateProcessContactListOpened reads a
	/// final result.
	/// </summary>
	public bool contactListOpened;

	/// <summary>
	/// Cleared before a yes/no popup is defined and set by UpdatePopupMessagesInteractions;
	/// UpdateProcessNotifications reads them to close challenge and won-game popups.
	/// </summary>
	public bool yesButtonClicked;
	public bool noButtonClicked;
	/// <summary>
	/// Game that the open confirmation popup refers to, read when the user answers it.
	/// </summary>
	public int processingGameID;
	/// <summary>
	/// Starts at -1 and is overwritten with the manager's active game count on each data-update
	/// callback.
	/// </summary>
	public int activeGamesCount;
	
	/// <summary>
	/// Seconds left before the friend rows switch win/loss text; reset to
	/// ANIMATE_WINLOSSTEXT_TIMER_VALUE (5) on each switch.
	/// </summary>
	public float winLossTextAnimTimer;
	public bool showTotalWinsLosses;
	public static int ANIMATE_WINLOSSTEXT_TIMER_VALUE = 5;
	
	public UIInputData uiInput;
	/// <summary>
	/// Set when a named search finds an opponent; the popup handler starts the game once the
	/// success popup's duration value drops below 27.
	/// </summary>
	public bool delayStartingGameUntilReady;
	
	/// <summary>
	/// These layout values are scaled when the component is created, so they use whatever
	/// uiScaleFactor holds at that moment. Example: at a scale of 0.5, rowHeight is 146 × 0.5 = 73.
	/// </summary>
	public float topSectionOffset = 120f*TaskManagerScript.uiScaleFactor.y;
	/// <summary>
	/// Equals rowHeight while the random-search row is visible and 0 otherwise, pushing every
	/// your-turn row down by one row.
	/// </summary>
	public float randomSearchRowOffset;	
	public float OpponentNameFieldWidth = 361f*TaskManagerScript.uiScaleFactor.x;
	public float rowHeight = 146f*TaskManagerScript.uiScaleFactor.y;
	public float historyRowHeight = 186f*TaskManagerScript.uiScaleFactor.y;
	public float userDetailsRowHeight = 46f*TaskManagerScript.uiScaleFactor.y;
	public float rowSpacing = 10f*TaskManagerScript.uiScaleFactor.y;
	public float rowXOffset = TaskManagerScript.uiPositionOffset.x+50f*TaskManagerScript.uiScaleFactor.x;
	public float textHeight = 60f*TaskManagerScript.uiScaleFactor.y;
	public float sectionSpacing = 65f*TaskManagerScript.uiScaleFactor.y;
	public float headerStickerOffset = 19f*TaskManagerScript.uiScaleFactor.y;

	public  float posX = 0f;
	public float posY = 0f;
	public Texture2D tempBGTexture;
	public Vector2 workingPosition;
	public float rotation = 0f;
	/// <summary>
	/// Horizontal shift applied to rows in edit mode so the resign buttons fit; 84 ×
	/// uiScaleFactor.x.
	/// </summary>
	public float slideXOffset;

	public void Awake ()
	{
		// Reset to 1 so deltaTime-driven animations and the win/loss timer advance on this screen.
		Time.timeScale = 1f;
		// The task and online managers come from the ApplicationController object; if it is not
		// found they keep whatever the inspector assigned.
		GameObject appController = GameObject.Find("ApplicationController");
		if(appController)
		{
			taskMgrScript = (TaskManagerScript)appController.GetComponent(typeof(TaskManagerScript));
			onlineMgrScript = (OnlineMultiplayerManagerScript)appController.GetComponent(typeof(OnlineMultiplayerManagerScript));
			backgroundScript = (Background)GetComponent(typeof(Background));
		}
		
		// Asks the server for fresh game data at once, unless the manager is set to refresh only
		// when a push notification arrives.
		if(!onlineMgrScript.ShouldRefreshOnlyOnPush())
			onlineMgrScript.ForceGameRefresh();
		
		facebookFriendsBrowserOpen = false;
		wantFacebookFriendsBrowser = false;
		
		parentScript = (MenuControllerScript)GetComponent(typeof(MenuControllerScript));
		// -1 is outside the enum's named values and means no button has been pressed yet.
		clickedButton = (LobbyButtonIDs)(-1);
		activeGamesCount = -1;
		contactListOpened = false;
		newGamePopupOpen = false;
		manualSearchSelected = false;
		emailClientOpen = false;
		randomGameSearch = null;
		opponentSearchString = string.Empty;
		// Cleared so SetupScreen creates the text field with empty text instead of copying an
		// earlier one.
		manualSearchTextField = null;
		
		// Order matters: textures must be loaded before SetupScreen reads their sizes, and
		// SetupScreen (via CreateLobbyLayout) allocates the row arrays that UpdateLobbyGames
		// fills.
		LoadUIAssetLobby();
		SetupScreen();
		
		UpdateLobbyGames();
		
		// An 80-unit spinner, centred horizontally and placed 80 scaled units above the bottom
		// edge.
		progressSpinner = new UIProgressSpinner(new Vector2((Screen.width -  80f*TaskManagerScript.uiScaleFactor.x)/2f, Screen.height - 80f*TaskManagerScript.uiScaleFactor.y), 80f*TaskManagerScript.uiScaleFactor.x);
		 
		
		// One-time prompt after at least six games played: without an email on record a yes/no
		// FILL_USER_EMAIL popup appears; in both branches the flag is saved so the check is never
		// made again.
		if(!ProfileManager.GetEmailMessageDisplayed() && ProfileManager.GetTrackerValue(EProfileTrackers.PT_GAMES_PLAYED) >= 6 )
		{
		    if(string.IsNullOrEmpty(ProfileManager.GetOnlineEmail()))
		    {
			    parentScript.DefinePopup(PopupMessageType.FILL_USER_EMAIL, null, PopupType.YES_NO, PopupSize.MEDIUM );
				ProfileManager.SetEmailMessageDisplayed(true);
			}
			else
				    ProfileManager.SetEmailMessageDisplayed(true);
		}
	}

	// Update is called once per frame
	public void Update (){ 
		// The side blocks receive last frame's uiInput, because uiInput is refreshed further down
		// in this method.
		sideBlocks.Update(uiInput);
		
		// The achievement popup object is searched for by name every frame so OnGUI can draw it
		// whenever it exists.
		GameObject AchievementPopupObj = GameObject.Find("AchievementPopupObj");
		achievementPopupScript = null;
		if(AchievementPopupObj)
		{
			achievementPopupScript = (AchievementPopup)AchievementPopupObj.GetComponent(typeof(AchievementPopup));
		}
		
		// While the rows are being rebuilt, the whole frame is skipped unless a popup is showing.
		if(updatingLobbyGameData && !parentScript.GetDisplayPopup())
			return;
		
		// A non-zero auto-challenge opponent ID starts a game against that user straight away;
		// resetting it to 0 afterwards makes this fire once.
		if(onlineMgrScript.GetAutoChallengeOpponent() != 0)
		{
			parentScript.NavigateToUIStage(UIStage.Idle);
			onlineMgrScript.SetOpponentEmail(string.Empty);
			onlineMgrScript.SetOpponentID(onlineMgrScript.GetAutoChallengeOpponent());
			onlineMgrScript.StartGameAgainstUser(onlineMgrScript.GetAutoChallengeOpponent());
			onlineMgrScript.SetAutoChallengeOpponent(0);
		}
		else
		{
			// Notifications are processed before any input handling and also while the screen is
			// transitioning out.
			UpdateProcessNotifications();
			
			if(transitioningOut)
			{
				sideBlocks.SetTransistionOut();
				UpdateLobbyTransitionOut();
			}
			else
			{
				// NEWGAME_START was set on a release during an earlier frame. It is cleared here
				// and opens the popup only below the active-game cap; at the cap (for example 3 of
				// 3 games), an explanation popup is shown instead.
				if (clickedButton == LobbyButtonIDs.NEWGAME_START)
				{
					clickedButton = LobbyButtonIDs.NUMBER_ID;
					
					if(onlineMgrScript.GetUserNumberActiveGames() < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES)
					{
						// The popup always opens on the option list with the normal sheet height
						// and an emptied search field.
						newGamePopupOpen = true;
						manualSearchSelected = false;
						backgroundPaper[0].SetMidSectionHeight(SEARCH_NORMAL_HEIGHT*TaskManagerScript.uiScaleFactor.y);
						
						opponentSearchString = string.Empty;
				        manualSearchTextField.SetText(opponentSearchString);
					}
					else
					{
						string tempStr = "Whoops, you have " + onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES + " games running at the same time! Please retire from one to free up a slot.";
						parentScript.DefinePopup(PopupMessageType.MAX_NUMBER_GAMES_REACHED, tempStr, PopupType.OKAY, PopupSize.MEDIUM );
					}
				}

				// uiInput is refreshed here and shared by every handler called below in this
				// frame.
				uiInput = parentScript.GetUIInputData();
				
				// While an edit animation runs, only that animation updates: lobby buttons, popup
				// answers, contact and mail polling, the spinner, Facebook handling and error
				// popups all wait until it ends.
				if(lobbyInteractionState == LobbyState.CANCEL_MY_TURN)
				{
					UpdateMyTurnCancelEditActionAnimation();
				}
				else if(lobbyInteractionState == LobbyState.EDIT_MY_TURN)
				{
					UpdateMyTurnOpenEditActionAnimation();
				}
				else if(lobbyInteractionState == LobbyState.CANCEL_THEIR_TURN)
				{
					UpdateTheirTurnCancelEditActionAnimation();	
				}
				else if(lobbyInteractionState == LobbyState.EDIT_THEIR_TURN)
				{
					UpdateTheirTurnOpenEditActionAnimation();
				}
				else
				{
					// The list scrolls only when no modal popup is showing; list buttons and the
					// win/loss text update only while the new-game popup is closed.
					if(!newGamePopupOpen)
					{
						UpdateLobbyAnimations(!parentScript.GetDisplayPopup());
						UpdateProcessButtonInteractions();
						UpdateGamesWinLossText();
					}
					else
					{
						UpdateNewGamePopupAnimations();
						UpdateNewGamePopupButtonInteractions();
						
						// Keeps opponentSearchString in step with what the user has typed this
						// frame.
						if(manualSearchTextField != null)
					    	opponentSearchString = manualSearchTextField.GetText();
					}

					UpdatePopupMessagesInteractions();
					
					if(contactListOpened)
						UpdateProcessContactListOpened();
					
					if(emailClientOpen)
						UpdateProcessEmailClientOpened();
					
					// The spinner is shown exactly while the manager reports a game update in
					// progress.
					if(onlineMgrScript.IsUpdatingGames())
						progressSpinner.SetEnabled(true);
					else			
						progressSpinner.SetEnabled(false);
					
					progressSpinner.Update(uiInput);
					
					// A pending Facebook request is dropped if the user is neither logging in nor
					// logged in. Once logged in with friends loaded, the browser opens only if at
					// least one friend exists and the device is online; the request is cleared in
					// that branch whether or not it opened.
					if(wantFacebookFriendsBrowser)
					{
						if(SocialLibPlugin.SL_IsLoggingIntoFacebook() == 0 && SocialLibPlugin.SL_IsLoggedIntoFacebook() == 0)
							wantFacebookFriendsBrowser = false;
						else if(!facebookFriendsBrowserOpen && (SocialLibPlugin.SL_IsLoggedIntoFacebook() != 0 && SocialLibPlugin.SL_HaveFacebookFriends() != 0))
						{
							if(SocialLibPlugin.SL_GetFacebookFriendCount() > 0 && SysInfoLibPlugin.SI_IsConnectedToWeb() != 0)
							{
								facebookFriendsBrowser = new FacebookFriendsBrowser(true, "Post a Jenga Game Invite to %FB_NAME%'s Wall?");
								facebookFriendsBrowserOpen = true;
							}
							
							wantFacebookFriendsBrowser = false;
						}
					}
					
					// Picking a friend posts a challenge to that friend's Facebook wall, closes
					// the browser and logs an invite stat.
					if(facebookFriendsBrowserOpen)
					{
						facebookFriendsBrowser.Update(uiInput);
						
						if(facebookFriendsBrowser.GetPressedFriendIndex() != -1)
						{
							string postFBID = SocialLibPlugin.SL_GetFacebookFriendID(facebookFriendsBrowser.GetPressedFriendIndex());
							string postLine = "Think you can beat me? My Player Name is '" + ProfileManager.GetOnlineUserName_Display() + "'";
							string postCaption = "I challenge you at Jenga on the " + SysInfoLibPlugin.SI_GetDeviceFamilyName();
							string postDescription = SysInfoLibPlugin.SI_GetAppPurchaseLink();
							string postSrcUrl = "http://assets.example/crosssell_iphone_data/jenga_icon.png";
						
							SocialLibPlugin.SL_PostToUsersFacebook(postFBID, postLine, postCaption, postDescription, postSrcUrl, null, null);
							
							facebookFriendsBrowser = null;
							facebookFriendsBrowserOpen = false;
							
							StatLog.LogStat(EStatItem.INVITED_PLAYER, 0);
						}
					}
					
					// Server error, outdated app and maintenance each show their own popup and
					// clear the error; any other error is cleared silently, so each error is
					// reported at most once.
					if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.ServerError)
					{
						parentScript.DefinePopup(PopupMessageType.CONNECTION_FAILED, null, PopupType.OKAY, PopupSize.SMALL );
						onlineMgrScript.ClearError();
					}
					else if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.AppVersionOutdated)
					{
						onlineMgrScript.ClearError();
						parentScript.DefinePopup(PopupMessageType.APPLICATION_OUTDATED, null, PopupType.YES_NO, PopupSize.SMALL );
					}
					else if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.ServerDownForMaintenance)
					{
						onlineMgrScript.ClearError();
						parentScript.DefinePopup(PopupMessageType.SERVER_DOWN_MAINTENANCE, null, PopupType.OKAY, PopupSize.SMALL );
					}
					else if(onlineMgrScript.GetError() != OnlineMgrErrorCodes.None)
						onlineMgrScript.ClearError();
				}
			}
		}
	}
	
	/// <summary>
	/// Polled every frame while the contact picker is open. Any result not tested here (for example
	/// still pending) leaves contactListOpened set so polling continues.
	/// </summary>
	public  void UpdateProcessContactListOpened()
	{
		ECLResult result = (ECLResult) CLLibPlugin.CL_GetTriggerOpenContactsResult();
		
		if(result == ECLResult.RES_FAILED_TO_COMPLETE || result == ECLResult.RES_CONTACT_MISMATCH_LEFT || result == ECLResult.RES_CONTACT_MISMATCH_RIGHT)
		{
			CLLibPlugin.CL_AcknowledgeTriggerOpenContactsResult();
			contactListOpened = false;
		}
		else if(result == ECLResult.RES_SUCCEEDED)
		{
			// The chosen contact is lowercased, becomes the search string and the mail recipient,
			// and the invitation mail is started immediately; the result is acknowledged before
			// the flag is cleared.
			string contactValue = CLLibPlugin.CL_GetTriggerOpenContactsValue();
			
			opponentSearchString = contactValue.ToLower();
			manualSearchTextField.SetText(opponentSearchString);	
			CLLibPlugin.CL_AcknowledgeTriggerOpenContactsResult();
			
			contactListOpened = false;
			
			SendInvitationToJengaEmail();
		}
	}
	
	/// <summary>
	/// Polled every frame while the mail composer is open; RES_PENDING keeps polling, while cancel,
	/// failure and success all close the notice popup, acknowledge the result and clear the flag.
	/// </summary>
	public  void UpdateProcessEmailClientOpened()
	{
		ECLResult result = (ECLResult) CLLibPlugin.CL_GetTriggerComposeMailResult();
		
		if(result == ECLResult.RES_PENDING)
			return;
		else if(result == ECLResult.RES_CANCELLED || result == ECLResult.RES_FAILED_TO_COMPLETE || result == ECLResult.RES_CONTACT_MISMATCH_LEFT || result == ECLResult.RES_CONTACT_MISMATCH_RIGHT)
		{
			parentScript.ClosePopup();
			CLLibPlugin.CL_AcknowledgeTriggerComposeMailResult();
			emailClientOpen = false;
		}
		else if(result == ECLResult.RES_SUCCEEDED)
		{
			parentScript.ClosePopup();
			CLLibPlugin.CL_AcknowledgeTriggerComposeMailResult();
			emailClientOpen = false;
		}
	}
	
	/// <summary>
	/// While the popup is open the back button slides back to its home position, undoing any scroll
	/// slide from the lobby view.
	/// </summary>
	public void UpdateNewGamePopupAnimations()
	{
		slideDestination.x = backButtonPosition.x;
		slideDestination.y = backButtonPosition.y;
		backButton.Update(uiInput, lobbyScreenCollection.GetScrolling());
		backButton.PerformSlideAnimation(slideDestination);
		
		newGameSearchButton.Update(uiInput, lobbyScreenCollection.GetScrolling());
		newGameSearchButton.PerformShakeAnimation();
		newGameContactsButton.Update(uiInput, lobbyScreenCollection.GetScrolling());
		newGameContactsButton.PerformShakeAnimation();
		newGameFriendsButton.Update(uiInput, lobbyScreenCollection.GetScrolling());
		newGameFriendsButton.PerformShakeAnimation();
		newGameRandomButton.Update(uiInput, lobbyScreenCollection.GetScrolling());
		newGameRandomButton.PerformShakeAnimation();
		newGameFacebookButton.Update(uiInput, lobbyScreenCollection.GetScrolling());
		newGameFacebookButton.PerformShakeAnimation();
	}
	
	/// <summary>
	/// Buttons work in two phases: during touch or press, Check(position, false) only highlights,
	/// and on release Check(position, true) reports the click. Both phases are skipped while the
	/// list scrolls or a popup is showing.
	/// </summary>
	public void UpdateNewGamePopupButtonInteractions()
	{
		if((uiInput.m_touching || uiInput.m_pressed) && !(lobbyScreenCollection.GetScrolling() || parentScript.GetDisplayPopup()))
		{
			// With the Facebook browser open only the back button reacts, and only when the
			// browser has no dialog of its own.
			if(facebookFriendsBrowserOpen)
			{
				if(!facebookFriendsBrowser.IsDialogOpen())
					backButton.Check(uiInput.m_position, false);
			}
			else if(manualSearchSelected)
			{		
				manualSearchButton.Check(uiInput.m_position, false);
				manualSearchTextField.Check(uiInput.m_position, false);
			}
			else
			{
				// The random option is inactive while a random search is already running.
				if(!randomGameSearch.GetGameEnable())
					newGameRandomButton.Check(uiInput.m_position, false);
				
				newGameSearchButton.Check(uiInput.m_position, false);
				newGameContactsButton.Check(uiInput.m_position, false);
				newGameFriendsButton.Check(uiInput.m_position, false);
				newGameFacebookButton.Check(uiInput.m_position, false);
				backButton.Check(uiInput.m_position, false);
			}
		}
		
		if(uiInput.m_released && !(lobbyScreenCollection.GetScrolling() || parentScript.GetDisplayPopup()))
		{
			if(manualSearchSelected)
			{
				manualSearchTextField.Check(uiInput.m_position, true);
			}
			
			// Back unwinds one layer per press: Facebook browser, then search view, then the
			// option list, which closes the popup and resets the option buttons' transition
			// states.
			if(backButton.Check(uiInput.m_position, true))
			{
				wantFacebookFriendsBrowser = false;
				
				if(facebookFriendsBrowserOpen)
				{
					if(!facebookFriendsBrowser.IsDialogOpen())
					{
						facebookFriendsBrowser = null;
						facebookFriendsBrowserOpen = false;
					}
				}
				else if(manualSearchSelected)
				{
					manualSearchSelected = false;
					backgroundPaper[0].SetMidSectionHeight(SEARCH_NORMAL_HEIGHT*TaskManagerScript.uiScaleFactor.y);
				}
				else
				{
					// Closing the popup resets the buttons' animations so they play again next
					// time the popup opens.
					newGamePopupOpen = false;
					newGameSearchButton.m_transitionState = 0;
					newGameContactsButton.m_transitionState = 0;
					newGameFriendsButton.m_transitionState = 0;
					newGameRandomButton.m_transitionState = 0;
					newGameFacebookButton.m_transitionState = 0;
					
					clickedButton = LobbyButtonIDs.NUMBER_ID;
					
					// The New Game button pulses only when the user has no active games and no
					// random search is running, the same rule UpdateLobbyGames uses.
					if (onlineMgrScript.GetUserNumberActiveGames() < 1 && !onlineMgrScript.GetFindRandomOpponentInProgress())
						newGameStartButton.m_bPulse = true;
					else
						newGameStartButton.m_bPulse = false;
				}
			}
				
			string tempStr = null;
			float yHeight;
			// Option clicks are handled only on the option list, with no external picker or
			// composer open; each option also reacts to taps on its title text.
			if(!manualSearchSelected && !facebookFriendsBrowserOpen && !emailClientOpen && !contactListOpened)
			{
				if(newGameContactsButton.Check(uiInput.m_position, true) || contactListTitleObject.Check(uiInput.m_position, true))
				{
					// Input is reset before opening the native picker so this release is not
					// handled again.
					uiInput.Reset();
					CLLibPlugin.CL_TriggerOpenContacts();
				    contactListOpened = true;
				}
				else if(newGameFriendsButton.Check(uiInput.m_position, true) || friendTitleObject.Check(uiInput.m_position, true))
					clickedButton = LobbyButtonIDs.NEWGAME_FRIENDS;
				else
				{
					// Under the active-game cap the random option starts a search through
					// FindRandomGame; at the cap it shows the max-games popup.
					if(!randomGameSearch.GetGameEnable() && (newGameRandomButton.Check(uiInput.m_position, true) || randomOpponentTitleObject.Check(uiInput.m_position, true)))
					{
						if(onlineMgrScript.GetUserNumberActiveGames() < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES)
						{
							clickedButton = LobbyButtonIDs.NEWGAME_RANDOM;
							FindRandomGame(false);
						}
						else
						{
							tempStr = "Whoops, you have " + onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES + " games running at the same time! Please retire from one to free up a slot.";
							parentScript.DefinePopup(PopupMessageType.MAX_NUMBER_GAMES_REACHED, tempStr, PopupType.OKAY, PopupSize.MEDIUM );
						}
					}
					else if(newGameFacebookButton.Check(uiInput.m_position, true) || facebookOpponentTitleObject.Check(uiInput.m_position, true))
						clickedButton = LobbyButtonIDs.NEWGAME_FACEBOOK;
					else if(newGameSearchButton.Check(uiInput.m_position, true) || searchTitleObject.Check(uiInput.m_position, true))
					{
						// The search view grows the sheet to the large height, except when
						// Facebook is disabled, where the normal height is kept.
						yHeight = (taskMgrScript.disableFacebook) ? SEARCH_NORMAL_HEIGHT:SEARCH_LARGE_HEIGHT;
						
						opponentSearchString = string.Empty;
				        manualSearchTextField.SetText(opponentSearchString);
						
						backgroundPaper[0].SetMidSectionHeight(yHeight*TaskManagerScript.uiScaleFactor.y);
						manualSearchSelected = true;
					}
				}
			}
			
			
			string opponentString = null;
			
			if(manualSearchSelected)
			{
				if(manualSearchButton.Check(uiInput.m_position, true))
				{
					// Whitespace-only text counts as empty. Non-empty text is sanitised, and if
					// the result is still non-empty a "Finding ..." notice appears and the
					// manager's FindSpecifiedOpponent coroutine starts; its result returns through
					// OnlineFindSpecifiedOpponentCallback.
					opponentSearchString = manualSearchTextField.GetText();
					
					if(ProfileManager.ContainsOnlySpaces(opponentSearchString))
					{
						opponentSearchString = string.Empty;
						manualSearchTextField.SetText(opponentSearchString);
					}
					
					opponentString = (!string.IsNullOrEmpty(opponentSearchString)) ? ProfileManager.SanitiseOnlineUserName(opponentSearchString) : string.Empty;
					
					if(!string.IsNullOrEmpty(opponentString))
					{
                        clickedButton = LobbyButtonIDs.NEWGAME_SEARCH;
							
         				Rect tempRect = default(Rect);
						tempRect.x = (taskMgrScript.UIWidth /2f) - (stickerOnline.width/2f)*TaskManagerScript.uiScaleFactor.x;
						tempRect.y = 316*TaskManagerScript.uiScaleFactor.y;
						tempRect.width = stickerOnline.width*TaskManagerScript.uiScaleFactor.x;
						tempRect.height = stickerOnline.height*TaskManagerScript.uiScaleFactor.y;
							
						parentScript.DefinePopup(PopupMessageType.FINDING_OPPONENT, "Finding " + opponentString + "...", PopupType.NOTICE, PopupSize.SMALL );
						
						onlineMgrScript.StartCoroutine_Auto(onlineMgrScript.FindSpecifiedOpponent(opponentString) );
					}
				}
			}
			
			// The release is consumed except while the Facebook browser is open, since its own
			// Update runs later in this frame and needs the same release.
			if(!facebookFriendsBrowserOpen)
				uiInput.Reset();
		}
		
		// Choosing friends leaves the lobby: EndScene destroys this component before navigating to
		// the friends list.
		if(clickedButton == LobbyButtonIDs.NEWGAME_FRIENDS)
		{
			newGamePopupOpen = false;
			EndScene();
			parentScript.NavigateToUIStage(UIStage.FriendsList);
		}
		else if(clickedButton == LobbyButtonIDs.NEWGAME_FACEBOOK && !facebookFriendsBrowserOpen)
		{
			// Facebook login is started if needed; the browser itself opens later in Update, and
			// clickedButton is reset so this block runs once.
			wantFacebookFriendsBrowser = true;
			
			if(SocialLibPlugin.SL_IsLoggedIntoFacebook() == 0)
				SocialLibPlugin.SL_LoginToFacebook();
			
			clickedButton = (LobbyButtonIDs) (-1);
		}
		
		// After a named search succeeds, the game starts once, when the success popup's duration
		// value drops below 27; the flag is cleared first so it cannot repeat.
		if(parentScript.GetPopupMessageType() == PopupMessageType.SUCCESS_OPPONENT_FOUND && delayStartingGameUntilReady)
		{
			if(parentScript.GetDisplayPopupDuration() < 27f)
			{
				delayStartingGameUntilReady = false;
				HandleManualSearchSuccessful();
			}
		}
	}
	
	/// <summary>
	/// Turns server state into popups: new challenges from the your-turn list, completion of
	/// challenge and won-game answers, then at most one queued push notification per frame.
	/// </summary>
	public  void UpdateProcessNotifications()
	{
		int i;
		
		// With no popup showing, every your-turn game flagged as a new challenge defines a
		// challenge popup in turn, leaving processingGameID on the last one found.
		if(!parentScript.GetDisplayPopup() && parentScript.GetPopupMessageType() != PopupMessageType.NEW_GAME_CHALLENGE)
		{
			string opponentString = null;
		    for (i = 0; i < numberGamesMyTurn; i++)
			{
		
				if(onlineMgrScript.GetGameIsNewChallenge(OnlineGameType.MY_TURN, i))
				{
				    opponentString = onlineMgrScript.GetGameOpponentDisplayName(OnlineGameType.MY_TURN, i) + " has challenged you to a game!";
					// Slot i and the manager's index i refer to the same game, because
					// FillLobbyGamesData fills slot i from index i.
					processingGameID = myTurnGames[i].m_gameID;
			
					yesButtonClicked = false;
					noButtonClicked = false;
					
					parentScript.DefinePopup(PopupMessageType.NEW_GAME_CHALLENGE, opponentString, PopupType.YES_NO, PopupSize.SMALL );
				}
			}
		}
		else if(parentScript.GetPopupMessageType() == PopupMessageType.NEW_GAME_CHALLENGE)
        {
			//if player hasnt processed the challenge from a push notification
			if(onlineMgrScript.GetNewChallengeProcessed())
			{
				// Once the manager reports the challenge handled, the lobby is rebuilt and the
				// flag cleared; the popup closes only if the user has already answered it.
				UpdateLobbyGames();
				
				onlineMgrScript.ClearNewChallengeProcessed();
				
				if(yesButtonClicked || noButtonClicked)
				    parentScript.ClosePopup();
			}			
		}
		else if(parentScript.GetPopupMessageType() == PopupMessageType.WON_GAME)
		{
			// A won-game popup closes, after a lobby rebuild, as soon as either answer has been
			// given.
			if(yesButtonClicked || noButtonClicked)
			{
				UpdateLobbyGames();
				parentScript.ClosePopup();
			}
		}
		
		
		//------------------------------------------------
		//Handle pending notifications.
		if(onlineMgrScript.GetNumberPendingNotifications() > 0 && !parentScript.GetDisplayPopup())
		{
			// One queued push is shown per frame and only when no popup is visible; the entry is
			// popped whatever its type, so types not listed here are dropped.
			PushStackEntry entry = onlineMgrScript.GetPendingPushNotification();
					
			if(entry.m_type == PushNotificationType.RESIGNED_GAME)				
				parentScript.DefinePopup(PopupMessageType.RESIGNED_GAME, entry.m_message, PopupType.OKAY, PopupSize.SMALL );
			else if(entry.m_type == PushNotificationType.DECLINE_NOTICE)
				parentScript.DefinePopup(PopupMessageType.PUSH_NOTIFICATION_GAME_DECLINED, entry.m_message, PopupType.OKAY, PopupSize.SMALL );
			else if(entry.m_type == PushNotificationType.PUSH_NOTIFICATION_NUDGE_OPPONENT)
				parentScript.DefinePopup(PopupMessageType.PUSH_NOTIFICATION_NUDGE_OPPONENT, entry.m_message, PopupType.OKAY, PopupSize.SMALL );
			else if(entry.m_type == PushNotificationType.REMATCH_REMINDER)
				parentScript.DefinePopup(PopupMessageType.REMATCH_REMINDER, "You can challenge " + onlineMgrScript.GetLastGameOpponentDisplayName() + " to a rematch from your History!", PopupType.OKAY, PopupSize.SMALL );
			else if(entry.m_type == PushNotificationType.WON_GAME )
			{
				// The won-game push carries the game ID in iValue, kept in processingGameID for
				// the yes/no handler.
				processingGameID = entry.iValue;
				yesButtonClicked = false;
				noButtonClicked = false;
				parentScript.DefinePopup(PopupMessageType.WON_GAME, entry.m_message + "\nDo you want to see what happened?", PopupType.YES_NO, PopupSize.MEDIUM );
			}
						
			// Pops the shown entry so the next frame reaches the following notification.
			onlineMgrScript.PopPendingPushNotification();
		}
	}
	
	/// <summary>
	/// Steps every lobby widget's animation. The parameter only gates scrolling, while the hover
	/// reset below runs whenever the collection is scrolling.
	/// </summary>
	public  void UpdateLobbyAnimations( bool allowScrolling)
	{
		int i;
		int j;
		
		backButton.Update(uiInput, lobbyScreenCollection.GetScrolling());
		backButton.PerformShakeAnimation();
		
		if(allowScrolling)
		  lobbyScreenCollection.Move(uiInput);
		
		// While scrolling, except on a large Mac window, the back button slides one width to the
		// left and every hover highlight is cleared so no button stays lit during a drag; on a
		// large Mac window it stays at its home position.
		if(lobbyScreenCollection.GetScrolling())
		{
			if(taskMgrScript.UIScreenSize != ScreenSize.GAME_SCREEN_MAC || Screen.width == TaskManagerScript.uiSmallWindowWidth)
			{
			    slideDestination.x = backButtonPosition.x - backButtonPosition.width;
			    slideDestination.y = backButtonPosition.y;
			    backButton.PerformSlideAnimation(slideDestination);
			    backButton.m_hoveredOver = false;
			    
			    
			    newGameStartButton.m_hoveredOver = false;
				myTurnEditActionButton.m_hoveredOver = false;
				theirTurnEditActionButton.m_hoveredOver = false;
				
				// Your-turn rows are limited to used slots here, while the their-turn and history
				// loops walk every slot and rely on the null checks.
				for (i = 0; i < numberGamesMyTurn; i++)
				{
					for (j = 0; j < myTurnGames[i].m_gameButtons.Length; j++)
					{				
						if(myTurnGames[i].m_gameButtons[j] != null)
							myTurnGames[i].m_gameButtons[j].m_hoveredOver = false;
					}
				}
				
				for (i = 0; i < theirTurnGames.Length; i++)
				{
					for (j = 0; j < theirTurnGames[i].m_gameButtons.Length; j++)
					{				
						if(theirTurnGames[i].m_gameButtons[j] != null)
							theirTurnGames[i].m_gameButtons[j].m_hoveredOver = false;
					}
				}
				
				for (i = 0; i < previousGames.Length; i++)
				{
					for (j = 0; j < previousGames[i].m_gameButtons.Length; j++)
					{				
						if(previousGames[i].m_gameButtons[j] != null)
							previousGames[i].m_gameButtons[j].m_hoveredOver = false;
					}
				}
			}
			else
			{
				slideDestination.x = backButtonPosition.x;
		    	slideDestination.y = backButtonPosition.y;
		    	backButton.Update(uiInput, lobbyScreenCollection.GetScrolling());
		    	backButton.PerformSlideAnimation(slideDestination);
			}
		}
		
		newGameStartButton.Update(uiInput, lobbyScreenCollection.GetScrolling());
		newGameStartButton.PerformShakeAnimation();
		
		myTurnEditActionButton.Update(uiInput, lobbyScreenCollection.GetScrolling());
		myTurnEditActionButton.PerformShakeAnimation();
		
		theirTurnEditActionButton.Update(uiInput, lobbyScreenCollection.GetScrolling());
		theirTurnEditActionButton.PerformShakeAnimation();
		
		// Each row button is updated and shaken with the scroll state, except the resign buttons,
		// which only the edit animations drive.
		for (i = 0; i < numberGamesMyTurn; i++)
		{
			for (j = 0; j < myTurnGames[i].m_gameButtons.Length; j++)
			{				
				// The resign button is left out of this per-frame update and shake.
				if(j != (int)LobbyButtonIDs.MY_TURN_RESIGN && myTurnGames[i].m_gameButtons[j] != null)
				{
					myTurnGames[i].m_gameButtons[j].Update(uiInput, lobbyScreenCollection.GetScrolling());
					myTurnGames[i].m_gameButtons[j].PerformShakeAnimation();
				}
					
			}
		}
		
		for (i = 0; i < theirTurnGames.Length; i++)
		{
			for (j = 0; j < theirTurnGames[i].m_gameButtons.Length; j++)
			{				
				if(j != (int)LobbyButtonIDs.THEIR_TURN_RESIGN && theirTurnGames[i].m_gameButtons[j] != null)
				{
					theirTurnGames[i].m_gameButtons[j].Update(uiInput, lobbyScreenCollection.GetScrolling());
					theirTurnGames[i].m_gameButtons[j].PerformShakeAnimation();
				}
					
			}
		}
		
		for (i = 0; i < previousGames.Length; i++)
		{
			for (j = 0; j < previousGames[i].m_gameButtons.Length; j++)
			{				
				if(j != (int)LobbyButtonIDs.MY_TURN_RESIGN && previousGames[i].m_gameButtons[j] != null)
				{
					previousGames[i].m_gameButtons[j].Update(uiInput, lobbyScreenCollection.GetScrolling());
					previousGames[i].m_gameButtons[j].PerformShakeAnimation();
				}
					
			}
		}	
	}
	
	/// <summary>
	/// Every five seconds, rows whose opponent is a friend switch between the server's overall
	/// win/loss record and the locally recorded record against this user plus a streak. Rows for
	/// non-friends are left unchanged.
	/// </summary>
	public  void UpdateGamesWinLossText()
	{
		int wins = 0;
		int losses = 0;
		int streak = 0;
		
		int i;
		
		winLossTextAnimTimer -= Time.deltaTime;
			
	    // The timer counts down with deltaTime; on reaching 0 it is reset and the display mode
	    // flips.
	    if(winLossTextAnimTimer <= 0)
		{
			//reset winloss animation
		    winLossTextAnimTimer = ANIMATE_WINLOSSTEXT_TIMER_VALUE;
			
			showTotalWinsLosses = !showTotalWinsLosses;
		
			if(showTotalWinsLosses)
			{
				//my turn games
		       for (i = 0; i < myTurnGames.Length; i++)
			   {
				   if(ProfileManager.HaveFriendID(myTurnGames[i].m_opponentID))
				   {
				       // Stats are read by the row index i, which matches the manager's index for
				       // the same game.
				       wins = onlineMgrScript.GetOpponentWins(OnlineGameType.MY_TURN, i);
				       losses = onlineMgrScript.GetOpponentLosses(OnlineGameType.MY_TURN, i);

				       myTurnGames[i].SetWinsLossesText(string.Empty, wins, losses, 0, false, false);
				   }
			   }
		   	
			   //their turn games
			   for (i = 0; i < theirTurnGames.Length; i++)
			   {
				   if(ProfileManager.HaveFriendID(theirTurnGames[i].m_opponentID))
				   {
				       wins = onlineMgrScript.GetOpponentWins(OnlineGameType.THEIR_TURN, i);
				       losses = onlineMgrScript.GetOpponentLosses(OnlineGameType.THEIR_TURN, i);

				       theirTurnGames[i].SetWinsLossesText(string.Empty, wins, losses, 0, false, false);
				   }
			   }
			   
			   //previous games
			   for (i = 0; i < previousGames.Length; i++)
			   {
				   if(ProfileManager.HaveFriendID(previousGames[i].m_opponentID))
				   {
				       wins = onlineMgrScript.GetOpponentWins(OnlineGameType.PREVIOUS, i);
				       losses = onlineMgrScript.GetOpponentLosses(OnlineGameType.PREVIOUS, i);

				       previousGames[i].SetWinsLossesText(string.Empty, wins, losses, 0, false, false);
				   }
			   }
			}
			else
			{
				//my turn games
		       for (i = 0; i < myTurnGames.Length; i++)
			   {
				   if(ProfileManager.HaveFriendID(myTurnGames[i].m_opponentID))
				   {
				       wins = ProfileManager.GetRecordedWinsAgainstFriendID(myTurnGames[i].m_opponentID);
				       losses = ProfileManager.GetRecordedLossesAgainstFriendID(myTurnGames[i].m_opponentID);
					
					   streak = ProfileManager.GetRecordedStreakAgainstFriendID(myTurnGames[i].m_opponentID);
			
				       myTurnGames[i].SetWinsLossesText("Against You - ", wins, losses, streak, true, true );
				   }
			   }
		
			   //their turn games
			   for (i = 0; i < theirTurnGames.Length; i++)
			   {
				   if(ProfileManager.HaveFriendID(theirTurnGames[i].m_opponentID))
				   {
				       wins = ProfileManager.GetRecordedWinsAgainstFriendID(theirTurnGames[i].m_opponentID);
				       losses = ProfileManager.GetRecordedLossesAgainstFriendID(theirTurnGames[i].m_opponentID);
					
					   streak = ProfileManager.GetRecordedStreakAgainstFriendID(theirTurnGames[i].m_opponentID);
			
				       theirTurnGames[i].SetWinsLossesText("Against You - ", wins, losses, streak, true, true );
				   }
			   }
			
			   //previous games
			   for (i = 0; i < previousGames.Length; i++)
			   {
				   if(ProfileManager.HaveFriendID(previousGames[i].m_opponentID))
				   {
				       wins = ProfileManager.GetRecordedWinsAgainstFriendID(previousGames[i].m_opponentID);
				       losses = ProfileManager.GetRecordedLossesAgainstFriendID(previousGames[i].m_opponentID);
					
					   streak = ProfileManager.GetRecordedStreakAgainstFriendID(previousGames[i].m_opponentID);
			
				       previousGames[i].SetWinsLossesText("Against You - ", wins, losses, streak, true, true );
				   }
			   }				
			}
		}
	}
	
	/// <summary>
	/// Handles the lobby list's buttons with the same two-phase rule as the popup. On release the
	/// first match wins in this order: back, New Game, the two edit buttons, then the row buttons.
	/// </summary>
	public  void UpdateProcessButtonInteractions()
	{
		int i;
		
		// The press phase only highlights; it checks play, resign and add-friend on used your-turn
		// slots, and every their-turn slot whose buttons exist.
		if((uiInput.m_touching || uiInput.m_pressed) && !(lobbyScreenCollection.GetScrolling() || parentScript.GetDisplayPopup()))
		{
			myTurnEditActionButton.Check(uiInput.m_position, false);
			
			theirTurnEditActionButton.Check(uiInput.m_position, false);
			
			newGameStartButton.Check(uiInput.m_position, false);
			
			backButton.Check(uiInput.m_position, false);
			
			// Your-turn slots below numberGamesMyTurn are indexed without null checks, so all
			// three of these buttons must exist on each used slot.
			for (i = 0; i < numberGamesMyTurn; i++)
			{
				myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_PLAY].Check(uiInput.m_position, false);
				myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN].Check(uiInput.m_position, false);
				myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_ADDFRIEND].Check(uiInput.m_position, false);
			}
			
			for (i = 0; i < theirTurnGames.Length; i++)
			{
			    if(theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.THEIR_TURN_RESIGN] != null)
				    theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.THEIR_TURN_RESIGN].Check(uiInput.m_position, false);
				
				if(theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_ADDFRIEND] != null)
				    theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_ADDFRIEND].Check(uiInput.m_position, false);
				
				if(theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_NUDGE] != null)
				    theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_NUDGE].Check(uiInput.m_position, false);
			}
		}
		
		// Release phase: at most one action from the top-level buttons, otherwise the row loops
		// below.
		if (uiInput.m_released && !(lobbyScreenCollection.GetScrolling() || parentScript.GetDisplayPopup()) )
		{
			string messageString = null;
			
			if (backButton.Check(uiInput.m_position, true))
			{
				// Back only starts the transition; navigation happens in UpdateLobbyTransitionOut
				// on a later frame.
				transitioningOut = true;
				clickedButton = LobbyButtonIDs.BACK;
			}
			else if (newGameStartButton.Check(uiInput.m_position, true))
			{	
				clickedButton = LobbyButtonIDs.NEWGAME_START;
				newGameStartButton.m_bPulse = false;
			}
			else if(myTurnEditActionButton.Check(uiInput.m_position, true))
			{
				ToggleMyTurnEditActionButton();
			}
			else if(theirTurnEditActionButton.Check(uiInput.m_position, true))
			{
				ToggleTheirTurnEditActionButton();
			}
			else
			{
				// Each section loop stops at its first handled row, but the three loops run
				// independently of each other.
				for (i = 0; i < numberGamesMyTurn; i++)
				{
					if (myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_PLAY].Check(uiInput.m_position, true))
					{
						processingGameID = myTurnGames[i].m_gameID;
						parentScript.DefinePopup( PopupMessageType.LOADING_GAME, null, PopupType.NOTICE, PopupSize.SMALL );
						// Play shows a loading notice and starts the manager's ResumeGame
						// coroutine; OnlineResumeGameCompletedCallback receives the result.
						onlineMgrScript.StartCoroutine_Auto(onlineMgrScript.ResumeGame(myTurnGames[i].m_gameID, onlineMgrScript.GetGameIsNewRandom(OnlineGameType.MY_TURN, i), false));
						break;
					}
					else if(myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN].Check(uiInput.m_position, true))
					{
						// Resign only asks for confirmation here; ResignFromGame runs when Yes is
						// chosen in UpdatePopupMessagesInteractions.
						processingGameID = myTurnGames[i].m_gameID;
						
						yesButtonClicked = false;
						noButtonClicked = false;
				
						parentScript.DefinePopup(PopupMessageType.CONFIRM_RESIGN_GAME, null, PopupType.YES_NO, PopupSize.SMALL );
						break;
					}
					else if(myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_ADDFRIEND].Check(uiInput.m_position, true))
					{		
						AddPlayerToFriendList(myTurnGames[i].m_gameID);
						break;
					}
				}
				
				// The nudge branch has no break, so the same row's resign and add-friend buttons
				// are still checked after a nudge hit.
				for (i = 0; i < theirTurnGames.Length; i++)
				{
					if(theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_NUDGE] != null && theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_NUDGE].Check(uiInput.m_position, true))
					{
						messageString = "Would you like to nudge " + onlineMgrScript.GetGameOpponentDisplayName(OnlineGameType.THEIR_TURN, i) + "?";
						processingGameID = theirTurnGames[i].m_gameID;
						
						yesButtonClicked = false;
						noButtonClicked = false;
				
						parentScript.DefinePopup(PopupMessageType.CONFIRM_PUSH_NOTIFICATION_NUDGE_OPPONENT, messageString, PopupType.YES_NO, PopupSize.SMALL );
					}
					
					if(theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.THEIR_TURN_RESIGN] != null && theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.THEIR_TURN_RESIGN].Check(uiInput.m_position, true))
					{
						processingGameID = theirTurnGames[i].m_gameID;
						
						yesButtonClicked = false;
						noButtonClicked = false;
				
						parentScript.DefinePopup(PopupMessageType.CONFIRM_RESIGN_GAME, null, PopupType.YES_NO, PopupSize.SMALL );
						break;
					}
					else if(theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_ADDFRIEND] != null && theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_ADDFRIEND].Check(uiInput.m_position, true))
					{		
						AddPlayerToFriendList(theirTurnGames[i].m_gameID);
						break;
					}
				}
				
				for (i = 0; i < previousGames.Length; i++)
				{
					if(previousGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_PLAY].Check(uiInput.m_position, true))
					{
						// Rematch from history is refused at the active-game cap. Otherwise
						// HISTORY_REPLAY is recorded so the user-exists callback can log a rematch
						// stat.
						if(onlineMgrScript.GetUserNumberActiveGames() < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES )
						{
							clickedButton = LobbyButtonIDs.HISTORY_REPLAY;
						    parentScript.DefinePopup( PopupMessageType.LOADING_GAME, null, PopupType.NOTICE, PopupSize.SMALL );
						    onlineMgrScript.StartGameAgainstUser( previousGames[i].m_opponentID );
						}
						else
						{
							messageString = "Whoops, you have " + onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES + " games running at the same time! Please retire from one to free up a slot.";
							parentScript.DefinePopup(PopupMessageType.MAX_NUMBER_GAMES_REACHED, messageString, PopupType.OKAY, PopupSize.MEDIUM );
						}
						break;
					}
					else if(previousGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_ADDFRIEND] != null && previousGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_ADDFRIEND].Check(uiInput.m_position, true))
					{		
						AddPlayerToFriendList(previousGames[i].m_gameID);
						break;
					}
				}
			}
			
			// Every handled release is consumed so it cannot trigger again next frame.
			uiInput.Reset();
		}
		
	}
	
	/// <summary>
	/// Runs every frame after back was pressed, marking all list buttons as transitioning out.
	/// </summary>
	public  void UpdateLobbyTransitionOut()
	{
		int i;
		int j;
		
		
		for (i = 0; i < myTurnGames.Length; i++)
		{
			for (j = 0; j < myTurnGames[i].m_gameButtons.Length; j++)
			{				
				if(myTurnGames[i].m_gameButtons[j] != null)
					myTurnGames[i].m_gameButtons[j].SetTransitioningOut(true);
			}
		}
		
		for (i = 0; i < theirTurnGames.Length; i++)
		{
			for (j = 0; j < theirTurnGames[i].m_gameButtons.Length; j++)
			{				
				if(theirTurnGames[i].m_gameButtons[j] != null)
					theirTurnGames[i].m_gameButtons[j].SetTransitioningOut(true);
			}
		}
		
		for (i = 0; i < previousGames.Length; i++)
		{
			for (j = 0; j < previousGames[i].m_gameButtons.Length; j++)
			{				
				if(previousGames[i].m_gameButtons[j] != null)
					previousGames[i].m_gameButtons[j].SetTransitioningOut(true);
			}
		}
		
		myTurnEditActionButton.SetTransitioningOut(true);
		theirTurnEditActionButton.SetTransitioningOut(true);
		
		newGameStartButton.SetTransitioningOut(true);
		backButton.SetTransitioningOut(true);
		
		// With BACK, the manager's mode is reset, this component is destroyed and the menu steps
		// back one stage.
		if(clickedButton == LobbyButtonIDs.BACK)
		{
		    onlineMgrScript.ResetMode();
			EndScene();
			parentScript.NavigateBackUI();
		}
	}
	
	/// <summary>
	/// Loads the lobby's textures from Resources by path. Resources.Load returns null for a missing
	/// path, and SetupScreen reads several of these textures' sizes.
	/// </summary>
	public  void LoadUIAssetLobby()
	{
		addPlayerTexture = (Texture2D)(Resources.Load("Textures/Button_AddToFriends", typeof(Texture2D)));
		searchingTexture = (Texture2D)(Resources.Load("Textures/Button_Searching", typeof(Texture2D)));
		newGameOptionsTexture = (Texture2D)(Resources.Load("Textures/Buttons_OnlineOptions", typeof(Texture2D)));
		facebookIcon = (Texture2D)(Resources.Load("Textures/facebook_icon", typeof(Texture2D)));
		resignButtonTexture = (Texture2D)(Resources.Load("Textures/Button_Flag", typeof(Texture2D)));
		boostsWhiteBGBox = (Texture2D)(Resources.Load("Textures/boost_Box", typeof(Texture2D)));
		searchButtonTexture = (Texture2D)(Resources.Load("Textures/Button_Search", typeof(Texture2D)));
		playButtonTexture = (Texture2D)(Resources.Load("Textures/Button_LobbyPlay", typeof(Texture2D)));
		playButtonStickerTexture = (Texture2D)(Resources.Load("Textures/Sticker_Play", typeof(Texture2D)));
		newGameButtonTexture = (Texture2D)(Resources.Load("Textures/Button_NewGame", typeof(Texture2D)));
		nudgeButtonTexture = (Texture2D)(Resources.Load("Textures/Button_Nudge", typeof(Texture2D)));
		editActionTexture = (Texture2D)(Resources.Load("Textures/Button_Edit", typeof(Texture2D)));
		cancelActionTexture = (Texture2D)(Resources.Load("Textures/Button_Cancel", typeof(Texture2D)));
		stickerArrow = (Texture2D)(Resources.Load("Textures/Sticker_arrow", typeof(Texture2D)));
		onlineTexture = (Texture2D)Resources.Load("Textures/Button_Online", typeof(Texture2D));
		stickerOnline = (Texture2D)Resources.Load("Textures/sticker_online", typeof(Texture2D));
		
		
	}
	
	/// <summary>
	/// Builds the fixed widgets: title, back button, New Game and edit buttons, the two popup
	/// sheets with their option buttons, and the search view. It then calls CreateLobbyLayout for
	/// the list and resets the interaction state.
	/// </summary>
	public void SetupScreen()
    {
		Vector2 shakeParams;
		float shakeTime;
		
        Rect tempRect = default(Rect);
		Rect tempTextCoords = default(Rect);
		
		int columns;
		
		bool macScreen = taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC;
		// With Facebook disabled, the create-game sheet and its option rows sit 150 unscaled units
		// lower; the invite sheet is hidden in that case. Example: the sheet's y goes from 43 to
		// 193 before scaling.
		float createSectionOffsetY = (taskMgrScript.disableFacebook)?150:0;
		
		shakeParams = new Vector2(0.1f, 0.1f);
		shakeTime = 12f;

		sideBlocks = new UISideBlocks();
		
		//Title
		tempRect.x = (34f + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = 22f*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = onlineTexture.width*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = onlineTexture.height*TaskManagerScript.uiScaleFactor.y;
		// Positions add the platform X offset in unscaled units, then scale; example: offset 0 and
		// scale 0.5 give x = 34 × 0.5 = 17.
		titleObject = new UITextureObject(tempRect, onlineTexture);	
		titleObject.m_rotation = -10;
		
		//new game arrow sticker
		tempRect.x = (171 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = 24*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = stickerOnline.width*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = stickerOnline.height*TaskManagerScript.uiScaleFactor.y;
		titleStickerObject = new UITextureObject(tempRect, stickerOnline);

		backgroundPaper = new UIPaperObject[5];
		headerSticker = new UIHeaderStickerObject[5];
		
		//back button
		backButtonPosition.x = (4f + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		// On a large Mac window the home rectangle itself is moved one button width left, so every
		// later slide target uses the shifted position.
		backButtonPosition.y = 865*TaskManagerScript.uiScaleFactor.y;
		backButtonPosition.width = taskMgrScript.buttonBack.width*TaskManagerScript.uiScaleFactor.x;
		backButtonPosition.height = taskMgrScript.buttonBack.height*TaskManagerScript.uiScaleFactor.y;
		
		//set up back button to fit into proper iPad/iPhone position
		backButtonPosition.y += taskMgrScript.GetUIPositionOffsetY();
		
		if(macScreen && Screen.width != TaskManagerScript.uiSmallWindowWidth)
		    backButtonPosition.x -= backButtonPosition.width;
		
		backButton = new UIButtonObject(
			backButtonPosition, 
			backButtonPosition,
			0, string.Empty, TextStyle.WHITE, taskMgrScript.buttonBack, shakeTime, 0.423f, shakeParams );		
		// Puts the button at its home position before the first animation step.
		backButton.MoveTo(new Vector2(backButtonPosition.x, backButtonPosition.y));
		
		
		
		//new game button
		tempRect.x = (472 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = 32*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = newGameButtonTexture.width*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = newGameButtonTexture.height*TaskManagerScript.uiScaleFactor.y;
		newGameStartButton = new UIButtonObject(
			tempRect, 
			tempRect,
			0, string.Empty, TextStyle.DROP_SHADOW, newGameButtonTexture, shakeTime, 0, new Vector2(0.1f, 0.1f) );
		
		//edit button for my turn games
		tempRect.x = (485 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = 199*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = 130*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = 72*TaskManagerScript.uiScaleFactor.y;
		myTurnEditActionButton = new UIButtonObject(
			tempRect, 
			tempRect,
			0, string.Empty, TextStyle.DROP_SHADOW, editActionTexture, shakeTime, 0, new Vector2(0.1f, 0.1f) );
		
		//edit button for their turn games
		tempRect.x = (485+taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = 399*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = 130*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = 72*TaskManagerScript.uiScaleFactor.y;
		theirTurnEditActionButton = new UIButtonObject(
			tempRect, 
			tempRect,
			0, string.Empty, TextStyle.DROP_SHADOW, editActionTexture, shakeTime, 0, new Vector2(0.1f, 0.1f) );
		
		// Full-screen dimming layer; its origin is moved by the negative UI position offset so it
		// starts at the screen's corner.
		popupBackground = new UITextureObject(
			new Rect(-TaskManagerScript.uiPositionOffset.x, -TaskManagerScript.uiPositionOffset.y, Screen.width, Screen.height), boostsWhiteBGBox);
		
													
		columns = 1;			
		
		tempRect.x = (26f + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = (43f + createSectionOffsetY)*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = taskMgrScript.paperTop.width*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = taskMgrScript.paperTop.height*TaskManagerScript.uiScaleFactor.y;
		backgroundPaper[0] = new UIPaperObject(tempRect, columns, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
		
		// manualSearchSelected is false during Awake, so the sheet starts at the normal height.
		if(!manualSearchSelected)
		    backgroundPaper[0].SetMidSectionHeight(SEARCH_NORMAL_HEIGHT*TaskManagerScript.uiScaleFactor.y);
		else
			backgroundPaper[0].SetMidSectionHeight(SEARCH_LARGE_HEIGHT*TaskManagerScript.uiScaleFactor.y);
		
		tempRect.x = (152 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = (24 + createSectionOffsetY)*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = taskMgrScript.headerSticker.width*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = taskMgrScript.headerSticker.height*TaskManagerScript.uiScaleFactor.y;
		headerSticker[0] = new UIHeaderStickerObject(tempRect, -4.4f, taskMgrScript.headerSticker, "Create Game");
		
		// The second sheet ("Invite Friends") with the contacts and social-network options shows
		// only when that feature is on. In the other case it and its buttons and titles are disabled.
		{
			columns = 1;			
			
			tempRect.x = (26f + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
			tempRect.y = 500f*TaskManagerScript.uiScaleFactor.y;
			tempRect.width = taskMgrScript.paperTop.width*TaskManagerScript.uiScaleFactor.x;
			tempRect.height = taskMgrScript.paperTop.height*TaskManagerScript.uiScaleFactor.y;
			backgroundPaper[4] = new UIPaperObject(tempRect, columns, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
			backgroundPaper[4].SetMidSectionHeight(SEARCH_NORMAL_HEIGHT*TaskManagerScript.uiScaleFactor.y);
				
			tempRect.x = (152 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
			tempRect.y = 482f*TaskManagerScript.uiScaleFactor.y;
			tempRect.width = taskMgrScript.headerSticker.width*TaskManagerScript.uiScaleFactor.x;
			tempRect.height = taskMgrScript.headerSticker.height*TaskManagerScript.uiScaleFactor.y;
			headerSticker[4] = new UIHeaderStickerObject(tempRect, -4.4f, taskMgrScript.headerSticker, "Invite Friends");
		}
		
		//new game search button
		tempRect.x = (45 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = (100 + createSectionOffsetY)*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = 128*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = 128*TaskManagerScript.uiScaleFactor.y;
		
		// The four option buttons share one 2×2 texture atlas, each showing a half-by-half
		// quadrant: friends (0,0), search (0.5,0), random (0.5,0.5), contacts (0,0.5).
		tempTextCoords.x = 0f;
		tempTextCoords.y = 0f;
		tempTextCoords.width = 0.5f;
		tempTextCoords.height = 0.5f;
		newGameFriendsButton = new UIButtonObject(tempRect, tempRect,
				0, string.Empty, TextStyle.DROP_SHADOW, newGameOptionsTexture, shakeTime, 0, new Vector2(1f, 1f) );		
		newGameFriendsButton.m_textureObject.m_textureCoords = tempTextCoords;
		
		tempRect.x = (169+ taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = (120 + createSectionOffsetY)*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = 410*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = 72*TaskManagerScript.uiScaleFactor.y;
		friendTitleObject = new UITextObject(tempRect, "Choose from friends list", TextStyle.DROP_SHADOW, false);
		friendTitleObject.m_anchor = TextAnchor.MiddleLeft;
		
		//new game search by email button
		tempRect.x = (45 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = (208 + createSectionOffsetY)*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = 128*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = 128*TaskManagerScript.uiScaleFactor.y;
		
		tempTextCoords.x = 0.5f;
		tempTextCoords.y = 0f;
		tempTextCoords.width = 0.5f;
		tempTextCoords.height = 0.5f;
		newGameSearchButton = new UIButtonObject(tempRect, tempRect,
				0, string.Empty, TextStyle.DROP_SHADOW, newGameOptionsTexture, shakeTime, 0, new Vector2(1f, 1f) );	
		newGameSearchButton.m_textureObject.m_textureCoords = tempTextCoords;
		
		tempRect.x = (169+ taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = (228 + createSectionOffsetY)*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = 410*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = 72*TaskManagerScript.uiScaleFactor.y;
		searchTitleObject = new UITextObject(tempRect, "Search for a friend", TextStyle.DROP_SHADOW, false);
		searchTitleObject.m_anchor = TextAnchor.MiddleLeft;
		
		//new game random button
		tempRect.x = (45 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = (316 + createSectionOffsetY)*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = 128*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = 128*TaskManagerScript.uiScaleFactor.y;

		tempTextCoords.x = 0.5f;
		tempTextCoords.y = 0.5f;
		tempTextCoords.width = 0.5f;
		tempTextCoords.height = 0.5f;		
		newGameRandomButton = new UIButtonObject(tempRect, tempRect,
				0, string.Empty, TextStyle.DROP_SHADOW, newGameOptionsTexture, shakeTime, 0, new Vector2(1f, 1f) );				
		newGameRandomButton.m_textureObject.m_textureCoords = tempTextCoords;
		
		tempRect.x = (169+ taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = (338 + createSectionOffsetY)*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = 436*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = 72*TaskManagerScript.uiScaleFactor.y;
		randomOpponentTitleObject = new UITextObject(tempRect, "Find random opponent", TextStyle.DROP_SHADOW, false);
		randomOpponentTitleObject.m_anchor = TextAnchor.MiddleLeft;
		
		
		{
			//new game contacts button
			tempRect.x = (45 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
			tempRect.y = 570*TaskManagerScript.uiScaleFactor.y;
			tempRect.width = 128*TaskManagerScript.uiScaleFactor.x;
			tempRect.height = 128*TaskManagerScript.uiScaleFactor.y;

			tempTextCoords.x = 0f;
			tempTextCoords.y = 0.5f;
			tempTextCoords.width = 0.5f;
			tempTextCoords.height = 0.5f;
			newGameContactsButton = new UIButtonObject(tempRect, tempRect,
					0, string.Empty, TextStyle.DROP_SHADOW, newGameOptionsTexture, shakeTime, 0, new Vector2(1f, 1f) );
			newGameContactsButton.m_textureObject.m_textureCoords = tempTextCoords;
			
			tempRect.x = (169 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
			tempRect.y = 590*TaskManagerScript.uiScaleFactor.y;
			tempRect.width = 410*TaskManagerScript.uiScaleFactor.x;
			tempRect.height = 72*TaskManagerScript.uiScaleFactor.y;
			contactListTitleObject = new UITextObject(tempRect, "Invite from Contact List", TextStyle.DROP_SHADOW, false);
			contactListTitleObject.m_anchor = TextAnchor.MiddleLeft;
			
			//new game facebook button
			tempRect.x = (67 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
			tempRect.y = 700*TaskManagerScript.uiScaleFactor.y;
			tempRect.width = 84*TaskManagerScript.uiScaleFactor.x;
			tempRect.height = 84*TaskManagerScript.uiScaleFactor.y;

			newGameFacebookButton = new UIButtonObject(tempRect, tempRect,
					0, string.Empty, TextStyle.DROP_SHADOW, facebookIcon, shakeTime, 0, new Vector2(1f, 1f) );

			tempRect.x = (169 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
			tempRect.y = 696*TaskManagerScript.uiScaleFactor.y;
			tempRect.width = 436*TaskManagerScript.uiScaleFactor.x;
			tempRect.height = 72*TaskManagerScript.uiScaleFactor.y;
			facebookOpponentTitleObject = new UITextObject(tempRect, "Invite a Facebook friend", TextStyle.DROP_SHADOW, false);
			facebookOpponentTitleObject.m_anchor = TextAnchor.MiddleLeft;
		}
		
		if(taskMgrScript.disableFacebook)
		{
			backgroundPaper[4].SetEnabled(false);
			headerSticker[4].SetEnabled(false);
			newGameContactsButton.SetEnabled(false);
			contactListTitleObject.SetEnabled(false);
			newGameFacebookButton.SetEnabled(false);
			facebookOpponentTitleObject.SetEnabled(false);
		}
		
		//manual search button
		tempRect.x = backgroundPaper[0].m_position.x + backgroundPaper[0].m_position.width/2f - (searchButtonTexture.width*TaskManagerScript.uiScaleFactor.x)/2f;
		tempRect.y = (404 + createSectionOffsetY)*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = searchButtonTexture.width*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = searchButtonTexture.height*TaskManagerScript.uiScaleFactor.y;
		// The search button is centred on sheet 0: x = sheet x + sheet width / 2 − button width /
		// 2.
		manualSearchButton = new UIButtonObject(tempRect, tempRect,
				0, string.Empty, TextStyle.DROP_SHADOW, searchButtonTexture, shakeTime, 0, new Vector2(1f, 1f) );
		
		tempRect.x = backgroundPaper[0].m_position.x;
		tempRect.y = (191 + createSectionOffsetY)*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = backgroundPaper[0].m_position.width;
		tempRect.height = 72*TaskManagerScript.uiScaleFactor.y;
		searchExplanation = new UITextObject(tempRect, "Enter your friend's e-mail or username", TextStyle.DROP_SHADOW, false);
		
		tempRect.width = 410*TaskManagerScript.uiScaleFactor.x;
		tempRect.x = backgroundPaper[0].m_position.x + backgroundPaper[0].m_position.width/2f - tempRect.width/2f;
		tempRect.y = (300 + createSectionOffsetY)*TaskManagerScript.uiScaleFactor.y;
		tempRect.height = 60*TaskManagerScript.uiScaleFactor.y;
		// If the field already exists its text is carried into the new one; from Awake it is null
		// and the field starts empty.
		if(manualSearchTextField != null)
			opponentSearchString = manualSearchTextField.GetText();
		manualSearchTextField = new UITextObject(tempRect, opponentSearchString, TextStyle.BLACK, true);
	
		
	    // Leaves the screen idle: no pending button, no transition, no edit mode, and the win/loss
	    // timer restarted in total-record mode.
	    clickedButton = LobbyButtonIDs.NUMBER_ID;
		transitioningOut = false;
		
		winLossTextAnimTimer = ANIMATE_WINLOSSTEXT_TIMER_VALUE;
		showTotalWinsLosses = false;
		
		lobbyInteractionState = LobbyState.NONE;
		
		slideXOffset = 84f*TaskManagerScript.uiScaleFactor.x;
		CreateLobbyLayout();
		
		// A new user gets one automatic random search; the flag is cleared first so it does not
		// repeat.
		if(onlineMgrScript.GetAutoCreateGameForNewUser())
		{
			onlineMgrScript.SetAutoCreateGameForNewUser(false);
			FindRandomGame(true);
		}
	}

    /// <summary>
    /// Creates all list widgets once, with every section hidden. Rows are made for full capacity,
    /// and UpdateLobbyGames later enables sections, disables unused slots and repositions.
    /// </summary>
    public void CreateLobbyLayout()
    {
		Rect tempRect = default(Rect);
		Vector2 workingPosition = default(Vector2);
		
		float shakeTime = 12f;
		Vector2 shakeParams = new Vector2(0.01f, 0.01f);
		
    	int i;
		int lines;
		
		numberGamesMyTurn = 0;
		numberGamesTheirTurn = 0;
		numberPreviousGames = 0;
		
		// All three arrays always hold MAX_ACTIVE_ONLINE_GAMES rows; the counts reset here say how
		// many are in use.
		myTurnGames = new LobbyGame[onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES];	
		theirTurnGames = new LobbyGame[onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES];
		previousGames = new LobbyGame[onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES];
		
		float curPosY = 0f;
		
		newGameArrorwObject = null;
		
		tempRect.x = (123 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = 183*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = stickerArrow.width*TaskManagerScript.uiScaleFactor.x;
		tempRect.height  = stickerArrow.height*TaskManagerScript.uiScaleFactor.y;
		newGameArrorwObject = new UITextureObject(tempRect, stickerArrow);
		newGameArrorwObject.SetEnabled(false);
		
	    tempRect.x = (26 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = 183*TaskManagerScript.uiScaleFactor.y;
		tempRect.width = taskMgrScript.paperTop.width*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = userDetailsRowHeight;
		userDetailsPaper = new UIPaperObject(tempRect, 1, 0, taskMgrScript.paperMiddle);
		curPosY = userDetailsPaper.m_position.y + userDetailsPaper.m_totalHeight;
		
		userDetailsTextObject = new UITextObject(tempRect, string.Empty, TextStyle.DROP_SHADOW, false );
		userDetailsTextObject.m_anchor = TextAnchor.UpperLeft;
		
		tempRect.y = tempRect.y + 50 * TaskManagerScript.uiScaleFactor.y;
		userRankTitleTextObject = new UITextObject(
			new Rect(tempRect.x, tempRect.y, tempRect.width, tempRect.height *0.6f), string.Empty, TextStyle.DROP_SHADOW_SMALL, false );
		userRankTitleTextObject.m_anchor = TextAnchor.MiddleLeft;
		
		// Only the level bar's rectangle adds uiPositionOffset; the text objects on the same line
		// use unshifted coordinates.
		userXPLevelBar = new LevelBar(
			new Rect(TaskManagerScript.uiPositionOffset.x + tempRect.x + 35 * TaskManagerScript.uiScaleFactor.x, tempRect.y + TaskManagerScript.uiPositionOffset.y, 320 * TaskManagerScript.uiScaleFactor.x, tempRect.height *0.6f), 1f );
		userXPLevelBar.SetEnabled(false);
		
		
		userRankValueTextObject = new UITextObject(
			new Rect(tempRect.x + 35 * TaskManagerScript.uiScaleFactor.x, tempRect.y, 320 * TaskManagerScript.uiScaleFactor.x, tempRect.height *0.6f), string.Empty, TextStyle.DROP_SHADOW_SMALL, false );
		userRankValueTextObject.m_anchor = TextAnchor.MiddleCenter;
		
		tempRect.y = tempRect.y + 35 * TaskManagerScript.uiScaleFactor.y;
		userRankDescTextObject = new UITextObject(tempRect, string.Empty, TextStyle.DROP_SHADOW_SMALL, false );
		userRankDescTextObject.m_anchor = TextAnchor.UpperLeft;
		
		tempRect.y = tempRect.y + 30 * TaskManagerScript.uiScaleFactor.y;
		userWinLossTextObject = new UITextObject(tempRect, string.Empty, TextStyle.DROP_SHADOW_SMALL, false );
		userWinLossTextObject.m_anchor = TextAnchor.UpperLeft;
		
		
		//my turn
		tempRect.x = (26 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = tempRect.y + sectionSpacing;
		tempRect.width = taskMgrScript.paperTop.width*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = taskMgrScript.paperTop.height*TaskManagerScript.uiScaleFactor.y;
        // Sheets start sized for capacity: (row height + spacing) × cap ÷ one middle-tile height,
        // truncated, at least 1. Example: 146, 10, cap 5 and a 100-unit tile give 780 / 100 = 7
        // lines; ReSize later fits the real count.
        lines = (int)((rowHeight + rowSpacing)*(onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES)/(taskMgrScript.paperMiddle.height*TaskManagerScript.uiScaleFactor.y));
		lines = Mathf.Max(lines, 1);
		backgroundPaper[1] = new UIPaperObject(tempRect, lines, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
		backgroundPaper[1].SetEnabled(false);
		
		curPosY = (curPosY + backgroundPaper[1].m_totalHeight + sectionSpacing);
		
		tempRect.x = (104 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = tempRect.y - headerStickerOffset;
		tempRect.width = taskMgrScript.headerSticker.width*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = taskMgrScript.headerSticker.height*TaskManagerScript.uiScaleFactor.y;
		headerSticker[1] = new UIHeaderStickerObject(tempRect, 4.4f, taskMgrScript.headerSticker, "Your Turn");
		headerSticker[1].SetEnabled(false);
		
		workingPosition.x = myTurnEditActionButton.m_position.x;
		workingPosition.y = backgroundPaper[1].m_position.y + 40 * TaskManagerScript.uiScaleFactor.y;
		myTurnEditActionButton.MoveTo(workingPosition);
		myTurnEditActionButton.SetEnabled(false);
		
		
		//their turn
		tempRect.x = (26 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;	
		tempRect.y = backgroundPaper[1].m_position.y + backgroundPaper[1].GetTotalHeight() + sectionSpacing;
		tempRect.width = taskMgrScript.paperTop.width*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = taskMgrScript.paperTop.height*TaskManagerScript.uiScaleFactor.y;
        lines = (int)((rowHeight + rowSpacing)*(onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES)/(taskMgrScript.paperMiddle.height*TaskManagerScript.uiScaleFactor.y));
		lines = Mathf.Max(lines, 1);
		backgroundPaper[2] = new UIPaperObject(tempRect, lines, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
		backgroundPaper[2].SetEnabled(false);
		
		curPosY = (curPosY + backgroundPaper[2].m_totalHeight + sectionSpacing);
		
		tempRect.x = (264 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = tempRect.y - headerStickerOffset;
		tempRect.width = taskMgrScript.headerSticker.width*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = taskMgrScript.headerSticker.height*TaskManagerScript.uiScaleFactor.y;
		headerSticker[2] = new UIHeaderStickerObject(tempRect, -4.4f, taskMgrScript.headerSticker, "Their Turn");
		headerSticker[2].SetEnabled(false);
		
		workingPosition.x = theirTurnEditActionButton.m_position.x;
		workingPosition.y = backgroundPaper[2].m_position.y + 40 * TaskManagerScript.uiScaleFactor.y;
		theirTurnEditActionButton.MoveTo(workingPosition);
		theirTurnEditActionButton.SetEnabled(false);
		
		
		//previous games
		tempRect.x = (26 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = backgroundPaper[2].m_position.y + backgroundPaper[2].GetTotalHeight() + sectionSpacing;
		tempRect.width = taskMgrScript.paperTop.width*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = taskMgrScript.paperTop.height*TaskManagerScript.uiScaleFactor.y;
		lines = (int)((historyRowHeight + rowSpacing)*(onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES)/(taskMgrScript.paperMiddle.height*TaskManagerScript.uiScaleFactor.y));
		lines = Mathf.Max(lines, 1);
		backgroundPaper[3] = new UIPaperObject(tempRect, lines, 0, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
		backgroundPaper[3].SetEnabled(false);
		
		curPosY = (curPosY + backgroundPaper[3].m_totalHeight + sectionSpacing);
		
		tempRect.x = (152 + taskMgrScript.GetUIPlatformOffsetX())*TaskManagerScript.uiScaleFactor.x;
		tempRect.y = tempRect.y - headerStickerOffset;
		tempRect.width = taskMgrScript.headerSticker.width*TaskManagerScript.uiScaleFactor.x;
		tempRect.height = taskMgrScript.headerSticker.height*TaskManagerScript.uiScaleFactor.y;
		headerSticker[3] = new UIHeaderStickerObject(tempRect, 4.4f, taskMgrScript.headerSticker, "History");
		headerSticker[3].SetEnabled(false);
		
		
		int elementsInRow = 5+7;
			
		//create screencollection size
		int numElements = 0;
		// Capacity for the scroll collection: every sheet and sticker, fixed extras, the two edit
		// buttons and arrow, plus 12 slots per row for AddToCollection in each of the three
		// arrays.
		numElements += backgroundPaper.Length + headerSticker.Length;
		numElements += 4;
		numElements += 9;
		numElements += 3;//my turn edit button. their turn edit button. new game start arrow
		numElements += myTurnGames.Length * elementsInRow;
		numElements += theirTurnGames.Length * elementsInRow;
		numElements += previousGames.Length * elementsInRow; 
		// Starts at screen size; SetLobbyScreenSize later grows the height so the list can scroll.
		lobbyScreenCollection = new ScreenCollection(new Rect(0, 0, Screen.width, Screen.height), numElements);
		
		//add other ui elements to the screen collection
		lobbyScreenCollection.AddItem(titleStickerObject);
		lobbyScreenCollection.AddItem(titleObject);
		lobbyScreenCollection.AddItem(userDetailsTextObject);
		lobbyScreenCollection.AddItem(userRankDescTextObject);
		lobbyScreenCollection.AddItem(userRankTitleTextObject);
		lobbyScreenCollection.AddItem(userXPLevelBar);
		lobbyScreenCollection.AddItem(userRankValueTextObject);
		lobbyScreenCollection.AddItem(userWinLossTextObject);
		
		lobbyScreenCollection.AddItem(backgroundPaper[1]);
		lobbyScreenCollection.AddItem(headerSticker[1]);
		lobbyScreenCollection.AddItem(backgroundPaper[2]);
		lobbyScreenCollection.AddItem(headerSticker[2]);
        lobbyScreenCollection.AddItem(backgroundPaper[3]);
		lobbyScreenCollection.AddItem(headerSticker[3]);
		
		lobbyScreenCollection.AddItem(newGameStartButton);
		lobbyScreenCollection.AddItem(myTurnEditActionButton);
		lobbyScreenCollection.AddItem(theirTurnEditActionButton);
		
		lobbyScreenCollection.AddItem(newGameArrorwObject);
		
		
		// The random-search row takes the first row position of the your-turn sheet and uses the
		// "searching" texture where other rows use the add-friend texture.
		float tempPosY = backgroundPaper[1].m_position.y + topSectionOffset;
		randomGameSearch = new LobbyGame();		
		randomGameSearch.Create(backgroundPaper[1].m_position, tempPosY, rowXOffset, rowHeight, 
			rowSpacing, textHeight, topSectionOffset, 5, false, false, false, false, TaskManagerScript.uiScaleFactor, TaskManagerScript.uiPositionOffset,
			searchingTexture, playButtonTexture, resignButtonTexture, nudgeButtonTexture, boostsWhiteBGBox, shakeTime, new Vector2(1.0f, 1.0f) );
		randomGameSearch.m_opponentName.SetTextWithinBounds("Random Opponent");
		randomGameSearch.m_opponentRank.SetText("A game will be created for you as soon as your opponent becomes available.");
		randomGameSearch.AddToCollection(lobbyScreenCollection);
		
		for (i = 0; i < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES; i++)
		{
			// Rows are stacked by rowHeight only; example for i = 2: y = sheet y + 2 × rowHeight +
			// topSectionOffset.
			tempPosY = backgroundPaper[1].m_position.y + i * rowHeight + topSectionOffset;
			myTurnGames[i] = new LobbyGame();
			myTurnGames[i].Create(backgroundPaper[1].m_position, tempPosY, rowXOffset, 
				rowHeight, rowSpacing, textHeight, topSectionOffset, 5, false, false, true, true, 
				TaskManagerScript.uiScaleFactor, TaskManagerScript.uiPositionOffset, addPlayerTexture, playButtonTexture, 
				resignButtonTexture, nudgeButtonTexture, boostsWhiteBGBox, shakeTime, shakeParams );			
			myTurnGames[i].AddToCollection(lobbyScreenCollection);
		}
		
		for (i = 0; i < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES; i++)
		{
			tempPosY = backgroundPaper[2].m_position.y + (i) * rowHeight + topSectionOffset;
			theirTurnGames[i] = new LobbyGame();
			theirTurnGames[i].Create(backgroundPaper[2].m_position, tempPosY, rowXOffset, 
				rowHeight, rowSpacing, textHeight, topSectionOffset, 5, false, true, false, true, 
				TaskManagerScript.uiScaleFactor, TaskManagerScript.uiPositionOffset, addPlayerTexture, playButtonTexture, 
				resignButtonTexture, nudgeButtonTexture, boostsWhiteBGBox, shakeTime, shakeParams );		
			theirTurnGames[i].AddToCollection(lobbyScreenCollection);
		}
		
		for (i = 0; i < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES; i++)
		{
			tempPosY = backgroundPaper[3].m_position.y + (i) * rowHeight + topSectionOffset;
			previousGames[i] = new LobbyGame();
			previousGames[i].Create(backgroundPaper[2].m_position, tempPosY, rowXOffset, 
				rowHeight, rowSpacing, textHeight, topSectionOffset, 5, true, false, true, true,  
				TaskManagerScript.uiScaleFactor, TaskManagerScript.uiPositionOffset, addPlayerTexture, playButtonTexture, 
				resignButtonTexture, nudgeButtonTexture, boostsWhiteBGBox, shakeTime, shakeParams );		
			previousGames[i].AddToCollection(lobbyScreenCollection);
		}
    }
    
    /// <summary>
    /// Copies the manager's game data into the used slots of each section; slot i is filled from
    /// the manager's index i.
    /// </summary>
    public void FillLobbyGamesData()
    {
    	int i;
		int opponentID;
		int gameID;
		int lastIndex;
		
		lastIndex = -1;
		string tempString = null;
		string name = null;
		string opponentString = null;

        if(numberGamesMyTurn > 0)
		{
		    for(i = 0; i< numberGamesMyTurn; i++)
			{
			    gameID = onlineMgrScript.GetGameID(OnlineGameType.MY_TURN, i);
			    name = onlineMgrScript.GetGameOpponentDisplayName(OnlineGameType.MY_TURN, i);
			    opponentID = onlineMgrScript.GetOpponentID(OnlineGameType.MY_TURN, i);
				
				string gameDurationString = onlineMgrScript.GetGameDurationString(OnlineGameType.MY_TURN, i);
				int towerHeight = onlineMgrScript.GetGameTowerHeight(OnlineGameType.MY_TURN, i);
				// Tower height is raised to at least 18; for example 12 becomes 18 while 25 stays
				// 25.
				towerHeight = towerHeight >= 18 ? towerHeight : 18;

				int wins = onlineMgrScript.GetOpponentWins(OnlineGameType.MY_TURN, i);
				int losses = onlineMgrScript.GetOpponentLosses(OnlineGameType.MY_TURN, i);
				string rank = onlineMgrScript.GetOpponentRank(OnlineGameType.MY_TURN, i);
				int rankValue = onlineMgrScript.GetOpponentRankValue(OnlineGameType.MY_TURN, i);
				
				bool isFriend = ProfileManager.HaveFriendID(opponentID);
				// Rows refilled while the section waits in edit mode are told so, keeping their
				// edit layout.
				bool inEditMode = (lobbyInteractionState == LobbyState.EDIT_MY_TURN_WAITING_CANCEL);

			    myTurnGames[i].FillData(gameID, name, opponentID, gameDurationString, null, towerHeight, 
					wins, losses, "Level " + rankValue + ": " + rank, isFriend, inEditMode, false );
			
			    // Notes the last game flagged for a second-user notification; a single "Success!"
			    // popup then names that opponent.
			    if(onlineMgrScript.GetUserTwoNeedsNotification(OnlineGameType.MY_TURN, i))
				{
					lastIndex = i;
				    opponentString = name;
				}

			}
			
			// The their-turn pass can define its own success popup right after this one.
			if(lastIndex > -1)
			{			
				tempString = "Success! You're playing against\n" + opponentString + "!";
				parentScript.DefinePopup(PopupMessageType.RANDOM_GAME_FOUND, tempString, PopupType.OKAY, PopupSize.SMALL );
				lastIndex = -1;
			}
		}

        lastIndex = -1;
		if(numberGamesTheirTurn > 0)
		{
			for(i = 0; i< numberGamesTheirTurn; i++)
			{
			    gameID = onlineMgrScript.GetGameID(OnlineGameType.THEIR_TURN, i);
			    name = onlineMgrScript.GetGameOpponentDisplayName(OnlineGameType.THEIR_TURN, i);
			    opponentID = onlineMgrScript.GetOpponentID(OnlineGameType.THEIR_TURN, i);

				string gameDurationString = onlineMgrScript.GetGameDurationString(OnlineGameType.THEIR_TURN, i);
				int towerHeight = onlineMgrScript.GetGameTowerHeight(OnlineGameType.THEIR_TURN, i);
				towerHeight = towerHeight >= 18 ? towerHeight : 18;
				
				int wins = onlineMgrScript.GetOpponentWins(OnlineGameType.THEIR_TURN, i);
				int losses = onlineMgrScript.GetOpponentLosses(OnlineGameType.THEIR_TURN, i);
				string rank = onlineMgrScript.GetOpponentRank(OnlineGameType.THEIR_TURN, i);
				int rankValue = onlineMgrScript.GetOpponentRankValue(OnlineGameType.THEIR_TURN, i);
				
				bool isFriend = ProfileManager.HaveFriendID(opponentID);
				bool inEditMode = (lobbyInteractionState == LobbyState.EDIT_THEIR_TURN_WAITING_CANCEL);
				
			    theirTurnGames[i].FillData(gameID, name, opponentID, gameDurationString, null, towerHeight, 
					wins, losses, "Level " + rankValue + ": " + rank, isFriend, inEditMode, true );
				
			    if(onlineMgrScript.GetUserTwoNeedsNotification(OnlineGameType.THEIR_TURN, i))
				{
					lastIndex = i;
				    opponentString = name;
				}
			}
			
			if(lastIndex > -1)
			{
				tempString = "Success! You're playing against\n" + opponentString + "!";
				parentScript.DefinePopup( PopupMessageType.RANDOM_GAME_FOUND, tempString, PopupType.OKAY, PopupSize.SMALL );
				lastIndex = -1;
			}
		}
		
		if(numberPreviousGames > 0)
		{
		    for(i = 0; i< numberPreviousGames; i++)
			{
			    gameID = onlineMgrScript.GetGameID(OnlineGameType.PREVIOUS, i);
			    name = onlineMgrScript.GetGameOpponentDisplayName(OnlineGameType.PREVIOUS, i);
			    opponentID = onlineMgrScript.GetOpponentID(OnlineGameType.PREVIOUS, i);
				
				string gameDurationString = onlineMgrScript.GetGameDurationString(OnlineGameType.PREVIOUS, i);
				int towerHeight = onlineMgrScript.GetGameTowerHeight(OnlineGameType.PREVIOUS, i);
				towerHeight = towerHeight >= 18 ? towerHeight : 18;
				
				int winnerID = onlineMgrScript.GetGameWinnerID(OnlineGameType.PREVIOUS, i);

				int wins = onlineMgrScript.GetOpponentWins(OnlineGameType.PREVIOUS, i);
				int losses = onlineMgrScript.GetOpponentLosses(OnlineGameType.PREVIOUS, i);
				string rank = onlineMgrScript.GetOpponentRank(OnlineGameType.PREVIOUS, i);
				int rankValue = onlineMgrScript.GetOpponentRankValue(OnlineGameType.PREVIOUS, i);
			
				bool isFriend = ProfileManager.HaveFriendID(opponentID);
				
				// Picks the win or loss prefix for this history row.
				if(winnerID == onlineMgrScript.GetUserUniqueID())
					tempString = winnerString;
				else
					tempString = loserString;

			    previousGames[i].FillData(gameID, name, opponentID, gameDurationString, tempString, towerHeight, 
					wins, losses, "Level " + rankValue + ": " + rank, isFriend, false, false );
			}
		}
		
		// After the rows, the user details are refreshed and the random-search row is shown
		// exactly while a random search runs.
		SetUserDetails();
		
		if(onlineMgrScript.GetFindRandomOpponentInProgress())
			DisplayRandomOpponentSearchInProgress();
		else
			HideRandomOpponentSearchInProgress();
    }
    
	/// <summary>
	/// Fills the user details block; with a rank value of 0 or less the rank text and XP label are
	/// blank and the XP bar is hidden.
	/// </summary>
	public void SetUserDetails()
	{
		string tempStr = null;
		string xpStr = null;
		float val;
		float tempWidth;
		
		userDetailsTextObject.SetTextWithinBounds(ProfileManager.GetOnlineUserName_Display());
		
		if(onlineMgrScript.GetUserRankValue() > 0)
			tempStr = "Level " + onlineMgrScript.GetUserRankValue() + ": " + onlineMgrScript.GetUserRank();
		else
		    tempStr = string.Empty;
		
		if(onlineMgrScript.GetUserRankValue() > 0)
		{
			val = onlineMgrScript.GetUserNextRankXP();
			xpStr = string.Empty + onlineMgrScript.GetUserXP();
			// The XP text shows "/next" only when the next threshold is positive, e.g. "340/500".
			if(val > 0) xpStr = xpStr + "/" + val;
			
			userRankTitleTextObject.SetText("XP:");
		}
		else
		{
			xpStr = string.Empty;
			userRankTitleTextObject.SetText(string.Empty);
		}
		
		userRankDescTextObject.SetTextWithinBounds(tempStr);
		userRankValueTextObject.SetTextWithinBounds(xpStr);
		
		userWinLossTextObject.SetTextWithinBounds("Won: " + onlineMgrScript.GetUserWins() + " Lost: " + onlineMgrScript.GetUserLosses());
		
		tempWidth = userRankDescTextObject.GetTextSize().x;
		
		// Bar fraction = (xp − previous threshold) / (next − previous), with +0f forcing float
		// division; example 340, 200 and 500 give 140 / 300 ≈ 0.47.
		userXPLevelBar.SetPct(((onlineMgrScript.GetUserXP() - onlineMgrScript.GetUserPrevRankXP()) + 0f)/((onlineMgrScript.GetUserNextRankXP() - onlineMgrScript.GetUserPrevRankXP()) + 0f));
		
		if(onlineMgrScript.GetUserRankValue() > 0)
			userXPLevelBar.SetEnabled(true);
		else
			userXPLevelBar.SetEnabled(false);
	}
	
	/// <summary>
	/// Rebuilds the lobby from the manager's lists; it does nothing while the manager is still
	/// updating, and OnlineDataUpdateCompletedCallback calls it again afterwards.
	/// </summary>
	public void UpdateLobbyGames()
    {
        if(onlineMgrScript.IsUpdatingGames())
		    return;
		
		updatingLobbyGameData = true;
		
		numberGamesMyTurn = onlineMgrScript.GetNumberGamesWaitingMyTurn();
		numberGamesTheirTurn = onlineMgrScript.GetNumberGamesWaitingTheirTurn();
		numberPreviousGames = onlineMgrScript.GetNumberPreviousGames();
		
		// History is capped at the slot count; extra entries from the manager are not shown.
		if(numberPreviousGames > onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES)
			numberPreviousGames = onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES;
		
		FillLobbyGamesData();
		
		int i;
		
		//WAITING FOR MY TURN PLAY
		if(numberGamesMyTurn > 0 || onlineMgrScript.GetFindRandomOpponentInProgress())
		{
			// The your-turn section also appears when only a random search is running, to hold the
			// search row.
			SetMyTurnSectionHeight();
			
			backgroundPaper[1].SetEnabled(true);
			headerSticker[1].SetEnabled(true);
			
            // The edit button needs real your-turn games and no section in edit mode.
            if(numberGamesMyTurn > 0 && lobbyInteractionState == LobbyState.NONE)
			    myTurnEditActionButton.SetEnabled(true);
		}
		else
		{
			HideMyTurnGamesSection();
		}
		
		// Slots past the used count are disabled so stale rows from earlier data are not shown.
		for (i = numberGamesMyTurn; i < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES; i++)
		    myTurnGames[i].SetGameEnable(false, false, false);
		
		//WAITING FOR THEIR TURN PLAY
		if(numberGamesTheirTurn > 0)
		{
			SetTheirTurnSectionHeight();
			
			backgroundPaper[2].SetEnabled(true);
			headerSticker[2].SetEnabled(true);
			
			if(lobbyInteractionState == LobbyState.NONE)
			    theirTurnEditActionButton.SetEnabled(true);
		}
		else
		{
			HideTheirTurnGamesSection();
		}
		
		for (i = numberGamesTheirTurn; i < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES; i++)
		    theirTurnGames[i].SetGameEnable(false, false, false);

		//PREVIOUS GAMES
		if(numberPreviousGames > 0)
		{
			SetPreviousGamesSectionHeight();
			
		    backgroundPaper[3].SetEnabled(true);
		    headerSticker[3].SetEnabled(true);
		}
		else
		{	
            backgroundPaper[3].SetEnabled(false);
		    headerSticker[3].SetEnabled(false);
		}
	
		for (i = numberPreviousGames; i < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES; i++)
		    previousGames[i].SetGameEnable(false, false, true);

        // Pulse and the arrow sticker both follow one rule: no active games and no random search
        // running.
        if (onlineMgrScript.GetUserNumberActiveGames() < 1 && !onlineMgrScript.GetFindRandomOpponentInProgress())
		{
			newGameStartButton.m_bPulse = true;
			newGameStartButton.m_fPulseSize = 0.2f;
			newGameStartButton.m_fPulseDuration = 0.45f;
		}
		else
			newGameStartButton.m_bPulse = false;
		
		if (onlineMgrScript.GetUserNumberActiveGames() < 1 && !onlineMgrScript.GetFindRandomOpponentInProgress())
		    newGameArrorwObject.SetEnabled(true);
		else
			newGameArrorwObject.SetEnabled(false);
	
		// Size first, then positions; both depend on which sheets were enabled above.
		SetLobbyScreenSize();
		ComputeLobbyItemsFinalPositions();
		
		updatingLobbyGameData = false;
		
		// The connecting notice closes once lobby data has been applied.
		if(parentScript.GetPopupMessageType() == PopupMessageType.CONNECTING_JENGA_ONLINE)
		    parentScript.ClosePopup();
    }
    
    
    /// <summary>
    /// Stacks enabled sections downward and moves each one's sheet, sticker, edit button and rows;
    /// disabled sections take no space. Each enabled section advances y to its sheet bottom plus
    /// sectionSpacing.
    /// </summary>
    public void ComputeLobbyItemsFinalPositions()
	{
		int i;
		float rotation = 0f;
		Vector2 workingPosition = default(Vector2);
		
		workingPosition.y = userDetailsTextObject.m_position.y + userDetailsTextObject.m_position.height + 2 * sectionSpacing;
		
		// Stacking starts two section spacings below the user details, or below the arrow sticker
		// when the user has no active games and no search.
		if (onlineMgrScript.GetUserNumberActiveGames() < 1 && !onlineMgrScript.GetFindRandomOpponentInProgress())
		    workingPosition.y = newGameArrorwObject.m_position.y + newGameArrorwObject.m_position.height + sectionSpacing;
		
		//MY TURN GAMES
		if(backgroundPaper[1].m_enabled)
		{
		    workingPosition.x = backgroundPaper[1].m_position.x;
		
		    backgroundPaper[1].MoveTo(workingPosition);
		
		    workingPosition.x = headerSticker[1].m_position.x;
			workingPosition.y = workingPosition.y - headerStickerOffset;
			headerSticker[1].MoveTo(workingPosition);
		    
			workingPosition.x = myTurnEditActionButton.m_position.x;
			workingPosition.y = backgroundPaper[1].m_position.y + 40 * TaskManagerScript.uiScaleFactor.y;
			myTurnEditActionButton.MoveTo(workingPosition);
			
			// The random-search row occupies the first row, so your-turn rows move down one row
			// height while it is visible.
			randomSearchRowOffset = 0f;
			
			//my turn, random game search row position
			if(randomGameSearch.GetGameEnable())
			{
				workingPosition.x = backgroundPaper[1].m_position.x + rowXOffset;
				workingPosition.y = backgroundPaper[1].m_position.y + topSectionOffset;
				
				randomSearchRowOffset = rowHeight;
				
				randomGameSearch.MoveTo(workingPosition, TaskManagerScript.uiScaleFactor, textHeight, rowHeight, rowSpacing, rotation);
			}
			
			//my turn games row position
			if(lobbyInteractionState == LobbyState.EDIT_MY_TURN || lobbyInteractionState == LobbyState.EDIT_MY_TURN_WAITING_CANCEL || lobbyInteractionState == LobbyState.CANCEL_MY_TURN)
			{
				// In edit modes rows shift right by slideXOffset and MoveTo gets 10 × slideXOffset
				// as its last argument; example: an offset of 84 gives x + 84 and 840.
				workingPosition.x = backgroundPaper[1].m_position.x + rowXOffset + slideXOffset;	
				rotation = 10*slideXOffset;
			}
			else
			{
				workingPosition.x = backgroundPaper[1].m_position.x + rowXOffset;
				rotation = 0f;
			}
			
			for (i = 0; i < numberGamesMyTurn; i++)
			{
				workingPosition.y = backgroundPaper[1].m_position.y + i * rowHeight + topSectionOffset + randomSearchRowOffset;
				myTurnGames[i].MoveTo(workingPosition, TaskManagerScript.uiScaleFactor, textHeight, rowHeight, rowSpacing, rotation);
			}

			// Sets y for the next section: sheet bottom plus one section spacing.
			workingPosition.y = backgroundPaper[1].m_position.y + backgroundPaper[1].GetTotalHeight() + sectionSpacing;
		}

		//THEIR TURN GAMES
		if(backgroundPaper[2].m_enabled)
		{
			workingPosition.x = backgroundPaper[2].m_position.x;
		    backgroundPaper[2].MoveTo(workingPosition);
		    
			workingPosition.x = headerSticker[2].m_position.x;
			workingPosition.y = workingPosition.y - headerStickerOffset;
		    headerSticker[2].MoveTo(workingPosition);
			
			workingPosition.y = backgroundPaper[2].m_position.y + backgroundPaper[2].GetTotalHeight() + sectionSpacing;
			
			workingPosition.x = theirTurnEditActionButton.m_position.x;
			workingPosition.y = backgroundPaper[2].m_position.y + 40 * TaskManagerScript.uiScaleFactor.y;
			theirTurnEditActionButton.MoveTo(workingPosition);
			
		    if(lobbyInteractionState == LobbyState.EDIT_THEIR_TURN || lobbyInteractionState == LobbyState.EDIT_THEIR_TURN_WAITING_CANCEL || lobbyInteractionState == LobbyState.CANCEL_THEIR_TURN)
			{
				workingPosition.x = backgroundPaper[2].m_position.x + rowXOffset + slideXOffset;
			    rotation = 10*slideXOffset;
			}
			else
			{
				workingPosition.x = backgroundPaper[2].m_position.x + rowXOffset;
				rotation = 0f;
			}
		    for (i = 0; i < numberGamesTheirTurn; i++)
			{
			    workingPosition.y = backgroundPaper[2].m_position.y + i * rowHeight + topSectionOffset;
			    theirTurnGames[i].MoveTo(workingPosition, TaskManagerScript.uiScaleFactor, textHeight, rowHeight, rowSpacing, rotation);
			}
			
			workingPosition.y = backgroundPaper[2].m_position.y + backgroundPaper[2].GetTotalHeight() + sectionSpacing;
		}

	   	if(backgroundPaper[3].m_enabled)
		{
			//PREVIOUS GAMES
			workingPosition.x = backgroundPaper[3].m_position.x;
		    backgroundPaper[3].MoveTo(workingPosition);
		    
			workingPosition.x = headerSticker[3].m_position.x;
			workingPosition.y = workingPosition.y - headerStickerOffset;
		    headerSticker[3].MoveTo(workingPosition);
			
		    rotation = 0;

		    // History rows are spaced by historyRowHeight instead of rowHeight and never shift for
		    // edit mode.
		    for (i = 0; i < numberPreviousGames; i++)
			{
			    workingPosition.x = backgroundPaper[3].m_position.x + rowXOffset;
			    workingPosition.y = backgroundPaper[3].m_position.y + i * historyRowHeight + topSectionOffset;
			    previousGames[i].MoveTo(workingPosition, TaskManagerScript.uiScaleFactor, textHeight, historyRowHeight, rowSpacing, rotation);
			}

			workingPosition.y = backgroundPaper[3].m_position.y + backgroundPaper[3].GetTotalHeight() + sectionSpacing;
		}
	}
	
	/// <summary>
	/// Drawing is split: lobby widgets draw only on Repaint and Layout events, while the popup
	/// views draw on every event so the text field can receive input.
	/// </summary>
	public void OnGUI()
	{
		bool drawEvent = Event.current.type.Equals(EventType.Repaint) || Event.current.type.Equals(EventType.Layout);
		
	    if(drawEvent)
		{
	        sideBlocks.Draw(TaskManagerScript.uiSmallWindowWidth, taskMgrScript.currentUIStage);
			
			titleStickerObject.Draw();
	        titleObject.Draw();
			
		    // The lobby list and spinner are hidden whenever the popup, Facebook browser, mail
		    // composer or contact picker is open.
		    if (lobbyScreenCollection != null && !facebookFriendsBrowserOpen && !newGamePopupOpen && !emailClientOpen && !contactListOpened)
			{
			    lobbyScreenCollection.Draw();
				progressSpinner.Draw();
			}
		}

        //NEW GAME POPUP	
        if(newGamePopupOpen)
		{
			// The popup shows the option list or the search view; the Facebook browser replaces
			// both.
			if(!facebookFriendsBrowserOpen)
			{
				if(!manualSearchSelected)
				    DrawNewGamePopup();
				else
					DrawManualSearchPopup();
			}
			
			if(drawEvent && facebookFriendsBrowserOpen)
				facebookFriendsBrowser.Draw();
		}
		
		// Drawn last so they appear above the lobby and popup: back button, browser dialog, the
		// menu's popup, then any achievement popup.
		if(drawEvent)
		{
	        backButton.Draw();
			
			if(facebookFriendsBrowserOpen)
				facebookFriendsBrowser.DrawDialog();
			
			if(parentScript.GetDisplayPopup())
				parentScript.DisplayPopup();
			
			if(achievementPopupScript)
				achievementPopupScript.Display();
		}
	}
	
	/// <summary>
	/// Draws the search view over a 35% black overlay; an assigned tempBGTexture replaces the sheet
	/// and sticker.
	/// </summary>
	public  void DrawManualSearchPopup()
	{
		Color c = new Color(0f, 0f, 0f, 0.35f);
		popupBackground.Draw(c);

		// Graphics.DrawTexture is called only on Repaint events.
		if(tempBGTexture)
		{
			if(Event.current.type.Equals(EventType.Repaint))
				Graphics.DrawTexture(new Rect(0f, 0f, tempBGTexture.width*TaskManagerScript.uiScaleFactor.x, tempBGTexture.height*TaskManagerScript.uiScaleFactor.y), tempBGTexture);
		}
		else
		{
			backgroundPaper[0].Draw();
	        headerSticker[0].Draw();
		}
		
		searchExplanation.Draw();
		manualSearchTextField.Draw();
		manualSearchButton.Draw();
	}
	
	/// <summary>
	/// Draws the option list over the same overlay, with both sheets unless tempBGTexture replaces
	/// them.
	/// </summary>
	public  void DrawNewGamePopup()
	{
		Color c = new Color(0f, 0f, 0f, 0.35f);
		Color c2= new Color(0.2314f, 0.2314f, 0.2314f, 0.211764f);
		
		popupBackground.Draw(c);

		if(tempBGTexture)
		{
			if(Event.current.type.Equals(EventType.Repaint))
				Graphics.DrawTexture(new Rect(0f, 0f, tempBGTexture.width*TaskManagerScript.uiScaleFactor.x, tempBGTexture.height*TaskManagerScript.uiScaleFactor.y), tempBGTexture);
		}
		else
		{
			backgroundPaper[0].Draw();
	        headerSticker[0].Draw();
			
			backgroundPaper[4].Draw();
	        headerSticker[4].Draw();
		}

        newGameSearchButton.Draw();
		searchTitleObject.Draw();
		
		newGameFriendsButton.Draw();
		friendTitleObject.Draw();
		
		newGameRandomButton.Draw();
		randomOpponentTitleObject.Draw();
		
		// During a random search the random quadrant is drawn again with a grey tint over its
		// button.
		if(randomGameSearch.GetGameEnable())
			Graphics.DrawTexture(newGameRandomButton.m_position, newGameOptionsTexture, new Rect(0.5f, 0.5f, 0.5f, 0.5f), 0, 0, 0, 0, c2); 

		newGameContactsButton.Draw();
		contactListTitleObject.Draw();
		
		newGameFacebookButton.Draw();
		facebookOpponentTitleObject.Draw();
	}
	
	/// <summary>
	/// Tears the lobby down: drops texture references, destroys this component and asks Unity to
	/// unload unused assets. Every caller navigates right after calling it.
	/// </summary>
	public  void EndScene()
	{
		addPlayerTexture = null;
		newGameOptionsTexture = null;
		nudgeButtonTexture = null;
		cancelActionTexture = null;
		editActionTexture = null;
		searchButtonTexture = null;
		playButtonTexture = null;
		playButtonStickerTexture = null;
		newGameButtonTexture = null;
		stickerArrow = null;
		onlineTexture = null;
		stickerOnline = null;
		boostsWhiteBGBox = null;
		resignButtonTexture = null;
		
		// Destroy takes effect at the end of the frame, so the caller's remaining code still runs.
		Destroy(this);
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// Adds a game's opponent to the local friends list and seeds the record against them from
	/// history.
	/// </summary>
	public void AddPlayerToFriendList(int gameID)
	{
		int playerID = onlineMgrScript.GetOpponentIDFromGameID(gameID);
		
		// Runs only for a known opponent (ID not -1) who is not already a friend.
		if(playerID != -1 && !ProfileManager.HaveFriendID(playerID))
		{
			int i;
			
			string messageString = onlineMgrScript.GetOpponentDisplayNameFromGameID(gameID) + " has been added to your Jenga Friends list.";
			parentScript.DefinePopup(PopupMessageType.ADDED_FRIEND, messageString, PopupType.OKAY, PopupSize.SMALL );
			
			//remove friend from game
			for (i = 0; i < myTurnGames.Length; i++)
			{
				// The add-friend button is disabled on every slot whose opponent matches, in all
				// three arrays, so the opponent's other games also lose it.
				if(myTurnGames[i].m_opponentID == playerID)
				    myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_ADDFRIEND].SetEnabled(false);
			}
			
			for (i = 0; i < theirTurnGames.Length; i++)
			{
				if(theirTurnGames[i].m_opponentID == playerID)
				    theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_ADDFRIEND].SetEnabled(false);
			}
			
			for (i = 0; i < previousGames.Length; i++)
			{
				if(previousGames[i].m_opponentID == playerID)
				    previousGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_ADDFRIEND].SetEnabled(false);
			}
			
			// After adding, each history slot with this opponent records a win when the winner ID
			// equals the user's ID, otherwise a loss.
			ProfileManager.AddFriend(playerID);
			
			for (i = previousGames.Length-1; i >=0; i--)
			{
				if(previousGames[i].m_opponentID == playerID)
				{
					if(onlineMgrScript.GetGameWinnerID(OnlineGameType.PREVIOUS, i) == onlineMgrScript.GetUserUniqueID())
					    ProfileManager.RecordWinAgainstFriendID(playerID);
				    else
					    ProfileManager.RecordLossAgainstFriendID(playerID);
				}
			}
			
			StatLog.LogStat(EStatItem.FRIEND_ADDED, 0);
		}
	}
	
	/// <summary>
	/// Logs the stat and starts the manager's AcceptGame coroutine; completion is seen in
	/// UpdateProcessNotifications through GetNewChallengeProcessed.
	/// </summary>
	public  void AcceptNewChallenge(int gameID)
	{
		StatLog.LogStat(EStatItem.ACCEPT_GAME, 0);
		onlineMgrScript.StartCoroutine_Auto(onlineMgrScript.AcceptGame(gameID));
	}
	
	public  void DeclineNewChallenge(int gameID)
	{
		StatLog.LogStat(EStatItem.REJECT_GAME, 0);
		onlineMgrScript.StartCoroutine_Auto(onlineMgrScript.DeclineGame(gameID));
	}
	
	public  void NudgeOpponent(int gameID)
	{
		StatLog.LogStat(EStatItem.NUDGED_PLAYER, 0);
	    onlineMgrScript.NudgeOpponent(gameID);
	}
	
	/// <summary>
	/// Logs the stat with the game ID, starts the resign coroutine, then rebuilds; UpdateLobbyGames
	/// returns at once if the manager already reports an update.
	/// </summary>
	public  void ResignFromGame(int gameID)
	{
		StatLog.LogStat(EStatItem.RESIGN_MULTIPLAYER_GAME, gameID);		
		
		onlineMgrScript.StartCoroutine_Auto(onlineMgrScript.ResignGame(gameID));
	    UpdateLobbyGames();
	}
	
	/// <summary>
	/// Sets the manager to random-search state and shows a notice; the result returns through
	/// OnlineFindRandomOpponentCallback.
	/// </summary>
	public  void FindRandomGame(bool autoFindForNewUser)
	{
		StatLog.LogStat(EStatItem.CREATE_RANDOM_GAME, 0);		
		onlineMgrScript.SetState(OnlineMgrState.FindRandomOpponent);
		
		// Only the automatic new-user search passes a message; a manual search passes null.
		string str = null;
		if(autoFindForNewUser)
		    str = "Finding your opponent...";
		parentScript.DefinePopup(PopupMessageType.RANDOM_GAME_REQUEST, str, PopupType.NOTICE, PopupSize.SMALL );
	}
	
	/// <summary>
	/// NONE enters edit mode with the cancel texture and the open animation, and WAITING_CANCEL
	/// starts the cancel animation. Taps in any other state, such as mid-animation, do nothing.
	/// </summary>
	public  void ToggleMyTurnEditActionButton()
	{
		if(lobbyInteractionState == LobbyState.NONE)
		{
			lobbyInteractionState = LobbyState.EDIT_MY_TURN;
			myTurnEditActionButton.m_textureObject.m_texture = cancelActionTexture;
			InitialiseMyTurnEditActionAnimation();
		}
		else if(lobbyInteractionState == LobbyState.EDIT_MY_TURN_WAITING_CANCEL)
		{
			lobbyInteractionState = LobbyState.CANCEL_MY_TURN;
			myTurnEditActionButton.m_textureObject.m_texture = editActionTexture;
			InitialiseMyTurnCancelEditActionAnimation();
		}
		
	}
	
	public  void ToggleTheirTurnEditActionButton()
	{
		if(lobbyInteractionState == LobbyState.NONE)
		{
			lobbyInteractionState = LobbyState.EDIT_THEIR_TURN;
			theirTurnEditActionButton.m_textureObject.m_texture = cancelActionTexture;
			InitialiseTheirTurnEditActionAnimation();
		}
		else if(lobbyInteractionState == LobbyState.EDIT_THEIR_TURN_WAITING_CANCEL)
		{
			lobbyInteractionState = LobbyState.CANCEL_THEIR_TURN;
			theirTurnEditActionButton.m_textureObject.m_texture = editActionTexture;
			InitialiseTheirTurnCancelEditActionAnimation();
		}
		
	}
	
	/// <summary>
	/// Opens edit mode for their-turn: every slot moves right and its resign button's animation is
	/// restarted, but the button is enabled only on slots in use.
	/// </summary>
	public  void InitialiseTheirTurnEditActionAnimation()
	{
		int i;
		float offset;
		Vector2 workingPosition = default(Vector2);
		
		workingPosition.x = backgroundPaper[2].m_position.x + rowXOffset + slideXOffset;	
		// Passed to MoveTo as its last argument, ten times the slide offset, matching
		// ComputeLobbyItemsFinalPositions.
		offset = 10*slideXOffset;

		for (i = 0; i < theirTurnGames.Length; i++)
		{
			workingPosition.y = backgroundPaper[2].m_position.y + i * rowHeight + topSectionOffset;
			theirTurnGames[i].MoveTo(workingPosition, TaskManagerScript.uiScaleFactor, textHeight, rowHeight, rowSpacing, offset);
			
			//set animation properties
			if(theirTurnGames[i].GetGameEnable())
			    theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.THEIR_TURN_RESIGN].SetEnabled(true);
			// Resetting the transition on every slot, used or not, lets the completion count in
			// the update method reach the array length.
			theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.THEIR_TURN_RESIGN].m_transitionState = 0;
			theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.THEIR_TURN_RESIGN].m_transitionTime = 0f;
			theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.THEIR_TURN_RESIGN].SetTransitioningOut(false);
		}
		
		// Only one section can be edited at a time, so the other edit button is disabled.
		myTurnEditActionButton.SetEnabled(false);
	}
	
	/// <summary>
	/// Starts every their-turn resign button shrinking; UpdateTheirTurnCancelEditActionAnimation
	/// waits for them to finish.
	/// </summary>
	public  void InitialiseTheirTurnCancelEditActionAnimation()
	{
		int i;
		
		for (i = 0; i < theirTurnGames.Length; i++)
		{
		    theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.THEIR_TURN_RESIGN].SetTransitioningOut(true);
		}
	}
	
	/// <summary>
	/// Shrinks the resign buttons each frame; once every slot's transition state is back to 0, the
	/// rows return to their normal x and edit mode ends.
	/// </summary>
	public  void UpdateTheirTurnCancelEditActionAnimation()
	{
		float offset;
        int numTransitionCompleted;
        int i;
		Vector2 workingPosition = default(Vector2);

        numTransitionCompleted = 0;
        
        for (i = 0; i < theirTurnGames.Length; i++)
		{
		    theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.THEIR_TURN_RESIGN].Update(uiInput, lobbyScreenCollection.GetScrolling());
		    theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.THEIR_TURN_RESIGN].PerformShrinkAnimation();
		
		    if(theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.THEIR_TURN_RESIGN].m_transitionState == 0)
			    numTransitionCompleted++;
		}
		
		// Completion requires every slot, used or not, so edit mode ends on the frame the last
		// button finishes.
		if(numTransitionCompleted >= theirTurnGames.Length)
		{
			workingPosition.x = backgroundPaper[2].m_position.x + rowXOffset;
			offset = 0f;
			
			for(i=0; i < theirTurnGames.Length; i++)
			{
				workingPosition.y = backgroundPaper[2].m_position.y + i * rowHeight + topSectionOffset;
		        theirTurnGames[i].MoveTo(workingPosition, TaskManagerScript.uiScaleFactor, textHeight, rowHeight, rowSpacing, offset);
			}
		    
		    lobbyInteractionState = LobbyState.NONE;
		    
		    // The other section's edit button returns only if that section has games.
		    if(numberGamesMyTurn > 0)
			    myTurnEditActionButton.SetEnabled(true);
		}
	}
	
	/// <summary>
	/// Animates the resign buttons in; edit mode moves to waiting-cancel when every slot reports
	/// transition state 4.
	/// </summary>
	public  void UpdateTheirTurnOpenEditActionAnimation()
	{
		int numTransitionCompleted = 0;
        int i;
		
		for (i = 0; i < theirTurnGames.Length; i++)
		{
		    theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.THEIR_TURN_RESIGN].Update(uiInput, lobbyScreenCollection.GetScrolling());
		    theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.THEIR_TURN_RESIGN].PerformShakeAnimation();
		
            if(theirTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.THEIR_TURN_RESIGN].m_transitionState == 4)
			    numTransitionCompleted++;
		}
		
		if(numTransitionCompleted >= theirTurnGames.Length)
			lobbyInteractionState = LobbyState.EDIT_THEIR_TURN_WAITING_CANCEL;
	}
	
	/// <summary>
	/// Same as the their-turn version, plus an extra row offset when the random-search row is
	/// visible.
	/// </summary>
	public  void InitialiseMyTurnEditActionAnimation()
	{
		int i;
		float offset;
		Vector2 workingPosition = default(Vector2);
		
		// Keeps rows below the random-search row, as in ComputeLobbyItemsFinalPositions.
		randomSearchRowOffset = 0f;
		if(randomGameSearch.GetGameEnable())
			randomSearchRowOffset = rowHeight;
			
		workingPosition.x = backgroundPaper[1].m_position.x + rowXOffset + slideXOffset;	
	    offset = 10*slideXOffset;
		
	    for (i = 0; i < myTurnGames.Length; i++)
		{
		    workingPosition.y = backgroundPaper[1].m_position.y + i * rowHeight + topSectionOffset + randomSearchRowOffset;
		    myTurnGames[i].MoveTo(workingPosition, TaskManagerScript.uiScaleFactor, textHeight, rowHeight, rowSpacing, offset);
			
			//set animation properties
			if(myTurnGames[i].GetGameEnable())
			    myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN].SetEnabled(true);
			myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN].m_transitionState = 0;
			myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN].m_transitionTime = 0f;
			myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN].SetTransitioningOut(false);
		}
		
		// Disables the their-turn edit button while your-turn edit mode is active.
		theirTurnEditActionButton.SetEnabled(false);		
	}
	
	public  void InitialiseMyTurnCancelEditActionAnimation()
	{
		int i;

	    for (i = 0; i < myTurnGames.Length; i++)
		{
			myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN].SetTransitioningOut(true);
		}	
	}
	
	/// <summary>
	/// Shrinks your-turn resign buttons; when all have finished, rows return beneath any
	/// random-search row and edit mode ends.
	/// </summary>
	public  void UpdateMyTurnCancelEditActionAnimation()
	{
		int numTransitionCompleted = 0;
        int i;
		Vector2 workingPosition = default(Vector2);

        for (i = 0; i < myTurnGames.Length; i++)
		{
		    myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN].Update(uiInput, lobbyScreenCollection.GetScrolling());
			myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN].PerformShrinkAnimation();
		
		    if(myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN].m_transitionState == 0)
			    numTransitionCompleted++;
		}
		
		if(numTransitionCompleted >= myTurnGames.Length)
		{
		    randomSearchRowOffset = 0f;
		    if(randomGameSearch.GetGameEnable())
			    randomSearchRowOffset = rowHeight;
			
			workingPosition.x = backgroundPaper[1].m_position.x + rowXOffset;
			float offset = 0f;
			
			for(i=0; i < myTurnGames.Length; i++)
			{
			    workingPosition.y = backgroundPaper[1].m_position.y + i * rowHeight + topSectionOffset + randomSearchRowOffset;
			    myTurnGames[i].MoveTo(workingPosition, TaskManagerScript.uiScaleFactor, textHeight, rowHeight, rowSpacing, offset);
			}
						
		    lobbyInteractionState = LobbyState.NONE;
		
		    if(numberGamesTheirTurn > 0)
		        theirTurnEditActionButton.SetEnabled(true);
		}
	}

	/// <summary>
	/// Waits for every your-turn resign button to reach transition state 4 before entering
	/// waiting-cancel.
	/// </summary>
	public  void UpdateMyTurnOpenEditActionAnimation()
	{
		int numTransitionCompleted = 0;
        int i;

		for (i = 0; i < myTurnGames.Length; i++)
		{
		    myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN].Update(uiInput, lobbyScreenCollection.GetScrolling());
		    myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN].PerformShakeAnimation();
		
		    if(myTurnGames[i].m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN].m_transitionState == 4)
			    numTransitionCompleted++;
		}
		
		if(numTransitionCompleted >= myTurnGames.Length)
			lobbyInteractionState = LobbyState.EDIT_MY_TURN_WAITING_CANCEL;
	}
	
	/// <summary>
	/// Shows the random-search row; its enable state is what GetGameEnable reports elsewhere.
	/// </summary>
	public void DisplayRandomOpponentSearchInProgress()
	{
		randomGameSearch.SetGameEnable(true, false, false);
	}
	
	public void HideRandomOpponentSearchInProgress()
	{
		randomGameSearch.SetGameEnable(false, false, false);
	}
	
	/// <summary>
	/// More than one search result opens a selection popup; exactly one starts the game; zero does
	/// nothing.
	/// </summary>
	public void HandleManualSearchSuccessful()
	{
		if(onlineMgrScript.GetNumberUsersFound() > 1)
		{			
		    parentScript.DefinePopup(PopupMessageType.CHOOSE_OPPONENT_FROM_SEARCH, null, PopupType.SELECTION, PopupSize.LARGE );
		}
		else if(onlineMgrScript.GetNumberUsersFound() == 1)
		{
			StatLog.LogStat(EStatItem.CREATE_USERNAME_GAME, 0);
			StartNewGame();
		}
	}
	
	/// <summary>
	/// Checks each result's selection button; the first one clicked starts a game against that
	/// result and the input is consumed.
	/// </summary>
	public  void HandleSearchResultOpponentSelection()
	{
		int i;
		
		for (i = 0; i < onlineMgrScript.GetNumberUsersFound(); i++)
		{
			if(parentScript.CheckPopupSelectionButtonsClicked(uiInput, i))
			{
				StatLog.LogStat(EStatItem.CREATE_USERNAME_GAME, 0);
				onlineMgrScript.StartGameAgainstSearchResultOpponent(i);
				StartNewGame();
				
				uiInput.Reset();
		
				break;
			}
		}
	}
	
	/// <summary>
	/// With no error, auto-create is cleared and the manager starts a new game against the chosen
	/// user. At the opponent's game cap a popup appears instead, and other errors are left
	/// untouched.
	/// </summary>
	public void StartNewGame()
    {
    	string tempStr = null;
        
        if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.None)
        {
			onlineMgrScript.SetAutoCreateGameForNewUser(false);
				
			parentScript.NavigateToUIStage(UIStage.Idle);
			onlineMgrScript.SetState(OnlineMgrState.StartNewAgainstUser);
        }
		else if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.UserMaxNumberGamesReached)
		{
		    tempStr = onlineMgrScript.GetCurrentGameOpponentDisplayName() + " has no more free game slots.";
		    
		    parentScript.DefinePopup(PopupMessageType.MAX_NUMBER_GAMES_REACHED, tempStr, PopupType.OKAY, PopupSize.SMALL );
		    onlineMgrScript.ClearError();
		}
    }
    
    /// <summary>
    /// Linear search over used your-turn slots only.
    /// </summary>
    public bool GetGameIDInMyTurn(int gameID)
    {
		int i;
		
		for(i=0; i < numberGamesMyTurn; i++)
		    if (myTurnGames[i].m_gameID == gameID)
			    return true;

		return false;
	}
	
	public bool GetGameIDInTheirTurn(int gameID)
    {
		int i;
		
		for(i=0; i < numberGamesTheirTurn; i++)
		    if (theirTurnGames[i].m_gameID == gameID)
			    return true;

		return false;
	}
	
	/// <summary>
	/// Lines = ((row height + spacing) × games + top offset) / one middle-tile height, truncated,
	/// at least 1. Example: 146, 10, 2 games, offset 120 and a 100-unit tile give 432 / 100 = 4.
	/// </summary>
	public void SetTheirTurnSectionHeight()
	{
		int tempLines = (int)(((rowHeight + rowSpacing) * numberGamesTheirTurn + topSectionOffset)/(taskMgrScript.paperMiddle.height*TaskManagerScript.uiScaleFactor.y));
		tempLines = Mathf.Max(tempLines, 1);
		backgroundPaper[2].ReSize(taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom,
			tempLines);
	}
	
	public  void SetPreviousGamesSectionHeight()
	{
		// Same formula with the taller history rows and no top offset; 0 games still give 1 line.
		int tempLines = (int)((historyRowHeight + rowSpacing) * numberPreviousGames/(taskMgrScript.paperMiddle.height*TaskManagerScript.uiScaleFactor.y));
		tempLines = Mathf.Max(tempLines, 1);
		backgroundPaper[3].ReSize(taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom,
			tempLines);
	}
	
	public  void SetMyTurnSectionHeight()
	{
		// Adds one row height when a random search is running, making room for the search row.
		float totalLineHeight = (rowHeight + rowSpacing) * numberGamesMyTurn + topSectionOffset;
		
		if(onlineMgrScript.GetFindRandomOpponentInProgress())
		    totalLineHeight += rowHeight;
	
		int tempLines = (int)(totalLineHeight/(taskMgrScript.paperMiddle.height*TaskManagerScript.uiScaleFactor.y));
		tempLines = Mathf.Max(tempLines, 1);
		backgroundPaper[1].ReSize(taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom,
			tempLines);
	}
	
	/// <summary>
	/// Computes the scroll height from the enabled sections and keeps it at least the screen
	/// height.
	/// </summary>
	public  void SetLobbyScreenSize()
	{
		float heightOfScreen = 0f;
		
		// The starting height matches the first y used by ComputeLobbyItemsFinalPositions.
		if(onlineMgrScript.GetUserNumberActiveGames() < 1 && !onlineMgrScript.GetFindRandomOpponentInProgress())
		    heightOfScreen += newGameArrorwObject.m_position.y + newGameArrorwObject.m_position.height + sectionSpacing;
		else
			heightOfScreen += userDetailsTextObject.m_position.y + 2 * sectionSpacing;
		
		if(backgroundPaper[1].m_enabled)
		    heightOfScreen += backgroundPaper[1].m_totalHeight + sectionSpacing;

		if(backgroundPaper[2].m_enabled)
	        heightOfScreen += backgroundPaper[2].m_totalHeight + sectionSpacing;
		
		if(backgroundPaper[3].m_enabled)
	        heightOfScreen += backgroundPaper[3].m_totalHeight + sectionSpacing;

		if(numberGamesMyTurn <= 0 && numberGamesTheirTurn <= 0)
		    heightOfScreen += sectionSpacing;//add a little extra room on first creation in case we end up with no games in list.
		heightOfScreen += 2*sectionSpacing;

	    // The collection's position offset is subtracted before comparing with the screen height.
	    lobbyScreenCollection.SetSize(new Rect(0, 0, Screen.width, Mathf.Max(heightOfScreen - lobbyScreenCollection.m_positionOffset.y, Screen.height)));
	}
	
	/// <summary>
	/// Moves a finished your-turn game to the top of history with a result message; nothing happens
	/// if the ID is not among used slots.
	/// </summary>
	public  void MoveGameFromMyTurnToPreviousGame(int gameID, string message)
	{
		int i;
		
		for(i = 0; i < numberGamesMyTurn; i++)
	    {
	    	if (myTurnGames[i].m_gameID == gameID)
				break;
	    }
		
		if(i < numberGamesMyTurn)
		{
			//we want oldest on top
			int j;
			int k;
			
			// History shifts down by one slot, dropping the last entry when full.
			for(j = onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES - 1; j > 0; j--)
				previousGames[j].Copy(previousGames[j-1]);
			
			previousGames[0].Copy(myTurnGames[i]);
			
			previousGames[0].m_winnerMessage.SetText(message);
		    previousGames[0].m_winnerMessage.SetEnabled(true);
		
		    if(numberPreviousGames < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES)
		        numberPreviousGames++;

		    // Later your-turn rows shift up to close the gap, and the freed last slot is disabled.
		    for(k = i; k < numberGamesMyTurn - 1; k++)
		        myTurnGames[k].Copy(myTurnGames[k+1]);
			
		    numberGamesMyTurn--;
		    myTurnGames[numberGamesMyTurn].SetGameEnable(false, false, false);
			
			// When the section empties while waiting in edit mode, edit mode is cancelled before
			// the section is hidden.
			if(numberGamesMyTurn <= 0)
			{
				if(lobbyInteractionState == LobbyState.EDIT_MY_TURN_WAITING_CANCEL)
				    ToggleMyTurnEditActionButton();
			
			    HideMyTurnGamesSection();
		    }
			
			SetMyTurnSectionHeight();
			SetPreviousGamesSectionHeight();
			backgroundPaper[3].SetEnabled(true);
			headerSticker[3].SetEnabled(true);
		
		    SetLobbyScreenSize();
		    ComputeLobbyItemsFinalPositions();
		}
	}
	
	/// <summary>
	/// Their-turn counterpart of the your-turn move, with the same shift, copy and gap-closing
	/// steps.
	/// </summary>
	public  void MoveGameFromTheirTurnToPreviousGame(int gameID, string message)
	{
		int i;
		
		for(i = 0; i < numberGamesTheirTurn; i++)
	    {
	    	if (theirTurnGames[i].m_gameID == gameID)
				break;
	    }
		
		if(i < numberGamesTheirTurn)
		{
			//we want oldest on top
		    int j;
			int k;
			
			for(j = onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES - 1; j > 0; j--)
				previousGames[j].Copy(previousGames[j-1]);

			previousGames[0].Copy(theirTurnGames[i]);
			
			previousGames[0].m_winnerMessage.SetText(message);
		    previousGames[0].m_winnerMessage.SetEnabled(true);
			
		    if(numberPreviousGames < onlineMgrScript.MAX_ACTIVE_ONLINE_GAMES)
		        numberPreviousGames++;

		    for(k = i; k < numberGamesTheirTurn - 1; k++)
		        theirTurnGames[k].Copy(theirTurnGames[k+1]);
			
		    numberGamesTheirTurn--;
		    theirTurnGames[numberGamesTheirTurn].SetGameEnable(false, false, false);
			
			if(numberGamesTheirTurn <= 0)
			{
				if(lobbyInteractionState == LobbyState.EDIT_THEIR_TURN_WAITING_CANCEL)
				    ToggleTheirTurnEditActionButton();
			
			    HideTheirTurnGamesSection();
		    }
			
			SetTheirTurnSectionHeight();		
			SetPreviousGamesSectionHeight();
			backgroundPaper[3].SetEnabled(true);
			headerSticker[3].SetEnabled(true);
			
		    SetLobbyScreenSize();
		    ComputeLobbyItemsFinalPositions();
		}
	}
	
	/// <summary>
	/// Hides the their-turn sheet, sticker and edit button. If your-turn games exist, a their-turn
	/// edit state is dropped and the your-turn edit button returns.
	/// </summary>
	public  void HideTheirTurnGamesSection()
	{
		backgroundPaper[2].SetEnabled(false);
		headerSticker[2].SetEnabled(false);
			
		theirTurnEditActionButton.SetEnabled(false);
			
		if(numberGamesMyTurn > 0)
		{
			if(lobbyInteractionState == LobbyState.EDIT_THEIR_TURN || lobbyInteractionState == LobbyState.EDIT_THEIR_TURN_WAITING_CANCEL)
				lobbyInteractionState = LobbyState.NONE;
				
			myTurnEditActionButton.SetEnabled(true);
		}
		
		ComputeLobbyItemsFinalPositions();	
	}
	
	/// <summary>
	/// Disables the your-turn edit button and may hand edit permission to the their-turn section.
	/// </summary>
	public  void HideMyTurnGamesSection()
	{
		myTurnEditActionButton.SetEnabled(false);
			
		if(numberGamesTheirTurn > 0)
		{
			if(lobbyInteractionState == LobbyState.EDIT_MY_TURN || lobbyInteractionState == LobbyState.EDIT_MY_TURN_WAITING_CANCEL)
				lobbyInteractionState = LobbyState.NONE;
				
			theirTurnEditActionButton.SetEnabled(true);
		}

		// The sheet stays visible while the random-search row needs it.
		if(!randomGameSearch.GetGameEnable())
		{
			backgroundPaper[1].SetEnabled(false);
			headerSticker[1].SetEnabled(false);
			ComputeLobbyItemsFinalPositions();
		}
	}
    
    /// <summary>
    /// Resolves the menu's popup each frame. Button checks run first; then, on release only,
    /// dismissals by message type, followed by generic OK and yes/no handling.
    /// </summary>
    public  void UpdatePopupMessagesInteractions()
    {
		int i;
		
	    if(!parentScript.GetDisplayPopup())
		    return;

		// A selection popup is checked every frame, not only on release.
		if(parentScript.GetPopupType() == PopupType.SELECTION)
        {
	        HandleSearchResultOpponentSelection();
	    }
        else if(parentScript.GetPopupType() == PopupType.YES_NO)
		{
		    parentScript.CheckPopupYesClicked(uiInput);
		    parentScript.CheckPopupNoClicked(uiInput);
		}
		else if(parentScript.GetPopupType() == PopupType.OKAY)
			parentScript.CheckPopupOKClicked(uiInput);


        if(uiInput.m_released)
		{
			// The random-request notice closes on a release once its duration value is below 20,
			// or when OK is clicked.
			if(parentScript.GetPopupMessageType() == PopupMessageType.RANDOM_GAME_REQUEST)           
            {
				if(parentScript.GetDisplayPopupDuration() < 20f || parentScript.CheckPopupOKClicked(uiInput))
            	    parentScript.ClosePopup();
            }
            else if(parentScript.GetPopupMessageType() == PopupMessageType.FAILED_EMAIL_INVITATION)
            {
            	if(parentScript.CheckPopupOKClicked(uiInput))
                	parentScript.ClosePopup();
            }
            else if(parentScript.GetPopupMessageType() == PopupMessageType.MAX_NUMBER_GAMES_REACHED)
            {
				if(parentScript.CheckPopupOKClicked(uiInput))
				    parentScript.ClosePopup();
            }
            else if(parentScript.GetPopupMessageType() == PopupMessageType.CHOOSE_OPPONENT_FROM_SEARCH)
            {
            	HandleSearchResultOpponentSelection();
			}
			else if(parentScript.GetPopupMessageType() == PopupMessageType.REMATCH_REMINDER)
		    {
		    	if(parentScript.CheckPopupOKClicked(uiInput))
                {
					ProfileManager.SetRemindedAboutRematch(true);
                    parentScript.ClosePopup();
                }
		    }
		    else if(parentScript.GetPopupMessageType() == PopupMessageType.ADDED_FRIEND || parentScript.GetPopupMessageType() == PopupMessageType.RESIGNED_GAME)
		    {
		    	if(parentScript.CheckPopupOKClicked(uiInput))
					parentScript.ClosePopup();
		    }
			else if(parentScript.GetPopupMessageType() == PopupMessageType.RANDOM_GAME_FOUND ||
			        parentScript.GetPopupMessageType() == PopupMessageType.RESIGNED_GAME ||
					parentScript.GetPopupMessageType() == PopupMessageType.PUSH_NOTIFICATION_GAME_DECLINED ||
					parentScript.GetPopupMessageType() == PopupMessageType.PUSH_NOTIFICATION_NUDGE_OPPONENT )
			{	
				if(parentScript.CheckPopupOKClicked(uiInput))
					parentScript.ClosePopup();
			}
			
			
			
            // Generic OK: connection-failed and maintenance popups also leave the lobby for the
            // main menu; any other OK popup just closes.
            if(parentScript.GetPopupType() == PopupType.OKAY)
			{
				if(parentScript.CheckPopupOKClicked(uiInput))
				{
					if(parentScript.GetPopupMessageType() == PopupMessageType.CONNECTION_FAILED ||
					    parentScript.GetPopupMessageType() == PopupMessageType.SERVER_DOWN_MAINTENANCE)
					{
						parentScript.ClosePopup();
					    EndScene();
					    parentScript.NavigateBackToMainMenuUI();
					}
					else
						parentScript.ClosePopup();
				}
			}
			else if(parentScript.GetPopupType() == PopupType.YES_NO)
			{
				// Stored so UpdateProcessNotifications can close challenge and won-game popups
				// once they are answered.
				yesButtonClicked = parentScript.CheckPopupYesClicked(uiInput);
		        noButtonClicked = parentScript.CheckPopupNoClicked(uiInput);
				
				if(yesButtonClicked)
		    	{
					// Input is reset before acting so the same release cannot answer the next
					// popup.
					uiInput.Reset();
					
				    parentScript.CheckPopupYesClicked(uiInput);
				    
					// Yes on a won game replaces the popup with a loading notice and resumes that
					// game if it is in the your-turn list.
					if(parentScript.GetPopupMessageType() == PopupMessageType.WON_GAME)
					{
						parentScript.DefinePopup( PopupMessageType.LOADING_GAME, null, PopupType.NOTICE, PopupSize.SMALL );
						
					    for(i=0; i < numberGamesMyTurn; i++)
			    		{
							if(myTurnGames[i].m_gameID == processingGameID)
							{
				    	        onlineMgrScript.StartCoroutine_Auto(onlineMgrScript.ResumeGame(myTurnGames[i].m_gameID, onlineMgrScript.GetGameIsNewRandom(OnlineGameType.MY_TURN, i), false));
							    break;
							}
			    		}
					}
					else if(parentScript.GetPopupMessageType() == PopupMessageType.CONFIRM_PUSH_NOTIFICATION_NUDGE_OPPONENT)
					{
						parentScript.ClosePopup();
						NudgeOpponent(processingGameID);
					}
					else if(parentScript.GetPopupMessageType() == PopupMessageType.CONFIRM_RESIGN_GAME)
					{
						parentScript.ClosePopup();
						ResignFromGame(processingGameID);
					}
					else if(parentScript.GetPopupMessageType() == PopupMessageType.NEW_GAME_CHALLENGE)
					{
					    // The challenge popup stays open here; UpdateProcessNotifications closes
					    // it once the manager reports the challenge handled.
					    AcceptNewChallenge(processingGameID);
					}
			        else if(parentScript.GetPopupMessageType() == PopupMessageType.CONFIRM_SEND_INVITATION)
			        {
			    	    SendInvitationToJengaEmail();
			        }
					else if(parentScript.GetPopupMessageType() == PopupMessageType.FILL_USER_EMAIL)
					{
						// Yes to the email prompt grants 25 currency and opens account settings.
						ProfileManager.SetCurrency( ProfileManager.GetCurrency() + 25 );
						EndScene();
						parentScript.NavigateToUIStage(UIStage.GameOptions_AccountSetting);
					}
					else if(parentScript.GetPopupMessageType() == PopupMessageType.APPLICATION_OUTDATED)
					{
						parentScript.ClosePopup();
					    EndScene();
					    parentScript.NavigateBackToMainMenuUI();
						SysInfoLibPlugin.SI_GoToAppPurchaseLink();
					}
					
		    	}
		    	else if(noButtonClicked)
		    	{
		    		uiInput.Reset();
				    parentScript.CheckPopupNoClicked(uiInput);
					
					// No on a won game ends it without replay, and No on a challenge declines it;
					// APPLICATION_OUTDATED returns to the main menu and other popups close.
					if(parentScript.GetPopupMessageType() == PopupMessageType.WON_GAME)
					    onlineMgrScript.EndGameWithoutViewingFinalMove(processingGameID);
					else if(parentScript.GetPopupMessageType() == PopupMessageType.NEW_GAME_CHALLENGE)
				    {
					    DeclineNewChallenge(processingGameID);
				    }
					else if(parentScript.GetPopupMessageType() == PopupMessageType.APPLICATION_OUTDATED)
					{
						parentScript.ClosePopup();
					    EndScene();
					    parentScript.NavigateBackToMainMenuUI();
					}
					else
		    	        parentScript.ClosePopup();
		        }
			}
			
			uiInput.Reset();
		}
    }
	
	/// <summary>
	/// Opens the native mail composer with an invitation addressed to opponentSearchString, or
	/// shows a failure popup when mail is unavailable.
	/// </summary>
	public void SendInvitationToJengaEmail()
	{
		string message = null;
		string subject = null;
		
		if(taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_MAC)
		{
			subject = "Invitation%20To%20Play%20Jenga";
			message = "My%20username%20is%20" + WWW.EscapeURL(ProfileManager.GetOnlineUserName_Display() ) + ".%20Just%20download%20Jenga%20from%20the%20App%20Store%2C%20and%20we%20can%20play%20online%20together!%0A%0ADownload%20Jenga%20Now%3A%0Ahttp%3A%2F%2Fredirect.example%2Frd.php%3Fr%3Djenga_iphone";
		}
		else if(taskMgrScript.UIScreenSize == ScreenSize.GAME_SCREEN_OTHER)
		{
			subject = "Invitation%20To%20Play%20Jenga";
			message = "My%20username%20is%20" + WWW.EscapeURL(ProfileManager.GetOnlineUserName_Display() ) + ".%20Just%20download%20Jenga%20from%20the%20App%20Store%2C%20and%20we%20can%20play%20online%20together!%0A%0ADownload%20Jenga%20Now%3A%0Ahttp%3A%2F%2Fredirect.example%2Frd.php%3Fr%3Djenga_iphone";
		}
		else
		{	
			subject = "Invitation To Play Jenga";
			message = "<html><body>" + "<p>My username is " + ProfileManager.GetOnlineUserName_Display() + ". Just download Jenga from the App Store, and we can play online together!" + "<p>Download Jenga Now: " + "<p><a href=\"http://redirect.example/rd.php?r=jenga_iphone\"><img src=\"http://assets.example/crosssell_iphone_data/jenga_appstore_comboicon.png\"></a>" + "</body></html>";
		}
		
		// Both checks must be non-zero; the composer's result is then polled by
		// UpdateProcessEmailClientOpened.
		if(CLLibPlugin.CL_IsComposeMailSupported() != 0 && CLLibPlugin.CL_CanComposeMail() != 0)
		{
		    CLLibPlugin.CL_TriggerComposeMail(opponentSearchString, null, null, subject, message, true, null, null, null);
		    emailClientOpen = true;
		}
		else
            parentScript.DefinePopup( PopupMessageType.FAILED_EMAIL_INVITATION, null, PopupType.OKAY, PopupSize.SMALL );
	}
	
	//---------------------------
	public void OnlineDataUpdateCompletedCallback()
	{
		// Called when a data update finishes: stores the active game count and rebuilds the lobby.
		if(activeGamesCount != onlineMgrScript.GetUserNumberActiveGames())
			activeGamesCount = onlineMgrScript.GetUserNumberActiveGames();
		
		UpdateLobbyGames();
	}
	
	/// <summary>
	/// After ResumeGame: an opponent resignation shows a popup named from processingGameID and
	/// clears the loaded game. With no error, the game opens; other errors do nothing here.
	/// </summary>
	public void OnlineResumeGameCompletedCallback()
	{		
		if(onlineMgrScript.GetGameWasResigned())
		{
			string tempStr = onlineMgrScript.GetOpponentDisplayNameFromGameID(processingGameID) + "\nhas resigned.";
			
			parentScript.DefinePopup(PopupMessageType.OPPONENT_RESIGNED_GAME, tempStr, PopupType.OKAY, PopupSize.SMALL );
			onlineMgrScript.ClearLoadedGameInformation();
		}
		else if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.None)
		{
			parentScript.NavigateToUIStage(UIStage.Idle);
			onlineMgrScript.SetState(OnlineMgrState.ResumeGame);
		}
	}
	
	/// <summary>
	/// After checking that a user exists: found starts the tutorial scene and logs a rematch stat
	/// when it came from history; not found offers an invitation; a full opponent shows the slot
	/// popup.
	/// </summary>
	public void OnlineConfirmUserExistCallback(bool userFound)
	{		
		string tempStr = null;
		
		if(userFound && onlineMgrScript.GetError() == OnlineMgrErrorCodes.None)
		{
			// HISTORY_REPLAY is set only by the history play button.
			if(clickedButton == LobbyButtonIDs.HISTORY_REPLAY)
				StatLog.LogStat(EStatItem.CREATE_REMATCH_GAME, 0);
			
			parentScript.NavigateToUIStage(UIStage.Idle);
		    taskMgrScript.ResetRecentlyUnlockedItem();
		    taskMgrScript.StartCoroutine_Auto(taskMgrScript.StartTutorialScene());
		}
		else if(!userFound && onlineMgrScript.GetError() == OnlineMgrErrorCodes.None)
		{
			tempStr = onlineMgrScript.GetCurrentGameOpponentDisplayName() + " has not played Jenga Online.\nDo you want invite them to play against you?";
			parentScript.DefinePopup(PopupMessageType.CONFIRM_SEND_INVITATION, tempStr, PopupType.YES_NO, PopupSize.MEDIUM );
		}
		else if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.UserMaxNumberGamesReached)
		{
		    tempStr = onlineMgrScript.GetCurrentGameOpponentDisplayName() + " has no more free game slots.";
		    
		    parentScript.DefinePopup(PopupMessageType.MAX_NUMBER_GAMES_REACHED, tempStr, PopupType.OKAY, PopupSize.SMALL );
		    onlineMgrScript.ClearError();
		}
	}
	
	/// <summary>
	/// Handles a named search result; clickedButton is cleared in every case.
	/// </summary>
	public void OnlineFindSpecifiedOpponentCallback(bool opponentFound)
	{		
		string tempStr = null;
		
		// Clearing the pending button means later release handling cannot act on the finished
		// search.
		clickedButton = LobbyButtonIDs.NUMBER_ID;
		
		if(opponentFound && onlineMgrScript.GetError() == OnlineMgrErrorCodes.None)
		{
			//if first search
			if(parentScript.GetPopupMessageType() != PopupMessageType.CHOOSE_OPPONENT_FROM_SEARCH)
			{
				// On a first search, result 0 is chosen and a success notice shown, and the delay
				// flag lets the popup handler call HandleManualSearchSuccessful, which may still
				// open a selection when more users were found.
				onlineMgrScript.StartGameAgainstSearchResultOpponent(0);
				tempStr = "Success! Starting game with\n" + onlineMgrScript.GetCurrentGameOpponentDisplayName();
			    parentScript.DefinePopup(PopupMessageType.SUCCESS_OPPONENT_FOUND, tempStr, PopupType.NOTICE, PopupSize.SMALL );
				delayStartingGameUntilReady = true;
			}
		}
		else if(!opponentFound && onlineMgrScript.GetError() == OnlineMgrErrorCodes.AccountDoesNotExist)
		{
			// An unknown account closes the new-game popup and offers to invite the typed name.
			newGamePopupOpen = false;
			tempStr = "It looks like " + opponentSearchString + " has not played Jenga Online yet.\nInvite them?";
			parentScript.DefinePopup(PopupMessageType.CONFIRM_SEND_INVITATION, tempStr, PopupType.YES_NO, PopupSize.MEDIUM );
		}
		else if(!opponentFound && onlineMgrScript.GetError() == OnlineMgrErrorCodes.CanNotPlayYourself)
		{
			parentScript.DefinePopup(PopupMessageType.CAN_NOT_PLAY_YOURSELF, null, PopupType.OKAY, PopupSize.SMALL );
			onlineMgrScript.ClearError();
		}
		else if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.UserMaxNumberGamesReached)
		{
		    tempStr = onlineMgrScript.GetCurrentGameOpponentDisplayName() + " has no more free game slots.";
		    
		    parentScript.DefinePopup(PopupMessageType.MAX_NUMBER_GAMES_REACHED, tempStr, PopupType.OKAY, PopupSize.SMALL );
		    onlineMgrScript.ClearError();
		}
	}
	
	/// <summary>
	/// Handles a random search result: success shows the opponent and closes the new-game popup,
	/// while no match or no opponent closes the notice.
	/// </summary>
	public void OnlineFindRandomOpponentCallback(bool opponentFound)
	{		
		string tempStr = null;
		
		clickedButton = LobbyButtonIDs.NUMBER_ID;
		
		if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.None)
		{
			if(opponentFound)
			{
				tempStr = "Success! You're playing against\n" + onlineMgrScript.GetCurrentGameOpponentDisplayName() + "!";
				parentScript.DefinePopup(PopupMessageType.RANDOM_GAME_FOUND, tempStr, PopupType.OKAY, PopupSize.SMALL );
			    newGamePopupOpen = false;
			}
			else
			{
				newGamePopupOpen = false;
			    parentScript.ClosePopup();
			}
		}
		else if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.RandomMatchNotFound)
		{
			newGamePopupOpen = false;
			parentScript.ClosePopup();
		}
		else if(onlineMgrScript.GetError() == OnlineMgrErrorCodes.UserMaxNumberGamesReached)
		{
		    tempStr = onlineMgrScript.GetCurrentGameOpponentDisplayName() + " has no more free game slots.";
		    
		    parentScript.DefinePopup(PopupMessageType.MAX_NUMBER_GAMES_REACHED, tempStr, PopupType.OKAY, PopupSize.SMALL );
		    onlineMgrScript.ClearError();
		}
		
		// Always rebuilds the lobby so the random-search row and New Game pulse match the
		// manager's state.
		UpdateLobbyGames();
	}
	
}
