using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the game states by type and runs the current one. A switch exits the current state and
/// enters the next one.
/// </summary>
public class GameStateManager : Singleton<GameStateManager> {

    private Dictionary<GameStateType, IGameState> states = new Dictionary<GameStateType, IGameState>();

    private IGameState curState;

    public GameStateManager() {
    }

    public void RegisterState(IGameState state) {
        states[state.GetStateType()] = state;
    }

    public IGameState getState(GameStateType gsType) {
        IGameState state;
        states.TryGetValue(gsType, out state);
        return state;
    }

    public IGameState GetCurState() {
        return curState;
    }

    public void ChangeGameStateTo(GameStateType gsType) {
        IGameState next = getState(gsType);
        if (next == null) {
            Debug.LogError("GameStateManager: no state registered for " + gsType);
            return;
        }
        if (curState != null) {
            curState.Exit();
        }
        curState = next;
        Debug.Log("GameStateManager: enter " + gsType);
        curState.Enter();
    }

    public void Update(float fDeltaTime) {
        if (curState == null) {
            return;
        }
        IGameState updated = curState;
        GameStateType stateTo = updated.Update(fDeltaTime);
        // A state may switch by itself inside its own Update (EnterLobbyState, LobbyState); then
        // the state that returned is no longer current and its answer is ignored.
        if (stateTo != GameStateType.Free && updated == curState) {
            ChangeGameStateTo(stateTo);
        }
    }

    public void FixedUpdate(float fixedDeltaTime) {
        if (curState != null) {
            curState.FixedUpdate(fixedDeltaTime);
        }
    }
}
