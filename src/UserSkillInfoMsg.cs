using System.Collections.Generic;

/// <summary>
/// Reply of skill/mySkillInfo and skill/changeSkill: the three equipped skills, the owned and the
/// locked ones. tip is null on success.
/// </summary>
public class UserSkillInfoMsg {
    public string tip;
    public UserSkillInfoItem firstSkill;
    public UserSkillInfoItem secondSkill;
    public UserSkillInfoItem thirdSkill;
    public List<UserSkillInfoItem> haveList = new List<UserSkillInfoItem>();
    public List<UserSkillInfoItem> noneList = new List<UserSkillInfoItem>();
}
