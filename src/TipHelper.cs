/*
 * Shows three kinds of popup, each built from a prefab by GameMethod.creatMainPanel and animated
 * with DOTween. rewardTip flies a reward icon to the lobby fatigue counter, msgTip shows a message
 * that drifts up and fades, and alertTip waits for a confirm click. Each method keeps its panel
 * only in local variables and closures and destroys it when its last animation step or the click
 * finishes, so callers hold no reference to it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public static class TipHelper
{

	/// <summary>
	/// The four child groups grow from zero to full size in 0.2 s. When the first 1.5 s turn of
	/// Image2 ends, the callback hides them, shrinks and moves the reward onto the fatigue icon
	/// over 0.8 s, and 0.5 s later pulses the icon, refreshes its count and destroys the panel.
	/// </summary>
	public static void rewardTip(int num){
		GameObject rewardPanel = GameMethod.creatMainPanel ("Prefab/Common/RewardPanel");
		Transform congratulation = rewardPanel.transform.Find ("congratulation");
		congratulation.localScale = Vector3.zero;
		congratulation.DOScale (Vector3.one, 0.2f);

		Transform rewardNum = rewardPanel.transform.Find ("rewardNum");
		rewardNum.localScale = Vector3.zero;
		rewardNum.DOScale (Vector3.one, 0.2f);
		// Concatenating with string.Empty turns the int into its text.
		rewardNum.Find("Text").GetComponent<Text> ().text = num + string.Empty;

		Transform reward = rewardPanel.transform.Find("reward");
		reward.localScale = Vector3.zero;
		reward.DOScale (Vector3.one, 0.2f);

		Transform effect = rewardPanel.transform.Find("rewardEffect");
		effect.localScale = Vector3.zero;
		effect.DOScale (Vector3.one, 0.2f);

		// Loops of -1 repeat forever; the yoyo makes Image1 shrink to 0.7 over 1 s and grow back,
		// again and again.
		effect.Find ("Image1").DOScale(new Vector3(0.7f,0.7f,0.7f),1f).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);

		// OnStepComplete runs at the end of each 1.5 s rotation loop; the first run starts the
		// fly-to-counter step.
		effect.Find ("Image2").DORotate (new Vector3 (0, 0, -150), 1.5f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1,LoopType.Restart).OnStepComplete (()=> {

			effect.gameObject.SetActive(false);
			congratulation.gameObject.SetActive(false);
			rewardNum.gameObject.SetActive(false);
			rewardPanel.transform.Find("mask").gameObject.SetActive(false);

			Transform fatigue = GameMethod.CanvasMain.Find( "LobbyInfoPanel/fatigueBg/fatigue");
			reward.transform.DOScale(new Vector3(0.3f,0.3f,0.3f),0.8f);
			reward.transform.DOMove(fatigue.position,0.8f);

			Sequence mySequence = DOTween.Sequence ();
			mySequence.AppendInterval (0.5f).OnComplete (() => {
				fatigue.Find ("fangkuai").DOScale (new Vector3 (1.4f, 1.4f, 1.4f), 0.2f).SetEase (Ease.Linear).SetLoops (2, LoopType.Yoyo);
				// The number shown comes from PlayerInfo.UserInfo.square at this moment, not from
				// num.
				GameMethod.CanvasMain.Find ("LobbyInfoPanel/fatigueBg/fatigue/Text").GetComponent<Text> ().text = PlayerInfo.UserInfo.square + string.Empty;
				UnityEngine.Object.Destroy (rewardPanel.gameObject);
			});
		});
		// The sound starts at once, while the opening scale-up runs.
		AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.reward_square,AudioManagerSingleton.AudioType.SFX,false,1f);
	}

	/// <summary>
	/// The message stays for 1.5 s, then its image rises 20 units and image and text fade to alpha
	/// 0.2 over 0.5 s. The panel is destroyed when the text fade completes.
	/// </summary>
	public static void msgTip(string msg){
		GameObject tipPanel = GameMethod.creatMainPanel ("Prefab/Common/TipPanel");
		tipPanel.transform.Find( "Image/Text").GetComponent<Text> ().text = msg;

		Sequence mySequence = DOTween.Sequence ();
		mySequence.AppendInterval (1.5f).OnComplete (() => {
			// The new local position sets x to 0 and keeps the current y plus 20.
			tipPanel.transform.Find( "Image").DOLocalMove(new Vector3(0f,tipPanel.transform.Find( "Image").localPosition.y+20),0.5f).SetEase(Ease.OutQuad);
			tipPanel.transform.Find( "Image").GetComponent<Image>().DOColor(new Color(1,1,1,0.2f),0.5f);
			tipPanel.transform.Find( "Image/Text").GetComponent<Text>().DOColor(new Color(1,1,1,0.2f),0.5f).OnComplete(()=>{
				UnityEngine.Object.Destroy(tipPanel);
			});
		});
	}

	/// <summary>
	/// confirmCallBack is called without a null check, so it must be non-null. It runs before
	/// Destroy, so if it throws, the panel stays.
	/// </summary>
	public static void alertTip(string msg, EventTriggerListener.VoidDelegate confirmCallBack){
		GameObject tipPanel = GameMethod.creatMainPanel ("Prefab/Common/AlertPanel");
		tipPanel.transform.Find ("Content/Bg/Text").GetComponent<Text> ().text = msg;

		EventTriggerListener.Get(tipPanel.transform.Find ("Content/Bg/ConfirmBtn").gameObject).onClick=(GameObject go)=>{
			confirmCallBack(go);
			UnityEngine.Object.Destroy(tipPanel);
		};

		// Content scales to x and y of 1 over 0.2 s. The panel is only removed by the confirm
		// button.
		tipPanel.transform.Find("Content").DOScale (new Vector3 (1,1), 0.2f).SetEase (DG.Tweening.Ease.OutQuad);
	}
}
