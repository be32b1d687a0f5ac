/*
 * Shows the end-of-round result for a mini game. ShowResult takes the round total from
 * Scene_MiniGame and adds it to the saved point balance. It then fills the score and balance texts
 * and picks a character face, spoken word and voice by score tier, playing the confetti and
 * cracker effects for totals above 300. The panel is hidden on Start and again on every OnEnable,
 * so it stays hidden until ShowResult is called. Disabling the component clears the character's
 * word, and the title button starts a faded scene change unless a fade is already running.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// ミニゲームのリザルトクラス
/// </summary>
public class MiniGameResult : MonoBehaviour
{
    [SerializeField]
    [Header("リザルトオブジェクト")]
    private GameObject resultObj;

    [SerializeField]
    [Header("スコアテキスト")]
    private TextMeshPro scoreText;

    [SerializeField]
    [Header("キャラアンカー")]
    private Transform charaAnchor;

    [SerializeField]
    [Header("所持ポイントテキスト")]
    private TextMeshPro pointText;

    [SerializeField]
    [Header("Scene_MiniGame")]
    private Scene_MiniGame scene_MiniGame;

    [SerializeField]
    [Header("紙吹雪エフェクト")]
    private ParticleSystem confettiEffect;

    [SerializeField]
    [Header("クラッカーエフェクト")]
    private ParticleSystem crackerEffect;

    /// <summary>
    /// Words for totals above 300; each index 0 to 3 has a matching GOOD voice case in ShowResult,
    /// so a word added here without a new case plays no voice.
    /// </summary>
    private string[] wordList_0 = { "カンペキだ！", "やった！", "いいね！", "ナイス！" };
    /// <summary>
    /// Words for totals of 99 or less; indices 0 to 2 line up with the BAD voice cases in
    /// ShowResult.
    /// </summary>
    private string[] wordList_1 = { "どんまい！", "残念…！", "次こそは…！" };

    /// <summary>
    /// 初回起動
    /// </summary>
    private void Start()
    {
        // リザルトを非表示
        HideResult();
    }

    /// <summary>
    /// オブジェクトを有効化したとき
    /// </summary>
    private void OnEnable()
    {
        // Reusing Start hides the result panel each time the object is re-enabled, so an old
        // result is not visible before ShowResult runs again.
        Start();
    }

    /// <summary>
    /// オブジェクトを無効化したとき
    /// </summary>
    private void OnDisable()
    {
        // Clears the word bubble set by ShowResult so it does not stay on screen once this result
        // is disabled.
        SingletonCustom<CharacterManager>.Instance.HideWord();
    }

    /// <summary>
    /// リザルトを表示する
    /// </summary>
    public void ShowResult()
    {
        // Round total as text; for example a total of 320 shows as "320pt 獲得".
        scoreText.text = scene_MiniGame.GetTotalPoint() + "pt 獲得";

        // ポイントを加算する
        GameSaveData.AddHavePoint(scene_MiniGame.GetTotalPoint(), true);

        // Read after the AddHavePoint call, so the balance shown is the value stored once this
        // round's points have been passed in.
        pointText.text = GameSaveData.GetHavePoint() + " P";

        // ポイントによって画像とSEを変更する
        int _random = 0;
        // NORMAL is only a starting value; every branch below overwrites it.
        CharacterManager.FaceType _faceType = CharacterManager.FaceType.NORMAL;

        // 49以下
        if (scene_MiniGame.GetTotalPoint() <= 49)
        {
            // Tiers by total: 49 or less, negatives included, uses SP_3; 50–99 uses SP_2; 100–299
            // uses NORMAL; exactly 300 uses SP_1; 301 and up uses SP_0. For example, 300 gets the
            // fixed word and GOOD_4 with no win effect, while 301 gets a random cheer plus the
            // effects.
            _faceType = CharacterManager.FaceType.SP_3;

            // Random.Range with int bounds excludes the upper bound, so the index is 0 to 2 here
            // and always valid for wordList_1.
            _random = Random.Range(0, wordList_1.Length);

            SingletonCustom<CharacterManager>.Instance.ShowWord(wordList_1[_random]);

            // The same random index picks the voice, so the spoken line matches the word shown.
            switch (_random)
            {
                case 0:
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.BAD_0);
                    }
                    break;

                case 1:
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.BAD_1);
                    }
                    break;

                case 2:
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.BAD_2);
                    }
                    break;
            }
        }
        else if (scene_MiniGame.GetTotalPoint() > 49 && scene_MiniGame.GetTotalPoint() <= 99)
        {
            // Same word and voice pool as the lowest tier; only the face differs.
            _faceType = CharacterManager.FaceType.SP_2;

            _random = Random.Range(0, wordList_1.Length);

            SingletonCustom<CharacterManager>.Instance.ShowWord(wordList_1[_random]);

            switch (_random)
            {
                case 0:
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.BAD_0);
                    }
                    break;

                case 1:
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.BAD_1);
                    }
                    break;

                case 2:
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.BAD_2);
                    }
                    break;
            }
        }
        // 間が100～299以下
        else if (scene_MiniGame.GetTotalPoint() > 99 && scene_MiniGame.GetTotalPoint() < 300)
        {
            // The middle tier uses a fixed word and voice with no random pick.
            _faceType = CharacterManager.FaceType.NORMAL;
            SingletonCustom<CharacterManager>.Instance.ShowWord("まぁまぁだな");
            SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.NORMAL_0);
        }
        // ちょうど300
        else if (scene_MiniGame.GetTotalPoint() == 300)
        {
            // Only an exact 300 lands here, since the tiers on either side exclude it.
            _faceType = CharacterManager.FaceType.SP_1;
            SingletonCustom<CharacterManager>.Instance.ShowWord("いただき！");
            SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_4);
        }
        // 間が301～499以下
        else if (scene_MiniGame.GetTotalPoint() > 300 && scene_MiniGame.GetTotalPoint() <= 499)
        {
            _faceType = CharacterManager.FaceType.SP_0;

            // Index 0 to 3, drawn from the four cheers in wordList_0.
            _random = Random.Range(0, wordList_0.Length);

            SingletonCustom<CharacterManager>.Instance.ShowWord(wordList_0[_random]);

            switch(_random)
            {
                case 0:
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_0);
                    }
                    break;

                case 1:
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_1);
                    }
                    break;

                case 2:
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_2);
                    }
                    break;

                case 3:
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_3);
                    }
                    break;
            }

            // 勝利エフェクトを再生する
            PlayWinEffect();
        }
        // 間が500以上
        else
        {
            // Same as the 301–499 tier, win effect included; only the range differs.
            _faceType = CharacterManager.FaceType.SP_0;

            _random = Random.Range(0, wordList_0.Length);

            SingletonCustom<CharacterManager>.Instance.ShowWord(wordList_0[_random]);

            switch (_random)
            {
                case 0:
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_0);
                    }
                    break;

                case 1:
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_1);
                    }
                    break;

                case 2:
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_2);
                    }
                    break;

                case 3:
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_3);
                    }
                    break;
            }
            // 勝利エフェクトを再生する
            PlayWinEffect();
        }

        // 遅延して2Dキャラを表示する
        SingletonCustom<CharacterManager>.Instance.Show(1, charaAnchor.position, _faceType, 1.1f);

        // The panel is activated last, after the texts, character and effects are set.
        resultObj.SetActive(true);
    }

    /// <summary>
    /// 勝利エフェクトを再生する
    /// </summary>
    public void PlayWinEffect()
    {
        // Both particle systems start together; StopWinEffect stops the same pair.
        confettiEffect.Play();
        crackerEffect.Play();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.CRACKER, false, 0.0f, 1.0f, 1.0f, 0.0f);
        // The same cracker SE is requested a second time, differing only in the last argument (0.0
        // versus 0.425), so each call triggers two cracker sounds.
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.CRACKER, false, 0.0f, 1.0f, 1.0f, 0.425f);
    }

    /// <summary>
    /// 勝利エフェクトを停止する
    /// </summary>
    public void StopWinEffect()
    {
        confettiEffect.Stop();
        crackerEffect.Stop();
    }

    /// <summary>
    /// リザルトを非表示にする
    /// </summary>
    public void HideResult()
    {
        // Hides only resultObj; the character and its word are handled separately through
        // CharacterManager.
        resultObj.SetActive(false);
    }

    /// <summary>
    /// タイトルボタンをクリックしたとき
    /// </summary>
    public void ClickTitleButton()
    {
        // While the fade flag reads true the click is ignored, so repeated clicks during a fade do
        // not request the scene change again.
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;

        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT);
        // The button SE plays only when the scene change was requested.
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
}
