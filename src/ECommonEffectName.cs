/// <summary>
/// Names of shared visual effects, grouped by the inline comments into ball bursts, balls, clocks,
/// seat hints, portals, block bursts and blocks, most in red, yellow, blue and green sets. Members
/// have no explicit values, so inserting one renumbers all that follow.
/// </summary>
public enum ECommonEffectName
{
    acttck_tuowei_red,
    acttck_tuowei_yellow,
    acttck_tuowei_blue,
    acttck_tuowei_green,
    acttck_head,
    zhadan,
    zhadan_baozha,
    zhadan_hint,
    // 球爆炸特效
    qiu_baozha_red,
    qiu_baozha_yellow,
    qiu_baozha_blue,
    qiu_baozha_green,
    // 球特效
    qiu_red,
    qiu_yellow,
    qiu_blue,
    qiu_green,
	// 闹钟
	clock_red,
	clock_yellow,
	clock_blue,
	clock_green,
	//座椅特效-提示羊
	baseseat_blue,
	baseseat_red,
	//传送门特效
	chuansongmen_blue,
	chuansongmen_red,
    // 方块爆炸特效
    fangkuai_baozha_red,
    fangkuai_baozha_yellow,
    fangkuai_baozha_blue,
    fangkuai_baozha_green,
    // 方块特效
    fangkuai_red,
	fangkuai_yellow,
	fangkuai_blue,
	fangkuai_green,

    dazhao,
    desk_skin,
    prop_desk_skin,
    shoot,
    shoot_effet,
    o_fangkuai_red,
    o_fangkuai_yellow,
    o_fangkuai_blue,
    o_fangkuai_green,
}
