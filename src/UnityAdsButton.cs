/*
 * Runs a rewarded-ad button: a click plays a short bounce and then shows the ad for placementId,
 * refreshing the interface when it ends. Start enables readiness tracking only if the ad helper is
 * supported, initialized and not already showing. rewardCallback refreshes on a true JSON result.
 */
using BestHTTP;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UnityAdsButton : MonoBehaviour
{
    //按钮组件
    Button m_Button;
    //广告加载是否成功
    private bool support;
    //unity广告id，安装该插件后可在Window-->Services里面查看
    private string gameId = "YOUR_GAME_ID";
     //广告类型
    public string placementId = "rewardedVideo";

    void Start()
    {
        //获取button组件
        m_Button = GetComponent<Button>();
        //给按钮设置监听
        if (m_Button)
            m_Button.onClick.AddListener(ShowAd);
        //如果广告不被支持
        if (!UnityAdsHelper.isSupported)
        {
            return;
        }

        //广告未初始化则返回
        if (!UnityAdsHelper.isInitialized)
        {
            return;
        }

        //广告已显示
        if (UnityAdsHelper.isShowing)
        {
            return;
        }

        //广告加载支持
        support = true;
    }

    /// <summary>
    /// support is set only once, in Start, so if the helper was not ready at that moment the
    /// button's interactable state is never updated here.
    /// </summary>
    void Update()
    {
        //如果按钮可用，广告加载成功，广告可显示
        if (m_Button && support)
            m_Button.interactable = UnityAdsHelper.IsReady(placementId);
    }

      void ShowAd()
        {
            // From makes the button start at 1.1 scale and spring back; the ad opens only after
            // this 0.13 second tween, while the event below fires at once.
            m_Button.transform.DOScale(new Vector3(1.1f, 1.1f), 0.13f).SetEase(Ease.OutElastic).From()
                .OnComplete(() =>
                {
                    UnityAdsHelper.ShowAd(placementId, HandleShowResult);
                });


            //触发操作
            EventTrigger.trigger(EventTrigger.ShowAd);
        }

        public void rewardCallback(HTTPRequest request, HTTPResponse response)
        {
            if (response != null)
            {
                //返回result的json
                Debug.Log("result:" + response.DataAsText);
                RewardResult rr = JsonMapper.ToObject<RewardResult>(response.DataAsText);
                //如果返回result为true
                if (rr.result == true)
                {
                    //刷新界面
                    RefreshInfo.refresh();
                }
            }
        }
        private void HandleShowResult()
        {
            RefreshInfo.refresh();

        }
    }
