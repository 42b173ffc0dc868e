/// <summary>
/// 技能卡编号
/// </summary>
namespace Assets.FangKuai.Scripts.game.Extensions
{
    /// <summary>
    /// Active cards are numbered 1 to 9 and passive cards from 51. No member is 0, so an unset
    /// EPropsCode matches none of them.
    /// </summary>
    public enum EPropsCode
    {
        smoke = 1,          // 烟雾
        shield = 2,         // 顺风耳 护盾
        clock_reset = 3,    // 懵逼闹钟 重置
        clock_invalid = 4,  // 懵逼闹钟 失效
        critical_strike = 5,//致命一击 暴击
        aggregation = 6,    // 夺命屠都
        chaos_orientation = 7, // 元分频率
        chaos_fangkuai_self = 8, // 移步换影（自己）
        chaos_fangkuai_other = 9, // 移步换影（对方）
        passive_attack = 51,     // 以牙还牙（被动）
        passive_shied = 52,       // 垂死反击（被动）
        passive_disturb = 53,     // 幻影干扰（被动）
        passive_remove = 54,      // 幻影消除（被动）
        passive_resurgence = 55,  // 神秘复苏（被动）
    }
}
