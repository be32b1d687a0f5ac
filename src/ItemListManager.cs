/*
 * Serves item data from a fixed 21-entry table. The first GetData call builds, under one inactive
 * holder child, a template object per entry; each template carries an ItemData filled from the
 * table and a child sprite named Panel. Later calls reuse these templates, and InstantiateObj
 * clones one at a given pose. Clones have no parent, so they come out active even though their
 * templates stay hidden.
 */
using UnityEngine;

/// <summary>
/// 強化アイテムの一覧。アイテムのプレハブ（ItemDataと"Panel"のスプライト）は非表示の置き場に作っておき、複製して使う
/// </summary>
public class ItemListManager : SingletonCustom<ItemListManager>
{
	/// <summary>アイテム表（0は「なし」。18〜20は報酬）</summary>
	static readonly (string name, string info, GameDataParams.Rarity rarity)[] ITEM_TABLE = {
		("なし", "", GameDataParams.Rarity.NONE),
		("スパイク", "キック力 小アップ", GameDataParams.Rarity.NORMAL),
		("すね当て", "守備力 小アップ", GameDataParams.Rarity.NORMAL),
		("リストバンド", "スタミナ 小アップ", GameDataParams.Rarity.NORMAL),
		("ヘアバンド", "ヘディング 小アップ", GameDataParams.Rarity.NORMAL),
		("ソックス", "スピード 小アップ", GameDataParams.Rarity.NORMAL),
		("タオル", "スタミナ回復 小アップ", GameDataParams.Rarity.NORMAL),
		("水筒", "スタミナ 小アップ", GameDataParams.Rarity.NORMAL),
		("ホイッスル", "パス精度 小アップ", GameDataParams.Rarity.NORMAL),
		("軽量スパイク", "スピード 中アップ", GameDataParams.Rarity.RARE),
		("キャプテンマーク", "パス精度 中アップ", GameDataParams.Rarity.RARE),
		("キーパーグローブ", "セービング 中アップ", GameDataParams.Rarity.RARE),
		("テーピング", "守備力 中アップ", GameDataParams.Rarity.RARE),
		("ゴールネット", "シュート力 中アップ", GameDataParams.Rarity.RARE),
		("金のスパイク", "キック力 大アップ", GameDataParams.Rarity.SUPER_RARE),
		("銀のホイッスル", "パス精度 大アップ", GameDataParams.Rarity.SUPER_RARE),
		("必勝ハチマキ", "スタミナ 大アップ", GameDataParams.Rarity.SUPER_RARE),
		("伝説のボール", "シュート力 大アップ", GameDataParams.Rarity.SUPER_RARE),
		("遠征のメダル", "スピード 中アップ", GameDataParams.Rarity.RARE),
		("遠征のトロフィー", "シュート力 中アップ", GameDataParams.Rarity.RARE),
		("優勝カップ", "全能力 大アップ", GameDataParams.Rarity.SUPER_RARE),
	};
	/// <summary>レア度ごとの台座の色（NONE, NORMAL, RARE, SUPER_RARE）</summary>
	static readonly Color[] PANEL_COLOR = { new Color(1f, 1f, 1f), new Color(0.8f, 0.8f, 0.8f), new Color(0.5f, 0.8f, 1f), new Color(1f, 0.85f, 0.3f) };

	ItemData[] prefab;
	int[] selectOrder;

	/// <summary>
	/// アイテム数
	/// </summary>
	public int GetNum()
	{
		return ITEM_TABLE.Length;
	}

	/// <summary>
	/// 選択画面での並び順（アイテム番号の配列）
	/// </summary>
	public int[] GetSelectItemOrder()
	{
		// Built once as the identity order 0 to GetNum()-1. The same array is returned every time,
		// so a caller that edits it changes the order for all callers.
		if (selectOrder == null)
		{
			selectOrder = new int[GetNum()];
			for (int i = 0; i < selectOrder.Length; i++) selectOrder[i] = i;
		}
		return selectOrder;
	}

	/// <summary>
	/// アイテムのデータ（プレハブのItemData）
	/// </summary>
	public ItemData GetData(int _no)
	{
		if (prefab == null)
		{
			GameObject holder = new GameObject("ItemPrefab");
			holder.transform.SetParent(transform, false);
			// Deactivating the holder before filling it keeps every template hidden and inert
			// while leaving it usable as a clone source.
			holder.SetActive(false);
			prefab = new ItemData[GetNum()];
			for (int i = 0; i < prefab.Length; i++)
			{
				GameObject obj = new GameObject("Item_" + i.ToString("00"));
				obj.transform.SetParent(holder.transform, false);
				GameObject panel = new GameObject("Panel");
				panel.transform.SetParent(obj.transform, false);
				panel.AddComponent<tk2dSprite>();
				prefab[i] = obj.AddComponent<ItemData>();
				prefab[i].name = ITEM_TABLE[i].name;
				prefab[i].info = ITEM_TABLE[i].info;
				prefab[i].rarity = ITEM_TABLE[i].rarity;
				// The colour index is the rarity's numeric value plus one, the same offset the
				// match code uses for item points.
				prefab[i].panelColor = PANEL_COLOR[(int)ITEM_TABLE[i].rarity + 1];
			}
		}
		// An item number outside 0 to GetNum()-1 throws an index exception here.
		return prefab[_no];
	}

	/// <summary>
	/// アイテムを生成する
	/// </summary>
	public ItemData InstantiateObj(int _no, Vector3 _pos, Quaternion _rot)
	{
		return Instantiate(GetData(_no), _pos, _rot);
	}

	/// <summary>
	/// アイテムを生成する（GameObjectで受け取る）
	/// </summary>
	public T InstantiateObj<T>(int _no, Vector3 _pos, Quaternion _rot) where T : Object
	{
		// The template's GameObject is cloned and cast with as, so any T that is not GameObject or
		// a base of it yields null.
		return Instantiate(GetData(_no).gameObject, _pos, _rot) as T;
	}
}
