/*
 * Opens a settings panel as a SceneManager layer and toggles BGM, SE and voice through
 * AudioManager. Turning a category off stops its sounds, and turning BGM on restarts playback.
 * Each toggle logs all three flags afterwards. Closing works only while this panel's callback is
 * the top layer, and a layer close request takes the same path through LayerClose.
 */
using UnityEngine;

/// <summary>
/// サウンド設定（BGM・SE・ボイスのオンオフ）
/// 設定は AudioManager が PlayerPrefs に保存する
/// </summary>
public class SoundManager : MonoBehaviour
{
	[SerializeField, Header("設定パネル")]
	private GameObject configPanel;

	/// <summary>
	/// 設定ボタン：パネルを開く
	/// </summary>
	public void ClickConfigBtn() {
		configPanel.SetActive(true);
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerClose);
		ShowState();
	}

	public void ClickBgmBtn() {
		AudioManager audio = SingletonCustom<AudioManager>.Instance;
		audio.ReverseBgmFlg();
		if (audio.IsBgmFlg()) {
			audio.RestartPlay();
		} else {
			audio.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, false);
		}
		ShowState();
	}

	public void ClickSeBtn() {
		AudioManager audio = SingletonCustom<AudioManager>.Instance;
		audio.ReverseSeFlg();
		if (!audio.IsSeFlg()) {
			audio.SeStop(AudioManager.SE_INDEX.MAX_NUM);
		}
		ShowState();
	}

	public void ClickVoiceBtn() {
		AudioManager audio = SingletonCustom<AudioManager>.Instance;
		audio.ReverseVoiceFlg();
		if (!audio.IsVoiceFlg()) {
			audio.VoiceStop(AudioManager.VOICE_GIRL_INDEX.MAX_NUM);
			audio.VoiceStop(AudioManager.VOICE_BOY_INDEX.MAX_NUM);
		}
		ShowState();
	}

	public void ClickCloseBtn() {
		// A press is ignored while another layer sits above the panel, so CloseComplete is never
		// sent for a different layer.
		if (SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() != LayerClose) {
			return;
		}
		configPanel.SetActive(false);
		SingletonCustom<SceneManager>.Instance.CloseComplete();
	}

	private void LayerClose(SceneManager.LayerCloseType _type) {
		ClickCloseBtn();
	}

	private void ShowState() {
		AudioManager audio = SingletonCustom<AudioManager>.Instance;
		Debug.Log("Sound: BGM " + (audio.IsBgmFlg() ? "ON" : "OFF") + " / SE " + (audio.IsSeFlg() ? "ON" : "OFF") + " / VOICE " + (audio.IsVoiceFlg() ? "ON" : "OFF"));
	}
}
