/// <summary>
/// 技能位置
/// </summary>
public enum FightSkillPos
{
    /// <summary>
    /// First is 0, the value of an unset FightSkillPos.
    /// </summary>
    First,
    Second,
    Third,
}

/// <summary>
/// 手指方向
/// </summary>
public enum FingerDir
{
    Top,
    Bottom,
    Left,
    Right,
}
