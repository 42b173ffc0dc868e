using UnityEngine;

/// <summary>
/// Frame animation of UI sprites. Only declared as a field type (EnterLobbyState); nothing plays it.
/// </summary>
public class UGUISpriteAnimation : MonoBehaviour {
}
