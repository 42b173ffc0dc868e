/*
 * Drives the prop-mode panel, where a player sees owned and locked skills, puts an owned skill
 * into one of three fight slots, and starts a matched or practice room. Open must run first,
 * because it finds or creates the panel and fills the static fields (slot transforms, grid,
 * template item) that every other method reads. Tapping an owned item makes a "PopItem" copy, and
 * its Use button, used directly or through the detail panel, stores chooseSkill and newSkillId and
 * calls changeSkillPrepare, which animates the slots and hooks their click handlers. A slot click
 * checks isAllBeidong, flies the chosen image into the slot and calls changeSkill, which updates
 * the local skill data, rebuilds the grid order and sends the change to the server. clear undoes a
 * pending selection by killing tweens, unhooking the handlers and removing temporary objects.
 */
using System.Collections;
using System.Collections.Generic;
using BestHTTP;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Assets.FangKuai.Scripts.game.Extensions;

public class SkillUtil
{
    /// <summary>
    /// Image transforms of the three fight slots, each with a matching Bg transform used as a
    /// pulsing highlight during a swap. Open assigns all six, and the slot handlers, changeSkill
    /// and clear read them, so those methods throw if Open has not run.
    /// </summary>
    public static Transform firstSkill;
    public static Transform firstBgSkill;
    public static Transform secondSkill;
    public static Transform secondBgSkill;
    public static Transform thirdSkill;
    public static Transform thirdBgSkill;

    /// <summary>
    /// The inactive "ItemTemp" child of the grid; every list item is a clone of it, made in Open or
    /// in changeSkill.
    /// </summary>
    private static Transform temp;

    /// <summary>
    /// propPanel is the root of the panel and grid is the layout parent of the skill items. Both
    /// are set by Open and still hold their old references after Close destroys the panel.
    /// </summary>
    public static Transform propPanel;
    private static Transform grid;

    /// <summary>
    /// The pending swap. The Use buttons set chooseSkill and newSkillId together, and they stay
    /// valid until a slot handler consumes them or clear removes the ChooseSkill object.
    /// </summary>
    private static Transform chooseSkill;
    private static int newSkillId;

    private static void tapAudio()
    {
        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.btn_tap,
            AudioManagerSingleton.AudioType.SFX, false, 0.7f);
    }

    /// <summary>
    /// Reuses a PropPanel already under the main canvas, or instantiates the prefab, then rebuilds
    /// the slots and the list from PlayerInfo.UserSkillInfo and wires the panel's buttons.
    /// </summary>
    public static void Open()
    {
        propPanel = GameMethod.CanvasMain.Find("PropPanel");
        if (propPanel == null)
        {
            propPanel = GameMethod.creatMainPanel("Prefab/PropMode/PropPanel", Vector3.zero, Vector3.zero).transform;
        }

        propPanel.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        firstSkill = propPanel.Find("Bg/FightSkillBg/FirstSkill/Image");
        firstBgSkill = propPanel.Find("Bg/FightSkillBg/FirstSkill/Bg");
        secondSkill = propPanel.Find("Bg/FightSkillBg/SecondSkill/Image");
        secondBgSkill = propPanel.Find("Bg/FightSkillBg/SecondSkill/Bg");
        thirdSkill = propPanel.Find("Bg/FightSkillBg/ThirdSkill/Image");
        thirdBgSkill = propPanel.Find("Bg/FightSkillBg/ThirdSkill/Bg");
        // Each slot icon is found by turning the skill id into a name and loading the sprite at
        // "UI/Main/Skill/" plus that name. The list items and the detail panel use the same
        // lookup.
        firstSkill.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Skill/" +
                                                                         SkillInfoUtil.Instance.getSkillNameById(
                                                                             PlayerInfo.UserSkillInfo.FirstSkill
                                                                                 .skillId));
        secondSkill.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Skill/" +
                                                                          SkillInfoUtil.Instance.getSkillNameById(
                                                                              PlayerInfo.UserSkillInfo.SecondSkill
                                                                                  .skillId));
        thirdSkill.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Skill/" +
                                                                         SkillInfoUtil.Instance.getSkillNameById(
                                                                             PlayerInfo.UserSkillInfo.ThirdSkill
                                                                                 .skillId));
        grid = propPanel.Find("Bg/ScrollRect/Content/Grid");
        // Removes items left from an earlier build and keeps only the template, so opening twice
        // does not duplicate the list.
        for (int i = 0; i < grid.childCount; i++)
        {
            if (grid.GetChild(i).name == "ItemTemp") continue;
            Object.Destroy(grid.GetChild(i).gameObject);
        }

        // A tap on the panel background cancels any pending selection or pop-up.
        EventTriggerListener.Get(propPanel.Find("Bg").gameObject).onClick = delegate { clear(); };

        temp = grid.Find("ItemTemp");
        // Owned skills come first and locked skills after them. Each item is named after its skill
        // id, and changeSkill later finds items by that name and parses it back to an int.
        foreach (var skillInfoItem in PlayerInfo.UserSkillInfo.HaveSkillDict)
        {
            var item = Object.Instantiate(temp, grid);
            item.gameObject.SetActive(true);
            item.name = skillInfoItem.Value.skillId + string.Empty;
            skillItemInit(item, skillInfoItem.Value);
        }

        foreach (var skillInfoItem in PlayerInfo.UserSkillInfo.NoneSkillDict)
        {
            var item = Object.Instantiate(temp, grid);
            item.gameObject.SetActive(true);
            item.name = skillInfoItem.Value.skillId + string.Empty;
            skillNoneItemInit(item, skillInfoItem.Value);
        }

        // Four empty "Temp" RectTransforms pad the end of the grid. changeSkill destroys them and
        // adds four new ones so they stay last.
        for (int i = 0; i < 4; i++)
        {
            GameObject go = new GameObject("Temp");
            go.AddComponent<RectTransform>();
            go.transform.parent = grid;
        }

        // Switches the grid to its preferred height only when it has more than 12 children. For
        // example, 6 owned, 3 locked and 4 spacers make 13, so it switches, while 5 + 3 + 4 = 12
        // leaves the prefab's fit mode.
        if (PlayerInfo.UserSkillInfo.HaveSkillDict.Count + PlayerInfo.UserSkillInfo.NoneSkillDict.Count + 4 > 12)
        {
            grid.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        }

        // Matching sets the server script's gameModel to Props, then asks Photon to join a random
        // room whose "modle" property is Props, with 2 as the expected player count.
        EventTriggerListener.Get(propPanel.Find("Bg/MatchBtn").gameObject).onClick = delegate(GameObject matchBtn)
        {
            tapAudio();
            Hashtable expectedCustomRoomProperties = new Hashtable();
            expectedCustomRoomProperties.Add("modle", EGameModel.Props.ToString());
            GameMethod.getPhotonServerScript.gameModel = EGameModel.Props;
            bool success = PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, 2);
            // Only when the join call returns true does the lobby state begin a two-player match,
            // the panel close and a game-begin event fire with the mode entry.
            if (success)
            {
                LobbyState lobby =
                    (LobbyState)Singleton<GameStateManager>.Instance.getState(GameStateType.Lobby);
                lobby.matchBegin(2);
                Close();

                Dictionary<string, string> eventDict = new Dictionary<string, string>();
                eventDict.Add("模式", "道具");
                EventTrigger.trigger(EventTrigger.GameBegin, eventDict);
            }
        };

        // The practice button opens a confirm panel above the others. OK creates a room and cancel
        // only destroys the confirm panel.
        EventTriggerListener.Get(propPanel.Find("Bg/ParticeBtn").gameObject).onClick = delegate(GameObject particeBtn)
        {
            tapAudio();
            var confirm = GameMethod.creatMainPanel("Prefab/Common/ConfirmPanel");
            confirm.transform.SetAsLastSibling();
            confirm.transform.Find("Bg/Text").GetComponent<Text>().text = "您想进行练习模式对战吗？(注：您不会获得任何奖励)";
            confirm.transform.Find("Bg").localScale = Vector3.zero;
            confirm.transform.Find("Bg").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
            confirm.transform.Find("Bg/okBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                // The practice room takes one player, is not visible to matchmaking, runs the
                // "PropsFightPlugin" server plugin and carries isPractice = true. A null name lets
                // the server assign one, EmptyRoomTtl is in milliseconds (10000 = 10 s), and
                // PlayerTtl -1 keeps an inactive player's slot without a time limit.
                RoomOptions options = new RoomOptions();
                options.MaxPlayers = 1;
                options.PlayerTtl = -1;
                options.EmptyRoomTtl = 10000;
                options.IsVisible = false;
                options.Plugins = new string[] {"PropsFightPlugin"};
                Hashtable roomProperties = new Hashtable();
                roomProperties.Add("isPractice", true);
                options.CustomRoomProperties = roomProperties;
                PhotonNetwork.CreateRoom(null, options, null);
                Object.Destroy(confirm.gameObject);
                Close();
            });
            confirm.transform.Find("Bg/cancelBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                Object.Destroy(confirm.gameObject);
            });
        };
    }

    public static void Close()
    {
        if (propPanel != null)
        {
            Object.Destroy(propPanel.gameObject);
        }
    }

    /// <summary>
    /// Sets up an owned skill item: its icon comes from the skill id, and a click opens a pop-up
    /// copy with info and use actions.
    /// </summary>
    private static void skillItemInit(Transform item, UserSkillInfoItem skillInfo)
    {
        item.Find("Content/Image")
            .GetComponent<Image>().sprite =
            ResourceUtil.getSprite("UI/Main/Skill/" + SkillInfoUtil.Instance.getSkillNameById(skillInfo.skillId));

        EventTriggerListener.Get(item.Find("Content/Image").gameObject).onClick = delegate(GameObject obj)
        {
            // clear runs first so only one PopItem and no earlier pending swap exist at a time.
            clear();
            // The copy is placed under Content, not the grid, so the grid layout does not move it,
            // and it is set to the item's world position. Its image stops taking raycasts and its
            // Button is removed, so tapping the copy cannot start another pop-up.
            GameObject popItem = Object.Instantiate(item.gameObject, item.position, item.rotation,
                propPanel.Find("Bg/ScrollRect/Content"));
            popItem.transform.Find("Content/Image").GetComponent<Image>().raycastTarget = false;
            popItem.transform.GetComponent<RectTransform>().anchorMin = new Vector2(0, 1);
            popItem.transform.GetComponent<RectTransform>().anchorMax = new Vector2(0, 1);
            popItem.transform.position = item.position;
            Object.Destroy(popItem.transform.Find("Content/Image").GetComponent<Button>());
            popItem.name = "PopItem";
            PropItemControl propItem = popItem.GetComponent<PropItemControl>();
            propItem.SkillId = skillInfo.skillId;
            propItem.setPop();
            // The info button opens a detail panel with icon, name, description and a demo prefab
            // picked by skill id. An id matching none of the listed codes gets no demo.
            popItem.transform.Find("Content/InfoBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                Transform detailPanel = GameMethod.creatMainPanel("Prefab/PropMode/PropDetailPanel").transform;
                detailPanel.Find("Bg").localScale = Vector3.zero;
                detailPanel.Find("Bg").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
                detailPanel.Find("Bg/Image").GetComponent<Image>().sprite =
                    ResourceUtil.getSprite("UI/Main/Skill/" +
                                           SkillInfoUtil.Instance.getSkillNameById(skillInfo.skillId));
                detailPanel.Find("Bg/NameText").GetComponent<Text>().text = skillInfo.skillName;
                detailPanel.Find("Bg/DescText").GetComponent<Text>().text = skillInfo.skillDesc;
                Transform demoTransform = detailPanel.Find("Bg/Demo");
                if (skillInfo.skillId == (int)EPropsCode.smoke)
                {
                    GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/smoke"),
                        demoTransform);
                }
                else if (skillInfo.skillId == (int)EPropsCode.shield)
                {
                    GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/shield"),
                        demoTransform);
                }
                else if (skillInfo.skillId == (int)EPropsCode.clock_reset)
                {
                    GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/clock_reset"),
                        demoTransform);
                }
                else if (skillInfo.skillId == (int)EPropsCode.clock_invalid)
                {
                    GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/clock_invalid"),
                        demoTransform);
                }
                else if (skillInfo.skillId == (int)EPropsCode.critical_strike)
                {
                    GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/critical_strike"),
                        demoTransform);
                }
                else if (skillInfo.skillId == (int)EPropsCode.aggregation)
                {
                    GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/aggregation"),
                        demoTransform);
                }
                else if (skillInfo.skillId == (int)EPropsCode.chaos_orientation)
                {
                    GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/chaos_orientation"),
                        demoTransform);
                }
                else if (skillInfo.skillId == (int)EPropsCode.chaos_fangkuai_self)
                {
                    GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/chaos_fangkuai_self"),
                        demoTransform);
                }
                else if (skillInfo.skillId == (int)EPropsCode.chaos_fangkuai_other)
                {
                    GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/chaos_fangkuai_other"),
                        demoTransform);
                }
                else if (skillInfo.skillId == (int)EPropsCode.passive_attack)
                {
                    GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/passive_attack"),
                        demoTransform);
                }
                else if (skillInfo.skillId == (int)EPropsCode.passive_shied)
                {
                    GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/passive_shied"),
                        demoTransform);
                }
                else if (skillInfo.skillId == (int)EPropsCode.passive_disturb)
                {
                    GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/passive_disturb"),
                        demoTransform);
                }
                else if (skillInfo.skillId == (int)EPropsCode.passive_remove)
                {
                    GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/passive_remove"),
                        demoTransform);
                }
                else if (skillInfo.skillId == (int)EPropsCode.passive_resurgence)
                {
                    GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Demo/passive_resurgence"),
                        demoTransform);
                }

                // The detail image takes the pop image's size so the flying icon matches it, and
                // that image becomes chooseSkill. changeSkillPrepare reparents it under Bg before
                // the detail panel is destroyed, so the image survives.
                detailPanel.Find("Bg/UseBtn").GetComponent<Button>().onClick.AddListener(() =>
                {
                    detailPanel.Find("Bg/Image").GetComponent<RectTransform>().sizeDelta =
                        popItem.transform.Find("Content/Image").GetComponent<RectTransform>().sizeDelta;
                    chooseSkill = detailPanel.Find("Bg/Image");
                    newSkillId = skillInfo.skillId;
                    changeSkillPrepare(popItem);
                    Object.Destroy(detailPanel.gameObject);
                });
            });
            // Direct use: the pop copy's own image becomes chooseSkill. changeSkillPrepare moves
            // it out before destroying the copy.
            popItem.transform.Find("Content/UseBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                chooseSkill = popItem.transform.Find("Content/Image");
                newSkillId = skillInfo.skillId;
                changeSkillPrepare(popItem);
            });
        };
    }

    /// <summary>
    /// Enters swap mode. The three slot icons wobble with an endless yoyo rotation to -2 degrees,
    /// and the Bg highlights are shown and pulse in colour and scale. The chosen image moves to
    /// ChangeSkillImg, the list is hidden and the tip is shown.
    /// </summary>
    static void changeSkillPrepare(GameObject popItem)
    {
        firstSkill.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -2), 0.1f)
            .SetLoops(-1, LoopType.Yoyo);
        secondSkill.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -2), 0.1f)
            .SetLoops(-1, LoopType.Yoyo);
        thirdSkill.GetComponent<RectTransform>().DOLocalRotate(new Vector3(0, 0, -2), 0.1f)
            .SetLoops(-1, LoopType.Yoyo);
        firstBgSkill.GetComponent<Image>().enabled = true;
        secondBgSkill.GetComponent<Image>().enabled = true;
        thirdBgSkill.GetComponent<Image>().enabled = true;
        firstBgSkill.GetComponent<Image>().DOColor(new Color(0.86f, 0.63f, 1f, 1), 0.3f)
            .SetLoops(-1, LoopType.Yoyo);
        secondBgSkill.GetComponent<Image>().DOColor(new Color(0.86f, 0.63f, 1f, 1), 0.3f)
            .SetLoops(-1, LoopType.Yoyo);
        thirdBgSkill.GetComponent<Image>().DOColor(new Color(0.86f, 0.63f, 1f, 1), 0.3f)
            .SetLoops(-1, LoopType.Yoyo);
        firstBgSkill.GetComponent<RectTransform>().DOScale(new Vector3(1.03f, 1.03f), 0.3f)
            .SetLoops(-1, LoopType.Yoyo);
        secondBgSkill.GetComponent<RectTransform>().DOScale(new Vector3(1.03f, 1.03f), 0.3f)
            .SetLoops(-1, LoopType.Yoyo);
        thirdBgSkill.GetComponent<RectTransform>().DOScale(new Vector3(1.03f, 1.03f), 0.3f)
            .SetLoops(-1, LoopType.Yoyo);
        // Reparenting must come before Destroy(popItem) below, since chooseSkill can be a child of
        // it. The name "ChooseSkill" is what clear searches for to discard a swap that was never
        // used.
        chooseSkill.parent = propPanel.Find("Bg");
        chooseSkill.name = "ChooseSkill";
        chooseSkill.DOLocalMove(propPanel.Find("Bg/ChangeSkillImg").localPosition, 0.3f)
            .SetEase(Ease.OutBack);
        // Pop-ups on the slots are turned off while a slot is being picked. The slot handlers and
        // clear turn them back on.
        setFightSkillEnable(false);
        // Added with += so clear can remove exactly these handlers with -= afterwards.
        EventTriggerListener.Get(firstSkill.gameObject).onClick += FirstSkillChangeEvent;
        EventTriggerListener.Get(secondSkill.gameObject).onClick += SecondSkillChangeEvent;
        EventTriggerListener.Get(thirdSkill.gameObject).onClick += ThirdSkillChangeEvent;
        propPanel.Find("Bg/ScrollRect").gameObject.SetActive(false);
        propPanel.Find("Bg/ChangeSkillTip").gameObject.SetActive(true);
        Object.Destroy(popItem);
    }

    /// <summary>
    /// Slot 1 handler. The swap goes ahead only if the result would still have an active skill, and
    /// otherwise a tip is shown and the selection is cancelled.
    /// </summary>
    private static void FirstSkillChangeEvent(GameObject obj)
    {
        if (!isAllBeidong(newSkillId, 1))
        {
            if (chooseSkill != null)
            {
                // The image moves under the slot's parent and flies to local zero, where the slot
                // icon sits. Because it is no longer a child of Bg, the clear inside changeSkill
                // does not find and destroy it mid-flight.
                chooseSkill.parent = firstSkill.parent;
                firstSkill.GetComponent<Image>().enabled = false;
                // The slot icon is hidden while the chosen image flies in. The icon's sprite is
                // then taken from the chosen image before that image is destroyed.
                // The callback keeps this image, as a new selection may take chooseSkill meanwhile.
                Transform flying = chooseSkill;
                chooseSkill.DOLocalMove(Vector3.zero, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    firstSkill.GetComponent<Image>().enabled = true;
                    firstSkill.GetComponent<Image>().sprite = flying.GetComponent<Image>().sprite;
                    Object.Destroy(flying.gameObject);
                });
                // Size and scale are copied from the slot so the image lands matching the slot
                // icon.
                chooseSkill.GetComponent<RectTransform>().sizeDelta =
                    firstSkill.GetComponent<RectTransform>().sizeDelta;
                chooseSkill.localScale = firstSkill.localScale;
                changeSkill(1, newSkillId, propPanel, grid);
                setFightSkillEnable(true);
            }
        }
        else
        {
            TipHelper.msgTip("请携带至少1个主动技能");
            clear();
        }
    }

    /// <summary>
    /// Same steps as the slot 1 handler, applied to the second slot.
    /// </summary>
    private static void SecondSkillChangeEvent(GameObject obj)
    {
        if (!isAllBeidong(newSkillId, 2))
        {
            if (chooseSkill != null)
            {
                chooseSkill.parent = secondSkill.parent;
                secondSkill.GetComponent<Image>().enabled = false;
                Transform flying = chooseSkill;
                chooseSkill.DOLocalMove(Vector3.zero, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    secondSkill.GetComponent<Image>().enabled = true;
                    secondSkill.GetComponent<Image>().sprite = flying.GetComponent<Image>().sprite;
                    Object.Destroy(flying.gameObject);
                });
                chooseSkill.GetComponent<RectTransform>().sizeDelta =
                    secondSkill.GetComponent<RectTransform>().sizeDelta;
                chooseSkill.localScale = secondSkill.localScale;
                changeSkill(2, newSkillId, propPanel, grid);
                setFightSkillEnable(true);
            }
        }
        else
        {
            TipHelper.msgTip("请携带至少1个主动技能");
            clear();
        }
    }

    /// <summary>
    /// Same steps as the slot 1 handler, applied to the third slot.
    /// </summary>
    private static void ThirdSkillChangeEvent(GameObject obj)
    {
        if (!isAllBeidong(newSkillId, 3))
        {
            if (chooseSkill != null)
            {
                chooseSkill.parent = thirdSkill.parent;
                thirdSkill.GetComponent<Image>().enabled = false;
                Transform flying = chooseSkill;
                chooseSkill.DOLocalMove(Vector3.zero, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
                {
                    thirdSkill.GetComponent<Image>().enabled = true;
                    thirdSkill.GetComponent<Image>().sprite = flying.GetComponent<Image>().sprite;
                    Object.Destroy(flying.gameObject);
                });
                chooseSkill.GetComponent<RectTransform>().sizeDelta =
                    thirdSkill.GetComponent<RectTransform>().sizeDelta;
                chooseSkill.localScale = thirdSkill.localScale;
                changeSkill(3, newSkillId, propPanel, grid);
                setFightSkillEnable(true);
            }
        }
        else
        {
            TipHelper.msgTip("请携带至少1个主动技能");
            clear();
        }
    }

    /// <summary>
    /// Sets up a locked item. A click only shows a pop-up copy without use wiring, after removing
    /// any earlier PopItem.
    /// </summary>
    private static void skillNoneItemInit(Transform item, UserSkillInfoItem skillInfo)
    {
        item.Find("Content/Image")
            .GetComponent<Image>().sprite =
            ResourceUtil.getSprite("UI/Main/Skill/" + SkillInfoUtil.Instance.getSkillNameById(skillInfo.skillId));

        item.Find("Content/Image").GetComponent<Button>().onClick.AddListener(delegate
        {
            tapAudio();
            if (propPanel.Find("Bg/ScrollRect/Content").Find("PopItem") != null)
            {
                Object.Destroy(propPanel.Find("Bg/ScrollRect/Content").Find("PopItem").gameObject);
            }

            GameObject popItem = Object.Instantiate(item.gameObject, item.position, item.rotation,
                propPanel.Find("Bg/ScrollRect/Content"));
            popItem.name = "PopItem";
            PropItemControl propItem = popItem.GetComponent<PropItemControl>();
            propItem.setPop();
        });
    }

    /// <summary>
    /// Applies a swap for slot skillNum, where only 1, 2 and 3 are handled. It clones the slot icon
    /// with the old skill's sprite, updates the local model, re-sorts the grid so owned items come
    /// before locked ones, and animates the clone into any owned item that had none yet.
    /// </summary>
    static void changeSkill(int skillNum, int newSkillId, Transform propPanel, Transform grid)
    {
        int oldSkillId = 0;
        Transform takeSkillImg = null;
        if (skillNum == 1)
        {
            oldSkillId = PlayerInfo.UserSkillInfo.FirstSkill.skillId;
            takeSkillImg = Object.Instantiate(firstSkill);
            takeSkillImg.position = firstSkill.position;
        }
        else if (skillNum == 2)
        {
            oldSkillId = PlayerInfo.UserSkillInfo.SecondSkill.skillId;
            takeSkillImg = Object.Instantiate(secondSkill);
            takeSkillImg.position = secondSkill.position;
        }
        else if (skillNum == 3)
        {
            oldSkillId = PlayerInfo.UserSkillInfo.ThirdSkill.skillId;
            takeSkillImg = Object.Instantiate(thirdSkill);
            takeSkillImg.position = thirdSkill.position;
        }

        // The clone is put under Bg so it draws above the list while it flies down.
        takeSkillImg.parent = propPanel.Find("Bg");
        takeSkillImg.GetComponent<Image>().enabled = true;
        takeSkillImg.GetComponent<Image>().sprite = ResourceUtil.getSprite("UI/Main/Skill/" +
                                                                           SkillInfoUtil.Instance.getSkillNameById(
                                                                               oldSkillId));
        // The local model changes before the grid loops, which read the new HaveSkillDict and
        // NoneSkillDict.
        PlayerInfo.UserSkillInfo.changeSkill(skillNum, newSkillId);
        propPanel.Find("Bg/ScrollRect").gameObject.SetActive(true);
        propPanel.Find("Bg/ChangeSkillTip").gameObject.SetActive(false);
        foreach (var skillInfoItem in PlayerInfo.UserSkillInfo.HaveSkillDict)
        {
            string geName = skillInfoItem.Key + string.Empty;
            // Existing items are moved to the end in dictionary order, which rebuilds the owned
            // order first and the locked order after it.
            if (grid.Find(geName) != null)
            {
                grid.Find(geName).SetAsLastSibling();
                continue;
            }

            var item = Object.Instantiate(temp, grid);
            item.gameObject.SetActive(true);
            item.name = geName;
            // A new item's image stays hidden until the flying clone reaches it in topToBottom.
            item.Find("Content/Image").gameObject.SetActive(false);
            skillItemInit(item, skillInfoItem.Value);
            takeSkillImg.GetComponent<RectTransform>().sizeDelta =
                item.Find("Content/Image").GetComponent<RectTransform>().sizeDelta;
            takeSkillImg.localScale = Vector3.one;
            UnitySingleton<MainScript>.Instance.startCor(topToBottom(takeSkillImg, item));
        }

        // Locked items keep their place after the owned ones.
        foreach (var noneSkill in PlayerInfo.UserSkillInfo.NoneSkillDict.Keys)
        {
            if (grid.Find(noneSkill + string.Empty) != null) grid.Find(noneSkill + string.Empty).SetAsLastSibling();
        }

        // Every grid child except ItemTemp and the Temp spacers is named after its skill id, so
        // int.Parse relies on that naming. Items no longer owned or locked are removed, and the
        // old spacers go too. Destroy only takes effect at the end of the frame, so childCount and
        // the indices stay stable during this loop.
        for (int i = 0; i < grid.childCount; i++)
        {
            Transform child = grid.GetChild(i);
            if (!child.name.Equals("ItemTemp") && !child.name.Equals("Temp"))
            {
                int index = int.Parse(child.name);
                if (!PlayerInfo.UserSkillInfo.HaveSkillDict.ContainsKey(index) && !PlayerInfo.UserSkillInfo.NoneSkillDict.ContainsKey(index))
                {
                    Object.Destroy(child.gameObject);
                }
            }

            if (child.name.Equals("Temp"))
            {
                Object.Destroy(child.gameObject);
            }
        }

        // Four new spacers go last. The old ones are only destroyed at frame end, so for that
        // frame both sets are present.
        for (int i = 0; i < 4; i++)
        {
            GameObject go = new GameObject("Temp");
            go.AddComponent<RectTransform>();
            go.transform.parent = grid;
        }

        // clear resets the slots and unhooks the handlers. It leaves the flying image alone
        // because that image now sits under a slot.
        clear();
        // Sends the change to the server. A response whose tip is null replaces
        // PlayerInfo.UserSkillInfo with the server's data, while a null response or a tip keeps
        // the local change. The grid is not rebuilt here.
        Singleton<HttpHelper>.Instance.changeSkillInfo(skillNum, newSkillId, delegate(HTTPRequest req, HTTPResponse res)
        {
            if (res != null)
            {
                UserSkillInfoMsg userSkillInfoMsg = JsonMapper.ToObject<UserSkillInfoMsg>(res.DataAsText);
                if (userSkillInfoMsg.tip == null)
                {
                    PlayerInfo.UserSkillInfo = new UserSkillInfo(userSkillInfoMsg);
                }
            }
        });
    }

    /// <summary>
    /// Waits until the end of the frame before reading the target image's position, so the item
    /// added this frame has been placed by the grid. The clone then flies there, shows the real
    /// image and destroys itself.
    /// </summary>
    public static IEnumerator topToBottom(Transform takeSkillImg, Transform newSkill)
    {
        yield return new WaitForEndOfFrame();
        takeSkillImg.DOMove(newSkill.Find("Content/Image").position, 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            newSkill.Find("Content/Image").gameObject.SetActive(true);
            Object.Destroy(takeSkillImg.gameObject);
        });
    }

    /// <summary>
    /// Returns the panel to its idle state, and is safe to call when no swap is pending.
    /// DOKill(true) completes the tweens, then rotation, colour, scale and highlight visibility are
    /// set back explicitly.
    /// </summary>
    public static void clear()
    {
        firstSkill.DOKill(true);
        secondSkill.DOKill(true);
        thirdSkill.DOKill(true);
        firstSkill.GetComponent<RectTransform>().localRotation = Quaternion.identity;
        secondSkill.GetComponent<RectTransform>().localRotation = Quaternion.identity;
        thirdSkill.GetComponent<RectTransform>().localRotation = Quaternion.identity;
        firstBgSkill.DOKill(true);
        secondBgSkill.DOKill(true);
        thirdBgSkill.DOKill(true);
        // The colour pulse runs on the Image, not on the transform.
        firstBgSkill.GetComponent<Image>().DOKill(true);
        secondBgSkill.GetComponent<Image>().DOKill(true);
        thirdBgSkill.GetComponent<Image>().DOKill(true);
        firstBgSkill.GetComponent<Image>().enabled = false;
        secondBgSkill.GetComponent<Image>().enabled = false;
        thirdBgSkill.GetComponent<Image>().enabled = false;
        firstBgSkill.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        secondBgSkill.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        thirdBgSkill.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        firstBgSkill.GetComponent<RectTransform>().localScale = Vector3.one;
        secondBgSkill.GetComponent<RectTransform>().localScale = Vector3.one;
        thirdBgSkill.GetComponent<RectTransform>().localScale = Vector3.one;
        // Removing a handler that was never added does nothing, so these lines run fine without a
        // prior changeSkillPrepare.
        EventTriggerListener.Get(firstSkill.gameObject).onClick -= FirstSkillChangeEvent;
        EventTriggerListener.Get(secondSkill.gameObject).onClick -= SecondSkillChangeEvent;
        EventTriggerListener.Get(thirdSkill.gameObject).onClick -= ThirdSkillChangeEvent;
        propPanel.Find("Bg/ChangeSkillTip").gameObject.SetActive(false);
        propPanel.Find("Bg/ScrollRect").gameObject.SetActive(true);
        if (propPanel.Find("Bg/ChooseSkill") != null)
        {
            Object.Destroy(propPanel.Find("Bg/ChooseSkill").gameObject);
        }

        if (propPanel.Find("Bg/ScrollRect/Content").Find("PopItem") != null)
        {
            Object.Destroy(propPanel.Find("Bg/ScrollRect/Content").Find("PopItem").gameObject);
        }

        // Removes any PopFightSkill object left under Bg.
        if (propPanel.Find("Bg/PopFightSkill") != null)
        {
            Object.Destroy(propPanel.Find("Bg/PopFightSkill").gameObject);
        }

        clearPopSkill();
        clearFightSkill();
        setFightSkillEnable(true);
    }

    /// <summary>
    /// Calls setNormal on each slot's FightSkillPop component.
    /// </summary>
    public static void clearFightSkill()
    {
        firstSkill.GetComponent<FightSkillPop>().setNormal();
        secondSkill.GetComponent<FightSkillPop>().setNormal();
        thirdSkill.GetComponent<FightSkillPop>().setNormal();
    }

    public static void clearPopSkill()
    {
        if (propPanel.Find("Bg/ScrollRect/Content").Find("PopItem") != null)
        {
            Object.Destroy(propPanel.Find("Bg/ScrollRect/Content/PopItem").gameObject);
        }
    }

    /// <summary>
    /// Sets popEnable on all three slots' FightSkillPop components at once.
    /// </summary>
    public static void setFightSkillEnable(bool enable)
    {
        firstSkill.GetComponent<FightSkillPop>().popEnable = enable;
        secondSkill.GetComponent<FightSkillPop>().popEnable = enable;
        thirdSkill.GetComponent<FightSkillPop>().popEnable = enable;
    }

    /// <summary>
    /// Returns true when placing newSkillId in slot skillPos would leave no active skill among the
    /// three. For example, slot 1 with SecondSkill passive, ThirdSkill active and a non-active new
    /// skill gives a count of 1, so false. The count only matters as zero or non-zero, and it
    /// reaches at most 2.
    /// </summary>
    public static bool isAllBeidong(int newSkillId, int skillPos)
    {
        // The indexer throws KeyNotFoundException unless newSkillId is an owned skill. Callers
        // take it from owned items only.
        UserSkillInfoItem newSkill = PlayerInfo.UserSkillInfo.HaveSkillDict[newSkillId];
        int activeCount = 0;
        if (skillPos == 1)
        {
            if (PlayerInfo.UserSkillInfo.SecondSkill.active)
            {
                activeCount++;
            }
            else if (PlayerInfo.UserSkillInfo.ThirdSkill.active)
            {
                activeCount++;
            }
        }
        else if (skillPos == 2)
        {
            if (PlayerInfo.UserSkillInfo.FirstSkill.active)
            {
                activeCount++;
            }
            else if (PlayerInfo.UserSkillInfo.ThirdSkill.active)
            {
                activeCount++;
            }
        }
        else if (skillPos == 3)
        {
            if (PlayerInfo.UserSkillInfo.FirstSkill.active)
            {
                activeCount++;
            }
            else if (PlayerInfo.UserSkillInfo.SecondSkill.active)
            {
                activeCount++;
            }
        }

        if (newSkill.active) activeCount++;
        if (activeCount == 0) return true;

        return false;
    }
}
