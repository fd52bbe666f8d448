using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The online game's client, on "ApplicationController". It keeps the player's account, the three
/// game lists and the pending notifications from the game server, runs the requests one frame
/// later in coroutines, turns failures into error codes and reports back to the live lobby.
/// </summary>
public class OnlineMultiplayerManagerScript : MonoBehaviour
{
	public int MAX_ACTIVE_ONLINE_GAMES = 5;

	public TaskManagerScript taskMgrScript;
	public OnlineMgrState state;
	public OnlineMgrErrorCodes error;
	/// <summary>
	/// The lobby then shows the data it has and does not refresh on entry.
	/// </summary>
	public bool refreshOnlyOnPush;
	public bool updatingGames;
	/// <summary>
	/// Blank until the server has answered.
	/// </summary>
	public GameServer.Account user = new GameServer.Account();
	public Dictionary<int, GameServer.Account> opponents = new Dictionary<int, GameServer.Account>();
	/// <summary>
	/// The games by OnlineGameType; finished games newest first.
	/// </summary>
	public List<GameServer.Game>[] games = { new List<GameServer.Game>(), new List<GameServer.Game>(), new List<GameServer.Game>() };
	public List<GameServer.Account> usersFound = new List<GameServer.Account>();
	public List<PushStackEntry> pendingNotifications = new List<PushStackEntry>();
	public int autoChallengeOpponent;
	public int opponentID;
	public string opponentEmail = string.Empty;
	public string currentGameOpponentName = string.Empty;
	public bool findRandomOpponentInProgress;
	public bool autoCreateGameForNewUser;
	public bool newChallengeProcessed;
	public int loadedGameID;
	public bool loadedGameIsNewRandom;
	public bool gameWasResigned;

	public void Awake()
	{
		taskMgrScript = (TaskManagerScript)GetComponent(typeof(TaskManagerScript));
	}

	public bool ShouldRefreshOnlyOnPush() { return refreshOnlyOnPush; }
	public bool IsUpdatingGames() { return updatingGames; }
	public OnlineMgrErrorCodes GetError() { return error; }
	public void ClearError() { error = OnlineMgrErrorCodes.None; }
	public int GetAutoChallengeOpponent() { return autoChallengeOpponent; }
	public void SetAutoChallengeOpponent(int id) { autoChallengeOpponent = id; }
	public void SetOpponentEmail(string email) { opponentEmail = email; }
	public void SetOpponentID(int id) { opponentID = id; }
	public bool GetFindRandomOpponentInProgress() { return findRandomOpponentInProgress; }
	public bool GetAutoCreateGameForNewUser() { return autoCreateGameForNewUser; }
	public void SetAutoCreateGameForNewUser(bool autoCreate) { autoCreateGameForNewUser = autoCreate; }
	public int GetNumberUsersFound() { return usersFound.Count; }
	public string GetUserFoundDisplayName(int i) { return usersFound[i].m_name; }
	public string GetCurrentGameOpponentDisplayName() { return currentGameOpponentName; }
	public bool GetNewChallengeProcessed() { return newChallengeProcessed; }
	public void ClearNewChallengeProcessed() { newChallengeProcessed = false; }
	public bool GetGameWasResigned() { return gameWasResigned; }
	public void ResetMode() { state = OnlineMgrState.None; }

	public int GetUserUniqueID() { return user.m_id; }
	public string GetUserRank() { return user.m_rank; }
	public int GetUserRankValue() { return user.m_level; }
	public int GetUserXP() { return user.m_xp; }
	public int GetUserPrevRankXP() { return user.m_prevXP; }
	public int GetUserNextRankXP() { return user.m_nextXP; }
	public int GetUserWins() { return user.m_wins; }
	public int GetUserLosses() { return user.m_losses; }

	public int GetNumberGamesWaitingMyTurn() { return games[(int)OnlineGameType.MY_TURN].Count; }
	public int GetNumberGamesWaitingTheirTurn() { return games[(int)OnlineGameType.THEIR_TURN].Count; }
	public int GetNumberPreviousGames() { return games[(int)OnlineGameType.PREVIOUS].Count; }
	public int GetUserNumberActiveGames() { return GetNumberGamesWaitingMyTurn() + GetNumberGamesWaitingTheirTurn(); }

	public int GetGameID(OnlineGameType type, int i) { return games[(int)type][i].m_id; }
	public int GetOpponentID(OnlineGameType type, int i) { return OpponentOf(games[(int)type][i]).m_id; }
	public string GetGameOpponentDisplayName(OnlineGameType type, int i) { return OpponentOf(games[(int)type][i]).m_name; }
	public int GetGameTowerHeight(OnlineGameType type, int i) { return games[(int)type][i].m_height; }
	public int GetGameWinnerID(OnlineGameType type, int i) { return games[(int)type][i].m_winner; }
	public int GetOpponentWins(OnlineGameType type, int i) { return OpponentOf(games[(int)type][i]).m_wins; }
	public int GetOpponentLosses(OnlineGameType type, int i) { return OpponentOf(games[(int)type][i]).m_losses; }
	public string GetOpponentRank(OnlineGameType type, int i) { return OpponentOf(games[(int)type][i]).m_rank; }
	public int GetOpponentRankValue(OnlineGameType type, int i) { return OpponentOf(games[(int)type][i]).m_level; }
	public bool GetGameIsNewRandom(OnlineGameType type, int i) { return games[(int)type][i].m_random; }

	/// <summary>
	/// A challenge the player has not accepted yet.
	/// </summary>
	public bool GetGameIsNewChallenge(OnlineGameType type, int i)
	{
		return games[(int)type][i].m_challenge && games[(int)type][i].m_user2 == GetUserUniqueID();
	}

	/// <summary>
	/// The player is the game's user 2 and has not been told of it.
	/// </summary>
	public bool GetUserTwoNeedsNotification(OnlineGameType type, int i)
	{
		return games[(int)type][i].m_notify && games[(int)type][i].m_user2 == GetUserUniqueID();
	}

	public string GetGameDurationString(OnlineGameType type, int i)
	{
		int days = games[(int)type][i].m_days;
		return (days == 0) ? "today" : ((days == 1) ? "1 day" : days + " days");
	}

	/// <summary>
	/// -1 when no list holds the game.
	/// </summary>
	public int GetOpponentIDFromGameID(int gameID)
	{
		GameServer.Game game = FindGame(gameID);
		return (game != null) ? OpponentOf(game).m_id : -1;
	}

	public string GetOpponentDisplayNameFromGameID(int gameID)
	{
		GameServer.Game game = FindGame(gameID);
		return (game != null) ? OpponentOf(game).m_name : string.Empty;
	}

	/// <summary>
	/// The opponent of the newest finished game.
	/// </summary>
	public string GetLastGameOpponentDisplayName()
	{
		return (GetNumberPreviousGames() > 0) ? GetGameOpponentDisplayName(OnlineGameType.PREVIOUS, 0) : string.Empty;
	}

	public int GetNumberPendingNotifications() { return pendingNotifications.Count; }
	public PushStackEntry GetPendingPushNotification() { return pendingNotifications[0]; }
	public void PopPendingPushNotification() { pendingNotifications.RemoveAt(0); }

	public void ForceGameRefresh()
	{
		StartCoroutine_Auto(Request(() => new GameServer.Reply(), OnDataUpdated));
	}

	public IEnumerator AcceptGame(int gameID)
	{
		return Request(() => GameServer.instance.Accept(gameID, GetUserUniqueID()), () => newChallengeProcessed = true);
	}

	public IEnumerator DeclineGame(int gameID)
	{
		return Request(() => GameServer.instance.Decline(gameID, GetUserUniqueID()), () => newChallengeProcessed = true);
	}

	public IEnumerator ResignGame(int gameID)
	{
		return Request(() => GameServer.instance.Resign(gameID, GetUserUniqueID()), OnDataUpdated);
	}

	public void NudgeOpponent(int gameID)
	{
		StartCoroutine_Auto(Request(() => GameServer.instance.Nudge(gameID, GetUserUniqueID()), OnDataUpdated));
	}

	public void EndGameWithoutViewingFinalMove(int gameID)
	{
		StartCoroutine_Auto(Request(() => GameServer.instance.MarkWonGameSeen(gameID, GetUserUniqueID()), OnDataUpdated));
	}

	/// <summary>
	/// Loads the game to play on, and whether the opponent has resigned it meanwhile.
	/// </summary>
	public IEnumerator ResumeGame(int gameID, bool isNewRandom, bool viewFinalMove)
	{
		yield return null;
		GameServer.Reply reply = GameServer.instance.LoadGame(gameID, GetUserUniqueID());
		if(Succeeded(reply) && reply.m_game != null)
		{
			loadedGameID = gameID;
			loadedGameIsNewRandom = isNewRandom;
			gameWasResigned = reply.m_game.m_resigned && reply.m_game.m_winner == GetUserUniqueID();
		}
		GUIOnlineLobbyScript lobby = GetLobby();
		if(lobby)
			lobby.OnlineResumeGameCompletedCallback();
	}

	public void ClearLoadedGameInformation()
	{
		loadedGameID = 0;
		loadedGameIsNewRandom = false;
		gameWasResigned = false;
	}

	/// <summary>
	/// Finds the users with that name or e-mail, other than the player. None is AccountDoesNotExist
	/// (or CanNotPlayYourself when the player was the one found); a single one without a free slot
	/// is UserMaxNumberGamesReached.
	/// </summary>
	public IEnumerator FindSpecifiedOpponent(string nameOrEmail)
	{
		yield return null;
		GameServer.Reply reply = GameServer.instance.FindUsers(nameOrEmail);
		bool found = false;
		if(Succeeded(reply))
		{
			usersFound = reply.m_users.FindAll(account => account.m_id != GetUserUniqueID());
			if(usersFound.Count == 0)
				error = (reply.m_users.Count > 0) ? OnlineMgrErrorCodes.CanNotPlayYourself : OnlineMgrErrorCodes.AccountDoesNotExist;
			else if(usersFound.Count == 1 && !usersFound[0].m_hasFreeSlot)
			{
				currentGameOpponentName = usersFound[0].m_name;
				error = OnlineMgrErrorCodes.UserMaxNumberGamesReached;
			}
			else
				found = true;
		}
		GUIOnlineLobbyScript lobby = GetLobby();
		if(lobby)
			lobby.OnlineFindSpecifiedOpponentCallback(found);
	}

	/// <summary>
	/// Makes the i-th user found the opponent; UserMaxNumberGamesReached when they have no free slot.
	/// </summary>
	public void StartGameAgainstSearchResultOpponent(int i)
	{
		opponentID = usersFound[i].m_id;
		currentGameOpponentName = usersFound[i].m_name;
		if(!usersFound[i].m_hasFreeSlot)
			error = OnlineMgrErrorCodes.UserMaxNumberGamesReached;
	}

	/// <summary>
	/// Checks that the user exists and has a free slot, and creates the game against them.
	/// </summary>
	public void StartGameAgainstUser(int id)
	{
		opponentID = id;
		GameServer.Game game = games[(int)OnlineGameType.PREVIOUS].Find(previous => OpponentOf(previous).m_id == id);
		currentGameOpponentName = (game != null) ? OpponentOf(game).m_name : opponentEmail;
		StartCoroutine_Auto(ConfirmUserAndCreateGame());
	}

	/// <summary>
	/// Looks for a random opponent, or starts a game against the chosen one, or plays the loaded
	/// game.
	/// </summary>
	public void SetState(OnlineMgrState newState)
	{
		state = newState;
		if(state == OnlineMgrState.FindRandomOpponent)
			StartCoroutine_Auto(FindRandomOpponent());
		else if(state == OnlineMgrState.StartNewAgainstUser)
			StartCoroutine_Auto(CreateGameAndPlay());
		else if(state == OnlineMgrState.ResumeGame)
			taskMgrScript.StartCoroutine_Auto(taskMgrScript.StartTutorialScene());
	}

	IEnumerator FindRandomOpponent()
	{
		findRandomOpponentInProgress = true;
		yield return null;
		GameServer.Reply reply = GameServer.instance.JoinRandom(GetUserUniqueID());
		bool found = false;
		if(Succeeded(reply))
		{
			if(reply.m_error == GameServer.NOT_FOUND)
				error = OnlineMgrErrorCodes.RandomMatchNotFound;
			found = (reply.m_game != null);
			if(found)
				currentGameOpponentName = reply.m_account.m_name;
			LoadUserData();
		}
		else
			findRandomOpponentInProgress = false;
		GUIOnlineLobbyScript lobby = GetLobby();
		if(lobby)
			lobby.OnlineFindRandomOpponentCallback(found);
	}

	IEnumerator ConfirmUserAndCreateGame()
	{
		yield return null;
		GameServer.Reply reply = GameServer.instance.GetUser(opponentID);
		bool found = false;
		if(Succeeded(reply) && reply.m_account != null)
		{
			currentGameOpponentName = reply.m_account.m_name;
			if(!reply.m_account.m_hasFreeSlot)
				error = OnlineMgrErrorCodes.UserMaxNumberGamesReached;
			else
				found = Succeeded(GameServer.instance.CreateGame(GetUserUniqueID(), opponentID));
		}
		GUIOnlineLobbyScript lobby = GetLobby();
		if(lobby)
			lobby.OnlineConfirmUserExistCallback(found);
	}

	IEnumerator CreateGameAndPlay()
	{
		yield return null;
		if(Succeeded(GameServer.instance.CreateGame(GetUserUniqueID(), opponentID)))
			taskMgrScript.StartCoroutine_Auto(taskMgrScript.StartTutorialScene());
	}

	/// <summary>
	/// Sends a request a frame later and then reloads the player's data; done runs when it ends.
	/// IsUpdatingGames is true meanwhile.
	/// </summary>
	IEnumerator Request(Func<GameServer.Reply> request, Action done)
	{
		updatingGames = true;
		yield return null;
		if(Succeeded(request()))
			LoadUserData();
		updatingGames = false;
		done();
	}

	void OnDataUpdated()
	{
		GUIOnlineLobbyScript lobby = GetLobby();
		if(lobby)
			lobby.OnlineDataUpdateCompletedCallback();
	}

	/// <summary>
	/// Keeps the player's account, games, opponents and new notifications from the server.
	/// </summary>
	void LoadUserData()
	{
		GameServer.Reply reply = GameServer.instance.GetUserData(ProfileManager.GetOnlineUserName_Display());
		if(!Succeeded(reply))
			return;
		if(reply.m_account == null)
		{
			error = OnlineMgrErrorCodes.AccountDoesNotExist;
			return;
		}
		user = reply.m_account;
		findRandomOpponentInProgress = reply.m_waiting;
		foreach(List<GameServer.Game> list in games)
			list.Clear();
		foreach(GameServer.Account account in reply.m_users)
			opponents[account.m_id] = account;
		foreach(GameServer.Game game in reply.m_games)
			games[(int)((game.m_winner != 0) ? OnlineGameType.PREVIOUS : ((game.m_turn == user.m_id) ? OnlineGameType.MY_TURN : OnlineGameType.THEIR_TURN))].Add(game);
		games[(int)OnlineGameType.PREVIOUS].Sort((a, b) => a.m_days.CompareTo(b.m_days));
		foreach(GameServer.Push push in reply.m_pushes)
		{
			PushStackEntry entry = new PushStackEntry();
			entry.m_type = (PushNotificationType)Enum.Parse(typeof(PushNotificationType), push.m_type);
			entry.m_message = push.m_text;
			entry.iValue = push.m_gameID;
			pendingNotifications.Add(entry);
		}
	}

	/// <summary>
	/// False, with the error set, when the server failed the request.
	/// </summary>
	bool Succeeded(GameServer.Reply reply)
	{
		if(reply.m_status == GameServer.OK)
			return true;
		if(reply.m_status == GameServer.MAINTENANCE)
			error = OnlineMgrErrorCodes.ServerDownForMaintenance;
		else if(reply.m_status == GameServer.OUTDATED)
			error = OnlineMgrErrorCodes.AppVersionOutdated;
		else
			error = OnlineMgrErrorCodes.ServerError;
		return false;
	}

	GameServer.Account OpponentOf(GameServer.Game game)
	{
		return opponents[(game.m_user1 == GetUserUniqueID()) ? game.m_user2 : game.m_user1];
	}

	GameServer.Game FindGame(int gameID)
	{
		foreach(List<GameServer.Game> list in games)
			foreach(GameServer.Game game in list)
				if(game.m_id == gameID)
					return game;
		return null;
	}

	GUIOnlineLobbyScript GetLobby()
	{
		return (GUIOnlineLobbyScript)UnityEngine.Object.FindObjectOfType(typeof(GUIOnlineLobbyScript));
	}
}
