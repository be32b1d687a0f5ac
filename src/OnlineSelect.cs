using TMPro;
using UnityEngine;

/// <summary>
/// 全国遠征で使う自分の学校を選ぶパネル（選択枠2に入れてプロフィールへ戻る）
/// </summary>
public class OnlineSelect : MonoBehaviour
{
	private const int OWN_SCHOOL_NUM = 4;

	[SerializeField]
	private TextMeshPro schoolListText;

	public void Show() {
		gameObject.SetActive(true);
		GetComponentInParent<Scene_Online>().StateType = Scene_Online.STATE_TYPE.SELECT;
		schoolListText.text = string.Empty;
		for (int i = 0; i < OWN_SCHOOL_NUM; i++) {
			schoolListText.text += (i == SchoolData.GetSelectSchoolNo(2) ? "▶" : "　") + SchoolData.GetSchoolName(i, SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.OWN) + "\n";
		}
	}

	public void Hide(float _time = 0.5f) {
		gameObject.SetActive(false);
	}

	public bool IsActive() {
		return gameObject.activeSelf;
	}

	public void ClickSchool(int _no) {
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		SchoolData.SetSelectSchoolNo(_no, 2, true);
		GetComponentInParent<Scene_Online>().ToProfile();
	}
}
