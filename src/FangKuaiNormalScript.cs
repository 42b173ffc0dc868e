/*
 * Controls one board cell for one player. It shows the piece lying there (square, ball or bomb in
 * one of four colours), the attack clock on it, and the explosion and attack effects when the
 * piece clears. Start reads the side and cell id from the object's name and picks the opposing
 * player's head as the target for attack trails. One piece, one clock and one reset buff are
 * tracked, and the show methods hand the old ones to GameScript.destoryEffet before fetching new
 * ones with getObjectFromPool.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FangKuaiNormalScript : Photon.MonoBehaviour
{
    #region Private Fields

    private GameScript gameScript;
    /// <summary>
    /// Parent for everything this cell spawns; Start sets it to this object, and clear empties it.
    /// </summary>
    public Transform positionParent;
    private string playIndex;            //play1,play2
    private Transform head;
    //方块游戏对象
    public Transform fangKuaiGameObject;
    private Animator animator;
    //方块闹钟对象
    public Transform fangKuaiClock;
    /// <summary>
    /// Buff effect shown while a reset clock runs; removed with the clock or when the clock reports
    /// it has finished.
    /// </summary>
    public Transform clock_reset_buff;
    private string fangkuaiIndexStr;        //方块的名字

    #endregion

    #region Public Methods

    /// <summary>
    /// GameScript is looked up here, so the methods below need Start to have run.
    /// </summary>
    public void Start()
    {
        gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
        positionParent = this.transform;
        // Expects a name like "play1-12", giving side "play1" and cell id "12"; a name without '-'
        // throws on the second index.
        string[] fangkuaiIndex = this.name.Split('-');
        playIndex = fangkuaiIndex[0];
        fangkuaiIndexStr = fangkuaiIndex[1];
        // A play1 cell aims at head2 and any other side at head1, so trails fly to the opponent's
        // head.
        if (playIndex == "play1")
        {
            head = gameScript.head2.Find("head");
        }
        else
        {
            head = gameScript.head1.Find("head");
        }
    }

    /**
     * 播放方块的几个动画（移动、合成、消除、）
     */
    public void playFangKuaiAnimator(int animatorIndex)
    {
        // animatorIndex is appended to "Take 00", so 2 gives "Take 002", the drop state
        // showFangKuai also uses; with no piece or no animator this does nothing.
        if (fangKuaiGameObject != null)
        {
            animator = fangKuaiGameObject.GetChild(0).GetComponent<Animator>();
            if (animator != null)
                animator.Play("Take 00" + animatorIndex, 0, 0);
        }
    }

    /***
     * 对玩家本身发成伤害
     * 生成方块对象，加载闹钟对象
     */
    public void PlayerAttack(bool isPlaySound, int objectType, int colorType, float speed)
    {
        //对玩家的伤害
        if (playIndex == "play1")
        {
            // The portal effect uses the opposing side's prefix and colour, so a play1 cell shows
            // play2's red portal.
            gameScript.playSkinEffet("play2_" + ECommonEffectName.chuansongmen_red.ToString(), positionParent);
        }
        else
        {
            gameScript.playSkinEffet("play1_" + ECommonEffectName.chuansongmen_blue.ToString(), positionParent);
        }
        // Sound plays only when requested and only for cells of the local player
        // (gameScript.playIndex); the clip is keyed to the opposing side's name.
        if(isPlaySound && this.playIndex == gameScript.playIndex)
        {
            //播放攻击音效
            if (playIndex == "play1")
            {
                gameScript.gameAudioManager.PlaySound("play2", GameAudioManager.AudioClipName.attack_play, GameAudioManager.AudioType.SFX, false, 0.3f);
            }
            else
            {
                gameScript.gameAudioManager.PlaySound("play1", GameAudioManager.AudioClipName.attack_play, GameAudioManager.AudioType.SFX, false, 0.3f);
            }
        }
        // The pool key is side plus colour name, e.g. play1 with colorType 2 gives
        // "play1_clock_yellow"; the clock starts hidden and runs at the caller's speed.
        fangKuaiClock = gameScript.getObjectFromPool(playIndex + "_" + getClockEffectName(colorType), positionParent);
        //发动攻击，生成方块对象
        FangKuaiClockScript fangKuaiClockScript = fangKuaiClock.GetComponent<FangKuaiClockScript>();
        fangKuaiClockScript.startPlay(playIndex, fangkuaiIndexStr, objectType, colorType, this, speed);
    }

    /**
     * 被动发动攻击
     */
    public void PlayerPassiveAttack(bool isPlaySound, int objectType, int colorType, float speed)
    {
        //对玩家的伤害
        if (playIndex == "play1")
        {
            // Passive attacks use a fixed effect per side with no side prefix.
            gameScript.playSkinEffet(EPropsEffectName.passive_attack_1.ToString(), positionParent);
        }
        else
        {
            gameScript.playSkinEffet(EPropsEffectName.passive_attack_2.ToString(), positionParent);
        }
        if (isPlaySound && this.playIndex == gameScript.playIndex)
        {
            //播放攻击音效
            if (playIndex == "play1")
            {
                gameScript.gameAudioManager.PlaySound("play2", GameAudioManager.AudioClipName.attack_play, GameAudioManager.AudioType.SFX, false, 0.3f);
            }
            else
            {
                gameScript.gameAudioManager.PlaySound("play1", GameAudioManager.AudioClipName.attack_play, GameAudioManager.AudioType.SFX, false, 0.3f);
            }
        }
        fangKuaiClock = gameScript.getObjectFromPool(playIndex + "_" + getClockEffectName(colorType), positionParent);
        //发动攻击，生成方块对象
        FangKuaiClockScript fangKuaiClockScript = fangKuaiClock.GetComponent<FangKuaiClockScript>();
        // passiveAttack ignores speed and plays the passive clock state at speed 1.
        fangKuaiClockScript.passiveAttack(playIndex, fangkuaiIndexStr, objectType, colorType, this, speed);
    }

    /**
     * 发动末日
     */
    public void PlayerDoomAttack(bool isPlaySound, int objectType, int colorType, float speed)
    {
        //对玩家的伤害
        if (playIndex == "play1")
        {
            // Both sides get the same doom effect, and unlike the other attacks no clock is
            // spawned; only the sound depends on the side.
            gameScript.playSkinEffet(EPropsEffectName.doom_attack.ToString(), positionParent);
        }
        else
        {
            gameScript.playSkinEffet(EPropsEffectName.doom_attack.ToString(), positionParent);
        }
        if (isPlaySound && this.playIndex == gameScript.playIndex)
        {
            //播放攻击音效
            if (playIndex == "play1")
            {
                gameScript.gameAudioManager.PlaySound("play2", GameAudioManager.AudioClipName.attack_play, GameAudioManager.AudioType.SFX, false, 0.3f);
            }
            else
            {
                gameScript.gameAudioManager.PlaySound("play1", GameAudioManager.AudioClipName.attack_play, GameAudioManager.AudioType.SFX, false, 0.3f);
            }
        }
    }
    

    //重置闹钟
    public void afreshClock(int objectType, int colorType)
    {
        // Old clock and buff are removed first so only the new pair stays tracked.
        if (fangKuaiClock != null)
        {
            gameScript.destoryEffet(fangKuaiClock);
            fangKuaiClock = null;
        }
        if (clock_reset_buff != null)
        {
            gameScript.destoryEffet(clock_reset_buff);
            clock_reset_buff = null;
        }
        fangKuaiClock = gameScript.getObjectFromPool(playIndex + "_" + getClockEffectName(colorType), positionParent);
        FangKuaiClockScript fangKuaiClockScript = fangKuaiClock.GetComponent<FangKuaiClockScript>();
        // 0.5 runs the restarted clock at half speed, and afreshPlay shows its children at once
        // instead of waiting for clockStart.
        fangKuaiClockScript.afreshPlay(playIndex, fangkuaiIndexStr, objectType, colorType, this, 0.5f);

        //生成Buff
        clock_reset_buff = gameScript.playPropsEffet(EPropsEffectName.clock_reset_buff.ToString(), positionParent);

        //生成一个重置闹钟饼子
        gameScript.playPropsEffet(EPropsEffectName.clock_reset.ToString(), positionParent);
    }

    /**
     * 显示方块爆炸效果
     * objectType : 1，方块， 2.球， 3.bomb
     * colorType: 颜色，1红，2，黄，3，蓝，，4绿
     */
    public void showBaoZha(int objectType, int colorType, int type)
    {
        // Square case: type 1 also sends a trail to the opposing head, while any other value only
        // clears this cell.
        if (objectType == 1)
        {
            gameScript.playSkinEffet(playIndex + "_" + getFangKuaiBaoZhaEffectName(colorType), positionParent);
            //先销毁方块游戏对象
            if (fangKuaiGameObject != null)
            {
                // The piece goes before either branch, so both start from an empty cell.
                gameScript.destoryEffet(fangKuaiGameObject);
                fangKuaiGameObject = null;
            }
            //自身和对方
            if (type == 1)
            {
                Transform tuoWeiEffet = gameScript.playSkinEffet(playIndex + "_" + getTuoWeiEffectName(colorType), positionParent);
                // The trail takes 0.8 s with an InQuint ease, speeding up into the head; the hit
                // sound, hit effect and shake wait for its arrival.
                tuoWeiEffet.DOMove(head.position, 0.8f).SetEase(Ease.InQuint).OnComplete(delegate
                {
                    //播放闹钟打击音效
                    if(playIndex == gameScript.playIndex)
                    {
                        // Hits on the local player's cells play at 0.2 volume, the opponent's at
                        // 0.1.
                        gameScript.gameAudioManager.PlaySound(playIndex, GameAudioManager.AudioClipName.attack_head, GameAudioManager.AudioType.SFX, false, 0.2f);
                    }
                    else
                    {
                        gameScript.gameAudioManager.PlaySound(playIndex, GameAudioManager.AudioClipName.attack_head, GameAudioManager.AudioType.SFX, false, 0.1f);
                    }
                    gameScript.playSkinEffet(playIndex + "_" + ECommonEffectName.acttck_head.ToString(), head.transform);
                    head.DOShakePosition(0.1f, 5, 2, 50, true).OnComplete
                    (
                        delegate
                        {
                            // Puts the head back at its parent's origin once the shake ends.
                            head.localPosition = Vector3.zero;
                        }
                    );

                });
                
            }
            else //自身
            {
                //销毁方块游戏对象
                if (fangKuaiGameObject != null)
                {
                    gameScript.destoryEffet(fangKuaiGameObject);
                    fangKuaiGameObject = null;
                }
                // This branch also drops the clock and reset buff, which the type 1 branch leaves
                // in place.
                if (fangKuaiClock != null)
                {
                    gameScript.destoryEffet(fangKuaiClock);
                    fangKuaiClock = null;
                }
                if (clock_reset_buff != null)
                {
                    gameScript.destoryEffet(clock_reset_buff);
                    clock_reset_buff = null;
                }

                //生成另外的部分爆炸
                gameScript.playSkinEffet(playIndex + "_" + getFangKuaiBaoZhaEffectName(colorType), positionParent);
            }
        }
        else if (objectType == 2)
        {
            //先销毁方块游戏对象
            if (fangKuaiGameObject != null)
            {
                gameScript.destoryEffet(fangKuaiGameObject);
                fangKuaiGameObject = null;
            }
            // Ball explosions use a name with no side prefix, unlike square ones.
            gameScript.playSkinEffet(getQiuBaoZhaEffectName(colorType), positionParent);
            if (playIndex == gameScript.playIndex)
            {
                AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_qiu_bao, AudioManagerSingleton.AudioType.SFX, false, 0.6f);
            }
            else
            {
                //播放爆炸音效,若是自己炸方块，声音大一点
                AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_qiu_bao, AudioManagerSingleton.AudioType.SFX, false, 0.3f);
            }
        }
        else if (objectType == 3)
        {
            //先销毁方块游戏对象
            if (fangKuaiGameObject != null)
            {
                gameScript.destoryEffet(fangKuaiGameObject);
                fangKuaiGameObject = null;
            }
            // The child is animated, and its pooled root is what gets handed back at the end.
            Transform zhadanHint = gameScript.getObjectFromPool(ECommonEffectName.zhadan_hint.ToString(), positionParent).GetChild(0);
            zhadanHint.localScale = Vector3.zero;
            Image zhadanHintImage = zhadanHint.GetComponent<Image>();
            // Scale starts at zero and alpha at 1, since the sequence grows the hint and then
            // fades it to transparent.
            zhadanHintImage.color = new Color(1, 1, 1);
            // Timeline: grow to 0.008 over 0.3 s, hold 0.4 s, fade over 0.4 s, then release the
            // root, about 1.1 s in all.
            Sequence mySequence = DOTween.Sequence();
            mySequence.Append(zhadanHint.DOScale(new Vector3(0.008f, 0.008f, 0.008f), 0.3f).SetEase(Ease.OutCubic));//变大
            mySequence.AppendInterval(0.4f);//停滞0.4秒
            mySequence.Append(zhadanHint.GetComponent<Image>().DOFade(0, 0.4f).SetEase(Ease.Linear));//颜色渐变
            mySequence.AppendCallback
                ( 
                  delegate//结尾的方法
                    {
                        gameScript.destoryEffet(zhadanHint.parent);
                    }
                );
            // The blast effect starts at once, alongside the hint sequence.
            gameScript.playSkinEffet(ECommonEffectName.zhadan_baozha.ToString(), positionParent);
            if (playIndex == gameScript.playIndex)
            {
                AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_zhadan_bao, AudioManagerSingleton.AudioType.SFX, false, 0.6f);
            }
            else
            {
                //播放爆炸音效,若是自己炸方块，声音大一点
                AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_zhadan_bao, AudioManagerSingleton.AudioType.SFX, false, 0.3f);
            }
        }
    }

    //闹钟播放完毕
    public void clockFinish(int objectType, int colorType)
    {
        // Only the reference is cleared, because the clock hands itself to destoryEffet right
        // after calling this.
        fangKuaiClock = null;
        if (clock_reset_buff != null)
        {
            gameScript.destoryEffet(clock_reset_buff);
            clock_reset_buff = null;
        }
    }

    /** 生成对象
     * 
     */
    public void showFangKuai(int objectType, int colorType)
    {
        //先销毁方块游戏对象
        if (fangKuaiGameObject != null)
        {
            gameScript.destoryEffet(fangKuaiGameObject);
        }
        //先销毁方块闹钟对象
        if (fangKuaiClock != null)
        {
            gameScript.destoryEffet(fangKuaiClock);
            fangKuaiClock = null;
        }
        //也清除重置功能显示
        if (clock_reset_buff != null)
        {
           gameScript.destoryEffet(clock_reset_buff);
            clock_reset_buff = null;
        }

        // 1 is a per-side coloured square that plays the "Take 002" drop, 2 a ball with no side
        // prefix, 3 a shared bomb; other values spawn no new piece.
        if (objectType == 1)
        {
            //播放方块掉落动画
            fangKuaiGameObject = gameScript.getObjectFromPool(playIndex + "_" + getFangKuaiEffectName(colorType), positionParent);
            Animator animator = fangKuaiGameObject.GetChild(0).GetComponent<Animator>();
            //生成方块，生成一个动画
            if (animator != null)
                animator.Play("Take 002", 0, 0);
        }
        else if (objectType == 2)
        {
            // Balls come from playSkinEffet rather than straight from the pool.
            fangKuaiGameObject = gameScript.playSkinEffet(getQiuEffectName(colorType), positionParent);
        }
        else if (objectType == 3)
        {
            fangKuaiGameObject = gameScript.getObjectFromPool(ECommonEffectName.zhadan.ToString(), positionParent);
        }

    }

    /**
     *显示合并数量 
     */
    public void showFangKuaiCount(int objectType, int colorType, int count)
    {
        //先销毁方块游戏对象
        if (fangKuaiGameObject != null)
        {
            // Merging replaces whatever piece, clock and buff the cell held, as in showFangKuai.
            gameScript.destoryEffet(fangKuaiGameObject);
        }
        //先销毁方块闹钟对象
        if (fangKuaiClock != null)
        {
            gameScript.destoryEffet(fangKuaiClock);
            fangKuaiClock = null;
        }
        if (clock_reset_buff != null)
        {
            gameScript.destoryEffet(clock_reset_buff);
            clock_reset_buff = null;
        }

        //生成方块，显示一个动画
        fangKuaiGameObject = gameScript.getObjectFromPool(playIndex + "_" + getAggregationFangKuaiEffectName(colorType), positionParent);
        // The merged block needs a child named "Text"; a count of 4 shows "4".
        Transform textTransform = fangKuaiGameObject.Find("Text");
        //Text的numText
        textTransform.GetComponent<Text>().text = count + string.Empty;

    }

    //清除方块游戏和闹钟显示
    public void clear()
    {
        // Walks from the last child down so removing children during the loop skips none; every
        // child goes, tracked or not.
        for (int i = positionParent.childCount - 1; i >= 0; i--)
        {
            gameScript.destoryEffet(positionParent.GetChild(i));
        }
        // Nulls all three references so later calls don't try to remove them again.
        fangKuaiGameObject = null;
        fangKuaiClock = null;
        clock_reset_buff = null;
    }

    #endregion

    #region 工具方法

    //获得拖尾名称
    private string getTuoWeiEffectName(int colorType)
    {
        // colorType 1 is red, 2 yellow, 3 blue, and every other value, 0 and 4 included, maps to
        // green; each name helper below uses the same mapping.
        if (colorType == 1)
        {
            return ECommonEffectName.acttck_tuowei_red.ToString();
        }
        else if (colorType == 2)
        {
            return ECommonEffectName.acttck_tuowei_yellow.ToString();
        }
        else if (colorType == 3)
        {
            return ECommonEffectName.acttck_tuowei_blue.ToString();
        }
        else
        {
            return ECommonEffectName.acttck_tuowei_green.ToString();
        }
    }

    //返回闹钟名字
    private string getClockEffectName(int colorType)
    {
        // Returns the string form, e.g. 3 gives "clock_blue", which callers prefix with the side.
        if (colorType == 1)
        {
            return ECommonEffectName.clock_red.ToString();
        }
        else if (colorType == 2)
        {
            return ECommonEffectName.clock_yellow.ToString();
        }
        else if (colorType == 3)
        {
            return ECommonEffectName.clock_blue.ToString();
        }
        else
        {
            return ECommonEffectName.clock_green.ToString();
        }
    }

    //返回球爆炸名字
    private string getQiuBaoZhaEffectName(int colorType)
    {
        // Ball explosion names carry no side prefix, and showBaoZha plays them as they are.
        if (colorType == 1)
        {
            return ECommonEffectName.qiu_baozha_red.ToString();
        }
        else if (colorType == 2)
        {
            return ECommonEffectName.qiu_baozha_yellow.ToString();
        }
        else if (colorType == 3)
        {
            return ECommonEffectName.qiu_baozha_blue.ToString();
        }
        else
        {
            return ECommonEffectName.qiu_baozha_green.ToString();
        }
    }

    //返回方块对象名字
    private string getFangKuaiEffectName(int colorType)
    {
        if (colorType == 1)
        {
            return ECommonEffectName.fangkuai_red.ToString();
        }
        else if (colorType == 2)
        {
            return ECommonEffectName.fangkuai_yellow.ToString();
        }
        else if (colorType == 3)
        {
            return ECommonEffectName.fangkuai_blue.ToString();
        }
        else
        {
            return ECommonEffectName.fangkuai_green.ToString();
        }
    }

    //返回方块爆炸
    private string getFangKuaiBaoZhaEffectName(int colorType)
    {
        if (colorType == 1)
        {
            return ECommonEffectName.fangkuai_baozha_red.ToString();
        }
        else if (colorType == 2)
        {
            return ECommonEffectName.fangkuai_baozha_yellow.ToString();
        }
        else if (colorType == 3)
        {
            return ECommonEffectName.fangkuai_baozha_blue.ToString();
        }
        else
        {
            return ECommonEffectName.fangkuai_baozha_green.ToString();
        }
    }

    //返回合并方块对象名字
    private string getAggregationFangKuaiEffectName(int colorType)
    {
        // The o_ names are the merged-block prefabs that showFangKuaiCount writes a count into.
        if (colorType == 1)
        {
            return ECommonEffectName.o_fangkuai_red.ToString();
        }
        else if (colorType == 2)
        {
            return ECommonEffectName.o_fangkuai_yellow.ToString();
        }
        else if (colorType == 3)
        {
            return ECommonEffectName.o_fangkuai_blue.ToString();
        }
        else
        {
            return ECommonEffectName.o_fangkuai_green.ToString();
        }
    }

    //返回球游戏名字
    private string getQiuEffectName(int colorType)
    {
        if (colorType == 1)
        {
            return ECommonEffectName.qiu_red.ToString();
        }
        else if (colorType == 2)
        {
            return ECommonEffectName.qiu_yellow.ToString();
        }
        else if (colorType == 3)
        {
            return ECommonEffectName.qiu_blue.ToString();
        }
        else
        {
            return ECommonEffectName.qiu_green.ToString();
        }
    }
    #endregion
}
