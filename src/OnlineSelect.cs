/*
 * Toggles its own GameObject; Show also sets the parent Scene_Online state to SELECT, and Hide
 * ignores _time.
 */
using UnityEngine;

/// <summary>
/// 全国遠征の選択パネル（学校は学校選択で選ぶので、ここには一覧を持たない）
/// </summary>
public class OnlineSelect : MonoBehaviour
{
	public void Show() {
		gameObject.SetActive(true);
		GetComponentInParent<Scene_Online>().StateType = Scene_Online.STATE_TYPE.SELECT;
	}

	public void Hide(float _time = 0.5f) {
		gameObject.SetActive(false);
	}

	public bool IsActive() {
		return gameObject.activeSelf;
	}
}
