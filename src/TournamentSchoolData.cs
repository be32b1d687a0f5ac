/*
 * Drives one school slot of a tournament bracket: its name, a region label on a sized backing, a
 * button texture that marks the player's school, a gray-out when it loses, and a flip roulette
 * that cycles other names before landing on its own. SetData must run first, because Update does
 * nothing until SetData sets isInit. SetRouletteData then loads the names and the flip count,
 * StartRoulette starts the flips in Update, and IsRouletteAnimation reports false once the slot
 * has landed and called OnStopRoulette. Disabling the object stops a roulette in progress.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TournamentSchoolData : MonoBehaviour
{
	[SerializeField, Header("学校名")]
	TextMeshPro[] schoolNameText;
	string schoolName;
	[SerializeField, Header("ボタン")]
	tk2dButtonController button;
	int btnNo;
	UnityEngine.Events.UnityAction<int> clickCallBack;
	bool loseAnimation;
	float loseAnimationDelay;
	bool isRouletteAnimation;
	string[] rouletteNameList;
	int[] rouletteNoList;
	float rotTime;
	readonly float ROT_TIME = 0.5f;
	float rotSeTime;
	bool isRouletteChangeName;
	bool isRouletteChangeColor;
	int rouletteNum;
	float ROULETTE_SPEED = 1.75f;
	float ROULETTE_DELAY_TIME;
	float rouletteDelayTime;
	int rouletteNo;
	bool isInit;
	int ownPtNo;
	Action<string> OnStopRoulette;
	[SerializeField, Header("情報背景")]
	tk2dSlicedController dataBack;
	[SerializeField, Header("情報テキスト")]
	TextMeshPro dataText;
	string data;

	int[] schoolNo = new int[2];

	public void SetData(
		int _no, string _schoolName, int _prefecturesNo, int _rank,
		Action<int> _clickCallBack,
		Action<string> _OnStopRoulette,
		bool _own, bool _init, GameSaveData.TournamentType _tournamentType)
	{
		btnNo = _no;
		schoolName = _schoolName;
		if (_init) {
			for (int i = 0; i < schoolNameText.Length; i++) {
				schoolNameText [i].text = string.Empty;
			}
			button.TextureName = "underlay37";
		} else {
			for (int i = 0; i < schoolNameText.Length; i++) {
				schoolNameText[i].text = schoolName;
			}

			if( _own ) {
				button.TextureName = "underlay38";
			} else {
				button.TextureName = "underlay37";
			}
		}

		button.RemoveClickEvent (null);
		// The handler reads the btnNo field at click time, so it reports the number from the
		// latest SetData.
		button.AddClickEvent (() => {
			_clickCallBack (btnNo);
		});

		ownPtNo = GameSaveData.GetTournamentPtNo (GameSaveData.TournamentType.MAX);

		// Colors go back to white on every call, so a reused slot loses the gray from an earlier
		// Lose.
		for (int i = 0; i < schoolNameText.Length; i++) {
			schoolNameText [i].color = ColorPalet.white;
		}
		button.Color = ColorPalet.white;
		dataText.color = ColorPalet.white;

		loseAnimation = false;
		isInit = true;
		button.gameObject.transform.SetEulerAngles (0, 0, 0);
		OnStopRoulette = _OnStopRoulette;

		// Prefectural matches show no region label, and for them data keeps whatever it held
		// before.
		dataBack.gameObject.SetActive (_tournamentType != GameSaveData.TournamentType.PREFECTURAL_COMPE);
		if (_tournamentType == GameSaveData.TournamentType.REGIONAL_COMPE) {
			data = OnlineUserData.AddressList [_prefecturesNo] + "代表";
		} else if (_tournamentType == GameSaveData.TournamentType.NATIONAL_COMPE) {
			// Index 0 gets a fixed combined label instead of a GetRegionalName lookup.
			if (_prefecturesNo == 0) {
				data = "北海道東北代表";
			} else {
				data = GameDataParams.GetRegionalName (_prefecturesNo) + "代表";
			}
		}

		if (dataBack.gameObject.activeSelf) {
			if (_init) {
				dataBack.DimensionsX = 211.0f;
				dataText.text = "ーーーー";
			} else {
				dataText.text = data;
				// The backing width follows label length: 332 for more than five characters, 250
				// for exactly five, and 211 otherwise; a seven-character label gets 332.
				if( dataText.text.Length > 5 ){
					dataBack.DimensionsX = 332.0f;
				}else if( dataText.text.Length == 5 ){
					dataBack.DimensionsX = 250.0f;
				}else{
					dataBack.DimensionsX = 211.0f;
				}
			}
		}
	}

	public void Lose( bool _animation, float _delay = 0f )
	{
		loseAnimation = _animation;
		loseAnimationDelay = _delay;
		// Without animation the slot grays at once; with animation, StartLoseAnimation must be
		// called later to run the fade.
		if (!loseAnimation) {
			schoolNameText [0].color = ColorPalet.gray;
			button.Color = ColorPalet.gray;
			dataText.color = ColorPalet.gray;
		}
	}

	public void StartLoseAnimation()
	{
		if (loseAnimation) {
			// Each object is reset to white and its running tween stopped, then it fades to gray
			// over 0.5 seconds after the stored delay; only the first name text is faded.
			schoolNameText [0].color = ColorPalet.white;
			iTween.Stop (schoolNameText [0].gameObject);
			iTween.ColorTo( schoolNameText[0].gameObject, iTween.Hash(
				iTween.PARAM_LIST.COLOR, ColorPalet.gray,
				iTween.PARAM_LIST.TIME, 0.5f,
				iTween.PARAM_LIST.DELAY, loseAnimationDelay
			) );

			button.Color = ColorPalet.white;
			iTween.Stop (button.gameObject);
			iTween.ColorTo( button.gameObject, iTween.Hash(
				iTween.PARAM_LIST.COLOR, ColorPalet.gray,
				iTween.PARAM_LIST.TIME, 0.5f,
				iTween.PARAM_LIST.DELAY, loseAnimationDelay
			) );

			dataText.color = ColorPalet.white;
			iTween.Stop( dataText.gameObject );
			iTween.ColorTo (dataText.gameObject, iTween.Hash (
				iTween.PARAM_LIST.COLOR, ColorPalet.gray,
				iTween.PARAM_LIST.TIME, 0.5f,
				iTween.PARAM_LIST.DELAY, loseAnimationDelay
			));
		}
	}

	public void SetRouletteData( int _ptNo, string _schoolName, int _rouletteNum, string[] _nameList, int[] _noList )
	{
		rouletteNum = _rouletteNum;
		rouletteNameList = _nameList;
		rouletteNoList = _noList;
		rouletteNo = _ptNo;
		// Each load restarts the flip cycle, and the slot stays idle until StartRoulette.
		rouletteDelayTime = ROULETTE_DELAY_TIME;
		isRouletteChangeName = false;
		rotTime = 0.0f;
		isRouletteChangeColor = false;
		isRouletteAnimation = false;
	}

	public void StartRoulette()
	{
		isRouletteAnimation = true;
	}

	public bool IsRouletteAnimation()
	{
		return isRouletteAnimation;
	}

	/// <summary>
	/// Replaces the lists without changing the current position or the remaining flip count.
	/// </summary>
	public void SetRouletteNameList( int[] _rouletteNoList, string[] _rouletteNameList )
	{
		rouletteNoList = _rouletteNoList;
		rouletteNameList = _rouletteNameList;
	}

	void Update()
	{
		if (!isInit) {
			return;
		}

		if (isRouletteAnimation) {
			rouletteDelayTime -= Time.deltaTime;
			if (rouletteDelayTime > 0.0f) {
				return;
			}
			// With speed 1.75 and ROT_TIME 0.5, one flip takes about 0.29 seconds and turns the
			// button a full -360 degrees about X.
			rotTime += ROULETTE_SPEED * Time.deltaTime;
			// Only the slot with btnNo 7 plays the turn sound, once every 0.25 of rotTime, which
			// is twice per flip.
			if (btnNo == 7) {
				rotSeTime += ROULETTE_SPEED * Time.deltaTime;
				if (rotSeTime >= ROT_TIME * 0.5f) {
					rotSeTime = 0;
					SingletonCustom<AudioManager>.Instance.SePlay (AudioManager.SE_INDEX.SE_TURN_OVER, false);
				}
			}
			button.gameObject.transform.SetEulerAngles (-360.0f * (rotTime / ROT_TIME), 0, 0);
			// At a quarter turn the button is edge-on, so the names change here. Each flip steps
			// two names forward: with eight names, rouletteNo 6 becomes 0 and shows names 0 and 1.
			// When rouletteNum reaches 0, the slot's own name and btnNo take their place.
			if (!isRouletteChangeName && rotTime >= ROT_TIME * 0.25f) {
				rouletteNum--;
				rouletteNo = (rouletteNo + 2) % rouletteNameList.Length;
				if (rouletteNum <= 0) {
					schoolNameText [0].text = schoolName;
					schoolNo [0] = btnNo;
				} else {
					schoolNameText [0].text = rouletteNameList [rouletteNo];
					schoolNo [0] = rouletteNoList[rouletteNo];
					schoolNameText [1].text = rouletteNameList [(rouletteNo + 1) % rouletteNameList.Length];
					schoolNo [1] = rouletteNoList [(rouletteNo + 1) % rouletteNoList.Length];
				}

				// At the quarter turn the texture follows schoolNo[1], the school shown on
				// schoolNameText[1].
				if (GameSaveData.GetTournamentPtNo (GameSaveData.TournamentType.MAX) == schoolNo [1]) {
					button.TextureName = "underlay38";
				} else {
					button.TextureName = "underlay37";
				}

				isRouletteChangeName = true;
				isRouletteChangeColor = false;
			}

			// At three quarters the texture switches to follow schoolNo[0], the school shown on
			// schoolNameText[0].
			if (!isRouletteChangeColor && rotTime >= ROT_TIME * 0.75f) {
				if (GameSaveData.GetTournamentPtNo (GameSaveData.TournamentType.MAX) == schoolNo [0]) {
					button.TextureName = "underlay38";
				} else {
					button.TextureName = "underlay37";
				}

				isRouletteChangeColor = true;
			}

			// Each full flip resets the angle. The roulette stops only once the count has run out
			// and the first text holds the slot's own name; then the region label is shown and
			// OnStopRoulette receives the name.
			if (rotTime >= ROT_TIME) {
				isRouletteChangeName = false;
				rotTime = 0;
				button.gameObject.transform.SetEulerAngles (0, 0, 0);
				if (GameSaveData.GetTournamentPtNo (GameSaveData.TournamentType.MAX) == schoolNo [0]) {
					button.TextureName = "underlay38";
				} else {
					button.TextureName = "underlay37";
				}
				if (rouletteNum <= 0 && schoolNameText [0].text == schoolName) {
					if (dataBack.gameObject.activeSelf) {
						dataText.text = data;
						if( dataText.text.Length > 5 ){
							dataBack.DimensionsX = 332.0f;
						}else if( dataText.text.Length == 5 ){
							dataBack.DimensionsX = 250.0f;
						}else{
							dataBack.DimensionsX = 211.0f;
						}
					}
					if (OnStopRoulette != null) {
						OnStopRoulette (schoolName);
					}
					isRouletteAnimation = false;
				}
			}
		}
	}

	void OnDisable()
	{
		// IsRouletteAnimation returns false once the slot is disabled, until StartRoulette is
		// called again.
		isRouletteAnimation = false;
	}
}
