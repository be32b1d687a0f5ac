/*
 * Plays the intro shown before a tournament match. Play fills in the round label, both school
 * names and the own-side marker at once, then starts a coroutine. The coroutine waits _delay
 * seconds, then shows the cover, the VS particles and a slide-in sound, and has the navigator
 * appear and say a random match-start line with its voice. After PLAY_TIME more seconds it hides
 * the navigator and balloon and invokes the callback. The text is written straight away, but the
 * cover only becomes visible after the delay.
 */
using UnityEngine;
using System.Collections;
using TMPro;

/// <summary>
/// 大会の対戦開始演出。「N回戦 第M試合」（3回戦は決勝戦）、左右の学校名（自分の側に印）、VSエフェクト、
/// ナビゲーターの試合前の言葉とボイス。PLAY_TIME 秒で終わり、コールバックを呼ぶ
/// </summary>
public class BattleStartProduction : MonoBehaviour
{
    [SerializeField, Header("覆い隠す背景")]
    private tk2dSpriteController back;
    [SerializeField, Header("試合情報文字")]
    private TextMeshPro battleDataText;
    [SerializeField, Header("学校名（左・右）")]
    private TextMeshPro[] schoolNameText;
    [SerializeField, Header("自分の学校の印（左・右）")]
    private GameObject[] ownMark;
    [SerializeField, Header("VSエフェクト")]
    private ParticleController vsEffect;
    [SerializeField, Header("ナビゲーターアンカー")]
    private Transform navigatorAnchor;
    private const float PLAY_TIME = 3f;

    void OnEnable()
    {
        // Hiding the cover on every enable keeps it off until _Play's delay has passed, even when
        // this object is reused.
        back.gameObject.SetActive(false);
    }

    /// <summary>
    /// 開始演出（_battleNum・_battleNo は1から）
    /// </summary>
    public void Play(int _battleNum, int _battleNo, string _leftSchoolName, string _rightSchoolName, int _benchNo, float _delay, System.Action _OnFinishProduction)
    {
        // _battleNum is 1-based, so 3 is the third round, and it is labelled as the final instead
        // of getting a round and match string.
        if (_battleNum == 3)
        {
            battleDataText.text = "決勝戦";
        }
        else
        {
            battleDataText.text = StringExtension.ConvStrEm(_battleNum.ToString(), true) + "回戦" + " 第" + StringExtension.ConvStrEm(_battleNo.ToString(), true) + "試合";
        }
        schoolNameText[0].text = _leftSchoolName;
        schoolNameText[1].text = _rightSchoolName;
        for (int i = 0; i < ownMark.Length; i++)
        {
            // Only the marker whose index equals _benchNo is lit (0 left, 1 right). A bench number
            // outside the array lights none.
            ownMark[i].SetActive(i == _benchNo);
        }
        // The coroutine runs on this component, so deactivating its GameObject before it ends
        // stops it, and the callback is then not called.
        StartCoroutine(_Play(_delay, _OnFinishProduction));
    }

    IEnumerator _Play(float _delay, System.Action _OnFinishProduction)
    {
        yield return new WaitForSeconds(_delay);
        back.gameObject.SetActive(true);
        vsEffect.Reset();
        vsEffect.Particle.Play();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SLIDE_IN);
        // ナビゲーター：試合前の言葉
        SingletonCustom<CharacterManager>.Instance.Show(0, navigatorAnchor.position, CharacterManager.FaceType.SP_1, 1, true, 0.5f, SchoolData.GetUniformNo(0, SchoolData.DataType.TOURNAMENT_OWN));
        TournamentManagerWordList.GetRandomMatchStart();
        SingletonCustom<CharacterManager>.Instance.ShowWord(TournamentManagerWordList.GetWordData().word, 0.5f);
        SingletonCustom<AudioManager>.Instance.VoicePlay(TournamentManagerWordList.GetWordData().voice, false, 0f, 1f, 1f, 0.5f);
        // The callback fires _delay + PLAY_TIME after Play; for example, 0.5 + 3 = 3.5 seconds.
        yield return new WaitForSeconds(PLAY_TIME);
        SingletonCustom<CharacterManager>.Instance.Hide();
        SingletonCustom<CharacterManager>.Instance.HideWord();
        if (_OnFinishProduction != null)
        {
            _OnFinishProduction();
        }
    }
}
