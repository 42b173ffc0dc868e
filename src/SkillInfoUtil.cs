/*
 * Given the int value of an EPropsCode member, returns a skill name string.
 */
using System.Collections.Generic;
using Assets.FangKuai.Scripts.game.Extensions;

/// <summary>
/// Lazily created singleton that maps EPropsCode values to name strings. The constructor fills
/// the table.
/// </summary>
public class SkillInfoUtil
{
    Dictionary<int, string> skillIdNameDict;
    private SkillInfoUtil()
    {
        Init();
    }
    private static SkillInfoUtil _instance;
    public static SkillInfoUtil Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SkillInfoUtil();
            }
            return _instance;
        }
    }

    public string getSkillNameById(int id)
    {
        // Init already runs in the constructor, so the table is normally built by the time this
        // check runs.
        if (skillIdNameDict == null)
        {
            Init();
        }
        // An id with no entry makes the indexer throw KeyNotFoundException.
        return skillIdNameDict[id];
    }


    private void Init()
    {
        // Every Add needs a distinct key, so two EPropsCode members sharing an int value would
        // make Add throw ArgumentException. Each stored string is the same text as its enum
        // member's name.
        skillIdNameDict = new Dictionary<int, string>();
        skillIdNameDict.Add((int)EPropsCode.smoke, "smoke");
        skillIdNameDict.Add((int)EPropsCode.shield, "shield");
        skillIdNameDict.Add((int)EPropsCode.clock_reset, "clock_reset");
        skillIdNameDict.Add((int)EPropsCode.clock_invalid, "clock_invalid");
        skillIdNameDict.Add((int)EPropsCode.critical_strike, "critical_strike");
        skillIdNameDict.Add((int)EPropsCode.aggregation, "aggregation");
        skillIdNameDict.Add((int)EPropsCode.chaos_orientation, "chaos_orientation");
        skillIdNameDict.Add((int)EPropsCode.chaos_fangkuai_self, "chaos_fangkuai_self");
        skillIdNameDict.Add((int)EPropsCode.chaos_fangkuai_other, "chaos_fangkuai_other");
        skillIdNameDict.Add((int)EPropsCode.passive_attack, "passive_attack");
        skillIdNameDict.Add((int)EPropsCode.passive_shied, "passive_shied");
        skillIdNameDict.Add((int)EPropsCode.passive_disturb, "passive_disturb");
        skillIdNameDict.Add((int)EPropsCode.passive_remove, "passive_remove");
        skillIdNameDict.Add((int)EPropsCode.passive_resurgence, "passive_resurgence");
    }

}
