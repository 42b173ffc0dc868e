/*
 * Runs one clock effect on a board cell. Each of the three play methods records the owning cell,
 * piece type and colour, then restarts a different animator state. clockFinish later reports back
 * to that cell's FangKuaiNormalScript and hands this transform to GameScript.destoryEffet. The
 * owning cell fetches the object with GameScript.getObjectFromPool and calls a play method at
 * once. The children stay hidden during the normal and passive runs until clockStart shows them.
 */
using UnityEngine;

public class FangKuaiClockScript : MonoBehaviour
{
    private GameScript gameScript;
    private Animator animator;
    private int objectType;
    private int colorType;
    private string fangkuaiIndexStr;
    private string playIndex;
    FangKuaiNormalScript fangKuaiNormalScript;

    /// <summary>
    /// Hides both children and replays the "clock" state from its first frame at the caller's
    /// speed, which is used as given with no fallback for zero, unlike afreshPlay.
    /// </summary>
    public void startPlay(string playIndex, string fangkuaiIndexStr, int objectType, int colorType, FangKuaiNormalScript fangKuaiNormalScript, float speed)
    {
        this.playIndex = playIndex;
        this.objectType = objectType;
        this.colorType = colorType;
        this.fangkuaiIndexStr = fangkuaiIndexStr;
        this.fangKuaiNormalScript = fangKuaiNormalScript;
        // A null animator marks the first use of this instance, and both cached lookups are filled
        // together then.
        if (animator == null)
        {
            gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
            this.animator = this.transform.GetComponent<Animator>();
        }
        this.transform.GetChild(0).gameObject.SetActive(false);
        this.transform.GetChild(1).gameObject.SetActive(false);
        this.animator.speed = speed;
        this.animator.Play("clock", 0, 0);
    }
    public void afreshPlay(string playIndex, string fangkuaiIndexStr, int objectType, int colorType, FangKuaiNormalScript fangKuaiNormalScript, float speed)
    {
        this.playIndex = playIndex;
        this.objectType = objectType;
        this.colorType = colorType;
        this.fangkuaiIndexStr = fangkuaiIndexStr;
        this.fangKuaiNormalScript = fangKuaiNormalScript;
        if (animator == null)
        {
            gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
            this.animator = this.transform.GetComponent<Animator>();
        }
        // A zero or negative speed falls back to 1, so the restarted clock always advances; the
        // owning cell passes 0.5, which gives half speed.
        if (speed > 0)
        {
            this.animator.speed = speed;
        }
        else
        {
            this.animator.speed = 1;
        }
        this.transform.GetChild(0).gameObject.SetActive(true);
        this.transform.GetChild(1).gameObject.SetActive(true);
        this.animator.Play("Take 001", 0, 0);
    }
    public void passiveAttack(string playIndex, string fangkuaiIndexStr, int objectType, int colorType, FangKuaiNormalScript fangKuaiNormalScript, float speed)
    {
        this.playIndex = playIndex;
        this.objectType = objectType;
        this.colorType = colorType;
        this.fangkuaiIndexStr = fangkuaiIndexStr;
        this.fangKuaiNormalScript = fangKuaiNormalScript;
        if (animator == null)
        {
            gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
            this.animator = this.transform.GetComponent<Animator>();
        }
        this.transform.GetChild(0).gameObject.SetActive(false);
        this.transform.GetChild(1).gameObject.SetActive(false);
        this.animator.speed = 1;
        this.animator.Play("clock_passive", 0, 0);
    }

    /// <summary>
    /// Shows again the two children that startPlay and passiveAttack hide.
    /// </summary>
    public void clockStart()
    {
        this.transform.GetChild(0).gameObject.SetActive(true);
        this.transform.GetChild(1).gameObject.SetActive(true);
    }

    /// <summary>
    /// The owning cell drops its reference to this clock before this object goes to destoryEffet,
    /// so the cell is not left holding a removed clock.
    /// </summary>
    public void clockFinish()
    {
        fangKuaiNormalScript.clockFinish(objectType, colorType);
        gameScript.destoryEffet(this.transform);
    }


    private ECommonEffectName getClockEffectName(int colorType)
    {
        if (colorType == 1)
        {
            return ECommonEffectName.clock_red;
        }
        else if (colorType == 2)
        {
            return ECommonEffectName.clock_yellow;
        }
        else if (colorType == 3)
        {
            return ECommonEffectName.clock_blue;
        }
        else
        {
            return ECommonEffectName.clock_green;
        }
    }
}
