/*
 * Holds the player's profile (name, snapshot, level, exp, three currencies, three upgrade levels,
 * selected figure and pet, last map and stage, and per-difficulty clear counts) in anti-cheat
 * obscured types. It also holds the owned figures in a dictionary keyed by figure ID and the owned
 * pets in a list. Setters clamp the currencies at zero and the upgrade levels at the size of
 * GameDefine.dicUserLevelInfo. ResetStageClearCount rebuilds the clear counts from values saved in
 * ObscuredPrefs. Figure and pet entries are structs, so the level-up methods change a copy and
 * store it back.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerInfo {

	private ObscuredString 	_szName;
	
	private Texture			_txSnapShot;
	
	private ObscuredInt		_nLevel;
	private ObscuredInt		_nExp;
	
	private ObscuredInt		_nGameMoney;
	private ObscuredInt		_nGameCash;
	private ObscuredInt		_nGameTicket;

	/// <summary>
	/// Owned figures keyed by their _nFigureID. AddFigure keeps the first entry for an ID and
	/// ignores later ones.
	/// </summary>
	private Dictionary<int, PlayerFigure> _dicPlayerFigure;
	/// <summary>
	/// Owned pets. AddPetList keeps nID unique by scanning the whole list before it adds.
	/// </summary>
	private List<PetInfo>	_MyPetList;

	private ObscuredInt		_nSelectFigure;
	private ObscuredInt		_nSelectPet;

	private ObscuredInt 	_nLastMapIndex;
	private ObscuredInt 	_nLastPlayStage;

	private ObscuredInt 	_nNomalStageClearCount;
	private ObscuredInt 	_nHardStageClearCount;
	private ObscuredInt 	_nEXHardStageClearCount;
	
	private ObscuredInt 	_UserDefenseLv;
	private ObscuredInt 	_UserCriticalLv;
	private ObscuredInt 	_UserShowTimeLv;
	
	/// <summary>
	/// One saved star string per stage index, filled by ResetStageClearCount. It must have at least
	/// GameDefine.StageMexCount slots before that method runs.
	/// </summary>
	public ObscuredString[] _StageNum;

	public PlayerInfo() {
		
		_dicPlayerFigure = new Dictionary<int, PlayerFigure>();
		_MyPetList = new List<PetInfo>();
	}
	
	///////////////////////		Player		///////////////////////
	
	public ObscuredString PlayerName
	{
		get { return _szName; }
		set { _szName = value; }
	}
	
	public Texture PlayerSnapShot 
	{
		get { return _txSnapShot; }
		set { _txSnapShot = value; }
	}
	
	public ObscuredInt PlayerLevel
	{
		get { return _nLevel; }
		set { _nLevel = value; }
	}
	
	public ObscuredInt PlayerExp
	{
		get { return _nExp; }
		set { _nExp = value; }
	}
	
	public ObscuredInt PlayerGameMoney
	{
		get { return _nGameMoney; }
		// Negative amounts are stored as 0. For example, a spend that overshoots, 30 - 50, leaves
		// 0 rather than -20. PlayerGameCash and PlayerGameTicket clamp the same way.
		set { if(value < 0) 
				value = 0; 
			_nGameMoney = value; 
		}
	}
	
	public ObscuredInt PlayerGameCash
	{
		get { return _nGameCash; }
		set { if(value < 0) 
				value = 0; 
			_nGameCash = value; 
		}
	}
	
	public ObscuredInt PlayerGameTicket
	{
		get { return _nGameTicket; }
		set { if(value < 0) 
				value = 0; 
			_nGameTicket = value; 
		}
	}
	public ObscuredInt PlayerDefense
	{
		get { return _UserDefenseLv; }
		// Caps the level at the number of entries in GameDefine.dicUserLevelInfo, so with 20
		// entries a value of 25 is stored as 20. There is no lower bound. The critical and
		// show-time setters use the same cap.
		set { if(value > GameDefine.dicUserLevelInfo.Count)
				value = GameDefine.dicUserLevelInfo.Count;
			_UserDefenseLv = value; 
		}
	}
	public ObscuredInt PlayerCritical
	{
		get { return _UserCriticalLv; }
		set { if(value > GameDefine.dicUserLevelInfo.Count)
				value = GameDefine.dicUserLevelInfo.Count;
			_UserCriticalLv = value; 
		}
	}
	public ObscuredInt PlayerShowTime
	{
		get { return _UserShowTimeLv; }
		set { if(value > GameDefine.dicUserLevelInfo.Count)
				value = GameDefine.dicUserLevelInfo.Count;
			_UserShowTimeLv = value; 
		}
	}
	public ObscuredInt NomalClearCount 
	{
		get { return _nNomalStageClearCount; }
		set { _nNomalStageClearCount = value; }
	}
	
	public ObscuredInt HardClearCount 
	{
		get { return _nHardStageClearCount; }
		set { _nHardStageClearCount = value; }
	}
	
	public ObscuredInt EXHardClearCount 
	{
		get { return _nEXHardStageClearCount; }
		set { _nEXHardStageClearCount = value; }
	}
		
	public ObscuredInt PlayerSelectFigure
	{
		get { return _nSelectFigure; }
		set { _nSelectFigure = value; }
	}
	
	public ObscuredInt PlayerSelectPet
	{
		get { return _nSelectPet; }
		set { _nSelectPet = value; }
	}
	
	public ObscuredInt PlayerLastmap 
	{
		get { return _nLastMapIndex; }
		set { _nLastMapIndex = value; }
	}
	
	public ObscuredInt PlayerLastPlayStage
	{
		get { return _nLastPlayStage; }
		set { _nLastPlayStage = value; }
	}
	
	public void ResetStageClearCount() {
		_nNomalStageClearCount = 0;
		_nHardStageClearCount = 0;
		_nEXHardStageClearCount = 0;
		
		// For each stage with a saved key StarNum{i}, the first three characters are digits for
		// normal, hard and EX hard. A stage counts once per difficulty whose digit is above zero,
		// so "302" adds to normal and EX hard but not hard. Stages without a key add nothing.
		for(int i=0; i<GameDefine.StageMexCount; i++) {
			if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.HasKey("StarNum" + i) == true) {
			
				string str = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetString("StarNum" + i);
				GameDefine._playerInfo._StageNum[i] = str;
				
				// int.Parse throws on a non-digit character, and Substring throws if the saved
				// string is shorter than three characters.
				if(int.Parse(str.Substring(0, 1)) > 0) {
					_nNomalStageClearCount++;
				}
				if(int.Parse(str.Substring(1, 1)) > 0) {
					_nHardStageClearCount++;
				}
				if(int.Parse(str.Substring(2, 1)) > 0) {
					_nEXHardStageClearCount++;
				}
			}
		}
	}
	
	/////////////////////	PlayerFigure	/////////////////////
	
	public bool IsExistFigure(int nCheckID) {
		return _dicPlayerFigure.ContainsKey(nCheckID);
	}
	
	public void AddFigure(PlayerFigure figure) {
		if(IsExistFigure(figure._nFigureID) == false) {
			_dicPlayerFigure.Add(figure._nFigureID, figure);
		}
	}
	
	public void AddFigures(PlayerFigure[] arrFigure) {
		for(int i=0; i<arrFigure.Length; i++){
			AddFigure(arrFigure[i]);
		}
	}
	
	/// <summary>
	/// An ID that is not owned yields a default-constructed PlayerFigure rather than an exception,
	/// so callers should check IsExistFigure when ownership matters.
	/// </summary>
	public PlayerFigure GetFigureInfo(int nID) {
		if(IsExistFigure(nID)){
			return _dicPlayerFigure[nID];
		}
		
		return new PlayerFigure();
	}
	
	public ObscuredInt GetMyFigureCount() {
		return _dicPlayerFigure.Count;
	}
	
	public void FigureLevelup(int nID) {
		// The ID must already be owned, because the dictionary indexer throws KeyNotFoundException
		// otherwise. PlayerFigure is a struct, so the incremented copy has to be written back.
		PlayerFigure pFigure = _dicPlayerFigure[nID];
		pFigure._nFigureLevel += 1;				
		_dicPlayerFigure[nID] = pFigure;
	}
	
	
	public void AddPetList(PetInfo pPet) {
		bool findPet = false;
		
		for(int i=0; i<_MyPetList.Count; i++) {
			if(_MyPetList[i].nID == pPet.nID) {
				findPet = true;
				break;
			}
		}
		
		if(findPet == false) {
			_MyPetList.Add(pPet);
		}
	}
	
	public int MyPetCount() {
		return _MyPetList.Count;
	}
	
	public PetInfo GetMyPetDataByID(int nID) {
		// When no pet matches, Find returns default(PetInfo), whose nID is 0.
		return _MyPetList.Find(obj => obj.nID == nID );
	}
	
	public PetInfo GetMyPetDataByIndex(int nIndex) {
		// nIndex must lie in 0..MyPetCount() - 1, or the list indexer throws.
		return _MyPetList[nIndex];
	}
	
	public void MyPetLevelup(int nID) {
		for(int i = 0; i < _MyPetList.Count; i++) {
			if(_MyPetList[i].nID == nID) {
				// The list indexer returns a copy of the PetInfo struct, so the copy is changed
				// and stored back. Only the first match is raised, and an unknown ID changes
				// nothing.
				PetInfo tmpPet = _MyPetList[i];
				tmpPet.nLevel += 1;
				_MyPetList[i] = tmpPet;
				break;
			}
		}
	}
}
