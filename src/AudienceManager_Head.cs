using UnityEngine;

/// <summary>
/// 1対1対戦 観客（ゴールで跳ねて盛り上がる）
/// </summary>
public class AudienceManager_Head : MonoBehaviour
{
	/// <summary>盛り上がる時間</summary>
	private const float CHEER_TIME = 3f;
	[SerializeField]
	private Transform[] audience;
	private float cheerTime;

	/// <summary>ゴール時</summary>
	public void Goal() { cheerTime = CHEER_TIME; }

	private void Update()
	{
		if (cheerTime <= 0) return;
		cheerTime = Mathf.Max(0, cheerTime - Time.deltaTime);
		//観客を順にずらして跳ねさせる
		for (int i = 0; i < audience.Length; i++)
		{
			audience[i].SetLocalPositionY(cheerTime > 0 ? Mathf.Abs(Mathf.Sin((cheerTime + i * 0.2f) * Mathf.PI * 2)) * 0.3f : 0);
		}
	}
}
