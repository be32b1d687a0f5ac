/*
 * Plays a tournament defeat sequence. SetData fills in the match and school labels and arms the
 * component. Play then starts a coroutine that fades in an overlay, spotlights, a ball and
 * particle lettering, shows a navigator character with two spoken lines, and waits for three taps
 * on the overlay before fading everything out and calling the finish callback. OnEnable calls
 * Reset, which makes every element invisible and disarms the component, so SetData must come after
 * the object is enabled and before Play. The three Fade overloads share colorTemp as scratch
 * space, and each stops any tween already running on its target before starting a colour tween.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class LoseProduction : MonoBehaviour
{
    #region SerializeField
    [SerializeField]
    [Header("試合情報背景")]
    private tk2dSlicedController battleDataTextBack;
    [SerializeField]
    [Header("試合情報文字")]
    private TextMeshPro battleDataText;
    [SerializeField]
    [Header("背景")]
    private tk2dSpriteController back;
    [SerializeField]
    [Header("キャラ背景")]
    private tk2dSpriteController navigatorBack;
    [SerializeField]
    [Header("敗退演出")]
    private ParticleSystem vsProduction;
    [SerializeField]
    [Header("敗退文字アンカー")]
    private Transform[] vsTextAnchor;
    [SerializeField]
    [Header("敗退文字")]
    private ParticleController[] vsText;
    [SerializeField]
    [Header("学校名背景")]
    private tk2dSlicedController schoolNameBack;
    [SerializeField]
    [Header("学校名")]
    private TextMeshPro schoolNameText;
    /// <summary>
    /// Scratch colour reused by Reset and every Fade overload; nothing in it is read back between
    /// calls.
    /// </summary>
    private Color colorTemp;
    [SerializeField]
    [Header("スポットライト表示")]
    private Transform[] spotLight;
	[SerializeField]
	[Header("ボール")]
	private tk2dSpriteController ball;
	[SerializeField]
    [Header("ナビゲーターアンカー")]
    private Transform navigatorAnchor;
    #endregion

    /// <summary>
    /// Stored by Play even when no sequence starts, and invoked only at the very end of the
    /// coroutine.
    /// </summary>
    private System.Action OnFinishProduction;
    /// <summary>
    /// Set by SetData and cleared by Reset; Play starts the sequence only while this is true.
    /// </summary>
    private bool isActive = false;

    void OnEnable()
    {
        // Each time the object is enabled, the previous run's visuals and the armed flag are
        // cleared, so data must be set again afterwards.
        Reset();
    }

    //状態などをセット
    public void SetData(int _battleNum,int _battleNo,string _schoolName)
    {
        // A _battleNum of 3 is labelled as the final and _battleNo is ignored; any other value
        // builds round and match text from both numbers through StringExtension.ConvStrEm.
        if(_battleNum == 3)
        {
            battleDataText.text = "決勝戦";
        }
        else
        {
            //試合番号用テキスト
            battleDataText.text = StringExtension.ConvStrEm(_battleNum.ToString(), true) + "回戦" + " 第" + StringExtension.ConvStrEm(_battleNo.ToString(), true) + "試合";
        }
        //学校名テキスト
        schoolNameText.text = _schoolName;
        isActive = true;
    }

    //開始演出
    public void Play(float _delay,System.Action _OnFinishProduction)
    {
        OnFinishProduction = _OnFinishProduction;
        // Without a SetData since the last Reset, the callback is kept but never invoked because
        // no coroutine runs.
        if (isActive)
        {
            StartCoroutine(_LoseProduction(_delay));
        }
    }

    //敗北演出本体
    IEnumerator _LoseProduction(float _time)
    {
        yield return new WaitForSeconds(_time);

        //覆い隠す背景表示
        Fade(back, 0.8f, -1);
        // Reset left the overlay inactive; passing -1 gives it the default 0.5 second fade up to
        // 0.8 alpha, not full opacity.
        back.gameObject.SetActive(true);

        //学校ネーム背景,文字
        Fade(schoolNameBack, 1, -1);
        Fade(schoolNameText, 1, -1);

        //試合情報背景,文字
        Fade(battleDataTextBack, 1, -1);
        Fade(battleDataText, 1, -1);

        //BGM停止
        SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM,true);
        yield return new WaitForSeconds(0.5f);

        //スポットライト表示
        for (int i = 0; i < spotLight.Length; ++i)
        {
            // Stopping any running tween and zeroing the X scale makes each spotlight grow from
            // nothing to full width over 0.2 seconds, even if an earlier open or close tween was
            // still running.
            iTween.Stop(spotLight[i].gameObject);
            spotLight[i].SetLocalScaleX(0);
            iTween.ScaleTo(spotLight[i].gameObject, iTween.Hash(
                iTween.PARAM_LIST.IS_LOCAL, true,
                iTween.PARAM_LIST.X, 1.0f,
                iTween.PARAM_LIST.TIME, 0.2f,
                iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutExpo
            ));
        }

        //ボール
        Fade(ball, 0.8f, 0.2f);

        // The ball's 0.2 second fade to 0.8 alpha finishes inside this pause.
        yield return new WaitForSeconds(0.5f);

        //エフェクト
        vsProduction.Play();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.LOSE,false);

        // vsTextAnchor is indexed with the same i, so it needs at least as many entries as vsText.
        for (int i= 0;i < vsText.Length;++i)
        {
            iTween.Stop(vsText[i].gameObject);
            vsText[i].transform.SetLocalPositionZ(0);
            vsTextAnchor[i].transform.SetLocalPositionY(0);
            vsText[i].Reset();
            vsText[i].IsSimulateActive = true;
            vsText[i].Particle.Play();

            // Each letter spins 1800 degrees (five turns) on Z over 2 seconds, and its anchor
            // drops from local y 400 back to 0 with a bounce; both tweens use the letter
            // particle's startDelay constant as their delay, so the motion lines up with that
            // particle's start.
            iTween.RotateTo(vsText[i].gameObject, iTween.Hash(
                iTween.PARAM_LIST.Z, 1800,
                iTween.PARAM_LIST.TIME, 2.0f,
                iTween.PARAM_LIST.DELAY, vsText[i].Main.startDelay.constant,
                iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutQuart
            ));
            iTween.MoveFrom(vsTextAnchor[i].gameObject, iTween.Hash(
                iTween.PARAM_LIST.IS_LOCAL, true,
                iTween.PARAM_LIST.Y, 400,
                iTween.PARAM_LIST.TIME, 2.0f,
                iTween.PARAM_LIST.DELAY, vsText[i].Main.startDelay.constant,
                iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce
            ));
        }
        // Three seconds leaves room for the 2 second tweens plus their start delays before the
        // character appears.
        yield return new WaitForSeconds(3);
        //キャラ残念表示
        SingletonCustom<CharacterManager>.Instance.Show(0, navigatorAnchor.position,CharacterManager.FaceType.SP_3,1, true, 0.5f, SchoolData.GetUniformNo(0, SchoolData.DataType.TOURNAMENT_OWN));
        // GetRandomLoseRegret picks the line, and GetWordData then reads it back for both the text
        // and the voice, so those reads must follow the pick.
        SingletonCustom<CharacterManager>.Instance.SetEffectVisible(false);
        //ワードセット
        TournamentManagerWordList.GetRandomLoseRegret();
        //ワードセット
        SingletonCustom<CharacterManager>.Instance.ShowWord(TournamentManagerWordList.GetWordData().word, 0.75f);
        //音声再生
        SingletonCustom<AudioManager>.Instance.VoicePlay(TournamentManagerWordList.GetWordData().voice, false, _delay: 0.75f);
        //現状表示、次に進むボタン
        Fade(navigatorBack, 0.5f, 0.5f);
        // The panel fades to half alpha over 0.5 seconds.
        navigatorBack.gameObject.SetActive(true);
        // Taps are not checked during this second, so the first line cannot be skipped while the
        // panel appears.
        yield return new WaitForSeconds(1.0f);

        //タッチ待ち
        while (!SingletonCustom<TouchManager>.Instance.CheckHitObject(back.gameObject))
        {
            // Polls once per frame until a touch hits the overlay; there is no timeout.
            yield return null;
        }
        
        //キャラ励まし表示
        SingletonCustom<CharacterManager>.Instance.Show(0, navigatorAnchor.position,CharacterManager.FaceType.SP_0,1,false,0, SchoolData.GetUniformNo(0, SchoolData.DataType.TOURNAMENT_OWN));
        SingletonCustom<CharacterManager>.Instance.SetEffectVisible(false);
        // The regret voice is stopped through GetWordData before GetRandomLoseEncourage replaces
        // the current word, so swapping these two lines would stop the wrong clip.
        SingletonCustom<AudioManager>.Instance.VoiceStop(TournamentManagerWordList.GetWordData().voice);
        TournamentManagerWordList.GetRandomLoseEncourage();
        //ワードセット
        SingletonCustom<CharacterManager>.Instance.ShowWord(TournamentManagerWordList.GetWordData().word,0);
        //音声再生
        SingletonCustom<AudioManager>.Instance.VoicePlay(TournamentManagerWordList.GetWordData().voice,false,_delay: 0);
        // The encouragement line has no display delay, so this pause alone keeps a quick tap from
        // dismissing it at once.
        yield return new WaitForSeconds(1.5f);
        //タッチ待ち
        while (!SingletonCustom<TouchManager>.Instance.CheckHitObject(back.gameObject))
        {
            yield return null;
        }

        //キャラ残念を消す
        SingletonCustom<CharacterManager>.Instance.Hide(0.0f, true, 0.5f);
        // Hide is called with no delay, and its 0.5 matches the panel fade below.
        SingletonCustom<CharacterManager>.Instance.HideWord();

        //現状表示、次に進むボタン(消す)
        Fade(navigatorBack, 0.0f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        // Deactivating only after the 0.5 second wait lets the panel's fade finish first.
        navigatorBack.gameObject.SetActive(false);

        //タッチ待ち
        while (!SingletonCustom<TouchManager>.Instance.CheckHitObject(back.gameObject))
        {
            // The third tap starts the exit, with nothing on screen but the overlay, labels,
            // spotlights, ball and lettering.
            yield return null;
        }

        for (int i = 0; i < vsText.Length; ++i)
        {
            vsText[i].Particle.Play();
        }

        //覆い隠す背景非表示
        Fade(back, 0.0f, -1);

        //学校ネーム背景,文字
        Fade(schoolNameBack, 0, -1);
        Fade(schoolNameText, 0, -1);

        //試合情報背景,文字
        Fade(battleDataTextBack, 0, -1);
        Fade(battleDataText, 0, -1);

        //スポットライト非表示
        for (int i = 0; i < spotLight.Length; ++i)
        {
            // Closing uses 0.1 seconds and the default ease, shorter than the 0.2 second opening.
            iTween.Stop(spotLight[i].gameObject);
            iTween.ScaleTo(spotLight[i].gameObject, iTween.Hash(
                iTween.PARAM_LIST.IS_LOCAL, true,
                iTween.PARAM_LIST.X, 0.0f,
                iTween.PARAM_LIST.TIME, 0.1f
            ));
        }

        //ボール
        Fade(ball, 0.0f, 0.0f);
        // Restores the tournament music that was stopped at the start of the sequence.
        SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.TOURNAMENT, true);
        
        yield return new WaitForSeconds(0.5f);

        // Only the overlay is deactivated; the labels stay active at zero alpha, which matches the
        // state Reset leaves them in.
        back.gameObject.SetActive(false);
        // The null-conditional call lets Play be given no callback.
        OnFinishProduction?.Invoke();
    }

    /// <summary>
    /// Stops tweens and sets alpha to 0 on each faded element, clears and stops the effect, resets
    /// the lettering and collapses the spotlights. The overlay is deactivated, while the labels
    /// stay active but transparent.
    /// </summary>
    public void Reset()
    {
        iTween.Stop(back.gameObject);
        back.ColorA = 0;
        back.gameObject.SetActive(false);

        iTween.Stop(schoolNameBack.gameObject);
        schoolNameBack.ColorA = 0;
        schoolNameBack.gameObject.SetActive(true);

        iTween.Stop(schoolNameText.gameObject);
        colorTemp = schoolNameText.color;
        colorTemp.a = 0;
        schoolNameText.color = colorTemp;
        schoolNameText.gameObject.SetActive(true);

        iTween.Stop(battleDataTextBack.gameObject);
        battleDataTextBack.ColorA = 0;
        battleDataTextBack.gameObject.SetActive(true);

        iTween.Stop(battleDataText.gameObject);
        colorTemp = battleDataText.color;
        colorTemp.a = 0;
        battleDataText.color = colorTemp;
        battleDataText.gameObject.SetActive(true);

        vsProduction.Clear();
        vsProduction.Stop();

        for (int i= 0;i < vsText.Length;++i)
        {
            vsText[i].Reset();
        }

        for (int i = 0; i < spotLight.Length; ++i)
        {
            iTween.Stop(spotLight[i].gameObject);
            spotLight[i].SetLocalScaleX(0);
        }
        iTween.Stop(ball.gameObject);
        ball.ColorA = 0;

        isActive = false;
    }

    //フェード
    private void Fade(tk2dSpriteController _sprite, float _alpha, float _time = -1)
    {
        // Any negative time, including the default -1, becomes 0.5 seconds; zero is kept, so
        // Fade(ball, 0, 0) asks for an immediate change.
        if (_time < 0)
        {
            _time = 0.5f;
        }
        // Only alpha is changed; RGB is taken from the current colour.
        colorTemp = _sprite.Color;
        colorTemp.a = _alpha;

        // Stopping existing tweens first keeps an older fade on the same object from competing
        // with this one.
        iTween.Stop(_sprite.gameObject);

        iTween.ColorTo(_sprite.gameObject, iTween.Hash(
            iTween.PARAM_LIST.COLOR, colorTemp,
            iTween.PARAM_LIST.TIME, _time
        ));
    }

    /// <summary>
    /// Same rules as the sprite overload, applied to a sliced sprite's Color.
    /// </summary>
    private void Fade(tk2dSlicedController _sprite, float _alpha, float _time = -1)
    {
        if (_time < 0)
        {
            _time = 0.5f;
        }
        colorTemp = _sprite.Color;
        colorTemp.a = _alpha;

        iTween.Stop(_sprite.gameObject);

        iTween.ColorTo(_sprite.gameObject, iTween.Hash(
            iTween.PARAM_LIST.COLOR, colorTemp,
            iTween.PARAM_LIST.TIME, _time
        ));
    }

    /// <summary>
    /// Same rules again, applied to the TextMeshPro colour.
    /// </summary>
    private void Fade(TextMeshPro _text, float _alpha, float _time = -1)
    {
        if (_time < 0)
        {
            _time = 0.5f;
        }
        colorTemp = _text.color;
        colorTemp.a = _alpha;

        iTween.Stop(_text.gameObject);

        iTween.ColorTo(_text.gameObject, iTween.Hash(
            iTween.PARAM_LIST.COLOR, colorTemp,
            iTween.PARAM_LIST.TIME, _time
        ));
    }
}
