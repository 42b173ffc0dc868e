/// <summary>
/// 游戏房间状态
/// </summary>
public enum EGameRoomState
{
    //就绪状态（双方建立关系和加载此时都为这个状态。）
    ready,
    //开始状态
    start,
    //暂停状态
    pause,
    //结束状态
    end
}
