/*
 * Plays the "pack" fill animation on one player's side and swaps in the matching piece visual
 * under this transform. The caller passes the piece and colour type to play, which hides the
 * current visual and restarts the animation. packStart then releases the old visual, takes a new
 * one from the pool or skin effects, and tells the game script the fill has started. objectType 1
 * takes a coloured block, 2 a ball skin effect and 3 the bomb. colorType 1, 2 and 3 pick red,
 * yellow and blue, and any other value picks green.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


//方块填充
public class FangKuaiPackScript : MonoBehaviour {

    /// <summary>
    /// Compared with gameScript.playIndex to tell whether this side belongs to the local player.
    /// </summary>
    public string playIndex;

    private GameScript gameScript;

    private Animator animator;
    private Transform positionParent;

    /// <summary>
    /// The visual currently shown for the fill; it is replaced on every packStart and hidden on
    /// every play.
    /// </summary>
    private Transform packObject;

    public int objectType;
    private int colorType;

    // ===========

    public void Start()
    {
        gameScript = GameMethod.CanvasGame.GetComponent<GameScript>(); 
        positionParent = this.transform;
        animator = this.transform.GetComponent<Animator>();
    }

    /// <summary>
    /// Stores the types for packStart to read later and hides the old visual. Playing from
    /// normalized time 0 restarts the clip even if it is already running.
    /// </summary>
    public void play(int objectType, int colorType)
    {
        this.objectType = objectType;
        this.colorType = colorType;
        if(packObject != null)
        {
            packObject.gameObject.SetActive(false);
        }
        //播放填充动画
        animator.Play("pack", 0, 0);
    }

    public void packStart()
    {
        // Volume stays 0 on the other player's side, and in that case the sound is not played at
        // all.
        float audio = 0;
        if(playIndex == gameScript.playIndex)
        {
            audio = 0.1f;
        }
        if(playIndex == gameScript.playIndex)
        {
            AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_pack, AudioManagerSingleton.AudioType.SFX, false, audio);
        }

        //移除之前的
        if (packObject != null)
        {
            // The previous visual is handed back before setMaterial overwrites packObject, so only
            // one piece sits under this side at a time.
            gameScript.destoryEffet(packObject);
        }
        
        //设置特殊皮肤方块
        setMaterial(objectType, colorType);

        //激光特殊效果处理
        if(objectType == 1)
        {
            // For a block, the first child of the new visual carries the laser animator, which is
            // restarted from the beginning.
            Animator effet = packObject.GetChild(0).GetComponent<Animator>();
            if (effet != null)
            {
                effet.Play("Take 001", 0, 0);
            }
        }
        // Runs after the new visual is in place.
        gameScript.packStartHandle(playIndex, objectType, colorType);
    }

    public void packFinish()
    {

    }

    //设置物体信息，获取颜色属性等
    public void setMaterial(int objectType, int colorType)
    {
        if (objectType == 1)
        {
            // The pool key joins the side and the colour name, e.g. play1 with colorType 2 gives
            // "play1_fangkuai_yellow".
            packObject = gameScript.getObjectFromPool(playIndex + "_" + getFangKuaiEffectName(colorType), positionParent);
        }
        else if(objectType == 2)
        {
            packObject = gameScript.playSkinEffet(getQiuEffectName(colorType), positionParent, true);
        }
        else if (objectType == 3)
        {
            packObject = gameScript.getObjectFromPool(ECommonEffectName.zhadan.ToString(), positionParent);
            //特殊设置下爆炸的音效
            AudioSource audioSource = packObject.Find("Boom").GetComponent<AudioSource>();
            // The bomb's own "Boom" AudioSource is muted when the game audio volume is zero or
            // below and otherwise set to 0.1.
            if(gameScript.gameAudioManager.audioVolume <= 0)
            {
                audioSource.volume = 0;
            }else
            {
                audioSource.volume = 0.1f;
            }
            
        }

    }

    //获取方块动画名称
    private string getFangKuaiEffectName( int colorType)
    {
        ECommonEffectName effectName;
        // 1 red, 2 yellow, 3 blue; 0, 4 or a negative value all fall through to green.
        if (colorType == 1)
        {
            effectName = ECommonEffectName.fangkuai_red;
        }else if(colorType == 2)
        {
            effectName = ECommonEffectName.fangkuai_yellow;
        }else if (colorType == 3)
        {
            effectName = ECommonEffectName.fangkuai_blue;
        }
        else
        {
            effectName = ECommonEffectName.fangkuai_green;
        }

        return effectName.ToString();
    }

    private string getQiuEffectName(int colorType)
    {
        // Same colour mapping as the block names, but for the ball effects.
        ECommonEffectName effectName;
        if (colorType == 1)
        {
            effectName = ECommonEffectName.qiu_red;
        }
        else if (colorType == 2)
        {
            effectName = ECommonEffectName.qiu_yellow;
        }
        else if (colorType == 3)
        {
            effectName = ECommonEffectName.qiu_blue;
        }
        else
        {
            effectName = ECommonEffectName.qiu_green;
        }

        return effectName.ToString();
    }

}
