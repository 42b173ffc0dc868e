using System.Collections;
using UnityEngine;

/// <summary>
/// The root script on the object "Main". It makes and registers the game states, starts with the
/// version check and drives the state machine every frame.
/// </summary>
public class MainScript : UnitySingleton<MainScript> {

    /// <summary>
    /// Sound ids of the lobby music and of the match jingle, stopped when a fight starts.
    /// </summary>
    public static int mainBackgRoundSoundId;
    public static int matchBackgRoundSoundId;

    public override void Awake() {
        base.Awake();
        if (Instance != this) {
            return;
        }
        GameStateManager manager = Singleton<GameStateManager>.Instance;
        manager.RegisterState(new CheckVersionState());
        manager.RegisterState(new GameEnterState());
        manager.RegisterState(new LoginState());
        manager.RegisterState(new EnterLobbyState());
        manager.RegisterState(new LobbyState());
        manager.RegisterState(new FightingState());
        manager.RegisterState(new GameOverState());
        manager.RegisterState(new UpdateDownState());
    }

    void Start() {
        Singleton<GameStateManager>.Instance.ChangeGameStateTo(GameStateType.CheckVersion);
    }

    void Update() {
        Singleton<GameStateManager>.Instance.Update(Time.deltaTime);
    }

    void FixedUpdate() {
        Singleton<GameStateManager>.Instance.FixedUpdate(Time.deltaTime);
    }

    /// <summary>
    /// Runs a coroutine for code that has no MonoBehaviour of its own.
    /// </summary>
    public void startCor(IEnumerator routine) {
        StartCoroutine(routine);
    }
}
