/// <summary>
/// Effect names for skill props, several split by color or into _1/_2 variants; values are implicit
/// from 0, so the declared order sets each number.
/// </summary>
public enum EPropsEffectName
{
    smoke,
    shield_1,
    shield_2,
    critical_strike_1,
    critical_strike_2,
    clock_reset,
    clock_reset_buff,
    clock_invalid,
    chaos_fangkuai_more,
    chaos_fangkuai_red,
    chaos_fangkuai_yellow,
    chaos_fangkuai_blue,
    chaos_fangkuai_green,
    chaos_orientation,
    chaos_orientation_line,
    aggregation_red,
    aggregation_yellow,
    aggregation_blue,
    aggregation_green,
    select_single,
    passive_attack_1,
    passive_attack_2,
    passive_disturb,
    passive_resurgence,
    passive_shied,
    passive_remove,
    doom_attack
}
