/*
 * Plays the tournament victory sequence as a single coroutine, with the overlays hidden,
 * fireworks, effect, sounds and a navigator line, then waits for taps and dialogs before fading
 * out. Play stores a finish callback and starts _TournamentVictory. The coroutine steps through
 * timed waits, two taps on the fireworks backdrop, the reward dialog and the review dialog, and
 * calls the callback at the very end. The three Fade overloads and the coroutine share the
 * colorTemp field as scratch space for building target colours.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TMPro;

/// <summary>演出レイヤー</summary>
public class VictoryProduction : MonoBehaviour
{
    [SerializeField, Header("花火")]
    private FireWorksManager fireWorksManager;
    [SerializeField, Header("花火フェード")]
    private tk2dSpriteController fireWorksManagerFade;
    [SerializeField, Header("優勝エフェクト")]
    private ParticleController victoryEffect;
    [SerializeField, Header("優勝高校名背景")]
    private tk2dSlicedController victorySchoolNameBack;
    [SerializeField, Header("優勝高校名")]
    private TextMeshPro victorySchoolName;
    [SerializeField, Header("ナビゲーターアンカー")]
    private Transform navigatorAnchor;
    [SerializeField, Header("キャラ背景")]
    private tk2dSpriteController navigatorBack;
    [SerializeField, Header("報酬ダイアログ")]
    private TournamentRewardDialog tournamentRewardDialog;

    // 一時カラー変数キャッシュ用
    private Color colorTemp;
    /// <summary>
    /// Set by Play and read only once, at the end of the coroutine; null is allowed and then
    /// nothing is called.
    /// </summary>
    private System.Action OnFinishProduction;

    /// <summary>
    /// 優勝演出.
    /// </summary>
    /// <param name="_delay"></param>
    /// <param name="_tournamentName"></param>
    public void Play(float _delay, string _tournamentName, System.Action _OnFinishProduction)
    {
        OnFinishProduction = _OnFinishProduction;
        // The callback is stored before the coroutine starts; a second Play during a run replaces
        // it, so both runs would call the newer one.
        StartCoroutine(_TournamentVictory(_delay, _tournamentName));
    }

    /// <summary>
    /// 優勝演出.
    /// </summary>
    /// <param name="_time"></param>
    /// <param name="_tournamentName"></param>
    /// <returns></returns>
    private IEnumerator _TournamentVictory(float _time, string _tournamentName)
    {
        // 花背景
        iTween.Stop(fireWorksManagerFade.gameObject);
        // Each overlay has its running tween stopped, its alpha zeroed and is then activated.
        // Stopping first keeps an earlier tween from overwriting the zero, so the overlay appears
        // only through the fades after the delay.
        fireWorksManagerFade.ColorA = 0f;
        fireWorksManagerFade.gameObject.SetActive(true);

        // 背景
        iTween.Stop(navigatorBack.gameObject);
        navigatorBack.ColorA = 0f;
        navigatorBack.gameObject.SetActive(true);

        // ユーザー高校名背景
        iTween.Stop(victorySchoolNameBack.gameObject);
        victorySchoolNameBack.ColorA = 0f;
        victorySchoolNameBack.gameObject.SetActive(true);

        // ユーザー高校名表示
        iTween.Stop(victorySchoolName.gameObject);
        // TextMeshPro has no ColorA, so the alpha is cleared on a copy of the colour struct and
        // written back.
        colorTemp = victorySchoolName.color;
        colorTemp.a = 0f;
        victorySchoolName.color = colorTemp;
        victorySchoolName.gameObject.SetActive(true);
        // The winner is the player: its entry number in the current tournament (MAX stands for
        // the current one).
        victorySchoolName.text = SchoolData.GetSchoolName(GameSaveData.GetTournamentPtNo(GameSaveData.TournamentType.MAX), SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.TOURNAMENT);

        // 指定時間待機
        yield return new WaitForSeconds(_time);

		// 背景描画
		Fade(fireWorksManagerFade, 0.5f, 0.5f);
		// The fireworks backdrop goes to half alpha and the name and its back to full, all over
		// 0.5 s; BGM is lowered to 0.375 here and raised to 0.75 at the end.
		Fade(victorySchoolNameBack, 1f, 0.5f);
		Fade(victorySchoolName, 1f, 0.5f);
		SingletonCustom<AudioManager>.Instance.BgmVolumeChange(0.375f);

		// The manager is cleared and configured for the current tournament type before spawning is
		// switched on.
		fireWorksManager.Clear();
		SettingCreateFireworksType();
		fireWorksManager.IsPlay = true;

		// 少し開ける
		yield return new WaitForSeconds(1.5f);

		// 優勝エフェクト再生
		victoryEffect.Reset();
		victoryEffect.IsSimulateActive = true;
		victoryEffect.Particle.Play();
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.TOURNAMENT_VICTORY);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.CHEER_JOY);

		// 優勝演出
		yield return new WaitForSeconds(3f);

		// ナビゲーター生成
		SingletonCustom<CharacterManager>.Instance.Show(0, navigatorAnchor.position, CharacterManager.FaceType.SP_1,1.0f, true, 0.5f, SchoolData.GetUniformNo(0, SchoolData.DataType.TOURNAMENT_OWN));

		// 吹き出し用ランダムボイス再生
		TournamentManagerWordList.GetRandomVictory(GameSaveData.CheckNowTournamentType(GameSaveData.TournamentType.NATIONAL_COMPE));
		// The word is picked with a flag for whether this is the national tournament, then read
		// back through GetWordData for both bubble and voice, so they come from the same entry.
		SingletonCustom<CharacterManager>.Instance.ShowWord(TournamentManagerWordList.GetWordData().word);
		SingletonCustom<AudioManager>.Instance.VoicePlay(TournamentManagerWordList.GetWordData().voice);

		// 背景描画
		Fade(navigatorBack, 0.5f, 0.5f);
		// After this wait the loop below checks every frame until a touch hits the fireworks
		// backdrop object.
		yield return new WaitForSeconds(2.5f);

        // タッチするまで待ち
        while (
            !SingletonCustom<TouchManager>.Instance.CheckHitObject(fireWorksManagerFade.gameObject)
        ) { yield return null; }

		// ナビゲーター非表示
        SingletonCustom<CharacterManager>.Instance.Hide();
        SingletonCustom<CharacterManager>.Instance.HideWord();
        // The 0.5 s wait matches the fade time, so the back is deactivated only after reaching
        // zero alpha.
        Fade(navigatorBack, 0f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		navigatorBack.gameObject.SetActive(false);

        // 報酬ダイアログを閉じるまで待ち
        tournamentRewardDialog.Open(GameSaveData.GetNowTournamentType(), false);
        // The dialog is polled each frame until it reports closed.
        while (tournamentRewardDialog.IsOpen())
        {
            yield return null;
        }

        // ポイント演出 再生
        SingletonCustom<PointGetProduction>.Instance.Play(TournamentRewardDialog.REWARD_POINT[(int)GameSaveData.GetNowTournamentType()], false, null, -100f, true);
        // The reward is indexed by the tournament type cast to int, so REWARD_POINT must follow
        // the enum order; only 1 s is waited, not the end of the point production.
        yield return new WaitForSeconds(1f);

        // 優勝レビュー
        ReviewDialog.Show();
        // If Show does not open the dialog, the loop is skipped and the sequence moves straight to
        // the second tap.
        if (ReviewDialog.IsOpen())
        {
            // 閉じるまで待機
            while (ReviewDialog.IsOpen())
            {
                yield return null;
            }
        }

        // タッチするまで待ち
        while (
            !SingletonCustom<TouchManager>.Instance.CheckHitObject(fireWorksManagerFade.gameObject)
        ) { yield return null; }

        // フェードでのFireWorks制御へ変更
        fireWorksManager.IsPlay = false;
        // Spawning stops, and the 5 s fireworks fade is not awaited; the coroutine ends about 0.5
        // s later.
        fireWorksManager.FadeOut(5f);

        // 演出フェード開始
        victoryEffect.Particle.Play(false);
        // Same steps as Fade with alpha 0 and 0.5 s, written inline; navigatorBack is already
        // hidden.
        colorTemp = fireWorksManagerFade.Color;
        colorTemp.a = 0f;
        iTween.Stop(fireWorksManagerFade.gameObject);
        iTween.ColorTo(fireWorksManagerFade.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp, iTween.PARAM_LIST.TIME, 0.5f));
        colorTemp = victorySchoolNameBack.Color;
        colorTemp.a = 0f;
        iTween.Stop(victorySchoolNameBack.gameObject);
        iTween.ColorTo(victorySchoolNameBack.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp, iTween.PARAM_LIST.TIME, 0.5f));
        colorTemp = victorySchoolName.color;
        colorTemp.a = 0f;
        iTween.Stop(victorySchoolName.gameObject);
        iTween.ColorTo(victorySchoolName.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp, iTween.PARAM_LIST.TIME, 0.5f));
        SingletonCustom<AudioManager>.Instance.BgmVolumeChange(0.75f);
        yield return new WaitForSeconds(0.5f);
        // Only the backdrop is deactivated; the name and its back stay active at zero alpha.
        fireWorksManagerFade.gameObject.SetActive(false);

        // Invoked only after every wait above, so the caller resumes once the whole sequence is
        // done.
        if(OnFinishProduction != null)
        {
            OnFinishProduction();
        }
    }

    /// <summary>
    /// 打ち上げ花火設定
    /// </summary>
    private void SettingCreateFireworksType()
    {
        // 大会毎の設定
        switch (GameSaveData.GetNowTournamentType())
        {
        // Prefectural enables only type 0 at rate 5; regional enables types 0 to 2 at rate 10;
        // national enables all at rate 10. Any other type leaves the earlier settings untouched.
        case GameSaveData.TournamentType.PREFECTURAL_COMPE:
            for(int i = 0; i < fireWorksManager.FireworksTypeNum; ++i)
            {
                fireWorksManager.SetIsCreateEffective(i == 0, i);
            }
            fireWorksManager.createRate = 5f;
            break;
        case GameSaveData.TournamentType.REGIONAL_COMPE:
            for (int i = 0; i < fireWorksManager.FireworksTypeNum; ++i)
            {
                // With FireworksTypeNum at 5, types 0, 1 and 2 are enabled and types 3 and 4
                // disabled.
                fireWorksManager.SetIsCreateEffective(i <= 2, i);
            }
            fireWorksManager.createRate = 10f;
            break;
        case GameSaveData.TournamentType.NATIONAL_COMPE:
            for (int i = 0; i < fireWorksManager.FireworksTypeNum; ++i)
            {
                fireWorksManager.SetIsCreateEffective(true, i);
            }
            fireWorksManager.createRate = 10f;
            break;
        }
    }

    /// <summary>
    /// 指定アルファへフェードさせる
    /// </summary>
    //--------------------------------------
    private void Fade(tk2dSpriteController _sprite, float _alpha, float _time = -1)
    {
        // Only negative times, including the default -1, become 0.5 s; zero is passed on as zero.
        // RGB is kept from the current colour, and the running tween is stopped so the newest
        // target wins.
        if (_time < 0) _time = 0.5f;
        colorTemp = _sprite.Color;
        colorTemp.a = _alpha;
        iTween.Stop(_sprite.gameObject);
        iTween.ColorTo(_sprite.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp, iTween.PARAM_LIST.TIME, _time));
    }
    //--------------------------------------
    private void Fade(tk2dSlicedController _sprite, float _alpha, float _time = -1)
    {
        // Same as the sprite overload, for sliced sprites.
        if (_time < 0) _time = 0.5f;
        colorTemp = _sprite.Color;
        colorTemp.a = _alpha;
        iTween.Stop(_sprite.gameObject);
        iTween.ColorTo(_sprite.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp, iTween.PARAM_LIST.TIME, _time));
    }
    //--------------------------------------
    private void Fade(TextMeshPro _text, float _alpha, float _time = -1)
    {
        // Same logic, using TextMeshPro's color property.
        if (_time < 0) _time = 0.5f;
        colorTemp = _text.color;
        colorTemp.a = _alpha;
        iTween.Stop(_text.gameObject);
        iTween.ColorTo(_text.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp, iTween.PARAM_LIST.TIME, _time));
    }
}
