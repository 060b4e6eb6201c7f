/*
 * Calls GameDefine directly on a booted lobby to check how stage results are kept, how mission
 * progress turns into a star and how text is chosen by language. xUnit runs the constructor before
 * each test, so each one gets a fresh process and save.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

// The rules of GameDefine that the stage record, the missions and the texts rest on.
public class GameDefineTests
{
	public GameDefineTests()
	{
		Harness.StartToLobby();
	}

	[Fact]
	public void StageRecordKeepsBestStarsAndScore()
	{
		// Stage 4 starts empty on a new save.
		Assert.Equal(0, (int)GameDefine.GetStageData(4).NomalStarCont);
		Assert.Equal(0, (int)GameDefine.GetStageData(4).BestScore);
		GameDefine.nCurStageNumber = 4;
		GameDefine.nCurStageLevel = GameDefine.eStageLevel.NOMAL;
		GameDefine.SaveStageData(3, 5000);
		// This result has fewer stars but a better score. The stars keep their best (3) and the
		// score keeps its best (9000), each on its own.
		GameDefine.SaveStageData(1, 9000);
		GameDefine.nCurStageLevel = GameDefine.eStageLevel.HARD;
		// A hard result updates only the hard stars, and its 100 does not lower the best score.
		GameDefine.SaveStageData(0, 100);
		StageInfoData data = GameDefine.GetStageData(4);
		Assert.Equal(3, (int)data.NomalStarCont);
		Assert.Equal(0, (int)data.HardStarCont);
		Assert.Equal(9000, (int)data.BestScore);
		// Two normal saves of the same stage count as one clear.
		Assert.Equal(1, (int)GameDefine._playerInfo.NomalClearCount);
		Assert.Equal("3009000", ObscuredPrefs.GetString("StarNum4"));
	}

	[Fact]
	public void MissionStarWhenCountReached()
	{
		int id = GameDefine.dicStageInfo[0].nMission2;
		GameDefine.SetMission(id, 1, out GameDefine.currStageMission[1]);
		StageMission mission = GameDefine.currStageMission[1];
		MISSION type = (MISSION)System.Enum.Parse(typeof(MISSION), mission.missionType);
		// Calls one short of byMissionCondition leave the star unset, and the next call earns it.
		for (int i = 1; i < mission.byMissionCondition; i++) GameDefine.CalcStageMissionCondition(type, mission.name);
		Assert.Equal(0, GameDefine.byStar[1]);
		GameDefine.CalcStageMissionCondition(type, mission.name);
		Assert.Equal(1, GameDefine.byStar[1]);
	}

	[Fact]
	public void TextFollowsLanguage()
	{
		GameDefine.bIsKorean = false;
		string english = GameDefine.GetLocalText(2000);
		GameDefine.bIsKorean = true;
		Assert.NotEqual(english, GameDefine.GetLocalText(2000));
		Assert.Equal(GameDefine.dicLocalText[2000].StrKorean, GameDefine.GetLocalText(2000));
	}
}
