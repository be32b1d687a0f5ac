/*
 * Runs one scene switch as a coroutine started by STATE_FADE. GetFadeFlg reports true from that
 * call until the fade-in ends, just before active scene children get Resume.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// シーン遷移のフェードとロード画面
/// フェードアウト → ロード画面 → 今のシーンの廃棄と次のシーンの読み込み → フェードイン → ポーズ解除 → シーンの Resume
/// ポーズ中（時間停止中）も動くように絶対時間で進める
/// </summary>
public class LoadingManager : MonoBehaviour
{
	public enum FADE_TYPE {
		/// <summary>起動時：いきなり暗転から始める</summary>
		IN_INIT,
		/// <summary>フェードアウトしてから切り替える</summary>
		OUT,
	}
	private const float FADE_TIME = 0.25f;

	[SerializeField, Header("ロード画面")]
	private LoadingObject mLoadingObject;
	[SerializeField, Header("ロード中テキスト")]
	private GameObject mLoadingText;
	[SerializeField, Header("フェード用スプライト")]
	private tk2dSpriteController mFadeSprite;

	private bool mFadeFlg;

	public bool GetFadeFlg() {
		return mFadeFlg;
	}

	/// <summary>
	/// 遷移開始
	/// </summary>
	/// <param name="_type">フェードの種類</param>
	/// <param name="_isLoading">ロード画面を使うか</param>
	/// <param name="_loadingTime">ロード画面を出しておく時間</param>
	/// <param name="_delay">遷移開始までの時間</param>
	public void STATE_FADE(FADE_TYPE _type, bool _isLoading, float _loadingTime, float _delay) {
		mFadeFlg = true;
		StartCoroutine(_Fade(_type, _isLoading, _loadingTime, _delay));
	}

	private IEnumerator _Fade(FADE_TYPE _type, bool _isLoading, float _loadingTime, float _delay) {
		if (_delay > 0.0f) {
			yield return new WaitForSecondsRealtime(_delay);
		}
		// フェードアウト
		mFadeSprite.gameObject.SetActive(true);
		// IN_INIT starts t at FADE_TIME, so the loop body never runs and the screen is fully black
		// at once. OUT ramps alpha from 0 to 1 over 0.25 seconds.
		for (float t = _type == FADE_TYPE.OUT ? 0.0f : FADE_TIME; t < FADE_TIME; t += Time.unscaledDeltaTime) {
			mFadeSprite.ColorA = t / FADE_TIME;
			yield return null;
		}
		mFadeSprite.ColorA = 1.0f;
		// ロード画面
		if (_isLoading && _loadingTime > 0.0f) {
			mLoadingObject.gameObject.SetActive(true);
			mLoadingText.SetActive(true);
		}
		SceneManager sceneManager = SingletonCustom<SceneManager>.Instance;
		// The current scene is torn down before the next one loads, while the screen is fully
		// opaque.
		sceneManager.DestroyScene();
		sceneManager.LoadScene();
		if (_loadingTime > 0.0f) {
			yield return new WaitForSecondsRealtime(_loadingTime);
		}
		// Hidden unconditionally, so the loading screen is always cleared before the fade-in.
		mLoadingObject.gameObject.SetActive(false);
		mLoadingText.SetActive(false);
		// フェードイン
		for (float t = 0.0f; t < FADE_TIME; t += Time.unscaledDeltaTime) {
			mFadeSprite.ColorA = 1.0f - t / FADE_TIME;
			yield return null;
		}
		mFadeSprite.ColorA = 0.0f;
		mFadeSprite.gameObject.SetActive(false);
		// Pause is cleared only after the fade-in, so gameplay stays stopped for the whole
		// transition.
		StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE);
		mFadeFlg = false;
		// 表示したシーンの再開処理
		foreach (Transform scene in sceneManager.transform) {
			StateBaseClass state = scene.gameObject.activeSelf ? scene.GetComponent<StateBaseClass>() : null;
			if (state != null) {
				state.Resume();
			}
		}
	}

	/// <summary>
	/// ロード中テキストを消す
	/// </summary>
	public void HideLoadingText() {
		mLoadingText.SetActive(false);
	}
}
