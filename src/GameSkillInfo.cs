/*
 * Holds one skill's state as plain auto-properties, with no logic or defaults.
 */
using UnityEngine;

public class GameSkillInfo
{
    public int skillCode { get; set; }
    public int skillIndex { get; set; }
    public float cdTime { get; set; }
    public int residueCount { get; set; }
    public bool isCdGoing { get; set; }
    public bool isActive { get; set; }
    public bool isCalculateResidue { get; set; }
}
