/*
 * Checks that saved game data round-trips: points survive a PlayerPrefs reload, tournament results
 * read back as a winner code, and a school copied from OWN to TOURNAMENT_OWN keeps its name and
 * players.
 */
using UnityEngine;
using Xunit;
using static GameSaveData;

namespace Game.Tests
{
	public class DataTests : GameTest
	{
		[Fact]
		public void PointsAddedAndSpentAreSavedAndReadBackAfterAReload()
		{
			int start = GetHavePoint();
			AddHavePoint(700);
			ReduceHavePoint(200);
			// Zero points with true, just before PlayerPrefs.Load; the check then needs start +
			// 700 - 200 = start + 500.
			AddHavePoint(0, true);
			PlayerPrefs.Load();
			Assert.Equal(start + 500, GetHavePoint());
		}

		[Fact]
		public void TournamentResultGivesTheWinningSideADrawOrUndecided()
		{
			var type = TournamentType.PREFECTURAL_COMPE;
			// -1 before any result is set; after that, 1 when the second score is higher (1 to 3),
			// 0 when the first is (4 to 0), 2 when they are level (2 to 2).
			Assert.Equal(-1, GetTournamentBattleResult(0, 2, type));
			SetTournamentBattleResult(1, 3, 0, 2, type, true);
			Assert.Equal(1, GetTournamentBattleResult(0, 2, type));
			SetTournamentBattleResult(4, 0, 0, 3, type, true);
			Assert.Equal(0, GetTournamentBattleResult(0, 3, type));
			SetTournamentBattleResult(2, 2, 1, 1, type, true);
			Assert.Equal(2, GetTournamentBattleResult(1, 1, type));
		}

		[Fact]
		public void SchoolWrittenToOwnAndCopiedToTournamentReadsBackTheSame()
		{
			SchoolData.SetSchoolName(1, "桜ヶ丘高校", SchoolData.DataType.OWN, false);
			SchoolData.SetCharacterData(1, 4, "山田", 10, 3, SchoolData.DataType.OWN, false);
			SchoolData.SetSchoolData(1, SchoolData.DataType.OWN, 0, SchoolData.DataType.TOURNAMENT_OWN, true);
			PlayerPrefs.Load();
			Assert.Equal("桜ヶ丘高校", SchoolData.GetSchoolName(0, SchoolData.SchoolNameType.NORMAL, SchoolData.DataType.TOURNAMENT_OWN));
			var chara = SchoolData.GetCharacters(0, SchoolData.DataType.TOURNAMENT_OWN)[4];
			Assert.Equal(("山田", 10, 3), (chara.name, chara.uniformNumber, chara.itemNo));
		}
	}
}
