/*
 * Queues shots for one player's side and plays them one at a time, firing the matching fill on the
 * pack script as each one starts. play (ranking mode) and playForProp (props mode) only append a
 * FangKuaiInfo to the queue. Update starts the head entry once the room state is start and no shot
 * is running. The shot animation's events then call shootStart, which builds the visual and plays
 * sound, and shootFinish, which dequeues the entry and reports the result to the game script. The
 * head entry stays in the list from Update until shootFinish, so both event handlers read the same
 * shot.
 */
using System.Collections.Generic;
using UnityEngine;


//方块发射
public class FangKuaiShootScript : MonoBehaviour {

    public string playIndex;
    
    private GameScript gameScript;

    private Animator animator;
    private Transform positionParent;

    /// <summary>
    /// The visual of the shot in flight, built in shootStart and hidden in shootFinish.
    /// </summary>
    private Transform shootGameObject;

    /// <summary>
    /// FIFO queue; index 0 is the shot being played or about to be played.
    /// </summary>
    private List<FangKuaiInfo> fangKuaiInfoShootList; //方块发射队列
    /// <summary>
    /// Cleared when a shot starts and set again in shootFinish, so at most one shot animation runs
    /// at once.
    /// </summary>
    private bool isCanShoot = true;

    // ===========

    public void Start()
    {
        gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
        positionParent = this.transform;
        animator = this.transform.GetComponent<Animator>();

        fangKuaiInfoShootList = new List<FangKuaiInfo>();

        // Every clip on the controller gets its existing events cleared and then two new ones.
        // shootStart fires at time 0 and shootFinish at time 1, which for clips longer than one
        // second is before the clip ends.
        for (int i = 0; i < animator.runtimeAnimatorController.animationClips.Length; i++)
        {
            AnimationEvent eventStart = new AnimationEvent();
            eventStart.functionName = "shootStart";
            eventStart.time = 0;

            AnimationEvent eventFinish = new AnimationEvent();
            eventFinish.functionName = "shootFinish";
            eventFinish.time = 1;

            animator.runtimeAnimatorController.animationClips[i].events = null;

            animator.runtimeAnimatorController.animationClips[i].AddEvent(eventStart);
            animator.runtimeAnimatorController.animationClips[i].AddEvent(eventFinish);
        }

        // Rebinding makes the animator pick up the newly added events.
        animator.Rebind();

    }

    private void Update()
    {
        // Entries queued while the room is not in the start state wait here until it is.
        if (gameScript.getGameState() == EGameRoomState.start && isCanShoot && fangKuaiInfoShootList.Count > 0)
        {
            FangKuaiInfo fangKuaiInfo = fangKuaiInfoShootList[0];

            // The fill on the matching side is started together with the shot, using the pack
            // fields of the same entry.
            if (playIndex == "play1")
            {
                gameScript.packScript1.play(fangKuaiInfo.PackObjectType, fangKuaiInfo.PackColorType);
            }
            else
            {
                gameScript.packScript2.play(fangKuaiInfo.PackObjectType, fangKuaiInfo.PackColorType);
            }

            //播放发射动画
            if (fangKuaiInfo.ObjectType == 1)
            {
                if (playIndex == "play1")
                {
                    // The clip name joins the side's skin id and the entry's index, e.g. skin id 5
                    // and index "3" play the clip "5_3".
                    animator.Play(gameScript.play1SkinId + "_" + fangKuaiInfo.FangKuaiIndex, 0, 0);
                }
                else
                {
                    animator.Play(gameScript.play2SkinId + "_" + fangKuaiInfo.FangKuaiIndex, 0, 0);
                }
                
            }
            else
            {
                // Balls, bombs and other types always use the fixed "10001_" prefix instead of the
                // player's skin.
                animator.Play("10001_" + fangKuaiInfo.FangKuaiIndex, 0, 0);

            }


            // Blocks further starts until shootFinish; the entry itself is only removed there.
            isCanShoot = false;
        }
    }

    //排行赛方块发射
    public void play(string indexStr, int fangkuaiId, int objectType, int colorType, int packObjectType, int packColorType)
    {
        FangKuaiInfo fangKuaiInfo = new FangKuaiInfo();
        fangKuaiInfo.id = fangkuaiId;
        fangKuaiInfo.fangKuaiIndex = indexStr;
        fangKuaiInfo.objectType = objectType;
        fangKuaiInfo.colorType = colorType;
        fangKuaiInfo.PackObjectType = packObjectType;
        fangKuaiInfo.PackColorType = packColorType;
        fangKuaiInfo.gameModel = EGameModel.Ranking;

        fangKuaiInfoShootList.Add(fangKuaiInfo);

    }

    //道具赛方块发射
    public void playForProp(bool isNoticeFinish, string indexStr, string chaosOrientationIndex, int fangkuaiId, int objectType, int colorType, int packObjectType, int packColorType)
    {
        FangKuaiInfo fangKuaiInfo = new FangKuaiInfo();
        fangKuaiInfo.id = fangkuaiId;
        fangKuaiInfo.fangKuaiIndex = indexStr;
        fangKuaiInfo.gameModel = EGameModel.Props;
        fangKuaiInfo.chaosOrientationIndex = chaosOrientationIndex;
        fangKuaiInfo.objectType = objectType;
        fangKuaiInfo.colorType = colorType;
        fangKuaiInfo.PackObjectType = packObjectType;
        fangKuaiInfo.PackColorType = packColorType;
        fangKuaiInfo.isNoticeFinish = isNoticeFinish;

        fangKuaiInfoShootList.Add(fangKuaiInfo);
    }

    public void shootStart()
    {
        // The head entry is read, not removed, so shootFinish can still report it.
        FangKuaiInfo fangKuaiInfo = fangKuaiInfoShootList[0];

        //设置特殊皮肤方块
        setMaterial(fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType);

        if (fangKuaiInfo.ObjectType == 1)
        {
            // A block shot also takes a muzzle effect from the pool, keyed by side, e.g.
            // "play1_shoot_effet". It is not kept in a field.
            gameScript.getObjectFromPool(playIndex + "_" + ECommonEffectName.shoot_effet, positionParent);
        }

        float audio = 0;
        // The local player's own shots play at 0.4 and the opponent's at 0.2.
        if (playIndex == gameScript.playIndex)
        {
            audio = 0.4f;
        }else
        {
            audio = 0.2f;
        }

        if (fangKuaiInfo.ObjectType == 2)
        {
            AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_qiu_throw, AudioManagerSingleton.AudioType.SFX, false, audio);
        }
        else if (fangKuaiInfo.ObjectType == 3)
        {
            AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_zhadan_throw, AudioManagerSingleton.AudioType.SFX, false, audio);
        }
        else
        {
            // Blocks and any other type use the per-player game audio manager, which gets the side
            // passed in, instead of the shared singleton.
            gameScript.gameAudioManager.PlaySound(playIndex, GameAudioManager.AudioClipName.shoot, GameAudioManager.AudioType.SFX, false, audio);
        }
    }

    public void shootFinish()
    {
        // Reset first, so Update can start the next queued shot on its next frame.
        isCanShoot = true;
        FangKuaiInfo fangKuaiInfo = fangKuaiInfoShootList[0];
        fangKuaiInfoShootList.RemoveAt(0); //移除

        shootGameObject.gameObject.SetActive(false);

        // Only the local player's side gives control back to the game script.
        if(gameScript.playIndex == playIndex)
        {
            gameScript.isCanShoot = true; //只允许自己投掷
        }

        // An entry whose mode is neither Ranking nor Props is dequeued without any result being
        // reported.
        if (fangKuaiInfo.gameModel == EGameModel.Ranking)
        {
            gameScript.shootFinishCalculate(playIndex, fangKuaiInfo.id, fangKuaiInfo.FangKuaiIndex, fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType); //方块投掷完成
        }else if(fangKuaiInfo.gameModel == EGameModel.Props)
        {
            gameScript.shootFinishCalculateForProp( fangKuaiInfo.isNoticeFinish,  playIndex, fangKuaiInfo.id, fangKuaiInfo.FangKuaiIndex, fangKuaiInfo.chaosOrientationIndex, fangKuaiInfo.ObjectType, fangKuaiInfo.ColorType); //方块投掷完成
        }

    }

    //设置物体信息，获取颜色属性等
    public void setMaterial(int objectType, int colorType)
    {
        // The previous shot visual is handed back before a new one is made, so the side keeps one
        // visual.
        if (shootGameObject != null)
        {
            gameScript.destoryEffet(shootGameObject);
        }
        // Same choice as the pack script: 1 block from the pool by side and colour, 2 a ball skin
        // effect, 3 the bomb from the shared pool.
        if (objectType == 1)
        {
            shootGameObject = gameScript.getObjectFromPool(playIndex + "_" + getFangKuaiEffectName(colorType), positionParent);
        }else if(objectType == 2)
        {
            shootGameObject = gameScript.playSkinEffet(getQiuEffectName(colorType), positionParent, true);

        }
        else if (objectType == 3)
        {
            shootGameObject = gameScript.getObjectFromPool(ECommonEffectName.zhadan.ToString(), positionParent);

            //特殊设置下爆炸的音效
            AudioSource audioSource = shootGameObject.Find("Boom").GetComponent<AudioSource>();
            // The bomb's "Boom" sound is muted when game audio is at zero or below and otherwise
            // set to 0.1.
            if (gameScript.gameAudioManager.audioVolume <= 0)
            {
                audioSource.volume = 0;
            }
            else
            {
                audioSource.volume = 0.1f;
            }
        }

    }

    //获取方块动画名称
    private string getFangKuaiEffectName(int colorType)
    {
        ECommonEffectName effectName;
        // 1 red, 2 yellow, 3 blue, anything else green.
        if (colorType == 1)
        {
            effectName = ECommonEffectName.fangkuai_red;
        }
        else if (colorType == 2)
        {
            effectName = ECommonEffectName.fangkuai_yellow;
        }
        else if (colorType == 3)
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
        ECommonEffectName effectName;
        // Same colour mapping, producing ball effect names.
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
