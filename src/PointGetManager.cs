/*
 * Offers a reward video and, once it completes, adds 100 points, plays the point effect and calls
 * the stored refresh action. OpenDialog keeps the callback and asks yes or no only when video ads
 * can play. Yes runs PlayVideo, whose completion lands in CompleteVideoAd.
 */
using System;
using UnityEngine;

/// <summary>
/// 無料ポイント獲得ダイアログ（動画を見て 100 ポイント）
/// </summary>
public class PointGetManager : SingletonCustom<PointGetManager>
{
	private const int VIDEO_POINT = 100;

	private Action updateCallBack;

	/// <summary>
	/// ダイアログを開く
	/// </summary>
	/// <param name="_updateCallBack">ポイントが増えた時の表示更新</param>
	public void OpenDialog(Action _updateCallBack) {
		updateCallBack = _updateCallBack;
		if (!AdManager.Instance.IsCanPlayVideoAds()) {
			SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "現在動画を再生できません\nしばらくしてからお試しください");
			return;
		}
		SingletonCustom<DM>.Instance.OpenDialog(
			DM.PARAM_LIST.DIALOG_TEXT, "動画を見て" + VIDEO_POINT + "ポイント\n獲得しますか？",
			DM.PARAM_LIST.BUTTON_TEXT, DM.List("はい", "いいえ"),
			DM.PARAM_LIST.CALL_BACK, DM.List(PlayVideo, null));
	}

	private void PlayVideo() {
		AdManager.Instance.PlayVideoAds(CompleteVideoAd);
	}

	private void CompleteVideoAd(bool _success) {
		// A false result grants nothing.
		if (!_success) {
			return;
		}
		GameSaveData.AddHavePoint(VIDEO_POINT, true);
		SingletonCustom<PointGetProduction>.Instance.Play(VIDEO_POINT);
		if (updateCallBack != null) {
			updateCallBack();
		}
	}
}
