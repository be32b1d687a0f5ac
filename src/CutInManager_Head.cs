using UnityEngine;

/// <summary>
/// 1対1対戦 操作説明（チュートリアル）のカットイン
/// </summary>
public class CutInManager_Head : MonoBehaviour
{
	/// <summary>カットインを閉じる</summary>
	public void Hide()
	{
		if (gameObject.activeSelf) gameObject.SetActive(false);
	}
}
