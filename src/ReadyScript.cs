/*
 * Runs the pre-match transition as a fixed chain of steps. Start moves four corner panels inward
 * to close the doors, then hides the main canvas. Update waits until the doors are shut and the
 * room properties hold this player's pin. Once both hold, it fills in the two player panels and
 * opens the doors. openDoorFinish slides those panels in and plays the vs animation. vsFinish,
 * reached through ReadyVsScript.playFinish, shrinks the panels and fades the shade. readyFinish
 * then starts the game and destroys this object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ReadyScript : Photon.MonoBehaviour
{
    /// <summary>
    /// Start overwrites width and higth (height) with the canvas size. They set the corner offsets
    /// and the slide distance in openDoorFinish.
    /// </summary>
    public float width;
    public float higth;


    Transform left_up;
    Transform left_down;
    Transform right_up;
    Transform right_down;
    Transform head;
    Transform vs_blue;
    Transform vs_red;

    Transform vs;

    Transform shade;

    /// <summary>
    /// Set by the closing tween's completion callback and cleared by Update when it acts, so the
    /// opening sequence runs once.
    /// </summary>
    bool closeDoorFinish;

    // Use this for initialization
    public void Start()
    {
        // sizeDelta is read as the canvas size. For example, a 1080x1920 canvas gives width 1080
        // and higth 1920.
        width = GameMethod.UguiCanvas.GetComponent<RectTransform>().sizeDelta.x;
        higth = GameMethod.UguiCanvas.GetComponent<RectTransform>().sizeDelta.y;

        // Find looks up children by name. If a child is renamed, Find returns null and the next
        // line throws.
        left_up = this.transform.Find("left_up");
        left_up.gameObject.SetActive(false);
        RectTransform left_upRect = left_up.GetComponent<RectTransform>();
        // Half the canvas size in each direction places a panel at a corner. With 1080x1920 this
        // is (-540, 960).
        Vector3 v1 = new Vector3(-width / 2, higth / 2, 0);
        left_upRect.anchoredPosition3D = v1;
        left_down = this.transform.Find("left_down");
        left_down.gameObject.SetActive(false);
        RectTransform left_downRect = left_down.GetComponent<RectTransform>();
        Vector3 v2 = new Vector3(-width / 2, -higth / 2, 0);
        left_downRect.GetComponent<RectTransform>().anchoredPosition3D = v2;
        right_up = this.transform.Find("right_up");
        right_up.gameObject.SetActive(false);
        RectTransform right_upRect = right_up.GetComponent<RectTransform>();
        Vector3 v3 = new Vector3(width / 2, higth / 2, 0);
        right_upRect.GetComponent<RectTransform>().anchoredPosition3D = v3;
        right_down = this.transform.Find("right_down");
        right_down.gameObject.SetActive(false);
        RectTransform right_downRect = right_down.GetComponent<RectTransform>();
        Vector3 v4 = new Vector3(width / 2, -higth / 2, 0);
        right_downRect.GetComponent<RectTransform>().anchoredPosition3D = v4;


        head = this.transform.Find("head");
        vs_blue = head.Find("vs_blue");
        vs_blue.gameObject.SetActive(false);
        vs_red = head.Find("vs_red");
        vs_red.gameObject.SetActive(false);

        vs = this.transform.Find("vs");
        vs.gameObject.SetActive(false);

        shade = this.transform.Find("shade");
        shade.gameObject.SetActive(false);


        // The panels were kept inactive while being positioned and are switched on only now, just
        // before the tweens start.
        left_up.gameObject.SetActive(true);
        left_down.gameObject.SetActive(true);
        right_up.gameObject.SetActive(true);
        right_down.gameObject.SetActive(true);

        left_up.DOLocalMove(new Vector3(0, 0, 0), 1.0f).SetEase(Ease.OutCubic);
        left_down.DOLocalMove(new Vector3(0, 0, 0), 1.0f).SetEase(Ease.OutCubic);
        right_up.DOLocalMove(new Vector3(0, 0, 0), 1.0f).SetEase(Ease.OutCubic);

        // Only right_down carries the completion callback. All four tweens share the same 1-second
        // duration and ease, so they finish together.
        right_down.DOLocalMove(new Vector3(0, 0, 0), 1.0f).SetEase(Ease.OutCubic).OnComplete(() =>
        {
            // The main canvas is hidden only once the doors fully cover the screen.
            GameMethod.CanvasMain.gameObject.SetActive(false);
            closeDoorFinish = true;
        });

        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_door_close, AudioManagerSingleton.AudioType.SFX);
    }




    // Update is called once per frame
    public void Update()
    {
        // Runs every frame. The && stops the room properties being read until the doors have
        // closed, then waits for a key equal to this player's pin to appear.
        if (closeDoorFinish && PhotonNetwork.room.CustomProperties.ContainsKey(PlayerInfo.UserInfo.pin))
        {
            // Cleared first so this block cannot run again on later frames.
            closeDoorFinish = false;

            // Hides the room from room listings. Setting isMessageQueueRunning to false stops PUN
            // dispatching incoming network messages until something sets it true again.
            PhotonNetwork.room.IsVisible = false;
            PhotonNetwork.isMessageQueueRunning = false;


            Transform tr = GameMethod.CanvasGame;
            tr.gameObject.SetActive(true);

            shade.gameObject.SetActive(true);

            // seat is whatever is stored under this player's pin. Only the value "play2" changes
            // the layout below.
            string seat = PhotonNetwork.room.GetRoomInfo(PlayerInfo.UserInfo.pin).ToString();

            //blue
            string headImage1 = PhotonNetwork.room.GetRoomInfo("headImage1").ToString();
            string nickName1 = PhotonNetwork.room.GetRoomInfo("nickName1").ToString();
            // The (int) cast unboxes the room property, so it throws unless the stored value is a
            // boxed int.
            int integral1 = (int)PhotonNetwork.room.GetRoomInfo("integral1");

            //red
            string headImage2 = PhotonNetwork.room.GetRoomInfo("headImage2").ToString();
            string nickName2 = PhotonNetwork.room.GetRoomInfo("nickName2").ToString();
            int integral2 = (int)PhotonNetwork.room.GetRoomInfo("integral2");


            // Resources.Load returns null when no sprite matches the path, which leaves the Image
            // without a sprite.
            vs_blue.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main/Head/" + headImage1);
            vs_red.GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/Main/Head/" + headImage2);
            vs_blue.Find("name").GetChild(0).GetComponent<Text>().text = nickName1;
            vs_red.Find("name").GetChild(0).GetComponent<Text>().text = nickName2;
            vs_blue.Find("score").GetChild(0).GetComponent<Text>().text = integral1.ToString();
            vs_red.Find("score").GetChild(0).GetComponent<Text>().text = integral2.ToString();

            // For play2 the head group is turned 180 degrees. Each panel is also turned 180
            // degrees inside it, so the two rotations add to 360 and their text stays upright
            // while their positions swap.
            if (seat == "play2")
            {
                head.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));

                vs_blue.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                vs_red.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            }


            // Tweens the panels back to the same corner offsets used in Start, which opens the
            // doors.
            left_up.DOLocalMove(new Vector3(-width / 2, higth / 2, 0), 1.0f).SetEase(Ease.InOutQuart);
            left_down.DOLocalMove(new Vector3(-width / 2, -higth / 2, 0), 1.0f).SetEase(Ease.InOutQuart);
            right_up.DOLocalMove(new Vector3(width / 2, higth / 2, 0), 1.0f).SetEase(Ease.InOutQuart);

            // As when closing, only right_down's tween triggers the next step.
            right_down.DOLocalMove(new Vector3(width / 2, -higth / 2, 0), 1.0f).SetEase(Ease.InOutQuart).OnComplete(openDoorFinish);
        }
    }


    /// <summary>
    /// Slides the panels one canvas width in opposite directions. For example, vs_blue at local x
    /// -1080 on a 1080-wide canvas ends at 0.
    /// </summary>
    void openDoorFinish()
    {
        vs_blue.gameObject.SetActive(true);
        vs_blue.DOLocalMoveX(vs_blue.localPosition.x + width, 0.5f).SetEase(Ease.Linear);

        vs_red.gameObject.SetActive(true);
        vs_red.DOLocalMoveX(vs_red.localPosition.x - width, 0.5f).SetEase(Ease.Linear);

        vs.gameObject.SetActive(true);
        Animator animVs = vs.GetComponent<Animator>();
        // Plays the "vs-anim" state. The chain continues only when vsFinish is called, here
        // through ReadyVsScript.playFinish.
        animVs.Play("vs-anim");

        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_vs, AudioManagerSingleton.AudioType.SFX);
    }




    /// <summary>
    /// Starts both head particle effects, scales the panels to zero over 1 second and fades the
    /// shade's alpha to 0. readyFinish runs when the fade completes.
    /// </summary>
    public void vsFinish()
    {
        vs_blue.Find("vs_head_blue").GetComponent<ParticleSystem>().Play();
        vs_blue.DOScale(new Vector3(0, 0, 0), 1.0f).SetEase(Ease.InOutQuint);

        vs_red.Find("vs_head_red").GetComponent<ParticleSystem>().Play();
        vs_red.DOScale(new Vector3(0, 0, 0), 1.0f).SetEase(Ease.InOutQuint);

        shade.GetComponent<Image>().DOFade(0.0f, 1.0f).SetEase(Ease.Linear).OnComplete(() =>
        {
            readyFinish();
        });

    }

    /// <summary>
    /// Starts the game on the GameScript of CanvasGame, then destroys this object together with its
    /// child panels.
    /// </summary>
    public void readyFinish()
    {
        GameScript game = GameMethod.CanvasGame.GetComponent<GameScript>();
        game.startGame();

        Destroy(this.gameObject);
    }
}
