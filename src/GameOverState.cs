/// <summary>
/// A game-over state whose Enter, Exit and FixedUpdate do nothing. Update only returns stateTo,
/// which keeps its default value until SetStateTo is called.
/// </summary>
public class GameOverState : IGameState
{
    private GameStateType stateTo;

    public GameOverState()
    {
    }
    public void Enter()
    {

    }
    public void Exit()
    {

    }
    public void FixedUpdate(float fixedDeltaTime)
    {

    }
    public GameStateType GetStateType()
    {
        return GameStateType.GameOver;
    }
    public void SetStateTo(GameStateType gsType)
    {
        this.stateTo = gsType;
    }
    public GameStateType Update(float fDeltaTime)
    {
        return stateTo;
    }
}
