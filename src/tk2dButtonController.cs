using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ボタン操作クラス
/// The studio's button: a tk2dSpriteController on the same GameObject (added when missing) for
/// the look, and a list of click handlers that OnClick fires.
/// </summary>
public class tk2dButtonController : MonoBehaviour {

	/// <summary>
	/// クリック時のイベント
	/// </summary>
	private List<Action> mClickEvents = new List<Action>();

	/// <summary>
	/// ボタンのスプライト
	/// </summary>
	public tk2dSpriteController Sprite {
		get {
			tk2dSpriteController sprite = GetComponent<tk2dSpriteController>();
			return sprite != null ? sprite : gameObject.AddComponent<tk2dSpriteController>();
		}
	}

	/// <summary>
	/// スプライト名
	/// </summary>
	public string TextureName {
		get { return Sprite.TextureName; }
		set { Sprite.TextureName = value; }
	}

	/// <summary>
	/// スプライトの色
	/// </summary>
	public Color Color {
		get { return Sprite.Color; }
		set { Sprite.Sprite.color = value; }
	}

	/// <summary>
	/// 色のアルファ値
	/// </summary>
	public float ColorA {
		get { return Sprite.ColorA; }
		set { Sprite.ColorA = value; }
	}

	/// <summary>
	/// クリックイベントを追加
	/// </summary>
	public void AddClickEvent(Action _event) {
		mClickEvents.Add(_event);
	}

	/// <summary>
	/// クリックイベントを削除（null なら全て削除）
	/// </summary>
	public void RemoveClickEvent(Action _event = null) {
		if (_event == null) {
			mClickEvents.Clear();
		} else {
			mClickEvents.Remove(_event);
		}
	}

	/// <summary>
	/// クリック時：登録されたイベントを順に呼ぶ
	/// </summary>
	public void OnClick() {
		foreach (Action clickEvent in mClickEvents.ToArray()) {
			clickEvent();
		}
	}
}
