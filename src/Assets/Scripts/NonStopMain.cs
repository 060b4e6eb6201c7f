/*
 * Plays a non-stop run by chaining one randomly chosen normal, hard and extreme chart into a
 * single timeline. Each chart's times are shifted by the previous chart's last note time. Awake
 * loads the three in that order, and Start always builds the enemy pool and hands the hard start
 * time to BGMManager. FixedUpdate spawns notes a bar ahead, using the same rules as MainManager.
 * BGMChange switches the bar length to the next chart's tempo and updates the global stage level.
 */
using UnityEngine;
using System;
using System.IO;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;

public class NonStopMain : MonoBehaviour{

	public GameObject[] _pfCharacter;

	public GameObject[] _pAlphabet;
	
	
	public GameObject _saveCollider;
	
	private BGMManager _bgmManager;

	private GameObject _Event_CoinBox;
	private GameObject _Event_Thief;
	GameObject _ChangeObject;

	public List<NoteInfo>[] _noteInfoList;
	private int[] _nCurEnmeyIndex;

	private int[] _maxEnemyIndex;
	private int _maxCount;
	private int _curCount;
	private float _lastTime;
	private int _MusicLevel;

	
	/// <summary>
	/// _HardChangeTime is where the hard chart starts, _EXHardChangeTime is the hard chart's length
	/// and _NonStopEndTime is the extreme chart's length.
	/// </summary>
	public float _HardChangeTime;
	public float _EXHardChangeTime;
	public float _NonStopEndTime;
	/// <summary>
	/// Bar lengths for the hard and extreme charts, held until BGMChange copies them into _fBPS.
	/// </summary>
	private float _HardBPS ;
	private float _EXHardBPS;
	
	
	GameObject PoolEnemy;
	public List<GameObject>[] pooledObjects;


	public float _fBPM = 120;


	
	
	public float _fBPS;
	
	public TextAsset[] _NonStopNomal ;
	public TextAsset[] _NonStopHard;
	public TextAsset[] _NonStopEXHard;
	
	public float GetLastTime()
	{
		return _lastTime;
	}	
	
	// Use this for initialization
	void Awake () 
	{
		if(_NonStopNomal.Length >0)
		{
			int rnd = UnityEngine.Random.Range(0, _NonStopNomal.Length);
			_MusicLevel = 1;
			
			// The note lists are allocated only in this branch, so the later loads depend on a
			// normal chart being assigned.
			_noteInfoList = new List<NoteInfo>[_pfCharacter.Length];
			_nCurEnmeyIndex = new int[_pfCharacter.Length];
			_maxEnemyIndex = new int[_pfCharacter.Length];
			
			for(int i=0; i<_noteInfoList.Length; i++)
			{
				_noteInfoList[i] = new List<NoteInfo>();
			}
			
			//============================
			LoadNoteData(_NonStopNomal[rnd],GameDefine.eStageLevel.NOMAL);

		}

		if(_NonStopHard.Length >0)
		{
			// Read before the hard chart loads, so it holds the normal chart's last time.
			_HardChangeTime = _lastTime;
			int rnd1 = UnityEngine.Random.Range(0, _NonStopHard.Length);

			LoadNoteData(_NonStopHard[rnd1],GameDefine.eStageLevel.HARD);
		}
		
		if(_NonStopEXHard.Length >0)
		{
			_EXHardChangeTime = _lastTime - _HardChangeTime;
			int rnd2 = UnityEngine.Random.Range(0, _NonStopEXHard.Length);

			LoadNoteData(_NonStopEXHard[rnd2],GameDefine.eStageLevel.EXTREEME);
			
			// Example: normal ends at 60 s, hard at 130 s and extreme at 200 s. The change times
			// are then 60 and 70, and this is 200 - 60 - 70 = 70, the extreme chart's length.
			_NonStopEndTime = _lastTime - _HardChangeTime - _EXHardChangeTime;
		}
	}
	
	void Start()
	{
		_bgmManager = GetComponent<BGMManager>();
		
		_bgmManager.SetBGMPlayTime(_HardChangeTime);
		
		for(int i=0; i<_pfCharacter.Length; i++)
		{
			_nCurEnmeyIndex[i] = 0;
		}
		
		PoolEnemy = new GameObject("Enemys");
		// Unlike MainManager, the pool is built regardless of bTestPool, and its sizes come from
		// the totals over all three charts loaded in Awake.
		CreateEnemyPool();

		_Event_CoinBox = Resources.Load("Prefabs/Characters/CoinBox") as GameObject;
		_Event_Thief = Resources.Load("Prefabs/Characters/Thief") as GameObject;
	}
	
    /// <summary>
    /// Uses the same line format as MainManager's loader. Every time is offset by _lastTime as it
    /// stood before this chart, and the bar length goes to the field for nStageLevel.
    /// </summary>
    void LoadNoteData(TextAsset Notedata , int nStageLevel)
	{
	
		
        StringReader reader = new StringReader(Notedata.text);
		
        string[] items;
        string text;
        text = reader.ReadLine();
		_fBPM = Convert.ToSingle(reader.ReadLine(), CultureInfo.InvariantCulture);
		int count = Convert.ToInt32(reader.ReadLine());
		
		
		if(nStageLevel == GameDefine.eStageLevel.NOMAL)
		{
			_fBPS = 4 / (_fBPM / 60);
		}
		else if(nStageLevel == GameDefine.eStageLevel.HARD)
		{
			_HardBPS = 4 / (_fBPM / 60);
		}
		else if(nStageLevel == GameDefine.eStageLevel.EXTREEME)
		{
			_EXHardBPS = 4 / (_fBPM / 60);
		}
		
		string szLine = string.Empty;
		
		int nFloor = 0;
		int nType = 0;
		float fSec = 0;
		float _beforSec = _lastTime;
		
		while ((szLine = reader.ReadLine()) != null) 
		{
			items = szLine.Split(',');
			
			nFloor = Convert.ToInt32(items[0]);
			nType = Convert.ToInt32(items[1]);
			fSec = Convert.ToSingle(items[3], CultureInfo.InvariantCulture);
			
			NoteInfo _noteinfoTemp = new NoteInfo();
			_noteinfoTemp._nFloor = nFloor;
			_noteinfoTemp._nType = nType;
			// Example: if the previous chart ended at 60 s, a note at 3 s lands at 63 s.
			_noteinfoTemp._fSec = _beforSec+fSec;
			
			
			if(!_noteInfoList[nType-1].Exists(i => _noteinfoTemp._nFloor == i._nFloor && _noteinfoTemp._fSec == i._fSec))
			{
				// Here _lastTime moves only for notes that are kept.
				_lastTime = _noteinfoTemp._fSec;
				_noteInfoList[nType-1].Add(_noteinfoTemp);
			}
			
		}
		
		// Recomputed from zero over all lists on each load, leaving out null slots and the prefab
		// named brick.
		_maxCount = 0;
		for(int i=0; i<_pfCharacter.Length; i++)
		{
			// Cursors reset after every load; all loads run in Awake, before any spawning.
			_nCurEnmeyIndex[i] = 0;
			_maxEnemyIndex[i] = _noteInfoList[i].Count;
			
			if(_pfCharacter[i] != null && !_pfCharacter[i].name.Equals("brick"))
			{
				_maxCount += _noteInfoList[i].Count;
			}
		}
		
		reader.Close();
		
	}




	public bool IsFinishGame()
	{
		
		// Finished once the spawn count has reached the non-brick total and the music is either a
		// bar past the final note or reports 0.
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
	
	/// <summary>
	/// Values other than HARD and EXTREEME change nothing. Changing _fBPS also changes the spawn
	/// lead time that FixedUpdate uses.
	/// </summary>
	public void BGMChange(int nStageLv)
	{
		if(nStageLv == GameDefine.eStageLevel.HARD)
		{
			_fBPS =  _HardBPS;
			GameDefine.nCurStageLevel = GameDefine.eStageLevel.HARD;
		}
		else if(nStageLv == GameDefine.eStageLevel.EXTREEME)
		{
			_fBPS =  _EXHardBPS;
			GameDefine.nCurStageLevel = GameDefine.eStageLevel.EXTREEME;
		}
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
				if(_maxEnemyIndex[i]>0 && _nCurEnmeyIndex[i]<_maxEnemyIndex[i])
				{
					// Same spawn rules as MainManager.FixedUpdate: type i+1 maps to
					// _pfCharacter[i], plain enemies and bombs can be swapped, and notes spawn one
					// current bar ahead, with 0.25 s more for 2jin_slow.
					GameObject EnemyObj = _pfCharacter[_noteInfoList[i][_nCurEnmeyIndex[i]]._nType-1];
					int _floor = _noteInfoList[i][_nCurEnmeyIndex[i]]._nFloor;
					
					EnemyGroupControl _EnemyGroup = EnemyObj.GetComponent<EnemyGroupControl>();
					if (EnemyObj.CompareTag("Enemy") && _EnemyGroup._LongNote==EnemyGroupControl.enumLongNote.NONE || EnemyObj.CompareTag("Bomb"))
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
					
					if(_ChangeObject != null)
					{
						// Clears the one-shot replacement once it has been used.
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
							// The cursor is handed to SetData by ref and is not advanced here.
							objPoolEnemy.GetComponent<EnemyGroupControl>().SetData(_noteInfoList[i][_nCurEnmeyIndex[i]]._fSec, _floor,ref _fBPS,ref _nCurEnmeyIndex[i],_bgmManager.GetCurMusicTime(), 0);
						}
					}
					else
					{
						GameObject objEnemy = Instantiate(EnemyObj) as GameObject;
						objEnemy.name = objEnemy.name.Replace("(Clone)", string.Empty);

					    objEnemy.GetComponent<EnemyGroupControl>().SetData(_noteInfoList[i][_nCurEnmeyIndex[i]]._fSec, _floor, ref _fBPS, ref _nCurEnmeyIndex[i],_bgmManager.GetCurMusicTime(), 0);
					}

					// Counted against _maxCount in IsFinishGame, which leaves out brick notes.
					_curCount++;
				}
			}
		}
		
	}


	public void CreateAlphabet()
	{
		GameObject EnemyObj = null;
		// Random.Range with integers excludes the upper bound, so any alphabet entry can be
		// picked.
		int rnd1 = UnityEngine.Random.Range(0,_pAlphabet.Length);
		int nFloor = 6; // 중간~ 2층
		int nNoteIndex = 0;
		
		EnemyObj = _pAlphabet[rnd1];
		
		// The lead is a fixed half second, not half a bar as in CreatObject.
		float fSec = _bgmManager.GetCurMusicTime() + 0.5f;
		if(GameDefine.bTestPool == true)
		{
			// The pool lookup matches names in _pfCharacter, so on this path an alphabet prefab
			// spawns only if a same-named entry exists there.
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
			
			objEnemy.GetComponent<EnemyGroupControl>().SetData(fSec, nFloor, ref _fBPS, ref nNoteIndex,_bgmManager.GetCurMusicTime(), 0);
			
		}

	}

	public void CreatObject(string ObjName)
	{
		// Spawns the first non-null prefab named ObjName on floor 6, half a bar ahead and apart
		// from the note lists; an unknown name does nothing.
		GameObject EnemyObj = null;
		int nFloor = 6; // 중간~ 2층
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
				
				objEnemy.GetComponent<EnemyGroupControl>().SetData(fSec, nFloor, ref _fBPS, ref nNoteIndex,_bgmManager.GetCurMusicTime(), 0);
			}
		}
	}
	
	public void SetChangeEnemy(string Objname)
	{
		// Sets a one-shot replacement for the next plain enemy or bomb that FixedUpdate spawns.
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
		// Pool sizes: 10 instances for a type with over 100 notes, 5 for over 50, otherwise 1, and
		// always 5 for Thief and CoinBox.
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
		obj.SetActive(false);
		pooledObjects[nindex].Add(obj);
	}
	
	public GameObject ShowPoolObject(GameObject PoolObj)
	{
		for(int i=0; i<_pfCharacter.Length; i++)
		{
			GameObject obj = _pfCharacter[i]; 
			
			
			if(obj == null)		continue;
			
			
			if(obj.name == PoolObj.name)
			{
				// Inactive instances are free. When none is free, the pool grows by one activated
				// instance. Returns null when no prefab has that name.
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
	
	
	
	/// <summary>
	/// Enables _saveCollider for duration seconds of scaled time, then disables it; it must run as
	/// a coroutine.
	/// </summary>
	IEnumerator saveCollider(float duration)
	{
		_saveCollider.SetActive(true);
		yield return new WaitForSeconds(duration);
		_saveCollider.SetActive(false);
	}
}
