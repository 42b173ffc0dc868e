using System.Collections.Generic;

/// <summary>
/// Lazily created singleton that maps MSkillEffect values to name strings. The constructor fills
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
        if (skillIdNameDict == null)
        {
            Init();
        }
        // An id with no entry throws KeyNotFoundException instead of returning null.
        return skillIdNameDict[id];
    }


    /// <summary>
    /// Each value may appear only once, because two enum members with the same number would make
    /// Add throw.
    /// </summary>
    private void Init()
    {
        skillIdNameDict = new Dictionary<int, string>();
        skillIdNameDict.Add((int)MSkillEffect.smoke, "smoke");
        skillIdNameDict.Add((int)MSkillEffect.shield, "shield");
        skillIdNameDict.Add((int)MSkillEffect.clock_reset, "clock_reset");
        skillIdNameDict.Add((int)MSkillEffect.clock_invalid, "clock_invalid");
        skillIdNameDict.Add((int)MSkillEffect.critical_strike, "critical_strike");
        skillIdNameDict.Add((int)MSkillEffect.aggregation, "aggregation");
        skillIdNameDict.Add((int)MSkillEffect.chaos_orientation, "chaos_orientation");
        skillIdNameDict.Add((int)MSkillEffect.chaos_fangkuai_self, "chaos_fangkuai_self");
        skillIdNameDict.Add((int)MSkillEffect.chaos_fangkuai_other, "chaos_fangkuai_other");
        skillIdNameDict.Add((int)MSkillEffect.passive_attack, "passive_attack");
        skillIdNameDict.Add((int)MSkillEffect.passive_shied, "passive_shied");
        skillIdNameDict.Add((int)MSkillEffect.passive_disturb, "passive_disturb");
        skillIdNameDict.Add((int)MSkillEffect.passive_remove, "passive_remove");
        skillIdNameDict.Add((int)MSkillEffect.passive_resurgence, "passive_resurgence");
    }

}
