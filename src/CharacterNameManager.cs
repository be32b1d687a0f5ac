/*
 * Init builds a two-team table of TEAM_MEMBER_NUM names each, taken from SchoolData's common
 * character names. GetName only indexes that table, so calling it before Init throws.
 */
using UnityEngine;

/// <summary>
/// 試合に出るキャラクターの名前の管理
/// </summary>
public class CharacterNameManager : SingletonCustom<CharacterNameManager>
{
	private string[][] names = new string[2][];

	public void Init()
	{
		for (int i = 0; i < names.Length; i++) {
			names[i] = new string[MainCharacterManager.TEAM_MEMBER_NUM];
			for (int j = 0; j < names[i].Length; j++) {
				names[i][j] = SchoolData.GetCommonCharacterName(i, j, GameSaveData.MainGameMode.NONE);
			}
		}
	}

	public string GetName(int _teamNo, int _charaNo)
	{
		return names[_teamNo][_charaNo];
	}
}
