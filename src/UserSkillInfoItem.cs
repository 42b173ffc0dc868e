/// <summary>
/// One props skill: id, name, description, active or passive, cooldown in seconds and uses per
/// fight (0 = unlimited).
/// </summary>
public class UserSkillInfoItem {
    public int skillId;
    public string skillName;
    public string skillDesc;
    public bool active;
    public double coolDown;
    public int expend;
}
