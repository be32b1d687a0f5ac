using UnityEngine;

/// <summary>
/// tk2dSprite の操作クラス
/// The studio's wrapper of the tk2dSprite on the same GameObject (added when missing); every
/// value lives in that sprite, so tweens on the sprite show through here.
/// </summary>
public class tk2dSpriteController : MonoBehaviour {

	/// <summary>
	/// 対象スプライト
	/// </summary>
	public tk2dSprite Sprite {
		get {
			tk2dSprite sprite = GetComponent<tk2dSprite>();
			return sprite != null ? sprite : gameObject.AddComponent<tk2dSprite>();
		}
	}

	/// <summary>
	/// スプライト名
	/// </summary>
	public string TextureName {
		get { return Sprite.CurrentSprite.name; }
		set { Sprite.SetSprite(value); }
	}

	/// <summary>
	/// スプライトの色
	/// </summary>
	public Color Color {
		get { return Sprite.color; }
	}

	/// <summary>
	/// スプライトの色（Color と同じ）
	/// </summary>
	public Color SpriteColor {
		get { return Sprite.color; }
	}

	/// <summary>
	/// 色のアルファ値
	/// </summary>
	public float ColorA {
		get { return Sprite.color.a; }
		set {
			tk2dSprite sprite = Sprite;
			Color col = sprite.color;
			col.a = value;
			sprite.color = col;
		}
	}

	/// <summary>
	/// スプライトのスケールを設定（X,Y 共通）
	/// </summary>
	public void SetScale(float _scale) {
		tk2dSprite sprite = Sprite;
		sprite.scale = new Vector3(_scale, _scale, sprite.scale.z);
	}
}
