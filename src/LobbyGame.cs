using UnityEngine;

/// <summary>
/// One row of a lobby list: a box with the opponent's name, level, record and the game's details,
/// and the row's buttons by LobbyButtonIDs. The random-search row has no buttons but an icon.
/// </summary>
public class LobbyGame
{
	public UIButtonObject[] m_gameButtons;
	public int m_gameID;
	public int m_opponentID;
	public bool m_enabled;
	public UITextureObject m_box;
	public UITextureObject m_icon;
	public UITextObject m_opponentName;
	public UITextObject m_opponentRank;
	public UITextObject m_winsLosses;
	public UITextObject m_details;
	public UITextObject m_winnerMessage;
	public bool m_history;
	public float m_width;

	/// <summary>
	/// The flags say which buttons the row has: history rows a winner line, nudge (their turn), play
	/// (my turn and history) and add friend. Rows with play or nudge that are not history also have
	/// resign. The row sits rowXOffset in from the paper's left and as wide as the paper less that
	/// on both sides.
	/// </summary>
	public void Create(Rect paperPosition, float posY, float rowXOffset, float rowHeight, float rowSpacing, float textHeight, float topSectionOffset, int buttonCount, bool history, bool nudge, bool play, bool addFriend, Vector2 scale, Vector2 positionOffset, Texture2D addPlayerOrSearching, Texture2D playTexture, Texture2D resignTexture, Texture2D nudgeTexture, Texture2D box, float shakeTime, Vector2 shakeParams)
	{
		Rect none = new Rect();
		m_history = history;
		m_width = paperPosition.width - 2f * rowXOffset;
		m_box = new UITextureObject(none, box);
		m_opponentName = new UITextObject(none, string.Empty, TextStyle.BLACK, false);
		m_opponentName.m_anchor = TextAnchor.MiddleLeft;
		m_opponentRank = new UITextObject(none, string.Empty, TextStyle.DROP_SHADOW_SMALL, false);
		m_opponentRank.m_anchor = TextAnchor.MiddleLeft;
		m_winsLosses = new UITextObject(none, string.Empty, TextStyle.DROP_SHADOW_SMALL, false);
		m_winsLosses.m_anchor = TextAnchor.MiddleLeft;
		m_details = new UITextObject(none, string.Empty, TextStyle.DROP_SHADOW_SMALL, false);
		m_details.m_anchor = TextAnchor.MiddleLeft;
		m_winnerMessage = new UITextObject(none, string.Empty, TextStyle.BLACK, false);
		m_winnerMessage.m_anchor = TextAnchor.MiddleLeft;

		m_gameButtons = new UIButtonObject[buttonCount];
		if(play)
			m_gameButtons[(int)LobbyButtonIDs.MY_TURN_PLAY] = NewButton(playTexture, shakeTime, shakeParams);
		if(addFriend)
			m_gameButtons[(int)LobbyButtonIDs.MY_TURN_ADDFRIEND] = NewButton(addPlayerOrSearching, shakeTime, shakeParams);
		else
			m_icon = new UITextureObject(none, addPlayerOrSearching);
		if(nudge)
			m_gameButtons[(int)LobbyButtonIDs.MY_TURN_NUDGE] = NewButton(nudgeTexture, shakeTime, shakeParams);
		if(!history && (play || nudge))
			m_gameButtons[(int)LobbyButtonIDs.MY_TURN_RESIGN] = NewButton(resignTexture, shakeTime, shakeParams);

		MoveTo(new Vector2(paperPosition.x + rowXOffset, posY), scale, textHeight, rowHeight, rowSpacing, 0f);
		SetGameEnable(false, false, false);
	}

	/// <summary>
	/// Puts the row's game on show: its texts, add friend unless a friend, resign in edit mode and
	/// nudge on their turn. A winner message (history) leads the row.
	/// </summary>
	public void FillData(int gameID, string name, int opponentID, string duration, string winnerMessage, int towerHeight, int wins, int losses, string rank, bool isFriend, bool inEditMode, bool theirTurn)
	{
		m_gameID = gameID;
		m_opponentID = opponentID;
		m_opponentName.SetTextWithinBounds(name);
		m_opponentRank.SetText(rank);
		m_details.SetText("Tower height " + towerHeight + ", " + duration);
		m_winnerMessage.SetText(winnerMessage);
		SetWinsLossesText(string.Empty, wins, losses, 0, false, false);
		SetGameEnable(true, inEditMode, winnerMessage != null);
		SetButtonEnabled(LobbyButtonIDs.MY_TURN_ADDFRIEND, !isFriend);
		SetButtonEnabled(LobbyButtonIDs.MY_TURN_NUDGE, theirTurn);
	}

	/// <summary>
	/// "PREFIXWon: W Lost: L", and " Streak: S" when showStreak.
	/// </summary>
	public void SetWinsLossesText(string prefix, int wins, int losses, int streak, bool showStreak, bool fitToBounds)
	{
		string text = prefix + "Won: " + wins + " Lost: " + losses + (showStreak ? " Streak: " + streak : string.Empty);
		if(fitToBounds)
			m_winsLosses.SetTextWithinBounds(text);
		else
			m_winsLosses.SetText(text);
	}

	/// <summary>
	/// Shows or hides the whole row; resign and the winner message show only when asked for too.
	/// </summary>
	public void SetGameEnable(bool enable, bool showResign, bool showWinnerMessage)
	{
		m_enabled = enable;
		m_box.SetEnabled(enable);
		if(m_icon != null)
			m_icon.SetEnabled(enable);
		m_opponentName.SetEnabled(enable);
		m_opponentRank.SetEnabled(enable);
		m_winsLosses.SetEnabled(enable);
		m_details.SetEnabled(enable);
		m_winnerMessage.SetEnabled(enable && showWinnerMessage);
		foreach(UIButtonObject button in m_gameButtons)
			if(button != null)
				button.SetEnabled(enable);
		SetButtonEnabled(LobbyButtonIDs.MY_TURN_RESIGN, enable && showResign);
	}

	public bool GetGameEnable()
	{
		return m_enabled;
	}

	/// <summary>
	/// Lays the row out from its top left corner: the winner line (history), name, level, record
	/// and details down the left; add friend beside the name, play or nudge (or the icon) at the
	/// right, resign just left of the row.
	/// </summary>
	public void MoveTo(Vector2 position, Vector2 scale, float textHeight, float rowHeight, float rowSpacing, float rotation)
	{
		float x = position.x;
		float y = position.y;
		float lineHeight = textHeight * 0.4f;
		float bigButton = 100f * scale.x;
		float smallButton = 60f * scale.x;
		float nameWidth = m_width - bigButton - smallButton - 30f * scale.x;
		float textWidth = m_width - bigButton - 20f * scale.x;
		Rect buttonRect = new Rect(x + m_width - bigButton - 10f * scale.x, y + (rowHeight - rowSpacing - bigButton) / 2f, bigButton, bigButton);

		m_box.m_position = new Rect(x, y, m_width, rowHeight - rowSpacing);
		if(m_history)
		{
			m_winnerMessage.m_position = new Rect(x + 10f * scale.x, y, nameWidth, textHeight * 0.6f);
			y += textHeight * 0.6f;
		}
		m_opponentName.m_position = new Rect(x + 10f * scale.x, y, nameWidth, textHeight * 0.6f);
		m_opponentRank.m_position = new Rect(x + 10f * scale.x, y + textHeight * 0.6f, textWidth, lineHeight);
		m_winsLosses.m_position = new Rect(x + 10f * scale.x, y + textHeight * 0.6f + lineHeight, textWidth, lineHeight);
		m_details.m_position = new Rect(x + 10f * scale.x, y + textHeight * 0.6f + lineHeight * 2f, textWidth, lineHeight);
		if(m_icon != null)
			m_icon.m_position = buttonRect;
		PlaceButton(LobbyButtonIDs.MY_TURN_PLAY, buttonRect);
		PlaceButton(LobbyButtonIDs.MY_TURN_NUDGE, buttonRect);
		PlaceButton(LobbyButtonIDs.MY_TURN_ADDFRIEND, new Rect(buttonRect.x - smallButton - 10f * scale.x, position.y + 10f * scale.y, smallButton, smallButton));
		PlaceButton(LobbyButtonIDs.MY_TURN_RESIGN, new Rect(position.x - 80f * scale.x, position.y + (rowHeight - rowSpacing - 72f * scale.y) / 2f, 72f * scale.x, 72f * scale.y));
	}

	public void AddToCollection(ScreenCollection collection)
	{
		collection.AddItem(m_box);
		if(m_icon != null)
			collection.AddItem(m_icon);
		collection.AddItem(m_winnerMessage);
		collection.AddItem(m_opponentName);
		collection.AddItem(m_opponentRank);
		collection.AddItem(m_winsLosses);
		collection.AddItem(m_details);
		foreach(UIButtonObject button in m_gameButtons)
			if(button != null)
				collection.AddItem(button);
	}

	/// <summary>
	/// Takes on another row's game: its IDs, texts and what it shows. The row keeps its place.
	/// </summary>
	public void Copy(LobbyGame other)
	{
		m_gameID = other.m_gameID;
		m_opponentID = other.m_opponentID;
		m_enabled = other.m_enabled;
		CopyText(m_opponentName, other.m_opponentName);
		CopyText(m_opponentRank, other.m_opponentRank);
		CopyText(m_winsLosses, other.m_winsLosses);
		CopyText(m_details, other.m_details);
		CopyText(m_winnerMessage, other.m_winnerMessage);
		m_box.SetEnabled(other.m_box.m_enabled);
		for(int i = 0; i < m_gameButtons.Length && i < other.m_gameButtons.Length; i++)
			if(m_gameButtons[i] != null && other.m_gameButtons[i] != null)
				m_gameButtons[i].SetEnabled(other.m_gameButtons[i].m_enabled);
	}

	static void CopyText(UITextObject to, UITextObject from)
	{
		to.SetText(from.GetText());
		to.SetEnabled(from.m_enabled);
	}

	static UIButtonObject NewButton(Texture2D texture, float shakeTime, Vector2 shakeParams)
	{
		Rect none = new Rect();
		return new UIButtonObject(none, none, 0, string.Empty, TextStyle.DROP_SHADOW, texture, shakeTime, 0f, shakeParams);
	}

	void SetButtonEnabled(LobbyButtonIDs id, bool enabled)
	{
		if(m_gameButtons[(int)id] != null)
			m_gameButtons[(int)id].SetEnabled(enabled);
	}

	void PlaceButton(LobbyButtonIDs id, Rect position)
	{
		UIButtonObject button = m_gameButtons[(int)id];
		if(button != null)
		{
			button.m_position = position;
			button.m_textureObject.m_position = position;
			button.m_textObject.m_position = position;
		}
	}
}
