using System.Collections;
using UnityEngine;

/// <summary>
/// The application's controller, on "ApplicationController". It sets the UI layout for the screen
/// and holds the shared paper textures and the current UI stage.
/// </summary>
public class TaskManagerScript : MonoBehaviour
{
	/// <summary>
	/// The screen the UI is laid out for; it is scaled to fit others, centred across the width.
	/// </summary>
	public const float DESIGN_WIDTH = 640f;
	public const float DESIGN_HEIGHT = 960f;
	public const string GAME_LEVEL = "Game";

	public static Vector2 uiScaleFactor = new Vector2(1f, 1f);
	public static Vector2 uiPositionOffset;
	public static int uiSmallWindowWidth = (int)DESIGN_WIDTH;

	public Texture2D paperTop;
	public Texture2D paperMiddle;
	public Texture2D paperBottom;
	public Texture2D headerSticker;
	public Texture2D buttonBack;

	public ScreenSize UIScreenSize;
	public float UIWidth;
	/// <summary>
	/// Hides the social-network invites.
	/// </summary>
	public bool disableFacebook;
	public UIStage currentUIStage;
	public int recentlyUnlockedItem = -1;

	public void Awake()
	{
		DontDestroyOnLoad(gameObject);
		float scale = Mathf.Min(Screen.width / DESIGN_WIDTH, Screen.height / DESIGN_HEIGHT);
		uiScaleFactor = new Vector2(scale, scale);
		uiPositionOffset = new Vector2(0f, 0f);
		UIWidth = DESIGN_WIDTH * scale;

		if(Screen.width <= DESIGN_WIDTH)
			UIScreenSize = ScreenSize.GAME_SCREEN_PHONE;
		else if(Screen.width > Screen.height)
			UIScreenSize = ScreenSize.GAME_SCREEN_MAC;
		else
			UIScreenSize = ScreenSize.GAME_SCREEN_OTHER;

		paperTop = (Texture2D)Resources.Load("Textures/Paper_Top", typeof(Texture2D));
		paperMiddle = (Texture2D)Resources.Load("Textures/Paper_Middle", typeof(Texture2D));
		paperBottom = (Texture2D)Resources.Load("Textures/Paper_Bottom", typeof(Texture2D));
		headerSticker = (Texture2D)Resources.Load("Textures/Header_Sticker", typeof(Texture2D));
		buttonBack = (Texture2D)Resources.Load("Textures/Button_Back", typeof(Texture2D));
	}

	/// <summary>
	/// The design units added to x to centre the UI column on a wider screen.
	/// </summary>
	public float GetUIPlatformOffsetX()
	{
		return (Screen.width / uiScaleFactor.x - DESIGN_WIDTH) / 2f;
	}

	public float GetUIPositionOffsetX()
	{
		return uiPositionOffset.x;
	}

	public float GetUIPositionOffsetY()
	{
		return uiPositionOffset.y;
	}

	public void ResetRecentlyUnlockedItem()
	{
		recentlyUnlockedItem = -1;
	}

	/// <summary>
	/// Loads the game level on the next frame, where play starts.
	/// </summary>
	public IEnumerator StartTutorialScene()
	{
		yield return null;
		Application.LoadLevel(GAME_LEVEL);
	}
}
