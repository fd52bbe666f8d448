using UnityEngine;

/// <summary>
/// The menu's background, on the menu object.
/// </summary>
public class Background : MonoBehaviour
{
}
