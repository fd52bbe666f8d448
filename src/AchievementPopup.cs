using UnityEngine;

/// <summary>
/// A banner for an achievement just earned, on the object "AchievementPopupObj".
/// </summary>
public class AchievementPopup : MonoBehaviour
{
	public string message = string.Empty;

	public void Display()
	{
		GUI.Label(new Rect(0f, 0f, Screen.width, 80f * TaskManagerScript.uiScaleFactor.y), message);
	}
}
