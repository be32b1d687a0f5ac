/*
 * Gives each MonoBehaviour type a shared instance that is found on first use and searched again
 * once the cached object is destroyed.
 */
using UnityEngine;

/// <summary>
/// シングルトンの基底クラス
/// Instance はその型の生きているオブジェクト（シーンを読み直しても探し直す）、無ければ null
/// </summary>
public class SingletonCustom<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T mInstance;

	public static T Instance {
		get {
			if (mInstance == null) {
				mInstance = (T)FindObjectOfType (typeof(T));
			}
			return mInstance;
		}
	}
}
