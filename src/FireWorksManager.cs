/*
 * Spawns copies of the firework particle systems as children at random spots around this object
 * while IsPlay is on, choosing each copy's type from the enabled ones. Update turns createRate
 * into whole launches and carries the fraction over. Each copy destroys itself after LIFE_TIME,
 * and Clear or FadeOut end the tracked copies early.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 打ち上げ花火。IsPlay の間、有効な種類からランダムに1秒あたり createRate 発を範囲内に打ち上げる。
/// 1発は LIFE_TIME 秒で消える
/// </summary>
public class FireWorksManager : MonoBehaviour
{
	[SerializeField, Header("花火の種類")]
	private ParticleSystem[] fireworks;
	[SerializeField, Header("打ち上げ範囲（中心からの幅・高さ）")]
	private Vector2 createArea = new Vector2(600f, 300f);
	[Header("1秒あたりの打ち上げ数")]
	public float createRate = 5f;
	private const float LIFE_TIME = 3f;
	private bool[] isCreateEffective;
	private List<ParticleSystem> fireworksList = new List<ParticleSystem>();
	private float createCount;

	public bool IsPlay { get; set; }

	public int FireworksTypeNum {
		get { return fireworks.Length; }
	}

	public void SetIsCreateEffective(bool _effective, int _type) {
		// The array is allocated on first use with every type disabled, so nothing launches until
		// a type is enabled.
		if (isCreateEffective == null) {
			isCreateEffective = new bool[fireworks.Length];
		}
		isCreateEffective[_type] = _effective;
	}

	/// <summary>
	/// 打ち上げた花火をすべて消す
	/// </summary>
	public void Clear() {
		for (int i = 0; i < fireworksList.Count; i++) {
			if (fireworksList[i] != null) {
				Destroy(fireworksList[i].gameObject);
			}
		}
		fireworksList.Clear();
		createCount = 0f;
	}

	/// <summary>
	/// 打ち上げた花火を止め、_time 秒後に消す
	/// </summary>
	public void FadeOut(float _time) {
		for (int i = 0; i < fireworksList.Count; i++) {
			if (fireworksList[i] != null) {
				fireworksList[i].Stop();
				Destroy(fireworksList[i].gameObject, _time);
			}
		}
		// Forgets the stopped copies, so a later Clear no longer reaches them.
		fireworksList.Clear();
	}

	void Update() {
		// Destroyed Unity objects compare equal to null, so this drops expired copies from the
		// list.
		fireworksList.RemoveAll(f => f == null);
		if (!IsPlay) {
			return;
		}
		// For example, rate 5 with a 0.1 s frame adds 0.5, so one firework launches every second
		// frame; a long frame can launch several at once.
		createCount += createRate * Time.deltaTime;
		while (createCount >= 1f) {
			createCount -= 1f;
			Create();
		}
	}

	private void Create() {
		List<int> types = new List<int>();
		for (int i = 0; isCreateEffective != null && i < isCreateEffective.Length; i++) {
			if (isCreateEffective[i]) {
				types.Add(i);
			}
		}
		// With no type enabled the launch is skipped, but the count for it has already been spent.
		if (types.Count == 0) {
			return;
		}
		Vector3 pos = transform.position + new Vector3(Random.Range(-createArea.x, createArea.x), Random.Range(-createArea.y, createArea.y), 0f);
		ParticleSystem fw = Instantiate(fireworks[types[Random.Range(0, types.Count)]], pos, Quaternion.identity, transform);
		fw.gameObject.SetActive(true);
		fw.Play();
		fireworksList.Add(fw);
		Destroy(fw.gameObject, LIFE_TIME);
	}
}
