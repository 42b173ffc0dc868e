using System.Collections.Generic;
using Xunit;

public class StateMachineTests
{
    class Step : IGameState
    {
        public readonly GameStateType type;
        public GameStateType next;
        public readonly List<string> log;

        public Step(GameStateType type, List<string> log) { this.type = type; this.log = log; }
        public void Enter() { log.Add("enter " + type); }
        public void Exit() { log.Add("exit " + type); }
        public void FixedUpdate(float fixedDeltaTime) { }
        public GameStateType GetStateType() { return type; }
        public void SetStateTo(GameStateType gsType) { next = gsType; }
        public GameStateType Update(float fDeltaTime) { return next; }
    }

    [Fact]
    public void UpdateStaysOnFreeAndSwitchesOnAnotherType()
    {
        var log = new List<string>();
        var manager = new GameStateManager();
        var check = new Step(GameStateType.CheckVersion, log);
        manager.RegisterState(check);
        manager.RegisterState(new Step(GameStateType.GameEnter, log));
        manager.ChangeGameStateTo(GameStateType.CheckVersion);

        manager.Update(0.03f);
        Assert.Same(check, manager.GetCurState());

        check.SetStateTo(GameStateType.GameEnter);
        manager.Update(0.03f);
        Assert.Equal(GameStateType.GameEnter, manager.GetCurState().GetStateType());
        Assert.Equal(new[] { "enter CheckVersion", "exit CheckVersion", "enter GameEnter" }, log);
    }
}
