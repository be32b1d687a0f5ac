/*
 * Each SetGraffiti call shows one randomly drawn graffiti object and deactivates all the others.
 */
using UnityEngine;

/// <summary>
/// 机のステージの落書き。SetGraffiti で落書きを1つ選び直す
/// </summary>
public class DeskGraffiti : SingletonCustom<DeskGraffiti>
{
	[SerializeField, Header("落書き")]
	private GameObject[] graffiti;

	public void SetGraffiti()
	{
		int no = Random.Range(0, graffiti.Length);
		for (int i = 0; i < graffiti.Length; i++) {
			graffiti[i].SetActive(i == no);
		}
	}
}
