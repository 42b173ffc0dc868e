/// <summary>
/// One state of the game's state machine. GameStateManager calls Enter when the state becomes
/// current, Update and FixedUpdate every frame while it is current, and Exit when it is left.
/// </summary>
public interface IGameState {

    void Enter();

    void Exit();

    void FixedUpdate(float fixedDeltaTime);

    GameStateType GetStateType();

    /// <summary>
    /// Returns Free to stay in this state, or the state to switch to.
    /// </summary>
    GameStateType Update(float fDeltaTime);
}
