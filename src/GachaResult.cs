/*
 * Runs the gacha result screen. Show registers the screen as the scene manager's current layer,
 * fades in a backdrop and starts the _Show coroutine. _Show hides every element, waits, then
 * builds and reveals the prize (an item model, a uniform or a formation field), followed by
 * titles, text, buttons and, for items, rarity stars. Two flags are shared with the rest of the
 * class: waitFlg blocks the title, retry and point buttons until the coroutine ends, and isRotWait
 * holds FixedUpdate's spin until the prize has appeared. Which prize is shown, its number and its
 * rarity are all read from Scene_Gacha.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class GachaResult : MonoBehaviour {
	/// <summary>
	/// Z distance that CreateItem puts between the front copy of the item model and the reversed
	/// back copy, -17 for one and +17 for the other.
	/// </summary>
	const float OFFSET_ITEM_POS = 17f;
	[SerializeField]
	Scene_Gacha sceneGacha = null;
	[SerializeField]
	GameObject active = null;
	/// <summary>
	/// Stays true from the start of _Show until its last step, and every button handler returns
	/// early while it is set.
	/// </summary>
	private bool waitFlg = true;
	/// <summary>
	/// Keeps FixedUpdate from rotating the prize until _Show has scaled it in.
	/// </summary>
	private bool isRotWait = true;

	/// <summary>
	/// Front and back copies of the item model under rootObjOperation[0]. CreateItem only
	/// instantiates them while itemObj is null, and _Show destroys and nulls both so that each
	/// showing builds fresh copies.
	/// </summary>
	private GameObject itemObj = null;
	private GameObject backItemObj = null;
	[Header("ユニフォームオブジェクト")]
	[SerializeField]
	CharaUniform uniformObj = null;
	[Header("アウトライン用ユニフォームオブジェクト")]
	[SerializeField]
	GameObject outLineUniformObj = null;
	/// <summary>
	/// Indexed by the integer value of the prize type in FixedUpdate, and element 0 is used as the
	/// item root in CreateItem.
	/// </summary>
	[Header("オブジェクト回転操作ルート")]
	[SerializeField]
	Transform[] rootObjOperation = null;
	/// <summary>
	/// Indexed by the integer value of Scene_Gacha.GetRarity(), so the array needs one entry for
	/// each rarity value.
	/// </summary>
	[Header("エフェクト")]
	[SerializeField]
	ParticleSystem[] openEffect = null;
	[Header("タイトル(強化アイテム)")]
	[SerializeField]
	GameObject titleItemGet = null;
	[Header("タイトル(ユニフォーム)")]
	[SerializeField]
	GameObject titleUniformGet = null;
	[Header("タイトル(フォーメーション)")]
	[SerializeField]
	GameObject titleFormationGet = null;
	[Header("色")]
	[SerializeField]
	GameObject color = null;
	[Header("アイテム名")]
	[SerializeField]
	GameObject itemName = null;
	[Header("アイテム名テキスト")]
	[SerializeField]
	TextMeshPro itemNameText = null;
	[Header("アイテム名背景")]
	[SerializeField]
	tk2dSlicedSprite itemNameBack = null;
	[Header("ステータステキスト")]
	[SerializeField]
	TextMeshPro itemStatusText = null;
	[Header("ステータス背景")]
	[SerializeField]
	tk2dSlicedSprite itemStatusBack = null;
	[Header("アイテムレア度")]
	[SerializeField]
	GameObject itemRare = null;
	/// <summary>
	/// Three stars are used at most: index 2 is reached for super rare items, so the array needs at
	/// least three entries.
	/// </summary>
	[Header("レア度(星)")]
	[SerializeField]
	tk2dSprite[] rareStar = null;
	[Header("強化アイテム説明")]
	[SerializeField]
	GameObject itemDesc = null;
	[Header("強化アイテム説明テキスト")]
	[SerializeField]
	TextMeshPro itemDescText = null;
	[Header("強化アイテムプレート")]
	[SerializeField]
	MeshRenderer itemPlate = null;
	[Header("フィールド左下アンカー")]
	[SerializeField]
	Transform fieldLowerLeftAnchor = null;
	[Header("フィールド右上アンカー")]
	[SerializeField]
	Transform fieldUpperRightAnchor = null;
	/// <summary>
	/// ShowField writes to the first 11 entries, one per formation player.
	/// </summary>
	[Header("選手のオブジェクト")]
	[SerializeField]
	PositionCheckPlayerData[] playerObj = null;
	[Header("フォーメーションフィールドオブジェクト")]
	[SerializeField]
	GameObject formationFieldObj = null;
	[Header("タイトルボタン")]
	[SerializeField]
	GameObject titleBt = null;
	[Header("リトライボタン")]
	[SerializeField]
	GameObject retryBt = null;
	[Header("ポイント獲得ボタン")]
	[SerializeField]
	ObjectStress pointGetBt = null;
	[Header("背景フェード")]
	[SerializeField]
	tk2dSprite backFade = null;
	[Header("所持ポイント")]
	[SerializeField]
	HavePointDisplay havePointDisplay = null;
	[Header("ポイント獲得ボタン")]
	[SerializeField]
	tk2dButtonController getPointBtn = null;
	float getPointBtnUpdateTime = 0;

	/// <summary>
	/// Starting scale of a star as it appears, which then shrinks to 1 over 0.4 s.
	/// </summary>
	float STAR_EXPAND_SACLE = 5f;
	/// <summary>
	/// Scratch colour reused for each star's fade: it is copied from the star, set to alpha 0 on
	/// the sprite, and its alpha 1 version becomes the tween target.
	/// </summary>
	Color colorTemp;

	#region シーン制御
	/// <summary>
	/// Closing this layer by any route sends the game back to the title scene.
	/// </summary>
	private void LayerEnd( SceneManager.LayerCloseType _closeType ) {
		ReturnScene();
	}

	private void OpenLayer()
	{
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack( LayerEnd );
	}

	/// <summary>
	/// The screen counts as active only while LayerEnd is the callback on top of the layer stack,
	/// so buttons are ignored when another layer, such as a dialog, is open above it.
	/// </summary>
	public bool IsActive()
	{
		return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
	}

	private void ReturnScene()
	{
		SingletonCustom<SceneManager>.Instance.NextScene ( SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false );
	}
	#endregion

	/// <summary>
	/// Sets the point button's texture name at startup.
	/// </summary>
	void Start(){
		getPointBtn.TextureName = "btn_pointget";

	}

	#region ボタン判定
	/// <summary>
	/// タイトルボタン
	/// </summary>
	public void ClickTitleBtn()
	{
		// Ignores clicks while another layer is on top or while the reveal is still playing.
		if( !IsActive() || waitFlg ){
			return;
		}

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );

		SingletonCustom<SceneManager>.Instance.NextScene ( SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false );
	}

	/// <summary>
	/// リトライボタン
	/// </summary>
	public void ClickRetryBtn()
	{
		if( !IsActive() || waitFlg ){
			return;
		}

		// A retry needs at least 500 held points unless the gacha is free; otherwise the
		// not-enough-points dialog opens, with the same ad and refresh callbacks that the point
		// button uses.
		if( GameSaveData.GetHavePoint() >= 500 || sceneGacha.PLAY_FREE ){
			SingletonCustom<SceneManager>.Instance.NextScene ( SceneManager.SceneType.GACHA, LoadingManager.FADE_TYPE.OUT, false );
		} else {
			//ポイントが足りません
			sceneGacha.OpenNotEnoughPointDialog( CompleteVideoAd, UpdateHavePoint );
		}
		// The click sound plays in both branches, after the scene change or the dialog has been
		// requested.
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// ポイント獲得ボタン
	/// </summary>
	public void ClickGetPointBtn()
	{
		if( !IsActive() || waitFlg ){
			return;
		}
		// Scene_Gacha runs the point-earning flow and reports back through CompleteVideoAd and
		// UpdateHavePoint.
		sceneGacha.GetPoint( CompleteVideoAd, UpdateHavePoint );
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	public void UpdateHavePoint(){
		havePointDisplay.UpdateDisplay();
	}

	/// <summary>
	/// Only a successful ad adds points (100), refreshes the held-point display and plays the
	/// point-get effect; a failure only logs.
	/// </summary>
	void CompleteVideoAd( bool _success ){
		if( _success ){
			//視聴成功　100ポイント獲得
			GameSaveData.AddHavePoint( 100 );
			havePointDisplay.UpdateDisplay();
			SingletonCustom<PointGetProduction>.Instance.Play( 100 );
			Debug.Log( "視聴成功" );
		} else {
			//失敗
			Debug.Log( "視聴失敗" );
		}
	}
	#endregion

	/// <summary>
	/// ガチャの結果を表示
	/// </summary>
	public void Show(){
		// Registering the layer first is what lets IsActive return true for the buttons.
		OpenLayer();
		havePointDisplay.UpdateDisplay();
		// For a uniform, the rarity effect is moved to the height of the uniform's parent so that
		// it plays around the model.
		if( sceneGacha.CheckGetItemType( Scene_Gacha.GetItemType.UNIFORM ) ){
			openEffect[(int)sceneGacha.GetRarity()].transform.SetPositionY( uniformObj.transform.parent.position.y );
		}
		// The effect is stopped and hidden here and then restarted by _Show after its 2.6 s wait.
		openEffect[(int)sceneGacha.GetRarity()].Stop();
		openEffect[(int)sceneGacha.GetRarity()].gameObject.SetActive( false );
		active.SetActive( true );
		// The backdrop starts fully transparent and fades to alpha 0.6 over 2 s, which overlaps
		// the first wait in _Show.
		backFade.color = new Color( 1, 1, 1, 0f );
		iTween.ColorTo( backFade.gameObject, iTween.Hash( "color", new Color( 1, 1, 1, 0.6f ), "time", 2f, "easetype", iTween.EaseType.easeOutQuart ) );

		StartCoroutine( _Show() );
	}

	/// <summary>
	/// Notifies the scene manager that closing is complete before deactivating the screen root.
	/// </summary>
	public void Hide(){
		SingletonCustom<SceneManager>.Instance.CloseComplete();

		active.SetActive( false );
	}

	/// <summary>
	/// Resetting both flags first keeps buttons and rotation locked even when Show is called again
	/// on a reused screen.
	/// </summary>
	IEnumerator _Show(){
		waitFlg = true;
		isRotWait = true;

		// Every element starts at zero scale or 800 units off to the side so the tweens below can
		// bring each one in. Uniform, outline, field and plate are zeroed on all three axes
		// because they are later scaled back on z as well.
		titleItemGet.transform.SetLocalScale( 0, 0, 1 );
		titleUniformGet.transform.SetLocalScale( 0, 0, 1 );
		titleFormationGet.transform.SetLocalScale( 0, 0, 1 );
		color.transform.SetLocalPositionX( 800 );
		itemName.transform.SetLocalPositionX( -800 );
		itemStatusText.transform.parent.SetLocalPositionX( -800 );
		itemRare.transform.SetLocalPositionX( -800 );
		itemDesc.transform.SetLocalScale( 0, 0, 1 );
		titleBt.transform.SetLocalScale( 0, 0, 1 );
		retryBt.transform.SetLocalScale( 0, 0, 1 );
		pointGetBt.transform.SetLocalScale( 0, 0, 1 );
		havePointDisplay.transform.SetLocalScale( 0, 0, 1 );
		uniformObj.transform.parent.SetLocalScale( 0, 0, 0 );
		outLineUniformObj.transform.SetLocalScale( 0, 0, 0 );
		formationFieldObj.transform.SetLocalScale( 0, 0, 0 );
		itemPlate.transform.SetLocalScale( 0, 0, 0 );

		// Old models are removed so that CreateItem sees a null itemObj and instantiates the new
		// prize.
		if( itemObj != null ){
			Destroy( itemObj );
			Destroy( backItemObj );
			itemObj = null;
			backItemObj = null;
		}

		// Waits 2.6 s in total before the effect plays and the prize appears.
		yield return new WaitForSeconds( 2f );
		yield return new WaitForSeconds( 0.6f );

		openEffect[(int)sceneGacha.GetRarity()].gameObject.SetActive( true );
		openEffect[(int)sceneGacha.GetRarity()].Play();

		// Only one of three branches runs. Items fill the name and status text; uniforms and
		// formations hide the status panel, and uniforms also skip the name text.
		if( sceneGacha.CheckGetItemType( Scene_Gacha.GetItemType.ITEM ) ){
			CreateItem( sceneGacha.getItemNo );
			itemDescText.text = "新しい強化アイテムを" + Environment.NewLine + "手に入れたよ！";
			// Shifts the description left by half its rendered width so that it is centred on its
			// parent.
			itemDescText.transform.SetLocalPositionX( -itemDescText.preferredWidth * 0.5f );
			itemNameText.text = SingletonCustom<ItemListManager>.Instance.GetData( sceneGacha.getItemNo ).name;
			itemStatusBack.transform.parent.gameObject.SetActive( true );
			itemStatusText.text = SingletonCustom<ItemListManager>.Instance.GetData(sceneGacha.getItemNo).info;
		} else if( sceneGacha.CheckGetItemType( Scene_Gacha.GetItemType.UNIFORM ) ){
			uniformObj.SetUniform( sceneGacha.getUniformNo );
			uniformObj.transform.parent.gameObject.SetActive( true );
			// Both the uniform and its outline start turned 180 degrees about Y and are scaled up
			// together so that they stay aligned.
			uniformObj.transform.parent.SetLocalEulerAnglesY( 180 );
			outLineUniformObj.SetActive( true );
			outLineUniformObj.transform.SetLocalEulerAnglesY( 180 );
			itemDescText.text = "新しいユニフォームを" + Environment.NewLine + "手に入れたよ！";
			itemDescText.transform.SetLocalPositionX( -itemDescText.preferredWidth * 0.5f );
			itemStatusBack.transform.parent.gameObject.SetActive( false );

			iTween.ScaleTo(uniformObj.transform.parent.gameObject, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.2f, "easetype", iTween.EaseType.linear));
			iTween.ScaleTo(outLineUniformObj, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.2f, "easetype", iTween.EaseType.linear));
		} else {
			ShowField( sceneGacha.getFormationNo );
			formationFieldObj.SetActive( true );
			itemDescText.text = "新しいフォーメーションを" + Environment.NewLine + "手に入れたよ！";
			itemDescText.transform.SetLocalPositionX( -itemDescText.preferredWidth * 0.5f );
			itemNameText.text = SingletonCustom<FormationListManager>.Instance.GetData( sceneGacha.getFormationNo ).name;
			itemStatusBack.transform.parent.gameObject.SetActive( false );

			iTween.ScaleTo(formationFieldObj, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.2f, "easetype", iTween.EaseType.linear));
		}
		// Each text backing is sized from the text's rendered width plus padding, at a fixed
		// height of 63. For example, a name 200 units wide gets a 275 by 63 backing.
		itemNameBack.dimensions = new Vector2( itemNameText.preferredWidth + 75, 63 );
		itemStatusBack.dimensions = new Vector2( itemStatusText.preferredWidth + 79, 63 );

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.GACHA_RESULT );
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.GACHA_CAPSULE_OPEN );
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.GACHA_GET_0, false, 0f, 0.5f, 1f, 0.0f );
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.GACHA_GET_1, false, 0f, 0.5f, 1f, 0.0f );

		yield return new WaitForSeconds( 0.2f );

		// Chooses the heading by prize type, and any type that is neither ITEM nor UNIFORM gets
		// the formation heading.
		GameObject getItemTitle = titleItemGet;
		if( sceneGacha.CheckGetItemType( Scene_Gacha.GetItemType.ITEM ) ){
			getItemTitle = titleItemGet;
		} else if( sceneGacha.CheckGetItemType( Scene_Gacha.GetItemType.UNIFORM ) ){
			getItemTitle = titleUniformGet;
		} else {
			getItemTitle = titleFormationGet;
		}
		iTween.ScaleTo(getItemTitle, iTween.Hash("x", 1f, "y", 1f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));

		// The name panel slides in for items and formations, and the status panel only for items.
		if( sceneGacha.CheckGetItemType( Scene_Gacha.GetItemType.ITEM ) || sceneGacha.CheckGetItemType( Scene_Gacha.GetItemType.FORMATION ) ){
			iTween.MoveTo(itemName, iTween.Hash("islocal", true, "x", -191.1f, "time", 0.2f, "easetype", iTween.EaseType.linear));
		}
		if( sceneGacha.CheckGetItemType( Scene_Gacha.GetItemType.ITEM ) ){
			iTween.MoveTo(itemStatusText.transform.parent.gameObject, iTween.Hash("islocal", true, "x", 11.1f, "time", 0.2f, "easetype", iTween.EaseType.linear));
		}
		iTween.ScaleTo(itemDesc, iTween.Hash("islocal", true, "x", 1f, "y", 1f, "time", 0.2f, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(titleBt, iTween.Hash("islocal", true, "x", 1f, "y", 1f, "time", 0.2f, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(retryBt, iTween.Hash("x", 1f, "y", 1f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(pointGetBt.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(havePointDisplay.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.linear));

		// The prize is in place at this point, so FixedUpdate may start rotating it.
		isRotWait = false;

		yield return new WaitForSeconds(0.2f);

		pointGetBt.enabled = true;
		// After the 0.2 s bounce-in, the heading pulses between its scale and 1.15 with a
		// one-second ping-pong loop that never ends.
		iTween.ScaleTo(getItemTitle, iTween.Hash("x", 1.15f, "y", 1.15f, "time", 1, "islocal", true, "loopType", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad));

		// Stars are only shown for items. Their x positions are centred on 29.4: one star sits at
		// 29.4, two stars at 0.7 and 57.1, and three stars at -26.3, 29.4 and 85.2.
		if( sceneGacha.CheckGetItemType( Scene_Gacha.GetItemType.ITEM ) ){
			//レア度表示
			iTween.MoveTo(itemRare, iTween.Hash("x", -302.1f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.linear));
			for( int i = 0; i < rareStar.Length; i++ ){
				switch( SingletonCustom<ItemListManager>.Instance.GetData( sceneGacha.getItemNo ).rarity ){
				case GameDataParams.Rarity.NORMAL:
					rareStar[0].transform.SetLocalPositionX( 29.4f );
					break;
				case GameDataParams.Rarity.RARE:
					rareStar[0].transform.SetLocalPositionX( 0.7f );
					rareStar[1].transform.SetLocalPositionX( 57.1f );
					break;
				case GameDataParams.Rarity.SUPER_RARE:
					rareStar[0].transform.SetLocalPositionX( -26.3f );
					rareStar[1].transform.SetLocalPositionX( 29.4f );
					rareStar[2].transform.SetLocalPositionX( 85.2f );
					break;
				}
			}
			// All stars are hidden before the staggered entrance, so slots above the item's rarity
			// stay invisible.
			for( int i = 0; i < rareStar.Length; i++ ){
				rareStar[i].transform.localScale = new Vector3( 0, 0, 1 );
			}

			//レア度の星の登場
			yield return new WaitForSeconds( 0.4f );
			// Star 0 always appears. It fades from alpha 0 to 1 and shrinks from 5 to 1 over 0.4
			// s.
			colorTemp = rareStar[0].color;
			colorTemp.a = 0;
			rareStar[0].color = colorTemp;
			colorTemp.a = 1;
			iTween.ColorTo(rareStar[0].gameObject, iTween.Hash( iTween.PARAM_LIST.COLOR, colorTemp, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.linear));
			rareStar[0].transform.localScale = new Vector3( STAR_EXPAND_SACLE, STAR_EXPAND_SACLE, 1 );
			iTween.ScaleTo(rareStar[0].gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.linear));

			yield return new WaitForSeconds( 0.2f );
			// Stars 1 and 2 appear 0.2 s apart, and only when the rarity's integer value reaches
			// RARE or SUPER_RARE. A rare item therefore shows two stars, and the star sequence
			// adds 1 s before the buttons unlock.
			if( (int)SingletonCustom<ItemListManager>.Instance.GetData( sceneGacha.getItemNo ).rarity >= (int)GameDataParams.Rarity.RARE ){
				colorTemp = rareStar[1].color;
				colorTemp.a = 0;
				rareStar[1].color = colorTemp;
				colorTemp.a = 1;
				iTween.ColorTo(rareStar[1].gameObject, iTween.Hash( iTween.PARAM_LIST.COLOR, colorTemp, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.linear));
				rareStar[1].transform.localScale = new Vector3( STAR_EXPAND_SACLE, STAR_EXPAND_SACLE, 1 );
				iTween.ScaleTo(rareStar[1].gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.linear));
			}
			yield return new WaitForSeconds( 0.2f );
			if( (int)SingletonCustom<ItemListManager>.Instance.GetData( sceneGacha.getItemNo ).rarity >= (int)GameDataParams.Rarity.SUPER_RARE ){
				colorTemp = rareStar[2].color;
				colorTemp.a = 0;
				rareStar[2].color = colorTemp;
				colorTemp.a = 1;
				iTween.ColorTo(rareStar[2].gameObject, iTween.Hash( iTween.PARAM_LIST.COLOR, colorTemp, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.linear));
				rareStar[2].transform.localScale = new Vector3( STAR_EXPAND_SACLE, STAR_EXPAND_SACLE, 1 );
				iTween.ScaleTo(rareStar[2].gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.linear));
			}
			yield return new WaitForSeconds( 0.2f );
		}

		// Unlocks the buttons only after every branch of the reveal has finished.
		waitFlg = false;
	}

	/// <summary>
	/// Builds the spinning item display under rootObjOperation[0]: two copies of the item prefab
	/// sit back to back, with a coloured plate behind them.
	/// </summary>
	public void CreateItem( int _no ){
		// Gives the root a fixed tilt before the copies are parented, so they inherit the same
		// angle on every showing.
		rootObjOperation[0].transform.SetEulerAngles( 10, -10, 35 );
		int no = _no;

		float objSize = 1;

		if( itemObj == null ){
			itemObj = SingletonCustom<ItemListManager>.Instance.InstantiateObj<GameObject>( no, rootObjOperation[0].transform.position, Quaternion.identity );
			itemObj.transform.parent = rootObjOperation[0].transform;
			itemObj.transform.SetLocalPosition( 0f, 0f, 0f );
			itemObj.transform.SetLocalScale( objSize, objSize, objSize );

			// The back copy is offset to the opposite Z side from the front copy and turned 180
			// degrees about Y, so it faces the other way when the root spins.
			backItemObj = SingletonCustom<ItemListManager>.Instance.InstantiateObj<GameObject>( no, rootObjOperation[0].transform.position, Quaternion.identity );
			backItemObj.transform.parent = rootObjOperation[0].transform;
			backItemObj.transform.SetLocalPosition( 0f, 0f, 0f );
			backItemObj.transform.SetLocalScale( objSize, objSize, objSize );

			//オブジェクト位置調整
			itemObj.transform.AddPositionZ(-OFFSET_ITEM_POS);
			backItemObj.transform.AddPositionZ(OFFSET_ITEM_POS);
			backItemObj.transform.AddLocalEulerAnglesY(180);
		}
		// The root is scaled from zero to 1 over 0.2 s, whether the copies were just created or
		// reused.
		rootObjOperation[0].transform.localScale = Vector3.zero;
		iTween.ScaleTo(rootObjOperation[0].gameObject, iTween.Hash("x", 1, "y", 1, "z", 1, "time", 0.2f, "easetype", iTween.EaseType.linear));

		// The plate takes its colour from the prefab's ItemData. It relies on itemObj existing, so
		// it must run after the creation block.
		itemPlate.material.color = itemObj.GetComponent<ItemData>().panelColor;
		itemObj.transform.Find( "Panel" ).GetComponent<tk2dSprite>().SortingOrder = -1;
		backItemObj.transform.Find( "Panel" ).GetComponent<tk2dSprite>().SortingOrder = -1;
		// Aligns the plate with the front copy's rotation and then scales it up to 150.
		itemPlate.transform.parent.localEulerAngles = itemObj.transform.localEulerAngles;
		itemPlate.gameObject.SetActive( true );
		iTween.ScaleTo(itemPlate.gameObject, iTween.Hash("x", 150f, "y", 150f, "z", 150f, "time", 0.2f, "easetype", iTween.EaseType.linear));
	}

	/// <summary>
	/// フォーメーションの表示
	/// </summary>
	private void ShowField( int _no )
	{
		// Places 11 player markers on the field: each gets a sprite for its position type and is
		// mapped from normalised coordinates to field space.
		PlayerData[] formationData = SingletonCustom<FormationListManager>.Instance.GetPlayerData ( _no );
		for( int i = 0; i < 11; ++i )
		{
			// A position type outside GK, DF, MF and FW leaves the marker's current sprite
			// unchanged.
			if(formationData[i].posType == GameDataParams.PositionType.GK ){
				playerObj[i].playerTex.SetSprite( "formation_player_gk_s" );
			} else if( formationData[i].posType == GameDataParams.PositionType.DF ){
				playerObj[i].playerTex.SetSprite( "formation_player_df_s" );
			} else if( formationData[i].posType == GameDataParams.PositionType.MF ){
				playerObj[i].playerTex.SetSprite( "formation_player_mf_s" );
			} else if( formationData[i].posType == GameDataParams.PositionType.FW ){
				playerObj[i].playerTex.SetSprite( "formation_player_fw_s" );
			}
			// Linear mapping between the two anchors: x = lowerLeft.x + (upperRight.x -
			// lowerLeft.x) * pos.x. With anchors at -200 and 200 and pos.x 0.25, the marker lands
			// at -100; y works the same way.
			playerObj[i].transform.SetLocalPositionX ( ( fieldUpperRightAnchor.localPosition.x - fieldLowerLeftAnchor.localPosition.x ) * formationData [i].pos.x + fieldLowerLeftAnchor.localPosition.x );
			playerObj[i].transform.SetLocalPositionY ( ( fieldUpperRightAnchor.localPosition.y - fieldLowerLeftAnchor.localPosition.y ) * formationData [i].pos.y + fieldLowerLeftAnchor.localPosition.y  );
		}
	}

	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Spins the prize about Y at 40 degrees per second once isRotWait is cleared; formations are
	/// never rotated.
	/// </summary>
	void FixedUpdate(){
		if( isRotWait ){ return; }
		if( sceneGacha.GetGetItemType() == Scene_Gacha.GetItemType.UNIFORM || sceneGacha.GetGetItemType() == Scene_Gacha.GetItemType.ITEM ){
			// Picks the rotation root by the integer value of the prize type; the outline uniform
			// is turned at the same rate so it stays matched to the model.
			rootObjOperation[(int)sceneGacha.GetGetItemType()].Rotate( Vector3.up * 40 * Time.deltaTime );
			outLineUniformObj.transform.Rotate( Vector3.up * 40 * Time.deltaTime );
		}
	}

	/// <summary>
	/// Exposes the uniform display and the formation field to other components.
	/// </summary>
	public CharaUniform GetUniformObj()
	{ 
		return uniformObj;
	}

	public GameObject GetFormationObj()
	{
		return formationFieldObj;
	}
}
