/*
 * Shared static state for the whole game: the lookup tables keyed by id (filled elsewhere), the
 * current run's stage, level, combo and mission progress, and the saved per-stage progress kept in
 * ObscuredPrefs under "StarNum" plus the stage number. GetStageData parses that saved string and
 * SaveStageData merges a new result into it. Missions run in three slots: SetMission resets a
 * slot, and CalcStageMissionCondition reads all three entries of currStageMission on each event,
 * so they must be filled first. NewFigureCheck uses the saved stars and the player level to decide
 * whether an unowned character has become available.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

public static class GameDefine
{
    public static class eStageLevel
    {
        /// <summary>
        /// Stage levels double as indexes into the three star digits: 0 normal, 1 hard, 2 EX, the
        /// same order SaveStageData writes them in.
        /// </summary>
        public const int NOMAL = 0, HARD = 1, EXTREEME = 2;
    }

    public const int StageMexCount = 21;

    public static Dictionary<int, FigureInfo> dicCharacterInfo = new Dictionary<int, FigureInfo>();
    public static Dictionary<int, Skill> dicSkillInfo = new Dictionary<int, Skill>();
    public static Dictionary<int, StageMission> dicStageMissionInfo = new Dictionary<int, StageMission>();
    public static Dictionary<byte, Defense> dicDefenseInfo = new Dictionary<byte, Defense>();
    public static Dictionary<byte, Critical> dicCriticalInfo = new Dictionary<byte, Critical>();
    public static Dictionary<byte, FigureType> dicFigureTypeInfo = new Dictionary<byte, FigureType>();
    public static Dictionary<byte, Passive> dicPassiveInfo = new Dictionary<byte, Passive>();
    public static Dictionary<byte, UserLevel> dicUserLevelInfo = new Dictionary<byte, UserLevel>();
    public static Dictionary<int, Dialogue> dicDialogueInfo = new Dictionary<int, Dialogue>();
    public static Dictionary<int, stage> dicStageInfo = new Dictionary<int, stage>();
    public static Dictionary<int, StageData> dicStageInfoData = new Dictionary<int, StageData>();
    public static Dictionary<int, PetInfo> dicPetInfo = new Dictionary<int, PetInfo>();
    public static Dictionary<int, LocalString> dicLocalText = new Dictionary<int, LocalString>();
    public static Dictionary<int, TrophyData> dicTrophyData = new Dictionary<int, TrophyData>();
    public static Dictionary<int, TipData> dicTipData = new Dictionary<int, TipData>();
    public static Dictionary<int, Drow> dicDrowInfo = new Dictionary<int, Drow>();
    public static Dictionary<int, FigureCost> dicFigureCostInfo = new Dictionary<int, FigureCost>();
    public static Dictionary<byte, BonusTime> dicBonusTimeInfo = new Dictionary<byte, BonusTime>();
    public static Dictionary<int, string> dicDrowObject = new Dictionary<int, string>();
    public static Dictionary<int, PetGacha> dicPetCoinGacha = new Dictionary<int, PetGacha>();
    public static Dictionary<int, PetGacha> dicPetCashGacha = new Dictionary<int, PetGacha>();

    public static PlayerInfo _playerInfo;

    public static bool bIsKorean;
    public static bool bDBLoader;
    public static bool bRestartGame;
    public static bool bLoadedUI;
    public static bool bISNonStopMode;
    public static bool bPlayerDie;
    public static bool bStopScroll;
    public static bool bBoss;
    public static bool bBossDie;
    public static bool bShowTime;
    public static bool bSkillUseComplete;
    public static bool bTestCritical;
    public static bool bTestPool;
    public static bool bVungleAD;
    public static bool goShowTime;

    public static byte bySkillCount;
    /// <summary>
    /// One entry per mission slot; it becomes 1 once that slot's condition is met and only
    /// SetMission sets it back to 0.
    /// </summary>
    public static byte[] byStar = new byte[3];
    public static StageMission[] currStageMission = new StageMission[3];

    public static ObscuredInt nComboCount;
    public static ObscuredInt nMaxComboCount;
    public static float nGetGameCoin;
    public static ObscuredInt nCurStageNumber;
    public static ObscuredInt nCurStageLevel;
    public static ObscuredInt nTutorial;

    /// <summary>
    /// Progress toward each slot's byMissionCondition: an event count, or the max combo for combo
    /// missions.
    /// </summary>
    private static int[] _nMissionCount = new int[3];

    public static string GetLocalText(int id)
    {
        // The dictionary indexer throws KeyNotFoundException for an id that is not in the table.
        return bIsKorean ? dicLocalText[id].StrKorean : dicLocalText[id].StrEnglish;
    }

    public static string GetStringByCurrency(int n)
    {
        // "n0" groups thousands by the current culture with no decimals; for example, 1234567
        // gives "1,234,567" in an English culture.
        return string.Format("{0:n0}", n);
    }

    public static string GetStreamingAssetDirectoryPath()
    {
        return Application.streamingAssetsPath + "/";
    }

    // "StarNum"+stage: normal, hard and EX star digits, then the best score
    public static StageInfoData GetStageData(int stageIdx)
    {
        StageInfoData sdata = new StageInfoData();
        string szStar = ObscuredPrefs.GetString("StarNum" + stageIdx);
        // A stage that was never saved reads as the default empty string, so the StageInfoData is
        // returned as constructed.
        if (szStar.Length > 0)
        {
            // Each grade takes exactly one character, so grades must stay 0 to 9. For example,
            // "1203500" gives normal 1, hard 2, EX 0 and best score 3500.
            sdata.NomalStarCont = int.Parse(szStar.Substring(0, 1));
            sdata.HardStarCont = int.Parse(szStar.Substring(1, 1));
            sdata.EXHardStarCont = int.Parse(szStar.Substring(2, 1));
            sdata.BestScore = int.Parse(szStar.Substring(3));
        }
        return sdata;
    }

    public static void SaveStageData(int nGrade, int nScore)
    {
        int nStage = nCurStageNumber;
        int nLevel = nCurStageLevel;
        StageInfoData sdata = GetStageData(nStage);
        int[] arrStar = { sdata.NomalStarCont, sdata.HardStarCont, sdata.EXHardStarCont };
        // Stars only go up: a worse grade on a replay keeps the earlier one. nLevel must be 0 to 2
        // to index arrStar.
        arrStar[nLevel] = Mathf.Max(arrStar[nLevel], nGrade);
        // Example: "1203500" saved, level 1, grade 3, score 2000 gives {1,3,0} and a best of 3500,
        // which is written as "1303500".
        ObscuredPrefs.SetString("StarNum" + nStage, string.Concat(arrStar[0], arrStar[1], arrStar[2], Mathf.Max(sdata.BestScore, nScore)));
        _playerInfo.ResetStageClearCount();
    }

    public static void SetMission(int missionId, int slot, out StageMission m)
    {
        m = dicStageMissionInfo[missionId];
        // Clears the slot's progress and star so a new stage starts from nothing.
        _nMissionCount[slot] = 0;
        byStar[slot] = 0;
    }

    public static void CalcStageMissionCondition(MISSION type, string name = null)
    {
        for (int i = 0; i < 3; i++)
        {
            StageMission mission = currStageMission[i];
            if (mission.missionType != type.ToString())
            {
                continue;
            }
            if (type == MISSION.MISSION_Combo)
            {
                // Combo missions take the running max combo instead of counting calls.
                _nMissionCount[i] = nMaxComboCount;
            }
            else if (type != MISSION.MISSION_Monster || name == mission.name)
            {
                _nMissionCount[i]++;
            }
            if (_nMissionCount[i] >= mission.byMissionCondition)
            {
                byStar[i] = 1;
            }
        }
    }

    public static void NewFigureCheck()
    {
        foreach (FigureInfo pInfo in dicCharacterInfo.Values)
        {
            if (_playerInfo.IsExistFigure(pInfo.nID))
            {
                continue;
            }
            bool bOpen = false;
            switch (pInfo.szLockType)
            {
                case "0": bOpen = true; break;
                // nLockCount holds a 1-based stage number, while the saved data is keyed from 0,
                // hence the minus one.
                case "stage_normal": bOpen = GetStageData(pInfo.nLockCount - 1).NomalStarCont > 0; break;
                case "stage_hard": bOpen = GetStageData(pInfo.nLockCount - 1).HardStarCont > 0; break;
                case "stage_EXhard": bOpen = GetStageData(pInfo.nLockCount - 1).EXHardStarCont > 0; break;
                // Lock types other than those listed leave bOpen false, so such figures never
                // count as available here.
                case "user_level": bOpen = pInfo.nLockCount <= _playerInfo.PlayerLevel; break;
            }
            if (bOpen)
            {
                // One newly available figure is enough to show the mark, so the search stops
                // there.
                UIManager.Instance.GetUIComponent<UIWaitingRoom>().SetNewCharMark();
                return;
            }
        }
    }
}
