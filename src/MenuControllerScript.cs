using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menus' controller, on the menu object: the popup shown over the current screen, the frame's
/// touch input and the navigation between UI stages.
/// </summary>
public class MenuControllerScript : MonoBehaviour
{
	/// <summary>
	/// Seconds a popup's duration starts from when it is defined.
	/// </summary>
	public const float POPUP_DURATION = 30f;

	public TaskManagerScript taskMgrScript;
	public OnlineMultiplayerManagerScript onlineMgrScript;
	public UIInputData uiInput = new UIInputData();
	public List<UIStage> stageHistory = new List<UIStage>();

	public bool displayPopup;
	public PopupMessageType popupMessageType;
	public PopupType popupType;
	public float popupDuration;
	public UIPaperObject popupPaper;
	public UITextObject popupText;
	public UIButtonObject okButton;
	public UIButtonObject yesButton;
	public UIButtonObject noButton;
	public UIButtonObject[] selectionButtons = new UIButtonObject[0];
	public Texture2D buttonTexture;

	public void Awake()
	{
		GameObject appController = GameObject.Find("ApplicationController");
		taskMgrScript = (TaskManagerScript)appController.GetComponent(typeof(TaskManagerScript));
		onlineMgrScript = (OnlineMultiplayerManagerScript)appController.GetComponent(typeof(OnlineMultiplayerManagerScript));
		buttonTexture = (Texture2D)Resources.Load("Textures/Button_PaperSlip", typeof(Texture2D));
	}

	/// <summary>
	/// Reads this frame's input into the shared UIInputData and counts the popup's time down.
	/// </summary>
	public void Update()
	{
		uiInput.m_pressed = Input.GetMouseButtonDown(0);
		uiInput.m_touching = Input.GetMouseButton(0);
		uiInput.m_released = Input.GetMouseButtonUp(0);
		uiInput.m_position = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		if(displayPopup)
			popupDuration -= Time.deltaTime;
	}

	/// <summary>
	/// The frame's input, with y down from the top of the screen. Everything in the frame shares it.
	/// </summary>
	public UIInputData GetUIInputData()
	{
		return uiInput;
	}

	/// <summary>
	/// Shows a popup in place of any other; a null message shows the message type's own text. A
	/// SELECTION popup has a button for each user the online manager found.
	/// </summary>
	public void DefinePopup(PopupMessageType messageType, string message, PopupType type, PopupSize size)
	{
		Vector2 scale = TaskManagerScript.uiScaleFactor;
		float midHeight = (size == PopupSize.SMALL) ? 160f : ((size == PopupSize.MEDIUM) ? 260f : 460f);
		float x = 26f + taskMgrScript.GetUIPlatformOffsetX();
		float y = 480f - (230f + midHeight) / 2f;
		float buttonY = y + 100f + midHeight;

		displayPopup = true;
		popupMessageType = messageType;
		popupType = type;
		popupDuration = POPUP_DURATION;
		popupPaper = new UIPaperObject(new Rect(x * scale.x, y * scale.y, taskMgrScript.paperTop.width * scale.x, taskMgrScript.paperTop.height * scale.y), 1, 0f, taskMgrScript.paperTop, taskMgrScript.paperMiddle, taskMgrScript.paperBottom, true);
		popupPaper.SetMidSectionHeight(midHeight * scale.y);
		popupText = new UITextObject(new Rect((x + 20f) * scale.x, (y + 80f) * scale.y, 548f * scale.x, ((type == PopupType.SELECTION) ? 60f : midHeight) * scale.y), (message != null) ? message : GetDefaultMessage(messageType), TextStyle.BLACK, false);
		okButton = NewButton("OK", x + 214f, buttonY, 160f);
		yesButton = NewButton("Yes", x + 312f, buttonY, 160f);
		noButton = NewButton("No", x + 116f, buttonY, 160f);
		selectionButtons = new UIButtonObject[(type == PopupType.SELECTION) ? onlineMgrScript.GetNumberUsersFound() : 0];
		for(int i = 0; i < selectionButtons.Length; i++)
			selectionButtons[i] = NewButton(onlineMgrScript.GetUserFoundDisplayName(i), x + 94f, y + 150f + i * 60f, 400f);
	}

	public bool GetDisplayPopup()
	{
		return displayPopup;
	}

	public PopupType GetPopupType()
	{
		return popupType;
	}

	public PopupMessageType GetPopupMessageType()
	{
		return popupMessageType;
	}

	/// <summary>
	/// Seconds left of the popup's duration.
	/// </summary>
	public float GetDisplayPopupDuration()
	{
		return popupDuration;
	}

	public void ClosePopup()
	{
		displayPopup = false;
		popupMessageType = PopupMessageType.NONE;
	}

	/// <summary>
	/// Draws the popup: its paper, message and the buttons of its type.
	/// </summary>
	public void DisplayPopup()
	{
		popupPaper.Draw();
		popupText.Draw();
		if(popupType == PopupType.OKAY)
			okButton.Draw();
		else if(popupType == PopupType.YES_NO)
		{
			yesButton.Draw();
			noButton.Draw();
		}
		foreach(UIButtonObject button in selectionButtons)
			button.Draw();
	}

	public bool CheckPopupYesClicked(UIInputData input)
	{
		return CheckPopupButton(yesButton, PopupType.YES_NO, input);
	}

	public bool CheckPopupNoClicked(UIInputData input)
	{
		return CheckPopupButton(noButton, PopupType.YES_NO, input);
	}

	public bool CheckPopupOKClicked(UIInputData input)
	{
		return CheckPopupButton(okButton, PopupType.OKAY, input);
	}

	public bool CheckPopupSelectionButtonsClicked(UIInputData input, int i)
	{
		return i < selectionButtons.Length && CheckPopupButton(selectionButtons[i], PopupType.SELECTION, input);
	}

	/// <summary>
	/// Goes to a stage, remembering the one before for NavigateBackUI.
	/// </summary>
	public void NavigateToUIStage(UIStage stage)
	{
		stageHistory.Add(taskMgrScript.currentUIStage);
		taskMgrScript.currentUIStage = stage;
	}

	public void NavigateBackUI()
	{
		if(stageHistory.Count > 0)
		{
			taskMgrScript.currentUIStage = stageHistory[stageHistory.Count - 1];
			stageHistory.RemoveAt(stageHistory.Count - 1);
		}
	}

	public void NavigateBackToMainMenuUI()
	{
		stageHistory.Clear();
		taskMgrScript.currentUIStage = UIStage.MainMenu;
	}

	/// <summary>
	/// A press highlights the button; true on a release over it, while a popup of its type shows.
	/// </summary>
	bool CheckPopupButton(UIButtonObject button, PopupType type, UIInputData input)
	{
		if(!displayPopup || popupType != type)
			return false;
		if(input.m_pressed || input.m_touching)
			button.Check(input.m_position, false);
		return input.m_released && button.Check(input.m_position, true);
	}

	UIButtonObject NewButton(string text, float x, float y, float width)
	{
		Rect position = new Rect(x * TaskManagerScript.uiScaleFactor.x, y * TaskManagerScript.uiScaleFactor.y, width * TaskManagerScript.uiScaleFactor.x, 50f * TaskManagerScript.uiScaleFactor.y);
		return new UIButtonObject(position, position, 0, text, TextStyle.DROP_SHADOW, buttonTexture, 12f, 0f, new Vector2(1f, 1f));
	}

	static string GetDefaultMessage(PopupMessageType messageType)
	{
		switch(messageType)
		{
			case PopupMessageType.LOADING_GAME: return "Loading game...";
			case PopupMessageType.RANDOM_GAME_REQUEST: return "Finding a random opponent...";
			case PopupMessageType.CONNECTION_FAILED: return "Could not connect to the game server.\nPlease try again later.";
			case PopupMessageType.SERVER_DOWN_MAINTENANCE: return "The game server is down for maintenance.\nPlease try again later.";
			case PopupMessageType.APPLICATION_OUTDATED: return "A new version of the game is out.\nUpdate now?";
			case PopupMessageType.FILL_USER_EMAIL: return "Add your e-mail so your friends can find you, and get 25 coins?";
			case PopupMessageType.CONFIRM_RESIGN_GAME: return "Are you sure you want to resign this game?";
			case PopupMessageType.FAILED_EMAIL_INVITATION: return "Mail is not set up on this device.\nThe invitation could not be sent.";
			case PopupMessageType.CAN_NOT_PLAY_YOURSELF: return "You can't play against yourself!";
			case PopupMessageType.CHOOSE_OPPONENT_FROM_SEARCH: return "Choose your opponent:";
			default: return string.Empty;
		}
	}
}
