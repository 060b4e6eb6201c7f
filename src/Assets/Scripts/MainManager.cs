/*
 * Drives note playback for a stage. Awake picks a chart by scene and difficulty and parses it into
 * one list per prefab type. FixedUpdate then spawns an enemy for each list's next note once the
 * music is within one bar of it. Spawns come from a name-keyed pool, built in Start when
 * GameDefine.bTestPool is set, or from fresh instances. Awake must run before Start, because pool
 * sizes come from the parsed note counts.
 */
using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using System.Collections.Generic;

public class MainManager : MonoBehaviour{

	public GameObject[] _pfCharacter;
	
	private BGMManager _bgmManager;
	/// <summary>
	/// _noteInfoList[i] holds the notes whose type is i+1, so it shares its index with
	/// _pfCharacter.
	/// </summary>
	public List<NoteInfo>[] _noteInfoList;
	public float _fBPM = 120;
	/// <summary>
	/// Length of a four-beat bar in seconds, derived from _fBPM in LoadNoteData; it is the spawn
	/// lead time.
	/// </summary>
	public float _fBPS;
	public string _szMusicName;

	private int[] _nCurEnmeyIndex;

	private GameObject _Event_CoinBox;
	private GameObject _Event_Thief;
	GameObject _ChangeObject;

	private int[] _maxEnemyIndex;
	private int _maxCount;
	private int _curCount;
	private float _lastTime;
	private int _MusicLevel;

	GameObject PoolEnemy;
	public int defaultBufferAmount = 1;
	public List<GameObject>[] pooledObjects;
	public int[] amountToBuffer;

	public float GetLastTime()
	{
		return _lastTime;
	}
	
	// Use this for initialization
	void Awake () 
	{
		if(Application.loadedLevelName.Equals("ShowTime"))
		{
			// Random.Range with integers excludes the upper bound, so this picks showtime_1 to
			// showtime_5.
			int nShowTimeNum = UnityEngine.Random.Range(1,6);
			_szMusicName = "showtime_"+nShowTimeNum;
			_MusicLevel = 1;
		}
		else
		{
			if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.NOMAL)
			{
				_szMusicName = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].NoteNomal;
				// The level is taken as the length of the stage's level string for the chosen
				// difficulty.
				_MusicLevel = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].NoteLevel_NM.Length;
			}
			else if(GameDefine.nCurStageLevel == GameDefine.eStageLevel.HARD)
			{
				_szMusicName = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].NoteHard;
				_MusicLevel = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].NoteLevel_HD.Length;
			}
			else
			{
				_szMusicName = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].NoteEXHard;
				_MusicLevel = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].NoteLevel_EX.Length;
			}

		}

		_noteInfoList = new List<NoteInfo>[_pfCharacter.Length];
		_nCurEnmeyIndex = new int[_pfCharacter.Length];
		_maxEnemyIndex = new int[_pfCharacter.Length];
		
		
		for(int i=0; i<_noteInfoList.Length; i++)
		{
			_noteInfoList[i] = new List<NoteInfo>();
		}
		
	
		LoadNoteData(_szMusicName);
		
	}
	
	void Start()
	{
		_bgmManager = GetComponent<BGMManager>();
		
		
		for(int i=0; i<_pfCharacter.Length; i++)
		{
			_nCurEnmeyIndex[i] = 0;
		}

		if(GameDefine.bTestPool == true)
		{
			PoolEnemy = new GameObject("Enemys");
			CreateEnemyPool();
		}

		_Event_CoinBox = Resources.Load("Prefabs/Characters/CoinBox") as GameObject;
		_Event_Thief = Resources.Load("Prefabs/Characters/Thief") as GameObject;

		Resources.UnloadUnusedAssets();
	}

	
	void FixedUpdate()
	{
		if(GameDefine.bPlayerDie == true || GameDefine.bStopScroll == true || GameDefine.bBossDie == true)	
		{
			return;
		}

		
		if(_bgmManager.IsPlayBGM == true)
		{			
			for(int i=0; i<_pfCharacter.Length; i++)
			{
				// A type is skipped when it has no notes or its cursor has reached the end of its
				// list.
				if(_maxEnemyIndex[i]>0 && _nCurEnmeyIndex[i]<_maxEnemyIndex[i])
				{
					// Every note in list i has type i+1, so this is _pfCharacter[i].
					GameObject EnemyObj = _pfCharacter[_noteInfoList[i][_nCurEnmeyIndex[i]]._nType-1];
					int _floor = _noteInfoList[i][_nCurEnmeyIndex[i]]._nFloor;
					
					EnemyGroupControl _EnemyGroup = EnemyObj.GetComponent<EnemyGroupControl>();
					// Only plain enemies without a long note, and bombs, can be replaced. During
					// show time a coin box replaces them above floor 3 and a thief otherwise. A
					// pending _ChangeObject overrides both.
					if ((EnemyObj.CompareTag("Enemy") && _EnemyGroup._LongNote==EnemyGroupControl.enumLongNote.NONE) || EnemyObj.CompareTag("Bomb"))
					{
						if(GameDefine.bShowTime == true)
						{
							if(_floor > 3)
							{
								EnemyObj = _Event_CoinBox;
							}
							else
							{
								EnemyObj = _Event_Thief;
							}
						}
						
						if(_ChangeObject != null)
						{
							EnemyObj = _ChangeObject;
						}
					}
	
					// A note spawns once the music is within one bar of its time: at 120 BPM _fBPS
					// is 2, so a note at 10 s spawns from 8 s. Objects named 2jin_slow start a
					// further 0.25 s earlier, from just after 7.75 s.
					if (!(_bgmManager.GetCurMusicTime() + _fBPS >= _noteInfoList[i][_nCurEnmeyIndex[i]]._fSec))
					{
						if(!EnemyObj.name.Equals("2jin_slow"))
						{
							continue;
						}
						
						if(_bgmManager.GetCurMusicTime() <= _noteInfoList[i][_nCurEnmeyIndex[i]]._fSec - (_fBPS+0.25f))
						{
							continue;
						}
					}
					
					// The swap is one-shot: clearing it here means only this spawn uses the
					// replacement.
					if(_ChangeObject != null)
					{
						if(EnemyObj == _ChangeObject)
						{
							_ChangeObject = null;
						}
					}

					if(GameDefine.bTestPool == true)
					{
						GameObject objPoolEnemy = ShowPoolObject(EnemyObj);
						if(objPoolEnemy != null)
						{
							// Nothing in this loop advances the cursor; it is passed to SetData by
							// ref along with _fBPS.
							objPoolEnemy.GetComponent<EnemyGroupControl>().SetData(_noteInfoList[i][_nCurEnmeyIndex[i]]._fSec, _floor,ref _fBPS,ref _nCurEnmeyIndex[i],_bgmManager.GetCurMusicTime(), 0);
						}
					}
					else
					{
						GameObject objEnemy = Instantiate(EnemyObj) as GameObject;
						// Stripping the clone suffix keeps names equal to prefab names, which the
						// 2jin_slow check and the pool lookup compare against.
						objEnemy.name = objEnemy.name.Replace("(Clone)", string.Empty);
						
						objEnemy.GetComponent<EnemyGroupControl>().SetData(_noteInfoList[i][_nCurEnmeyIndex[i]]._fSec, _floor, ref _fBPS, ref _nCurEnmeyIndex[i],_bgmManager.GetCurMusicTime(), 0);
					}

					_curCount++;
				}
			}
		}
	}
	
	
    /// <summary>
    /// Reads a chart from Resources/NoteData. Line one is skipped, line two is the BPM and line
    /// three a count. Each further line is comma-separated, with the floor in field 0, the type in
    /// field 1 and the seconds in field 3.
    /// </summary>
    void LoadNoteData(string szFileName)
	{

        TextAsset obj = Resources.Load("NoteData/"+szFileName) as TextAsset;
        StringReader reader = new StringReader(obj.text);
		
        string[] items;
        string text;
        text = reader.ReadLine();
		_fBPM = Convert.ToSingle(reader.ReadLine(), CultureInfo.InvariantCulture);
        int count = Convert.ToInt32(reader.ReadLine());
        float _floorSpeed = 3.5f * _fBPM * 0.0078125f;
		// Seconds per four beats: 120 BPM gives 4 / 2 = 2 seconds.
		_fBPS = 4 / (_fBPM / 60);
		
		string szLine = string.Empty;

		int nFloor = 0;
		int nType = 0;
		float fSec = 0;
		
		while ((szLine = reader.ReadLine()) != null) 
		{
			items = szLine.Split(',');
			nFloor = Convert.ToInt32(items[0]);
            nType = Convert.ToInt32(items[1]);
			fSec = Convert.ToSingle(items[3], CultureInfo.InvariantCulture);		
			
			NoteInfo _noteinfoTemp = new NoteInfo();
            _noteinfoTemp._nFloor = nFloor;
            _noteinfoTemp._nType = nType;
			_noteinfoTemp._fSec = fSec;
			
			// A note with the same floor and time as one already in its type list is dropped. A
			// type outside 1 to _pfCharacter.Length throws here.
			if(!_noteInfoList[nType-1].Exists(i => nFloor == i._nFloor && fSec == i._fSec))
            {
				_noteInfoList[nType-1].Add(_noteinfoTemp);
            }


			// _lastTime follows the last line read, duplicates included, so it is the final note
			// time only when the file is in time order.
			_lastTime = _noteinfoTemp._fSec;
			
		}

		for(int i=0; i<_pfCharacter.Length; i++)
		{
			_nCurEnmeyIndex[i] = 0;
			_maxEnemyIndex[i] = _noteInfoList[i].Count;
			_maxCount += _noteInfoList[i].Count;
		}
		reader.Close();
	}



	public float GetCurDistance()
	{
		return _bgmManager.GetCurMusicTime();
	}


	/// <summary>
	/// Example: 3 seconds at 120 BPM is 6 beats; BeatsToSeconds is the inverse.
	/// </summary>
	public float SecondsToBeats (float seconds, float bpm)
	{
		float beats = seconds * bpm / 60;
		return beats;
	}
	
	public float BeatsToSeconds (float beats, float bpm)
	{
		float seconds = beats * 60 / bpm;
		
		return seconds;
	}

	
	
	/// <summary>
	/// The index counts quarter-beat steps: 1 second at 120 BPM is 2 beats, or index 8.
	/// IndexToSeconds reverses it.
	/// </summary>
	public float SecondsToIndex(float fSec, float fBPM)
	{
		return fSec *fBPM/60*4;
	}
	
	public float IndexToSeconds(float fIndex, float fBPM)
	{
		return fIndex / fBPM * 60/4;
	}


	public bool IsFinishGame()
	{
		
		// Finished only when the spawn count has reached the note total and the music is either a
		// bar past the last note or reports time 0.
		if(_bgmManager.GetCurMusicTime() >= _lastTime + _fBPS || _bgmManager.GetCurMusicTime() == 0)
		{
			return _curCount >= _maxCount;
		}
		
		return false;
	}


	public int GetNoteLevel()
	{
		return _MusicLevel;
	}


	
	//=====================================================================

	public void CreatObject(string ObjName)
	{
		// Spawns the first non-null prefab named ObjName on floor 6, half a bar ahead and apart
		// from the note lists; an unknown name does nothing.
		GameObject EnemyObj = null;
		int nFloor = 6; // 중간~ 2층
		// A local cursor, so SetData cannot move any note list's cursor through it.
		int nNoteIndex = 0;


		for(int i=0;i<_pfCharacter.Length;i++)
		{
			if(_pfCharacter[i] == null)	continue;

			if(_pfCharacter[i].name == ObjName)
			{
				EnemyObj = _pfCharacter[i];
				break;
			}
		}

		if(EnemyObj == null)
		{
			return;
		}

		float fSec = _bgmManager.GetCurMusicTime() + _fBPS*0.5f;
		{
			if(GameDefine.bTestPool == true)
			{
				GameObject objPoolEnemy = ShowPoolObject(EnemyObj);
				if(objPoolEnemy != null)
				{
					objPoolEnemy.GetComponent<EnemyGroupControl>().SetData(fSec, nFloor,ref _fBPS,ref nNoteIndex,_bgmManager.GetCurMusicTime(), -2);
				}
			}
		    else
			{
				GameObject objEnemy = Instantiate(EnemyObj) as GameObject;
				objEnemy.name = objEnemy.name.Replace("(Clone)", string.Empty);
				
				objEnemy.GetComponent<EnemyGroupControl>().SetData(fSec, nFloor, ref _fBPS, ref nNoteIndex, _bgmManager.GetCurMusicTime(), 0);
			}
		}

	}
	
	/// <summary>
	/// Arms a one-shot replacement for the next plain enemy or bomb that FixedUpdate spawns; an
	/// unknown name leaves any earlier choice in place.
	/// </summary>
	public void SetChangeEnemy(string Objname)
	{

		for(int i=0;i<_pfCharacter.Length;i++)
		{
			if(_pfCharacter[i] == null)	continue;

			if(_pfCharacter[i].name == Objname)
			{
				_ChangeObject = _pfCharacter[i];
				break;
			}
		}
	}
	
	// ==============================================================================

	private void CreateEnemyPool()
	{
		// Pre-builds inactive instances per prefab: 10 if its chart has over 100 notes, 5 if over
		// 50, otherwise 1. Thief and CoinBox, which show-time substitution uses, always get 5.
		pooledObjects = new List<GameObject>[_pfCharacter.Length];
		for(int i=0; i<_pfCharacter.Length; i++)
		{
			if(_pfCharacter[i] == null)			continue;

			pooledObjects[i] = new List<GameObject>();

			int k = 1;
			if(_maxEnemyIndex[i] > 100)
			{
				k = 10;
			}
			else if(_maxEnemyIndex[i] > 50)
			{
				k = 5;
			}
			else
			{
				k = 1;
			}


			if(_pfCharacter[i].name.Equals("Thief") || _pfCharacter[i].name.Equals("CoinBox"))
			{
				k = 5;
			}
			
			for(int j=0; j<k; j++)
			{
				GameObject obj = Instantiate(_pfCharacter[i]) as GameObject;
				obj.transform.parent = PoolEnemy.transform;
				obj.name = _pfCharacter[i].name;


				PoolObject(i,obj);
			}
		}
	}
	
	public void PoolObject(int nindex, GameObject obj)
	{
		// An inactive instance counts as free for ShowPoolObject.
		obj.SetActive(false);
		pooledObjects[nindex].Add(obj);
	}
	
	/// <summary>
	/// Finds the pool by name, then activates and returns its first free instance. When all are in
	/// use it grows the pool by one. It returns null when no prefab has that name.
	/// </summary>
	public GameObject ShowPoolObject(GameObject PoolObj)
	{
		for(int i=0; i<_pfCharacter.Length; i++)
		{
			GameObject obj = _pfCharacter[i]; 
			
			if(obj == null)		continue;
			
			
			if(obj.name == PoolObj.name)
			{
				for(int j=0; j<pooledObjects[i].Count; j++)
				{
					if(pooledObjects[i][j].activeInHierarchy == false)
					{
						GameObject obj1 = pooledObjects[i][j];
						obj1.SetActive(true);
						
						return obj1;
					}
				}
				
				GameObject obj2 = Instantiate(_pfCharacter[i]) as GameObject;
				obj2.transform.parent = PoolEnemy.transform;
				obj2.name = _pfCharacter[i].name;
				
				PoolObject(i,obj2);
				
				obj2.SetActive(true);
				return obj2;
			}
			
		}

		return null;
	}
}
