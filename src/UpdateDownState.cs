/// <summary>
/// Holds the UpdateDown state, which does nothing on Enter, Exit or FixedUpdate. Update returns
/// whatever target SetStateTo last stored. Until SetStateTo is called, that is the enum's default
/// value.
/// </summary>
public class UpdateDownState : IGameState
{

    GameStateType stateTo;

    public UpdateDownState()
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

    /// <summary>
    /// 获取当前状态类型标志(使用枚举做标志，可用int扩展)  
    /// </summary>
    /// <returns></returns>
    public GameStateType GetStateType()
    {

        return GameStateType.UpdateDown;
    }

    /// <summary>
    /// 状态转换方式标记。标记下一个状态  
    /// </summary>
    /// <param name="gsType"></param> 
    public void SetStateTo(GameStateType gsType)
    {
        stateTo = gsType;
    }

    /// <summary>
    /// 帧更新。
    /// </summary>
    public GameStateType Update(float fDeltaTime)
    {
        return stateTo;
    }

}
