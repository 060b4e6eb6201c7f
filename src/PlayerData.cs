/*
 * Builds a fresh PlayerInfo on GameDefine from values held in ObscuredPrefs, and writes a default
 * back for most missing keys so the next launch finds them. Figures, pets, stage stars and
 * upgrades are kept as strings of digits, one position per item or stat. The figure and pet
 * strings are padded with zeros to cover the entries in GameDefine's character and pet tables.
 * Those tables and GameDefine.StageMexCount must be filled before LoadPlayerData runs. Both
 * methods are coroutines that do all their work before a single yield.
 */
using UnityEngine;
using System.Collections;
using System.IO;	
using System;

using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerData : MonoBehaviour {
	public IEnumerator LoadPlayerData()
	{
		
		// A new instance replaces any earlier one, so counters and lists start from whatever
		// PlayerInfo's constructor gives rather than carrying over from a previous load.
		GameDefine._playerInfo = new PlayerInfo();
		GameDefine._playerInfo.PlayerSnapShot = Resources.Load("UI/Textures/TopThumbnail1")as Texture;
		GameDefine._playerInfo.PlayerName = "MR.Mana";
		GameDefine._playerInfo.PlayerLevel = 1;
		GameDefine._playerInfo.PlayerExp = 0;
		GameDefine._playerInfo.PlayerGameTicket = 10;
		GameDefine._playerInfo.PlayerGameCash = 0;
		// The stored language wins over the device setting. On first run the device language is
		// saved, so a later change to the device setting does not switch bIsKorean.
		if(ObscuredPrefs.HasKey("Country"))
		{
			if(ObscuredPrefs.GetInt("Country")==(int)SystemLanguage.Korean)
			{
				GameDefine.bIsKorean = true;
			}
			else
			{
				GameDefine.bIsKorean = false;	
			}
		}
		else// if don't exit save info about the Country, catch the system info
		{
			ObscuredPrefs.SetInt("Country",(int)Application.systemLanguage);
			if(Application.systemLanguage == SystemLanguage.Korean)
			{
				GameDefine.bIsKorean = true;
			}
			else
			{
				GameDefine.bIsKorean = false;	
			}
			
		}
		
		
		if(ObscuredPrefs.HasKey("GameCoin"))
		{
			GameDefine._playerInfo.PlayerGameMoney=ObscuredPrefs.GetInt("GameCoin");
		}
		else
		{
			GameDefine._playerInfo.PlayerGameMoney=14000;
			ObscuredPrefs.SetInt("GameCoin",(int)GameDefine._playerInfo.PlayerGameMoney);
		}

		if(ObscuredPrefs.HasKey("MyCash"))
		{
			GameDefine._playerInfo.PlayerGameCash=ObscuredPrefs.GetInt("MyCash");
		}
		else
		{
			// Replaces the 0 set above only when no cash has been saved; a saved value overrides
			// both.
			GameDefine._playerInfo.PlayerGameCash=100;
			ObscuredPrefs.SetInt("MyCash",(int)GameDefine._playerInfo.PlayerGameCash);
		}
		/*MyFigures Section*/
		if(ObscuredPrefs.HasKey("MyFigures"))
		{
			// Each character is the level of the figure whose ID equals its position, and 0 means
			// not owned; "102" gives figure 0 at level 1 and figure 2 at level 2. A non-digit
			// character makes int.Parse throw.
			string strMyFiguers = ObscuredPrefs.GetString("MyFigures");
			int nMyFiguercount = strMyFiguers.Length;
			
			for(int nFiguerID = 0;nFiguerID<nMyFiguercount;nFiguerID++)
			{
				int nFiguerLv =int.Parse(strMyFiguers.Substring(nFiguerID,1));
				if(nFiguerLv!=0)
				{
					GameDefine._playerInfo.AddFigure(new PlayerFigure(nFiguerID,nFiguerLv,0));
				}
			}
			int nFiguercount = GameDefine.dicCharacterInfo.Count;
			// The highest ID is read from the entry at Count-1, and the string is extended to
			// nLastID+1 characters; with "102" and a last ID of 5 it is saved as "102000".
			int nLastID = GameDefine.dicCharacterInfo[nFiguercount-1].nID;
			if((nLastID+1)>nMyFiguercount)
			{
				for(int ni=nMyFiguercount;ni<(nLastID+1);ni++)
				{
					strMyFiguers+="0";
				}
				ObscuredPrefs.SetString("MyFigures",strMyFiguers);
			}
		}
		else
		{
			
			int nFiguercount = GameDefine.dicCharacterInfo.Count;
			int nLastID = GameDefine.dicCharacterInfo[nFiguercount-1].nID;
			// A new player owns only figure 0, at level 1, and every other position is 0.
			string strFiguerSet = "1";
			for(int ni=1;ni<(nLastID+1);ni++)
			{
				strFiguerSet+="0";
			}

			ObscuredPrefs.SetString("MyFigures",strFiguerSet);
			GameDefine._playerInfo.AddFigure(new PlayerFigure(0,1,0));
		}
		
		if(ObscuredPrefs.HasKey("MyPets"))
		{
			string strMypets = ObscuredPrefs.GetString("MyPets");
			for(int cont = 0;cont<strMypets.Length;cont++)
			{
				// As with figures, each non-zero digit is a pet's level, indexed by position into
				// dicPetInfo. The level is written onto the PetInfo object taken from that table
				// before it is added to the player.
				if(false == strMypets.Substring(cont,1).Equals("0"))
				{
					PetInfo pPet = GameDefine.dicPetInfo[cont];
					pPet.nLevel = int.Parse(strMypets.Substring(cont,1));
					GameDefine._playerInfo.AddPetList(pPet);
				}
			}
			
			// Appends one zero for each key beyond the current last index, checked against the
			// length as it grows; with keys 0 to 5 visited in ascending order, a three-character
			// string becomes six characters.
			foreach(int id in GameDefine.dicPetInfo.Keys){
				if(id > strMypets.Length-1)
				{
					strMypets+="0";
				}
			}
			ObscuredPrefs.SetString("MyPets",strMypets);
			
			//Reading for the Current selected PET
			GameDefine._playerInfo.PlayerSelectPet=ObscuredPrefs.GetInt("SelectedPetID");
		}
		else
		{
			// The default is a fixed-length run of zeros rather than one sized from dicPetInfo,
			// and no pets are added to the player.
			string strPets= "0000000000000000000000";
			ObscuredPrefs.SetString("MyPets",strPets);
			GameDefine._playerInfo.PlayerSelectPet=0;
		}

		//Reading for the Current selected Figure
		GameDefine._playerInfo.PlayerSelectFigure=ObscuredPrefs.GetInt("SelectedFigureID");
		
		//Reading for the game Cleared Stage info
		int nLastStageID = ObscuredPrefs.GetInt("LastStageNum");
		GameDefine._playerInfo.PlayerLastmap = nLastStageID;
		int StageCount = GameDefine.StageMexCount;
		GameDefine._playerInfo._StageNum = new ObscuredString[StageCount];
		byte i=0;
		for(i=0;i<StageCount;++i)
		{
			// Each stage string holds one star digit per difficulty: first normal, then hard, then
			// EX hard. "120" counts toward the normal and hard totals only. A stage with no saved
			// key gets an empty string.
			if(ObscuredPrefs.HasKey("StarNum"+i))
			{
				string strStage = ObscuredPrefs.GetString("StarNum"+i);
				GameDefine._playerInfo._StageNum[i] = strStage;
				if(int.Parse(strStage.Substring(0,1))>0)
				{
					GameDefine._playerInfo.NomalClearCount++;	
				}
				if(int.Parse(strStage.Substring(1,1))>0)
				{
					GameDefine._playerInfo.HardClearCount++;	
				}
				
				if(int.Parse(strStage.Substring(2,1))>0)
				{
					GameDefine._playerInfo.EXHardClearCount++;	
				}
			}
			else
			{
				GameDefine._playerInfo._StageNum[i] = string.Empty;
			}
		}
		
		//Reading for the current EXP and levle
		if(ObscuredPrefs.HasKey("PlayerExp"))
		{
			// These override the level and experience set at the top of the method; missing keys
			// fall back to the same defaults but are not saved.
			GameDefine._playerInfo.PlayerExp =ObscuredPrefs.GetInt("PlayerExp");
		}
		else
		{
			GameDefine._playerInfo.PlayerExp = 0;
		}
		
		if(ObscuredPrefs.HasKey("PlayerLv"))
		{
			GameDefine._playerInfo.PlayerLevel =ObscuredPrefs.GetInt("PlayerLv");
		}
		else
		{
			GameDefine._playerInfo.PlayerLevel = 1;
		}
		string strLv;
		int nLv;
		if(ObscuredPrefs.HasKey("MyUpgrade"))
		{
			// Three three-digit fields, in the order defense, critical, show time; "012005001"
			// gives 12, 5 and 1.
			string strMyup = ObscuredPrefs.GetString("MyUpgrade");
			strLv =strMyup.Substring(0,3);
			nLv=int.Parse(strLv);
			GameDefine._playerInfo.PlayerDefense = nLv;
			
			strLv =strMyup.Substring(3,3);
			nLv=int.Parse(strLv);
			GameDefine._playerInfo.PlayerCritical = nLv;
			
			strLv =strMyup.Substring(6,3);
			nLv=int.Parse(strLv);
			GameDefine._playerInfo.PlayerShowTime = nLv;
		}
		else
		{
			ObscuredPrefs.SetString("MyUpgrade","001001001");
			GameDefine._playerInfo.PlayerDefense = 1;
			GameDefine._playerInfo.PlayerCritical = 1;
			GameDefine._playerInfo.PlayerShowTime = 1;
		}
		
		if(ObscuredPrefs.HasKey("Tutorial"))
		{
			int nStep = ObscuredPrefs.GetInt("Tutorial");
			// Saved tutorial steps are pulled back to fixed restart points: below 12 goes to 3, 12
			// to 22 to 16, and 23 to 27 to 24, while 28 and above are kept. A saved 20 is stored
			// again as 16.
			if(nStep<12)
			{
				GameDefine.nTutorial = 3;
				ObscuredPrefs.SetInt("Tutorial",3);
			}
			else if(nStep<16)
			{
				GameDefine.nTutorial = 16;
				ObscuredPrefs.SetInt("Tutorial",16);
			}
			else if( nStep < 23 )
			{
				GameDefine.nTutorial = 16;
				ObscuredPrefs.SetInt("Tutorial",16);
			}
			else if( nStep < 28 )
			{
				GameDefine.nTutorial = 24;
				ObscuredPrefs.SetInt("Tutorial",24);
			}
			else
			{
				GameDefine.nTutorial = ObscuredPrefs.GetInt("Tutorial");
			}
		}
		else
		{
			GameDefine.nTutorial = 0;
			ObscuredPrefs.SetInt("Tutorial",(int)GameDefine.nTutorial);
		}
		
		yield return null;
	}
	
	public IEnumerator SavePlayerData()
	{
		// FileMode.Create makes the file or truncates an existing one to zero length; the writer
		// and stream are then closed with nothing written between.
		FileStream file = new FileStream(GameDefine.GetStreamingAssetDirectoryPath()+"save.txt",System.IO.FileMode.Create, System.IO.FileAccess.Write);
		BinaryWriter bw = new BinaryWriter(file);
		
		bw.Close();
		file.Close();
		yield return null;
	}
}
