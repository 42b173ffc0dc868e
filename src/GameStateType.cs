/// <summary>
/// 游戏状态
/// </summary>
public enum GameStateType
{
    Free,
    GameEnter,
    Login,
    Lobby,
    EnterLobby,
    Fighting,
    GameOver,
    CheckVersion,
    UpdateDown,
    RequestJoin,
}

/// <summary>
/// Holds a single member, LoginInit, which therefore has the value 0.
/// </summary>
public enum GameLuaStateType
{
    LoginInit,
}
