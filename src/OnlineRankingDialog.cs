using UnityEngine;

/// <summary>
/// ランキング報酬ダイアログ（シーンが持つだけで、呼ばれる処理はない）
/// </summary>
public class OnlineRankingDialog : MonoBehaviour
{
}
