/*
 * Shows a tournament opening banner. Play sets the name, widens the backing for long names, picks
 * a background texture by tournament type, and starts a coroutine. The coroutine darkens the
 * screen, fades in banner, ball and text, plays an effect and sound, and then waits for a tap on
 * the fade overlay. After the tap it either moves to the school edit selection scene for a first
 * tournament or fades everything out and resumes tournament music. IsPlay reports a run in
 * progress; Reset, called on enable, clears it.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class OpenProduction : MonoBehaviour
{
    #region SerializeField
    [SerializeField]
    [Header("フェード")]
    private tk2dSpriteController fade;
    [SerializeField]
    [Header("開催エフェクト")]
    private ParticleController openEffect;
    [SerializeField]
    [Header("大会名背景")]
    private tk2dSlicedController tournamentNameBack;
    [SerializeField]
    [Header("ボール")]
    private tk2dSpriteController ballSprite;
    [SerializeField]
    [Header("大会名テキスト")]
    private TextMeshPro tournamentNameText;
    private Color colorTemp;
    /// <summary>
    /// Captured in Awake so that every Play measures widening from the original layout and repeated
    /// calls do not add up.
    /// </summary>
    private float headLineBackWidth;
    private Vector3 headLineBallDefPos;
    #endregion

    /// <summary>
    /// Set by Play, cleared by Reset and at the end of the coroutine, and read through IsPlay.
    /// </summary>
    private bool isPlay = true;

    void Awake()
    {
        headLineBackWidth = tournamentNameBack.DimensionsX;
        headLineBallDefPos = ballSprite.transform.localPosition;
    }

    void OnEnable()
    {
        Reset();
    }

    public void Play(float _delay,string _tournamentName,int _tournamentTypeNo,bool _firstTournament = false)
    {
        isPlay = true;
        tournamentNameText.text = _tournamentName;
        //文字数によって背景幅調整
        if (tournamentNameText.text.Length >= 4)
        {
            // Each character beyond four adds a tenth of the font size; for example, 7 characters
            // at font size 40 give (7 - 4) * 4 = 12 extra units of width.
            CalcManager.mCalcFloat = (tournamentNameText.text.Length - 4) * (tournamentNameText.fontSize * 0.1f);

            tournamentNameBack.DimensionsX = headLineBackWidth + CalcManager.mCalcFloat;

            string tournamentTextureName = "underlay";
            // Only names of four or more characters reach this switch, so shorter names keep
            // whatever width and texture the previous Play set. Type 0 and unknown types share the
            // same suffix.
            switch (_tournamentTypeNo)
            {
                case 0:
                    tournamentTextureName += "03";
                    break;
                case 1:
                    tournamentTextureName += "45";
                    break;
                case 2:
                    tournamentTextureName += "46";
                    break;
                default:
                    tournamentTextureName += "03";
                    break;
            }
            tournamentNameBack.TextureName = tournamentTextureName;

            // The ball moves left by half the added width, 6 units in the example above.
            ballSprite.transform.SetLocalPositionX(headLineBallDefPos.x - CalcManager.mCalcFloat * 0.5f);
        }
        //北海道東北大会は見栄え悪いので縮小させる
        if (tournamentNameText.text.IndexOf("北海道東北") >= 0)
        {
            // Names containing this text are drawn at 0.85 scale; every other name is set back to
            // 1.0 so the scale does not carry over.
            tournamentNameBack.transform.SetLocalScale(0.85f,0.85f);
        }
        else
        {
            tournamentNameBack.transform.SetLocalScale(1.0f,1.0f);
        }
        StartCoroutine(_TournamentVictory(_delay, _tournamentName, _firstTournament));
	}

    public void Reset()
    {
        iTween.Stop(fade.gameObject);
        fade.gameObject.SetActive(false);

        // The effect is cleared, stopped and reset so that a later Play starts it from nothing.
        openEffect.Particle.Clear();
        openEffect.Particle.Stop();
        openEffect.Reset();

        tournamentNameBack.gameObject.SetActive(false);
        tournamentNameBack.ColorA = 0;
        ballSprite.ColorA = 0;

        colorTemp = tournamentNameText.color;
        colorTemp.a = 0;
        tournamentNameText.color = colorTemp;

        iTween.Stop(tournamentNameBack.gameObject);
        iTween.Stop(ballSprite.gameObject);

        isPlay = false;
    }

    //結果演出
    IEnumerator _TournamentVictory(float _time,string _tournamentName,bool _firstTournament = false)
    {
        // The overlay becomes active while still fully transparent before the delay, then fades to
        // 0.8 alpha.
        iTween.Stop(fade.gameObject);
        fade.ColorA = 0;
        fade.gameObject.SetActive(true);
        yield return new WaitForSeconds(_time);

        Fade(fade, 0.8f);

        tournamentNameBack.gameObject.SetActive(true);
        Fade(tournamentNameBack, 1, 0.5f);
        Fade(ballSprite, 1, 0.5f);
        Fade(tournamentNameText, 1, 0.5f);

        SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM,true);

        // The banner's 0.5 second fades finish well inside this 1.5 second pause before the effect
        // starts.
        yield return new WaitForSeconds(1.5f);

        openEffect.Reset();
        openEffect.IsSimulateActive = true;
        openEffect.Particle.Play();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.TOURNAMENT_OPEN,false);
        // Taps are not checked for three seconds after the effect begins.
        yield return new WaitForSeconds(3);

        // Polls once per frame until a touch hits the overlay; there is no timeout.
        while (!SingletonCustom<TouchManager>.Instance.CheckHitObject(fade.gameObject))
        {
            yield return null;
        }
        
        if (_firstTournament)
        {
            // On a first tournament the banner is not faded out; the scene change is requested and
            // isPlay is cleared right after.
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.SCHOOL_EDIT_SELECT, LoadingManager.FADE_TYPE.OUT, false);
        }
        else
        {
            // Play(false) replays only the effect's own particle system, not its children, while
            // the banner fades.
            openEffect.Particle.Play(false);

            Fade(tournamentNameBack, 0, 0.5f);
            Fade(ballSprite, 0, 0.5f);
            Fade(tournamentNameText, 0, 0.5f);

            Fade(fade, 0.0f, 0.5f);
        
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.TOURNAMENT, true, 0f, 0.375f);
            yield return new WaitForSeconds(0.5f);
            // Deactivating after the 0.5 second wait lets the overlay's fade finish.
            fade.gameObject.SetActive(false);
        }
        isPlay = false;
    }

    /// <summary>
    /// Lets callers poll for the end of the sequence, since no callback is offered.
    /// </summary>
    public bool IsPlay()
    {
        return isPlay;
    }

    //フェード
    private void Fade(tk2dSpriteController _sprite, float _alpha, float _time = -1)
    {
        // Any negative time becomes 0.5 seconds; only alpha is changed, and a running tween on the
        // target is stopped first.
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
    /// Same rules, applied to a sliced sprite.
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
    /// Same rules, applied to the TextMeshPro colour.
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
