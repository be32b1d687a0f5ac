using UnityEngine;

/// <summary>
/// 全国遠征の獲得ポイントダイアログ（シーンが持つだけで、呼ばれる処理はない）
/// </summary>
public class OnlinePointDialog : MonoBehaviour
{
}
