/*
 * Fills one pet slot from the player's pet list at _PetIndex on Start and each enable, doing
 * nothing when the index is past the pet count. The skill text uses the passive when nonzero, else
 * the drow entry, formatted with the value at index nLevel-1. PetLevelup only raises the displayed
 * level.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIPetInfoSet : MonoBehaviour {

	public UILabel _PetName;
	public UILabel _PetSkill;
	public UILabel _PetLevel;
	public UIPelnevanBar _PetLevelBar;
	public int _PetIndex;
	public GameObject[] _PetGrids;

	public UILabel _SelectButtonText;	
	public UILabel _SelectedButtonText;
	
	int nLevel = 0;
	
	void Start()
	{		
		if(_PetIndex >= GameDefine._playerInfo.MyPetCount())
			return;
		
		SetPetData();
	}
	
	void OnEnable()
	{
		if(_PetIndex >= GameDefine._playerInfo.MyPetCount())
			return;
		
		SetPetData();
	}
	
	void SetPetData()
	{
		PetInfo petInfo = GameDefine._playerInfo.GetMyPetDataByIndex(_PetIndex);
		
		if(_PetName)
		{
			_PetName.text = GameDefine.bIsKorean?petInfo.PetName:petInfo.PetName_EN;			
		}
		
		if(_PetSkill)
		{
			string szDesc = string.Empty;
			if(petInfo.Passive != 0)
			{
				Passive passive = GameDefine.dicPassiveInfo[(byte)petInfo.Passive];
				string szRawDesc = GameDefine.bIsKorean?passive.szExplainPassive:passive.szExplainPassive_EN;
				szDesc = string.Format(szRawDesc, passive.fLevelValue[petInfo.nLevel-1] );
			}
			else
			{
				Drow drow = GameDefine.dicDrowInfo[petInfo.Drow];
				string szRawDesc = GameDefine.bIsKorean? drow.szExplain:drow.szExplain_EN;
				szDesc = string.Format(szRawDesc, drow.fLevelValue[petInfo.nLevel-1]);
				
			}
			_PetSkill.text = szDesc;
		}
		
		if(_PetLevel)
		{
			nLevel = petInfo.nLevel;
			_PetLevelBar.SetVisibleBar(nLevel);			
			_PetLevel.text = string.Format("LV {0}", nLevel.ToString());
		}
		
		for(int i = 0; i<_PetGrids.Length; ++i)
		{
			// Only the grid at nGrade-1 stays active, e.g. grade 2 shows element 1.
			if(i == petInfo.nGrade-1)
				_PetGrids[i].SetActive(true);
			else
				_PetGrids[i].SetActive(false);
		}

		_SelectButtonText.text = GameDefine.GetLocalText(5001);
		_SelectedButtonText.text = GameDefine.GetLocalText(5000);
	}
	
	public void PetLevelup()
	{
		// Level 8 is the display cap; the pet's stored data is not changed here.
		if(nLevel >= 8)
			return;
		
		nLevel++;
		_PetLevelBar.SetVisibleBar(nLevel);			
		_PetLevel.text = string.Format("LV {0}", nLevel.ToString());
	}
}
