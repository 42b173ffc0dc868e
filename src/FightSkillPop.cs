/*
 * Handles clicks on a fight-skill icon. On a first click it clones the icon's whole parent slot
 * into the prop panel's Bg, shows the clone's highlight and info button with a punch animation,
 * and wires that button to open a detail panel. The detail panel shows the chosen skill's sprite,
 * name and description, plus a demo prefab picked by skill id. A click on an icon whose isPop is
 * already true only calls SkillUtil.clear. setNormal switches the flag and highlight back off on
 * the slot it belongs to.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class FightSkillPop : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// True once this icon has been popped; the clone also gets true, so a click on the clone takes
    /// the clear branch.
    /// </summary>
    public bool isPop;
    /// <summary>
    /// Picks which of the player's three equipped skills the detail panel reads.
    /// </summary>
    public FightSkillPos skillPos;
    /// <summary>
    /// When false, clicks are ignored entirely.
    /// </summary>
    public bool popEnable = true;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (popEnable)
        {
            if (isPop == false)
            {
                // The parent slot is cloned, not only this Image, at the same world position under
                // the panel's Bg; the clone carries its own copy of this component.
                Transform pop_ps = GameObject.Instantiate(transform.parent.gameObject, transform.position, transform.rotation,
                    SkillUtil.propPanel.Find("Bg")).transform;

                SkillUtil.clear();
                isPop = true;
                Debug.Log("FightSkillPop");
                // Flags the clone's own component, so clicking the popped copy goes to the clear
                // branch instead of cloning again.
                pop_ps.Find("Image").GetComponent<FightSkillPop>().isPop = true;
                pop_ps.name = "PopFightSkill";
                // As the last sibling, the clone draws above the other children of Bg.
                pop_ps.SetAsLastSibling();
                pop_ps.Find("Bg1").gameObject.SetActive(true);
                pop_ps.Find("InfoBtn").gameObject.SetActive(true);
                // The punch lasts 0.2 s with vibrato 10 and elasticity 1, after which the scale
                // springs back to where it was.
                pop_ps.Find("Bg1").GetComponent<RectTransform>().DOPunchScale(new Vector3(0.04f, 0.05f), 0.2f, 10, 1);

                // Assigning with = replaces any earlier handler on this button; the skill data is
                // read at click time, so it reflects PlayerInfo as it is then.
                EventTriggerListener.Get(pop_ps.Find("InfoBtn").gameObject).onClick = (GameObject obj) =>
                {
                    Transform pop_ps_panel = GameMethod.creatMainPanel("Prefab/PropMode/PropDetailPanel").transform;
                    // The panel's Bg starts at scale zero and grows to full size over 0.2 s.
                    pop_ps_panel.Find("Bg").localScale = Vector3.zero;
                    pop_ps_panel.Find("Bg").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);
                    // A skillPos other than First, Second or Third leaves skillInfo null for the
                    // lines below.
                    UserSkillInfoItem skillInfo = null;
                    if (skillPos == FightSkillPos.First)
                    {
                        skillInfo = PlayerInfo.UserSkillInfo.FirstSkill;
                    }
                    else if (skillPos == FightSkillPos.Second)
                    {
                        skillInfo = PlayerInfo.UserSkillInfo.SecondSkill;
                    }
                    else if (skillPos == FightSkillPos.Third)
                    {
                        skillInfo = PlayerInfo.UserSkillInfo.ThirdSkill;
                    }
                    // The sprite path ends with the skill name looked up from skillId, for example
                    // "UI/Main/Skill/" followed by that name.
                    pop_ps_panel.Find("Bg/Image").GetComponent<Image>().sprite =
                        ResourceUtil.getSprite("UI/Main/Skill/" + SkillInfoUtil.Instance.getSkillNameById(skillInfo.skillId));
                    pop_ps_panel.Find("Bg/NameText").GetComponent<Text>().text = skillInfo.skillName;
                    pop_ps_panel.Find("Bg/DescText").GetComponent<Text>().text = skillInfo.skillDesc;
                    // The Use button is disabled, so this panel only shows information.
                    pop_ps_panel.Find("Bg/UseBtn").GetComponent<Button>().interactable = false;

                    Transform demo_ps = pop_ps_panel.Find("Bg/Demo");
                    // Ids 1 to 9 and 51 to 55 each add one demo prefab under Bg/Demo; any other id
                    // leaves the demo area empty.
                    if (skillInfo.skillId == 1)
                    {
                        GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/smoke"), demo_ps);
                    }
                    else if (skillInfo.skillId == 2)
                    {
                        GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/shield"), demo_ps);
                    }
                    else if (skillInfo.skillId == 3)
                    {
                        GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/clock_reset"), demo_ps);
                    }
                    else if (skillInfo.skillId == 4)
                    {
                        GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/clock_invalid"), demo_ps);
                    }
                    else if (skillInfo.skillId == 5)
                    {
                        GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/critical_strike"), demo_ps);
                    }
                    else if (skillInfo.skillId == 6)
                    {
                        GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/aggregation"), demo_ps);
                    }
                    else if (skillInfo.skillId == 7)
                    {
                        GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/chaos_orientation"), demo_ps);
                    }
                    else if (skillInfo.skillId == 8)
                    {
                        GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/chaos_fangkuai_self"), demo_ps);
                    }
                    else if (skillInfo.skillId == 9)
                    {
                        GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/chaos_fangkuai_other"), demo_ps);
                    }
                    else if (skillInfo.skillId == 51)
                    {
                        GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/passive_attack"), demo_ps);
                    }
                    else if (skillInfo.skillId == 52)
                    {
                        GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/passive_shied"), demo_ps);
                    }
                    else if (skillInfo.skillId == 53)
                    {
                        GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/passive_disturb"), demo_ps);
                    }
                    else if (skillInfo.skillId == 54)
                    {
                        GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/passive_remove"), demo_ps);
                    }
                    else if (skillInfo.skillId == 55)
                    {
                        GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/passive_resurgence"), demo_ps);
                    }
                };
            }
            else
            {
                SkillUtil.clear();
            }
            return;
        }
    }

    /// <summary>
    /// Resets the flag and hides Bg1 and InfoBtn on this icon's own slot; it does not remove any
    /// clone.
    /// </summary>
    public void setNormal()
    {
        isPop = false;
        transform.parent.Find("Bg1").gameObject.SetActive(false);
        transform.parent.Find("InfoBtn").gameObject.SetActive(false);
    }

}
