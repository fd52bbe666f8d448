// Stand-in for the game's online server: accounts, active and finished games, queued push
// notifications per user and the random-opponent queue, in memory and seeded by the host. It answers
// the requests the online manager makes from these tables; while its status is not OK it answers
// every request with that status.
using System.Collections.Generic;

public class GameServer
{
	public const string OK = "ok";
	public const string DOWN = "down";
	public const string MAINTENANCE = "maintenance";
	public const string OUTDATED = "outdated";
	/// <summary>
	/// The answer of a random request from a user who already waits in the queue.
	/// </summary>
	public const string NOT_FOUND = "not_found";
	public const int MAX_ACTIVE_GAMES = 5;

	public static GameServer instance = new GameServer();

	public class Account
	{
		public int m_id;
		public string m_name;
		public string m_email;
		public int m_level;
		public string m_rank;
		public int m_xp;
		public int m_prevXP;
		public int m_nextXP;
		public int m_wins;
		public int m_losses;
		/// <summary>
		/// Worked out for each answer: fewer than MAX_ACTIVE_GAMES active games.
		/// </summary>
		public bool m_hasFreeSlot;

		public Account Copy() { return (Account)MemberwiseClone(); }
	}

	public class Game
	{
		public int m_id;
		public int m_user1;
		public int m_user2;
		public int m_turn;
		public int m_height;
		public int m_days;
		/// <summary>
		/// 0 while the game is active.
		/// </summary>
		public int m_winner;
		/// <summary>
		/// Not yet accepted by user 2.
		/// </summary>
		public bool m_challenge;
		public bool m_random;
		/// <summary>
		/// User 2 has not been told of the game yet.
		/// </summary>
		public bool m_notify;
		public bool m_resigned;

		public Game Copy() { return (Game)MemberwiseClone(); }
	}

	public class Push
	{
		public int m_user;
		public string m_type;
		public int m_gameID;
		public string m_text;
	}

	/// <summary>
	/// An answer: its status and whatever the request returns.
	/// </summary>
	public class Reply
	{
		public string m_status = OK;
		public string m_error;
		public Account m_account;
		public Game m_game;
		public bool m_waiting;
		public List<Account> m_users = new List<Account>();
		public List<Game> m_games = new List<Game>();
		public List<Push> m_pushes = new List<Push>();
	}

	public string status = OK;
	public List<Account> accounts = new List<Account>();
	public List<Game> games = new List<Game>();
	public List<Push> pushes = new List<Push>();
	public List<int> randomQueue = new List<int>();
	public int nextGameID = 1000;

	public Account FindAccount(string name)
	{
		return accounts.Find(account => account.m_name == name);
	}

	/// <summary>
	/// Adds a game, in place of any with its ID.
	/// </summary>
	public void PutGame(Game game)
	{
		games.RemoveAll(old => old.m_id == game.m_id);
		games.Add(game);
	}

	/// <summary>
	/// The user's account, games and the accounts of their opponents, whether they wait for a
	/// random opponent, and their queued notifications, which are taken off the queue. User 2 of a
	/// game is told of it only once.
	/// </summary>
	public Reply GetUserData(string name)
	{
		Reply reply = new Reply();
		Account account = FindAccount(name);
		if(status != OK || account == null)
			return Answer(reply);
		reply.m_account = Copy(account);
		reply.m_waiting = randomQueue.Contains(account.m_id);
		foreach(Game game in games)
			if(game.m_user1 == account.m_id || game.m_user2 == account.m_id)
			{
				reply.m_games.Add(game.Copy());
				reply.m_users.Add(Copy(accounts.Find(opponent => opponent.m_id == ((game.m_user1 == account.m_id) ? game.m_user2 : game.m_user1))));
				if(game.m_user2 == account.m_id)
					game.m_notify = false;
			}
		reply.m_pushes = pushes.FindAll(push => push.m_user == account.m_id);
		pushes.RemoveAll(push => push.m_user == account.m_id);
		return reply;
	}

	/// <summary>
	/// The users whose name or e-mail is the text, ignoring case.
	/// </summary>
	public Reply FindUsers(string text)
	{
		Reply reply = new Reply();
		if(status == OK)
			foreach(Account account in accounts)
				if(string.Equals(account.m_name, text, System.StringComparison.OrdinalIgnoreCase) || string.Equals(account.m_email, text, System.StringComparison.OrdinalIgnoreCase))
					reply.m_users.Add(Copy(account));
		return Answer(reply);
	}

	public Reply GetUser(int id)
	{
		Reply reply = new Reply();
		Account account = accounts.Find(user => user.m_id == id);
		if(status == OK && account != null)
			reply.m_account = Copy(account);
		return Answer(reply);
	}

	/// <summary>
	/// A challenge from user 1 to user 2; user 1 moves first.
	/// </summary>
	public Reply CreateGame(int user1, int user2)
	{
		Reply reply = new Reply();
		if(status == OK)
			reply.m_game = NewGame(user1, user2, true, false);
		return Answer(reply);
	}

	/// <summary>
	/// Matches the user with the first user waiting (a new game, the user to move and the other to
	/// be told of it), or puts them in the queue. A user already waiting is answered NOT_FOUND.
	/// </summary>
	public Reply JoinRandom(int user)
	{
		Reply reply = new Reply();
		if(status != OK)
			return Answer(reply);
		if(randomQueue.Contains(user))
			reply.m_error = NOT_FOUND;
		else if(randomQueue.Count > 0)
		{
			int opponent = randomQueue[0];
			randomQueue.RemoveAt(0);
			reply.m_game = NewGame(user, opponent, false, true);
			reply.m_account = Copy(accounts.Find(account => account.m_id == opponent));
		}
		else
		{
			randomQueue.Add(user);
			reply.m_waiting = true;
		}
		return reply;
	}

	public Reply Accept(int gameID, int user)
	{
		Game game = games.Find(g => g.m_id == gameID && g.m_user2 == user);
		if(status == OK && game != null)
			game.m_challenge = false;
		return Answer(new Reply());
	}

	/// <summary>
	/// Removes the challenge and tells the challenger.
	/// </summary>
	public Reply Decline(int gameID, int user)
	{
		Game game = games.Find(g => g.m_id == gameID && g.m_user2 == user);
		if(status == OK && game != null)
		{
			games.Remove(game);
			Notify(game.m_user1, "DECLINE_NOTICE", gameID, NameOf(user) + " has declined your challenge.");
		}
		return Answer(new Reply());
	}

	/// <summary>
	/// The opponent wins, and is told.
	/// </summary>
	public Reply Resign(int gameID, int user)
	{
		Game game = ActiveGameOf(gameID, user);
		if(status == OK && game != null)
		{
			game.m_winner = OpponentOf(game, user);
			game.m_resigned = true;
			Notify(game.m_winner, "RESIGNED_GAME", gameID, NameOf(user) + " has resigned.");
		}
		return Answer(new Reply());
	}

	public Reply Nudge(int gameID, int user)
	{
		Game game = ActiveGameOf(gameID, user);
		if(status == OK && game != null)
			Notify(OpponentOf(game, user), "PUSH_NOTIFICATION_NUDGE_OPPONENT", gameID, NameOf(user) + " is waiting for you to take your turn!");
		return Answer(new Reply());
	}

	/// <summary>
	/// The game to play on, finished or not.
	/// </summary>
	public Reply LoadGame(int gameID, int user)
	{
		Reply reply = new Reply();
		Game game = games.Find(g => g.m_id == gameID && (g.m_user1 == user || g.m_user2 == user));
		if(status == OK && game != null)
			reply.m_game = game.Copy();
		return Answer(reply);
	}

	/// <summary>
	/// The user has won the game without seeing its final move: it ends with them as the winner.
	/// </summary>
	public Reply MarkWonGameSeen(int gameID, int user)
	{
		Game game = ActiveGameOf(gameID, user);
		if(status == OK && game != null)
			game.m_winner = user;
		return Answer(new Reply());
	}

	Reply Answer(Reply reply)
	{
		if(status != OK)
			return new Reply { m_status = status };
		return reply;
	}

	Game NewGame(int user1, int user2, bool challenge, bool random)
	{
		Game game = new Game { m_id = nextGameID++, m_user1 = user1, m_user2 = user2, m_turn = user1, m_height = 18, m_challenge = challenge, m_random = random, m_notify = random };
		games.Add(game);
		return game.Copy();
	}

	Game ActiveGameOf(int gameID, int user)
	{
		return games.Find(g => g.m_id == gameID && g.m_winner == 0 && (g.m_user1 == user || g.m_user2 == user));
	}

	static int OpponentOf(Game game, int user)
	{
		return (game.m_user1 == user) ? game.m_user2 : game.m_user1;
	}

	string NameOf(int user)
	{
		return accounts.Find(account => account.m_id == user).m_name;
	}

	void Notify(int user, string type, int gameID, string text)
	{
		pushes.Add(new Push { m_user = user, m_type = type, m_gameID = gameID, m_text = text });
	}

	Account Copy(Account account)
	{
		Account copy = account.Copy();
		copy.m_hasFreeSlot = games.FindAll(game => game.m_winner == 0 && (game.m_user1 == account.m_id || game.m_user2 == account.m_id)).Count < MAX_ACTIVE_GAMES;
		return copy;
	}
}
