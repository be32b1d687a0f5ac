using UnityEngine;

/// <summary>
/// デバッグ用の通信失敗表示（シーンが持つだけで、呼ばれる処理はない）
/// </summary>
public class OnlineDebugAccessFailed : MonoBehaviour
{
}
