using UnityEngine;

/// <summary>
/// プロフィール編集の確認ダイアログ（シーンが持つだけで、呼ばれる処理はない）
/// </summary>
public class OnlineEditableDialog : MonoBehaviour
{
}
