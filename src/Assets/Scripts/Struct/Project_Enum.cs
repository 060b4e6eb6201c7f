/*
 * Shared enums and plain data structs: game and UI states, hit judgments, and row types for tables
 * such as figures, figure types, passives, stages, pets, missions and localized text. The structs
 * only hold values, and the rules that use them live elsewhere. For example, UiFigureInfoSet reads
 * FigureInfo rows from GameDefine.dicCharacterInfo and uses their byPassiveA and byType fields as
 * keys into GameDefine.dicPassiveInfo and GameDefine.dicFigureTypeInfo.
 */
using UnityEngine;

#region Define

public enum eGameState
{
	Wait = 0,
	Dialogue,
	Play,
	DialgoueTwo,
	End,
	None,
}

public enum eUIDir
{
	Forward = 0,
	BackWard,
}

public enum EVALUATION
{
	/// <summary>
	/// NONE (-1) lies outside the judgment range. NUM equals 6, the number of judgments from GOOD
	/// to MISS.
	/// </summary>
	NONE = -1,
	GOOD = 0,
	GREAT,
	EXCELLENT,
	PERFECT,
	CRITICAL,
	MISS,
	NUM,
}

public struct NoteInfo
{
	public int _nFloor;			// 라인 
	public int _nType;			// 타입
	public float _fSec;		// 시간
}

public struct UserLevel
{
	public byte 	byUserLever;
	public int		nExp;
	public int		nRewardCash;
	public int		nRewardCoin;
	
	public int 		nBonusScore;
}

public struct TrophyData
{
	public int	nID;
	public string	strID;
	public int	nCount;
	public string	strType;
	public string	strTitle;
	public string	strContent;
	public string	strReward1Type;
	public int	nReward1;
	
	public bool	bComplete;
}

/// <summary>
/// One row of the figure table. Its lock and sale fields decide whether a card is shown as locked,
/// buyable or owned.
/// </summary>
public struct FigureInfo
{
	public int 		nID;
	public string		szCharName;
	public string		szCharName_EN;
	public string		szCharPrefabName;
	
	public byte		byType;
	/// <summary>
	/// Starting level shown for a figure the player does not own. Level arrays are read at byLevel
	/// - 1, so it must be at least 1.
	/// </summary>
	public byte		byLevel;
	public byte 	byCost;
	
	public byte		byDefensive;
	public byte 	byCritical;
	
	public byte 	byPassiveA;
	public byte		byPassiveB;
	public byte 	byPassiveC;
	
	public byte 	bySkillMotion;
	public string 	szSkillScript;
	public string 	szSkillScript_EN;
	
	public string		szIntroScript;
	public string		szIntroScript_EN;
	
	public string		szFullLevelGift;
	public string		szFullLevelImage;
	
	public int		nSaleCost;
	/// <summary>
	/// Matched against SaleType_Figure after a cast to byte. A value of 1 shows a coin icon and 2 a
	/// cash icon.
	/// </summary>
	public byte		bySaleType;
	
	public string		szLockText_KR;
	public string		szLockText_EN;
	
	/// <summary>
	/// "0" means always open. "stage_normal", "stage_hard" and "stage_EXhard" need stars on the
	/// stage numbered nLockCount, counted from one. "user_level" needs a player level of at least
	/// nLockCount.
	/// </summary>
	public string		szLockType;
	public int		nLockCount;
	
	public byte		byDefenceGrade;
	public byte		byCriticalGrade;
	public byte		byFigureLevel;
	
}

public struct FigureCost{

	public int 		byID;
	public string 	szName;
	public int[] 	nLevelCost;
}


public struct FigureType
{
	public byte 	byID;
	public string		szName;
	/// <summary>
	/// Health per level, indexed by level - 1, so a level 3 figure reads nLevelHealth[2].
	/// </summary>
	public int[] 	nLevelHealth;
}


public struct Passive {
	public byte byID;
	public string szName;
	/// <summary>
	/// Values per level, indexed by level - 1. The explanation strings below receive the chosen
	/// value as format argument {0}.
	/// </summary>
	public float[] fLevelValue;
	public string szExplainPassive;
	public string szExplainPassive_EN;
}

public struct Defense
{
	public byte 	byLevel;
	public float 	fdefense;
	public uint udefenseCost;
}

public struct Critical
{
	public byte 	byLevel;
	public float 	fcritical;
	public uint 	ucriticalCost;
}
public struct BonusTime
{
	public byte 	byLevel;
	public float 	ffeverTime;
	public byte		byBonusScore;
	public uint 	ufeverCost;
}
public struct Skill
{
	public int 		nID;
	public string 	szSkillMaterial;
	public float 	fPosY;
	public byte[] 	bySkillCondition;
	public string 	szScript;
}

public struct StageData 
{
	public int		nID;
	public string 	szScript;
	public string		StageName;
	public string		StageName_EN;
	
	public string		MusicName;
	public string		MusicName_EN;
	public string		MusicNomalTime;
	public string		MusicHardTime;
	public string		MusicExHardTime;
	
	public string		NoteLevel_NM;
	public string		NoteLevel_HD;
	public string		NoteLevel_EX;
	
	public string		StageBGM;
	
	public string		NoteNomal;
	public string		NoteHard;
	public string		NoteEXHard;
	
	public int		StageOpen_cost;
	public int		ExhardOpen_cost;
	
	public int		AllCombo_NM;
	public int		AllCombo_HD;
	public int		AllCombo_EX;
	
	public string		Story_Open;
	public string		Story_End;
}

public struct StageInfoData
{
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt NomalStarCont;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt HardStarCont;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt EXHardStarCont;
	
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt BestScore;
}

public struct LocalString
{
	public int 	nID;
	public string	StrKorean;
	public string	StrEnglish;
}

public struct TipData
{
	public int nID;
	public string Tip_KR;
	public string Tip_EN;
}

public enum NOTICE_TYPE
{
	MESSAGE_BOX = 0,
	SHOWTIME_BOX = 1,
	ADVIEW_BOX,
	BUY_BOX,
	CASH_BUY_BOX,
	REWARD_BOX,
	SIDO_MESSAGE,
	TIME_BOX,
	/// <summary>
	/// MAXCOUNT equals 8, the number of notice kinds listed before it.
	/// </summary>
	MAXCOUNT,
}


public struct Dialogue
{
	public int nIndex;
	public string szCharID;
	public string dialogue;
	
}


public struct Drow {
	public int byID;
	public string szName;
	public int nObjectID;
	public float[] fLevelValue;
	public string szExplain;
	public string szExplain_EN;
}

public struct PetGacha {
	
	public int nID;
	public int nPetID;
	public int nGacha_num;
}

/// <summary>
/// Pet info.
/// </summary>
public struct PetInfo {
	public int nID;
	public int nGrade;
	public int nLevel;
	public int Cost;
	public int Passive;
	public int Drow;
	public string PetName;
	public string PetName_EN;
	public string szScript;
	public string szScript_EN;
	public string strCaption;
	public string strCaption_EN;
	
	public string Pet_Gacha;
}



public struct StageMission {
	public int nID;
	public string missionType; //TYPE  
	public string szScript;
	public string szScript_EN;
	public string name; //MISSION_NAME
	public int byMissionCondition;
}


public enum Pet 
{
	/// <summary>
	/// Pet_Max equals 25, the count of Pet_00 through Pet_24.
	/// </summary>
	Pet_00 = 0,
	Pet_01,
	Pet_02,
	Pet_03,
	Pet_04,
	Pet_05,
	Pet_06,
	Pet_07,
	Pet_08,
	Pet_09,
	Pet_10,
	Pet_11,
	Pet_12,
	Pet_13,
	Pet_14,
	Pet_15,
	Pet_16,
	Pet_17,
	Pet_18,
	Pet_19,
	Pet_20,
	Pet_21,
	Pet_22,
	Pet_23,
	Pet_24,
	Pet_Max,
}
public enum PASSIVE_ENUM
{
	PASSIVE_000 = 0,	//PASSIVE_DREAM_SHIELD
	PASSIVE_001,		//PASSIVE_DREAM_RECORDER
	PASSIVE_002,		//PASSIVE_DREAM_STEEL
	PASSIVE_003,		//PASSIVE_HP_UPPER
	PASSIVE_004,		//PASSIVE_WORK_ENERGY
	PASSIVE_005,		//PASSIVE_PLUS_DISH
	PASSIVE_006,		//PASSIVE_RED_HOT
	PASSIVE_007,		//PASSIVE_STUDY
	PASSIVE_008,		//PASSIVE_LOVELY_KITTY
	PASSIVE_009,		//PASSIVE_SHIELD_MASTER
	PASSIVE_010,		//PASSIVE_DREAM_FAIRY
	PASSIVE_011,		//PASSIVE_OVERDOZE_CARD
	PASSIVE_012,		//PASSIVE_OVERDOZE_FIRE
	PASSIVE_013,		//PASSIVE_LIGHT_BLADE
	PASSIVE_014,		//PASSIVE_MIRRING_ROPE
	PASSIVE_015,		//PASSIVE_FAIR
	PASSIVE_016,		//PASSIVE_ELECTRIC
	PASSIVE_017,		//PASSIVE_NEW_WONDERLAND
	PASSIVE_018,		//PASSIVE_NEW_FESTIVAL
	PASSIVE_019,		//PASSIVE_CATS_PARADISE
	PASSIVE_020,		//PASSIVE_DREAM_PLAYGROUND
	PASSIVE_021,		//PASSIVE_DREAM_RAILROAD
	PASSIVE_022,		//PASSIVE_DREAM_MERRYGOROUND
	PASSIVE_023,		//PASSIVE_STORMY_DAY
	PASSIVE_024,		//PASSIVE_SPINNING_TOP
	PASSIVE_025,		//PASSIVE_CANDLE_CHAIN
	PASSIVE_026,		//PASSIVE_SMASH_GUN
	PASSIVE_027,		//PASSIVE_DUAL_BLADE
	PASSIVE_028,		//PASSIVE_HOT_MAIL
	PASSIVE_029,		//PASSIVE_WHIP_BLADE
	PASSIVE_030,		//PASSIVE_GATOR_CHAINSAW
	PASSIVE_031,		//PASSIVE_ORCA_CANONBALL
	PASSIVE_032,		//PASSIVE_SAVANNA_BAZOOKA
	/// <summary>
	/// Equals 33, one past PASSIVE_032.
	/// </summary>
	PASSIVE_MAX
}

public enum SKILL 
{
	SKILL_000 = 0,
	SKILL_001,
	SKILL_002,
	SKILL_003,
	SKILL_004,
	SKILL_005,
	SKILL_006,
	SKILL_007,
	SKILL_008,
	SKILL_009,
	SKILL_010,
	SKILL_011,
	SKILL_012,
	SKILL_013,
	SKILL_014,
	SKILL_015,
	SKILL_MAX
}

public enum SKILLCONDITION	{
	SKILLCON_JUMP = 0,
	SKILLCON_JUMPATTACK,
	SKILLCON_HIT,
	SKILLCON_ATTACK1,
	SKILLCON_ATTACK2,
	SKILLCON_ATTACK3,
	SKILLCON_ATTACK4,
	SKILLCON_CRITICAL,
	SKILLCON_PERFTCT,
	SKILLCON_COOL,
	SKILLCON_GOOD,
	SKILLCON_NOTATTACK,
	SKILLCON_DAMAGE,
	SKILLCON_ITEM,
	SKILLCON_DEATH,
	/// <summary>
	/// SKILLCON_MAX equals 15, the number of conditions before it.
	/// </summary>
	SKILLCON_MAX
}


public enum ATTACK_MOTION {
	/// <summary>
	/// NONE (-1) means no motion. NUM equals 2, covering RIGHT and LEFT.
	/// </summary>
	NONE = -1,
	RIGHT = 0,
	LEFT,
	NUM
}

public enum MISSION	{
	MISSION_Monster = 0,
	MISSION_Finish,
	MISSION_NoMiss,
	MISSION_Hit,
	MISSION_Smash,
	MISSION_Perfect,
	MISSION_Combo,
	MISSION_Star,
	/// <summary>
	/// MISSION_MAX equals 8, the number of mission kinds before it.
	/// </summary>
	MISSION_MAX
}

public enum BuildPlatform {
	WebPlayer,
	Standalones,
	IOS,
	Android,
	WP8
}

public enum AchievementType {
	PlayCount,
	PlayTime
}

public enum AchievementState {
	LOCK,
	UNLOCK
}
#endregion

public struct stage
{
	public int		nID;
	public string	szScript;
	public float	fPosX;
	public float	fPosY;
	public int		nStage_Clear_ID;
	public int		nStage_Clear_Mission;
	public float	fXP_Second;
	public int		nMission1, nMission2, nMission3;
	public int		nMission4, nMission5, nMission6;
	public int		nMission7, nMission8, nMission9;
}

public enum SKILL_ARRYA
{
	/// <summary>
	/// Entries match SKILLCONDITION one for one, with the same order and the values 0 to 14, under
	/// different names.
	/// </summary>
	JK_SKILL_JUMP = 0,
	JK_SKILL_JUMPAA,
	JK_SKILL_HIT,
	JK_SKILL_ATTACK1,
	JK_SKILL_ATTACK2,
	JK_SKILL_ATTACK3,
	JK_SKILL_ATTACK4,
	JK_SKILL_CRITICAL,
	JK_SKILL_PERFECT,
	JK_SKILL_COOL,
	JK_SKILL_GOOD,
	JK_SKILL_MISS,
	JK_SKILL_DAMAGE,
	JK_SKILL_ITEM,
	JK_SKILL_DEATH,
}

public enum SaleType_Figure
{
	/// <summary>
	/// For NONE, neither sale-type branch in UiFigureInfoSet sets the buy icon, so the icon keeps
	/// its previous sprite.
	/// </summary>
	JK_SALETYPE_NONE = 0,
	JK_SALETYPE_COIN = 1,
	JK_SALETYPE_CASH = 2,
}

// Passive table IDs of the pet passives (figure passives use 0..32)
public enum PET_PASSIVE
{
	/// <summary>
	/// The values continue by one from 40, so PET_STURDINESS is 45.
	/// </summary>
	PET_SHIELD = 40,
	GODDAUEL_SHIELD,
	PET_REVIVAL,
	GODDAUEL_REVIVAL,
	PET_MUJUK,
	PET_STURDINESS,
}
