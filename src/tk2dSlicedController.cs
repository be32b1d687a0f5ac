using UnityEngine;

/// <summary>
/// tk2dSlicedSprite の操作クラス
/// The studio's wrapper of the tk2dSlicedSprite on the same GameObject (added when missing).
/// </summary>
public class tk2dSlicedController : MonoBehaviour {

	/// <summary>
	/// 対象スプライト
	/// </summary>
	private tk2dSlicedSprite Sprite {
		get {
			tk2dSlicedSprite sprite = GetComponent<tk2dSlicedSprite>();
			return sprite != null ? sprite : gameObject.AddComponent<tk2dSlicedSprite>();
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
		set { Sprite.color = value; }
	}

	/// <summary>
	/// 色のアルファ値
	/// </summary>
	public float ColorA {
		get { return Sprite.color.a; }
		set {
			tk2dSlicedSprite sprite = Sprite;
			Color col = sprite.color;
			col.a = value;
			sprite.color = col;
		}
	}

	/// <summary>
	/// サイズ
	/// </summary>
	public Vector2 Dimensions {
		get { return Sprite.dimensions; }
		set { Sprite.dimensions = value; }
	}

	/// <summary>
	/// 横サイズ
	/// </summary>
	public float DimensionsX {
		get { return Sprite.dimensions.x; }
		set { Sprite.dimensions = new Vector2(value, Sprite.dimensions.y); }
	}

	/// <summary>
	/// 縦サイズ
	/// </summary>
	public float DimensionsY {
		get { return Sprite.dimensions.y; }
		set { Sprite.dimensions = new Vector2(Sprite.dimensions.x, value); }
	}

	/// <summary>
	/// 横スケール
	/// </summary>
	public float ScaleX {
		get { return Sprite.scale.x; }
		set {
			tk2dSlicedSprite sprite = Sprite;
			sprite.scale = new Vector3(value, sprite.scale.y, sprite.scale.z);
		}
	}
}
