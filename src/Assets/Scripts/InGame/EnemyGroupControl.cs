using UnityEngine;
using System.Collections;

// A note on the road: it rides the road toward +x (as RoadScroll does) and reaches the attack line at its second,
// one unit of x per second of music.
public class EnemyGroupControl : MonoBehaviour
{
	// A long note runs from a START note to an END note; in between the player holds the long attack.
	public enum enumLongNote
	{
		NONE,
		START,
		END,
	}

	const float FLOOR_HEIGHT = 0.2f;
	const float KWANTONG_SPEED = 10f;
	const float LEAVE_TIME = 3f;

	public enumLongNote _LongNote = enumLongNote.NONE;
	public float damage = 10f;
	public byte byCount;
	[HideInInspector]
	public byte byKwanTongCount;

	private static float _fBossHp;
	private static BGMManager _bossBGM;

	private PlayerController _player;
	private Transform _attackTrans;
	private BGMManager _bgm;
	private UIGame _ui;
	private Item _item;
	private string _szTag;
	private byte _byCount;
	private float _fGroundY;
	private float _fNoteSec;
	private float _fBPS;
	private float _fPosY;
	private bool _bDie;
	private Vector3 _v3Fly;

	void Awake()
	{
		_szTag = tag;
		_byCount = byCount;
		_item = GetComponent<Item>();
	}

	public void SetData(float fSec, int floor, ref float fBPS, ref int noteIndex, float curMusicTime, int offset)
	{
		if (_player == null)
		{
			_player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
			_attackTrans = _player._attackCollider.transform;
			_bgm = _player.manager.GetBGMManager();
			_ui = UIManager.Instance.GetUIComponent<UIGame>();
			_fGroundY = _player.GetComponent<PlayerPhysics>().GroundY;
		}

		CancelInvoke();
		tag = _szTag;
		GetComponent<Collider>().enabled = true;
		byCount = _byCount;
		byKwanTongCount = 0;
		_bDie = false;
		_fNoteSec = fSec;
		_fBPS = fBPS;
		_fPosY = _fGroundY + (floor + offset - 1) * FLOOR_HEIGHT;
		transform.position = new Vector3(_attackTrans.position.x - (fSec - curMusicTime), _fPosY, _attackTrans.position.z);

		// the boss has one life per note of the stage's all-combo count
		if (GameDefine.bBoss && _bossBGM != _bgm)
		{
			_bossBGM = _bgm;
			StageData stageData = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber];
			int nLevel = GameDefine.nCurStageLevel;
			_fBossHp = (nLevel == GameDefine.eStageLevel.NOMAL) ? stageData.AllCombo_NM : ((nLevel == GameDefine.eStageLevel.HARD) ? stageData.AllCombo_HD : stageData.AllCombo_EX);
			_ui.SetBossMaxHealth(_fBossHp);
			_ui.SetBossHp(_fBossHp);
		}

		noteIndex++;
	}

	void Update()
	{
		if (_item != null && _item.useAbsorb)
		{
			return;
		}

		if (_bDie)
		{
			transform.position += _v3Fly * Time.deltaTime;
			return;
		}

		float fLeft = _fNoteSec - _bgm.GetCurMusicTime();
		transform.position = new Vector3(_attackTrans.position.x - fLeft, _fPosY, _attackTrans.position.z);

		if (_LongNote == enumLongNote.START && _ui.bIsLongNote == false && fLeft < GameManager.ATTACK_TIME_GOOD)
		{
			_ui.ChangeLongNoteBtn();
		}

		if (fLeft < -GameManager.ATTACK_TIME_GOOD && CompareTag("Enemy"))
		{
			_player.TakeDamage(damage, true);
			_bDie = true;
			Leave(0f);
		}
		else if (fLeft < -LEAVE_TIME)
		{
			_bDie = true;
			Leave(0f);
		}
	}

	void Leave(float fDelay)
	{
		if (_LongNote == enumLongNote.END)
		{
			_ui.ChangeAttackBtn();
		}

		if (GameDefine.bTestPool)
		{
			Invoke("PoolObjectHide", fDelay);
		}
		else
		{
			Destroy(gameObject, fDelay);
		}
	}

	void HitBoss()
	{
		if (_fBossHp <= 0f)
		{
			return;
		}

		_fBossHp -= byKwanTongCount;
		_ui.SetBossHp(_fBossHp);
		if (_fBossHp <= 0f)
		{
			GameDefine.bBossDie = true;
		}
	}

	public void OnAttackedFromPlayer()
	{
		SetDie();
		Leave(0.5f);
	}

	// Pierce: the note flies forward and knocks out up to byKwanTongCount enemies (the boss takes the count).
	public void OnAttackedFromPlayerKwanTong()
	{
		if (GameDefine.bBoss)
		{
			HitBoss();
		}

		_bDie = true;
		tag = "KwanTong";
		_v3Fly = new Vector3(-KWANTONG_SPEED, 0f, 0f);
		Leave(1f);
	}

	public void OnBossAttackedFromPlayer()
	{
		HitBoss();
		OnAttackedFromPlayer();
	}

	public void OnAttackedFromPlayerSkill(bool bBox)
	{
		_player.manager.AddSkillDefeatNum(_fNoteSec - _bgm.GetCurMusicTime(), bBox);
		OnAttackedFromPlayer();
	}

	public void SetDie()
	{
		_bDie = true;
		GetComponent<Collider>().enabled = false;
		_v3Fly = new Vector3(-3f, 3f, 0f);
	}

	public void PoolObjectHide()
	{
		gameObject.SetActive(false);
	}

	// A hit that leaves byCount: pushed back one beat to be hit again.
	public void Setback()
	{
		_fNoteSec += _fBPS * 0.25f;
	}

	void OnTriggerStay(Collider other)
	{
		if (byKwanTongCount > 0 && CompareTag("KwanTong") && other.CompareTag("Enemy"))
		{
			byKwanTongCount--;
			_player.SetCountPlus();
			other.GetComponent<EnemyGroupControl>().OnAttackedFromPlayerSkill(false);
		}
	}
}
