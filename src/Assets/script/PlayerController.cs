/*
 * Runs the player character for one stage. Start builds one AudioSource per sound category, reads
 * maximum health, pet level and passive counters from the GameDefine tables, and links the attack
 * collider and UIGame. Each frame, Update reads the Jump and Fire1 buttons, runs the short attack
 * window, drains health over time, checks for falls and death, and applies gravity through
 * PlayerPhysics. OnTriggerStay handles overlaps with enemies, items and bombs, and TakeDamage
 * turns hits and misses into health loss. Timed powers run as coroutines started by string name
 * and set private flags that TakeDamage, Update and OnTriggerStay all check.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Text;

//////////////////////////////////////////////
//
//  캐릭터 컨트롤러
//
//////////////////////////////////////////////


[RequireComponent (typeof (PlayerPhysics))]
public class PlayerController : MonoBehaviour 
{
	/// <summary>
	/// Length in seconds of one attack window. OnAttack loads it into _attackTimer, and Update
	/// counts it down. It is also passed to UIGame.SetDamage when a collision is taken.
	/// </summary>
	const float ATTACK_TIME = 0.1f;

	//////////////////////////////////////////////
	//
	//  사운드 관련 변수
	//
	//////////////////////////////////////////////
	public AudioClip[] jumpSound;				// 점프 사운드
	public AudioClip landSound;					// 착지 사운드
	public AudioClip[] evalSound;				// 평가 사운드
	public AudioClip damageSound;				// 몬스터에게 맞는 사운드
	public AudioClip coinSound;					// 코인먹는 사운드
	public AudioClip boltSound;					// 볼트아이템 사용 사운드
	public AudioClip bombSound;					// 폭탄아이템 사용 사운드
	public AudioClip[] itemEatSound;			// 아이템 먹는 사운드
	public AudioClip bigDashSound;				// 빅대시 사운드
	public AudioClip bigSound;					// 빅 캐릭터 사운드
	public AudioClip dashSound;					// 대시 사운드

	/// <summary>
	/// None of these sources are assigned in the inspector; Start creates each one with
	/// AddComponent and gives it its own volume, so each sound category can be mixed separately.
	/// </summary>
	[HideInInspector]
	public AudioSource jump_audio;				// 사운드 출력할 컴포넌트
	[HideInInspector]
	public AudioSource land_audio;				// 사운드 출력할 컴포넌트
	[HideInInspector]
	public AudioSource eval_audio;				// 사운드 출력할 컴포넌트
	[HideInInspector]
	public AudioSource damage_audio;			// 사운드 출력할 컴포넌트
	[HideInInspector]
	public AudioSource coin_audio;				// 사운드 출력할 컴포넌트
	[HideInInspector]
	public AudioSource bolt_audio;				// 사운드 출력할 컴포넌트
	[HideInInspector]
	public AudioSource bomb_audio;				// 사운드 출력할 컴포넌트
	[HideInInspector]
	public AudioSource itemEat_audio;			// 사운드 출력할 컴포넌트
	[HideInInspector]
	public AudioSource bigDash_audio;			// 사운드 출력할 컴포넌트
	[HideInInspector]
	public AudioSource big_audio;				// 사운드 출력할 컴포넌트
	[HideInInspector]
	public AudioSource dash_audio;				// 사운드 출력할 컴포넌트

	/// <summary>
	/// Set to _CharMaxHP in Start. Only the health-potion path in OnTriggerStay clamps it to that
	/// maximum; the +5 HP rewards, pet revival and the 35 HP recovery add to it without a cap.
	/// </summary>
	[HideInInspector]
	public float health;						// 체력
	[HideInInspector]
	public float defence;						// 방어력
	[HideInInspector]
	public float critical;						// 치명타
	[HideInInspector]
	public Byte jumsuPercent;					// 점프력
	/// <summary>
	/// Start does not set this. A grounded jump in OnJumping sets it to 100, and revival sets it to
	/// 50, where it stays until the next grounded jump.
	/// </summary>
	[HideInInspector]
	public float gravity;						// 중력
	/// <summary>
	/// Set to 12 on each grounded jump; a double jump reuses it at 80 percent.
	/// </summary>
	[HideInInspector]
	public float jumpHeight;				    // 점프 높이

	public SKILL skillEnum;						// 스킬
	public GameObject skillObj;					// 스킬 오브젝트

	public GameObject[] panjungFX;				// 판정 이펙트 (퍼펙트, 그 외)
	public GameObject runSmoke;					// 달릴때 이펙트
	public GameObject CoinHitEffect;
	public GameObject HealthPotionEffect;
	
	public Pet petEnum;							// 펫
	/// <summary>
	/// Start overwrites any inspector value with the table entry for petEnum, then fills nLevel
	/// from the saved pet string.
	/// </summary>
	public PetInfo pPetInfo;					// 펫 정보 (테이블에서 들고옴)

	public GameObject petObj;					// 펫 오브젝트
	
	//////////////////////////////////////////////
	//
	//  캐릭터 관련 변수
	//
	//////////////////////////////////////////////
	[HideInInspector]
	private Transform myTrans;
	/// <summary>
	/// Vertical speed in units per second; only the y component is written here. Update multiplies
	/// it by deltaTime before passing it to PlayerPhysics.Move.
	/// </summary>
	private Vector2 _amountToMove;
	/// <summary>
	/// Set by a grounded jump. Update clears it on landing, and OnAttack reads it to choose the
	/// jump-attack trigger over the ground combo.
	/// </summary>
	private bool _jumping;						// 현재 점프 중인지 표시
	/// <summary>
	/// True after a grounded jump and cleared by the double jump or by landing, so at most one air
	/// jump happens per takeoff.
	/// </summary>
	private bool _isDoubleJump;					// 더블점프 가능 상태
	/// <summary>
	/// Despite the name, this flag controls the short hover after each jump. Update only runs the
	/// hover countdown while it is true.
	/// </summary>
	private bool _jumpAttack;					// 점프공격 가능 상태
    /// <summary>
    /// Combo step, always from 0 to 3. It selects the animator bool "Attack0" to "Attack3", and its
    /// parity picks the left or right motion.
    /// </summary>
    private byte _attackCount;						// 콤보공격 상태
	/// <summary>
	/// Remaining time of the current attack window. isAttackInput only accepts a new attack when it
	/// is exactly 0, which Update sets when the window expires.
	/// </summary>
	private float _attackTimer;					// 공격 시간
	/// <summary>
	/// Reused buffer for building the "Attack{n}" animator parameter names.
	/// </summary>
	private StringBuilder _sb;					// 문자열 저장
	private PlayerPhysics _playerPhysics;		// 플레이어 무거운 물리 컴포넌트
	private Animator _animator;					// 플레이어 애니메이션 컴포넌트

	//////////////////////////////////////////////
	//
	//  외부 참조 변수
	//
	//////////////////////////////////////////////
	[HideInInspector]
	public GameManager manager;					// 게임 매니저
	[HideInInspector]
	public AttackColliderControl _attackCollider;// 공격 컬라이더
	/// <summary>
	/// Armed by Fire1 or OnBtnControllerAttack and consumed by OnAttack, so one press gives at most
	/// one attack.
	/// </summary>
	private bool _bAbleToAttack;				// 버튼을 누를 수 있는 상태를 표시
	private UIGame _ingameUI;					// 인게임 UI
	
	//////////////////////////////////////////////
	//
	//  아이템 변수
	//
	//////////////////////////////////////////////
	private bool _bArmor;						// 몬스터와 부딪혀도 넘어갈 수 있도록 박스 콜라이더 Off
	/// <summary>
	/// Only written by SetBoolKwanTong and the SetKwanTong coroutine, and only read through
	/// GetBoolKwanTong.
	/// </summary>
	private bool _bPiercing;					// 몬스터와 닿으면 닷지모션 실행
	/// <summary>
	/// Cleared by the first TakeDamage call that gets past the shield check.
	/// </summary>
	private bool _bPassivePiercing;
	private bool _bBigDash;						// 빅대시 상태를 표시
	/// <summary>
	/// While true, TakeDamage ignores hits, OnTriggerStay destroys touched enemies, and the
	/// per-second health drain stops.
	/// </summary>
	private bool _bDash;
	private bool _bBigCharacter;				// 빅캐릭터 상태를 표시
	/// <summary>
	/// Compared with 1 when a big-character attack window ends, then reset to 0. So each window
	/// needs its own count set through SetBigCount.
	/// </summary>
	private byte _byBigCount;
	private bool _itemMagnet;					// 동전 아이템 끌어당김 상태
	private bool _itemThunderBolt;				// 번개 아이템 사용 상태는 공격 범위 안의 적을 소멸시킴
										
	//////////////////////////////////////////////
	//
	//  기타 변수 -- 스킬, 데미지 관련 변수
	//
	//////////////////////////////////////////////
	private float _jumpTime;					// 위로 둥둥 떠있는 시간
	/// <summary>
	/// While nonzero it freezes vertical movement, because Update only applies gravity when this is
	/// exactly 0.
	/// </summary>
	private float _jumpDeleayTime;				// 지없이 위에 딜레이

	/// <summary>
	/// Hover phase: 0 while _jumpTime counts down, 1 while _jumpDeleayTime counts down.
	/// </summary>
	private byte _levitationCount;				// 둥둥 떠다니는 횟수(연속을 구분하기 위해)
	/// <summary>
	/// Adds up deltaTime; each full second it triggers one health-drain step in Update.
	/// </summary>
	private float _healthTime;					// 체력 계산 하는 시간
	private SkinnedMeshRenderer[] _skinRenderer;// 플레이어 파츠
	/// <summary>
	/// True during Flicker's one-second blink, and TakeDamage ignores hits while it is set.
	/// </summary>
	private bool _bDamageMujuk;					// 플레이어 무적
	private BoxCollider _myBoxCollider;			// 박스 콜라이더
	/// <summary>
	/// Box collider size saved in Start. The magnet, thunderbolt and big-dash coroutines restore it
	/// after enlarging the collider.
	/// </summary>
	private Vector3 _vBoxSize;
	/// <summary>
	/// Set from outside through SetIsShowTimeScene. When true, the drain is a flat 5 HP per second
	/// and Die skips the death animation.
	/// </summary>
	private bool _bIsShowtimeScene;

	/// <summary>
	/// Maximum health from the figure table, plus the ShowTime bonus. It is the cap used by health
	/// potions.
	/// </summary>
	private float _CharMaxHP;

	/// <summary>
	/// Grounded jumps counted for the jump passives 22, 23 and 32. It resets when it equals the
	/// table threshold.
	/// </summary>
	private int _JumpCount;
	/// <summary>
	/// Star-type Score items counted for passives 24 and 25.
	/// </summary>
	private int _StarCount;
	/// <summary>
	/// Combo length from the table for passives 14, 15 and 29; _nSkillCombo is reset to it.
	/// </summary>
	private int _SkillCont;
	/// <summary>
	/// Remaining recoveries. Passive 6 sets it first in Start, and a matching pet passive then
	/// overwrites it. Fall revival and the zero-health recovery in Update both draw on this one
	/// counter.
	/// </summary>
	private int _Recovercont;

	/// <summary>
	/// Countdown of hits until the next combo reward. SetCountPlus lowers it, and a miss refills it
	/// through ResetSkillCombo.
	/// </summary>
	public int _nSkillCombo;
	public ATTACK_MOTION attack_motion = ATTACK_MOTION.LEFT;	// 공격 애니메이션을 왼,오른쪽을 구분하게 하는 enum
	/// <summary>
	/// Damage charged for a missed big-character attack. Twice this value, 20, is the line between
	/// the small and large damage animations.
	/// </summary>
	private readonly float _AttackAndMiss = 10.0f;
	/// <summary>
	/// Health lost per second in Update. Start sets it to 1.0 in non-stop mode and 0.5 otherwise.
	/// </summary>
	private float fHP_decrement = 0.5f; // 장수풀/논스톱에서 체력 감소 값

	/// <summary>
	/// While true, Update leaves the attack timer alone, so a held long note keeps the attack
	/// collider powered until release.
	/// </summary>
	public bool _longAttack;
	public GameObject _EffectAlphabet;				// 알파벳 획득 시 이펙트
	public GameObject _Shield;
	public GameObject _EffectSkill;					// 스킬 효과 (쉴드, HP, 점프수 회복 등)

	/// <summary>
	/// While true, Update skips the fall check and gravity so the revival tween can move the
	/// player.
	/// </summary>
	private bool _bRecover;							// 게임오버시 복구스킬 중이면 TRUE

	//////////////////////////////////////////////
	//
	//  쉴드 아이템 발동
	//
	//////////////////////////////////////////////
	public bool GetBoolKwanTong()
	{
		// Reads the piercing flag that SetKwanTong holds on for its duration.
		return _bPiercing;
	}

	public void SetBoolKwanTong(bool bValue)
	{
		_bPiercing = bValue;
	}

	public void SetIsShowTimeScene(bool bShowtime)
	{
		_bIsShowtimeScene = bShowtime;
	}
	public bool GetIsShowTimeScene()
	{
		return _bIsShowtimeScene;
	}
	public bool GetBoolPassiveKwanTong()
	{
		return _bPassivePiercing;
	}

	public void SetBoolPassiveKwanTong(bool bValue)
	{
		_bPassivePiercing = bValue;
	}

	//////////////////////////////////////////////
	//
	//  빅캐릭터 상태를 확인하는 함수
	//
	//////////////////////////////////////////////
	public bool GetBigCharacter()
	{
		return _bBigCharacter;
	}

	//////////////////////////////////////////////
	//
	//  빅캐릭터 상태에서 공격 횟수 반환
	//
	//////////////////////////////////////////////
	public Byte GetBigCount()
	{
		return _byBigCount;
	}

	//////////////////////////////////////////////
	//
	//  빅캐릭터 상태에서 공격 횟수 설정
	//
	//////////////////////////////////////////////
	public void SetBigCount(Byte Count)
	{
		_byBigCount = Count;
	}

	//////////////////////////////////////////////
	//
	//  평가에 따른 체력 감소
	//
	//////////////////////////////////////////////
	public void TakeDamage(float dmg, bool other)
	{
		// 플레이어 죽음에 따른 상태 조건들을 체크해서 조건에 맞지 않으면 무시
		if (GameDefine.bPlayerDie ||
			_bArmor == true ||
			_bBigDash == true ||
			_itemThunderBolt == true ||
			_bDamageMujuk == true ||
			_bDash ==true)
		{
			// Hits are ignored entirely while dead, armored, big-dashing, thunderbolting,
			// flickering or dashing; no combo reset or sound happens either.
			return;
		}

		// 보스가 죽었다면 무시
		if (GameDefine.bBoss == true && GameDefine.bBossDie == true)
		{
			// Once a boss stage's boss is dead, later hits have no effect.
			return;
		}

		// An active shield absorbs the whole hit. It is switched off, 0.5 s of armor is granted,
		// and no health is lost.
		if (_Shield.activeInHierarchy == true)
		{
			_Shield.SetActive(false);
			StartCoroutine("hideBoxCollider", 0.5f);
			return;
		}

		//////////////////////////////////////////////
		//
		//  플레이어가 다른 상황이라면 실행
		//
		//////////////////////////////////////////////
		if (_bPassivePiercing == true)
		{
			// Passive piercing is consumed by the first hit that gets past the shield.
			_bPassivePiercing = false;
		}
			
	
		// other marks a real collision. Only those get the blink, miss effect, shake, damage
		// animation and miss count; a missed big attack passes false and only loses health.
		if (other == true)
		{	
			StartCoroutine(Flicker());								// 플레이어 깜박거림
			_attackCollider.effect.playMiss();						// 미스 이펙트 출력
			_ingameUI.SetDamage(ATTACK_TIME);						// 몬스터와 부딪혔다면 화면 넘어가기
			ResetAttack();											// 모션 초기화
			playerDamage();											// 데미지 받을때의 사운드 출력
			manager.ActiveShake();									// 몬스터에게 타격시 화면 흔들리기
			// For example, dmg 25 is above 20 and plays DamageLarge; dmg 10 plays DamageSmall.
			if (dmg > _AttackAndMiss * 2)							// 데미지의 크기에 따라서 대미지 작은 모션, 큰 모션 선택
			{
				_animator.SetTrigger("DamageLarge");
			}
			else
			{
				_animator.SetTrigger("DamageSmall");
			}
			// Counted so the result screen can show misses caused by collisions.
			manager.result.eval_count[(int)EVALUATION.MISS]++;		// 몬스터에게 피격시 miss count 넘기기 (평가결과 보여줄 때 필요)
			
		}

		// Defence works as a percent. With dmg 30 and defence 20, 30 * 0.01 * 20 = 6 is blocked,
		// leaving 24.
		float fBlocked = dmg * 0.01f;
	
		fBlocked *= defence;
		
		dmg -= fBlocked;

		//////////////////////////////////////////////
		//
		//  70% 할인 방어가 계산되어 데미지가 들어옴
        //
		//////////////////////////////////////////////
		if (_bBigCharacter == true)
		{
			// Big character takes 70 percent of the damage; 24 becomes 16.8.
			dmg *= 0.7f;
		}

		//////////////////////////////////////////////
		//
		//  패시브에 따라 데미지가 추가, 감소됨
		//
		//////////////////////////////////////////////
		if (manager.figureInfo.byPassiveA == 28)
		{
			// Passive 28 cuts damage by a table percent, rounded to one decimal. With a value of
			// 10 and dmg 24: fvalue 0.1, round(24 * 0.1 * 10) * 0.1 = 2.4, leaving 21.6.
			float fvalue = GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel - 1] * 0.01f;
			// 반올림
			dmg -= Mathf.Round(dmg * fvalue * 10) * 0.1f;
        }

		//////////////////////////////////////////////
		//
		//  최종 데미지를 플레이어 체력에 반영
		//
		//////////////////////////////////////////////
		health -= (Mathf.Round(dmg * 10) * 0.1f);
		// Health loss is also rounded to one decimal before it is subtracted.
		_ingameUI.SetHp(health);

		// The pet shield chance is rolled after the damage lands, so a shield that appears here
		// protects against the next hit.
		if (pPetInfo.Passive == (int)PET_PASSIVE.PET_SHIELD ||
			pPetInfo.Passive == (int)PET_PASSIVE.GODDAUEL_SHIELD)
		{
			// Table value read as a percent; the roll below uses integers 0 to 99, so a value of
			// 15 gives a 15-in-100 chance.
			float fprobability = GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel - 1];
			int probability = UnityEngine.Random.Range(0, 100);
			
			//////////////////////////////////////////////
			//
			//  100% 안에 확률이 포함됨 쉴드가 나오게 됨. 
			//
			//////////////////////////////////////////////
			if (probability < fprobability)
			{
				SetShieldActive();
				manager.PetSkillEffect();
			}
        }
	
		// Any hit that reaches this point breaks the global combo.
		GameDefine.nComboCount = 0;										// 평가로 인한 체력감소이기 때문에 콤보 0으로 초기화

		/////////////////////////////////////////////
		//
		//  플레이어가 죽었다고 판단
		//
		/////////////////////////////////////////////
		if (health <= 0)
		{
			// Die can be reached from here, from a fall, or from the per-frame check in Update.
			Die();
		}
	}

	//////////////////////////////////////////////
	//
	//  플레이어가 죽었을때 DIE 애니메이션 수행
	//
	//////////////////////////////////////////////
	public void Die()
	{
		// Turning off the box collider and raising the global die flag stops further triggers,
		// attacks, jumps and TakeDamage.
		_myBoxCollider.enabled = false;
		GameDefine.bPlayerDie = true;				// 플레이어 죽음 활성화

		//////////////////////////////////////////////
		//
		//  보여주기 플레이에서는 바로 게임 종료 
		//
		//////////////////////////////////////////////
		if (_bIsShowtimeScene == false)
		{
			_animator.SetBool("Die", true);
		}
	}

	void Start () 
	{
		// Cached because Update reads the position every frame.
		myTrans = transform;
		//////////////////////////////////////////////
		//
		//  컴포넌트의 각 효과별 컴포넌트 추가
		//
		//////////////////////////////////////////////
		jump_audio = gameObject.AddComponent<AudioSource>();
		// Each category gets its own source and volume; the evaluation sound is kept much quieter,
		// at 0.05.
		jump_audio.volume = 0.6f;
		land_audio = gameObject.AddComponent<AudioSource>();
		land_audio.volume = 0.6f;
		eval_audio = gameObject.AddComponent<AudioSource>();
		eval_audio.volume = 0.05f;
		damage_audio = gameObject.AddComponent<AudioSource>();
		damage_audio.volume = 0.3f;
		coin_audio = gameObject.AddComponent<AudioSource>();
		coin_audio.volume = 0.6f;
		bolt_audio = gameObject.AddComponent<AudioSource>();
		bolt_audio.volume = 0.6f;
		bomb_audio = gameObject.AddComponent<AudioSource>();
		bomb_audio.volume = 0.6f;
		itemEat_audio = gameObject.AddComponent<AudioSource>();
		itemEat_audio.volume = 1f;
		bigDash_audio = gameObject.AddComponent<AudioSource>();
		bigDash_audio.volume = 0.6f;
		big_audio = gameObject.AddComponent<AudioSource>();
		big_audio.volume = 0.6f;
		dash_audio = gameObject.AddComponent<AudioSource>();
		dash_audio.volume = 0.6f;

		//////////////////////////////////////////////
		//
		//  변수 초기화
		//
		//////////////////////////////////////////////
		_attackCount = 0;
		// _sb and the components are needed by OnAttack, ResetAttack and Update, so Start must run
		// before any input arrives.
		_sb = new StringBuilder();
		_playerPhysics = GetComponent<PlayerPhysics> ();
		_animator = GetComponent<Animator>();

		// The GameManager is expected on the main camera; many methods below use manager without a
		// null check.
		manager = Camera.main.GetComponent<GameManager> ();

		//////////////////////////////////////////////
		//
		//  공격 사운드 적용
		//
		//////////////////////////////////////////////
		evalSound[0] = Resources.Load("Sound/Effect/Whip") as AudioClip;
		// The first evaluation clip is replaced at startup by a clip loaded from Resources, so the
		// inspector value in that slot is not used.
		eval_audio.clip = evalSound [0];

		//////////////////////////////////////////////
		//
		//  공격 컬라이더가 없을 경우 자식에서 찾기
		//
		//////////////////////////////////////////////
		if (_attackCollider == null)
		{
			// When found in the children, the attack collider is given a back reference to this
			// controller.
			_attackCollider = GetComponentInChildren<AttackColliderControl>();
			_attackCollider.player = this;
		}

		//////////////////////////////////////////////
		//
		//  캐릭터 체력 설정 
		//  column_hp + (column_growth_hp * (stage - 1))
		//  HP차트 : column_hp
		//  레벨 성장 : column_growth_hp 
		//
		//////////////////////////////////////////////
		FigureType figure = GameDefine.dicFigureTypeInfo[manager.figureInfo.byType];
		
		// Table arrays are indexed by level minus one, so byLevel is 1-based.
		_CharMaxHP = (figure.nLevelHealth[manager.figureInfo.byLevel - 1]);

		//////////////////////////////////////////////
		//
		//  로드된 곳이 '보여주기 플레이'라면 체력 추가
		//
		//  FEVERTIME 보너스 * 2.5
		//  인게임(LOBBY)에서 보너스를 가져와서 적용
		//
		//////////////////////////////////////////////
		if (Application.loadedLevelName.Equals("ShowTime") == true)
		{
			// In the ShowTime scene, max health gains the bonus table's fever time times 2.5. For
			// example, a fever time of 4 adds 10 HP.
			_CharMaxHP += GameDefine.dicBonusTimeInfo[(byte)(int)GameDefine._playerInfo.PlayerShowTime].ffeverTime * 2.5f;
		}

		//////////////////////////////////////////////
		//
		//  디파인에 들어가 있는 변수에 table 값을 넘기고 공식을 통해서 얻은 캐릭 체력 설정
		// 
		//////////////////////////////////////////////
		health = _CharMaxHP;

		//////////////////////////////////////////////
		//
		//  UIGame에 플레이어의 정보를 넘겨주고 현재 플레이어의 최대,최소 체력과 값을 설정
		// 
		//////////////////////////////////////////////
		_ingameUI = UIManager.Instance.GetUIComponent<UIGame>();
		// The HP bar is only set up if the UI component exists; other methods call _ingameUI
		// without a check.
		if(_ingameUI != null)
		{
			_ingameUI.SetPlayerController(this);
			_ingameUI.SetMaxHealth(health);
			_ingameUI.SetHp(health);
		}

		//////////////////////////////////////////////
		//
		//  몬스터로부터 보호, bool 변수들 초기화
		//
		//////////////////////////////////////////////
		_bArmor = false;
		// These power flags are all cleared here, while the magnet, thunderbolt, piercing-duration
		// and recover flags rely on their default false.
		_bPiercing = false;
		_bPassivePiercing = false;
		_bBigDash = false;
		_bDash = false;
		_bBigCharacter = false;

		// 점프 시간 변수 초기화
		_jumpTime = 0.0f;
		// Both hover timers start at 0, so gravity applies from the first frame.
		_jumpDeleayTime = 0.0f;
		_JumpCount = 0;
		_StarCount = 0;

		//////////////////////////////////////////////
		//
		//  몬스터와 충돌 시 깜박깜박 거리는 것을 처리
		//
		//////////////////////////////////////////////
		_skinRenderer = GetComponentsInChildren<SkinnedMeshRenderer>();
		// Renderers are gathered once so that Flicker can tint every part.
		_myBoxCollider = GetComponent<BoxCollider>();
		// Saved here so the coroutines that enlarge the collider can restore its original size.
		_vBoxSize = _myBoxCollider.size;
		_bDamageMujuk = false;

		//////////////////////////////////////////////
		//
		//  평가에 따른 스킬, 이펙트 초기화 및 오브젝트 생성
		//
		//////////////////////////////////////////////
		GameObject instant;
		// Each effect prefab is instantiated as a child and its field is replaced by the instance,
		// so the later FindChild calls play particles on the object that follows the player.
		instant = (UnityEngine.Object.Instantiate(CoinHitEffect) as GameObject);
		instant.transform.parent = transform;
		CoinHitEffect = instant;
		CoinHitEffect.transform.FindChild("Coin_Stars").particleSystem.Stop();

		instant = (UnityEngine.Object.Instantiate(HealthPotionEffect) as GameObject);
		instant.transform.parent = transform;
		HealthPotionEffect = instant;
		HealthPotionEffect.transform.FindChild("HealthPotion_Stars").particleSystem.Stop();

		instant = (UnityEngine.Object.Instantiate(_EffectAlphabet) as GameObject);
		instant.transform.parent = transform;
		_EffectAlphabet = instant;
		_EffectAlphabet.transform.FindChild("Flash").particleSystem.Stop();

		_Shield.SetActive(false);

		// The pet row comes from the table by pet index; its level is filled below.
		pPetInfo = GameDefine.dicPetInfo[(int)petEnum];
		// The saved pet string holds one digit per pet at the pet's index. For example, with
		// "0312" and petEnum 2, the character '1' gives level 1.
		string spet = ObscuredPrefs.GetString("MyPets");
		int nPet = int.Parse(spet.Substring((int)petEnum, 1));
		pPetInfo.nLevel = nPet;

		//////////////////////////////////////////////
		//
		//  보여주기 플레이, 장수풀, GP에서  체력 감소양 초기화
		//
		//////////////////////////////////////////////
		if (GameDefine.bISNonStopMode == true)
		{
			// Non-stop mode drains twice as fast, 1.0 HP per second instead of 0.5.
			fHP_decrement = 1.0f;
		}
		else
		{
			fHP_decrement = 0.5f;
		}
		
		//////////////////////////////////////////////
		//
		//  이 코드에서만 콤보, 점프, 별아이템 개수에 따른 보상 설정
		//
		//////////////////////////////////////////////
		if (manager.figureInfo.byPassiveA == 14)
		{
			// Passives 14, 15 and 29 all store a table value as the number of combo hits needed
			// for a reward, and start the countdown full.
			_SkillCont = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel - 1];
			_nSkillCombo = _SkillCont;
		}
		else if (manager.figureInfo.byPassiveA == 15)
		{
			_SkillCont = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel - 1];
			_nSkillCombo = _SkillCont;
		}
		else if (manager.figureInfo.byPassiveA == 29)
		{
			_SkillCont = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel - 1];
			_nSkillCombo = _SkillCont;
		}
		else if (manager.figureInfo.byPassiveA == 6)
		{
			// Passive 6 stores how many zero-health recoveries are allowed.
			_Recovercont = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel - 1];
		}
	
		//////////////////////////////////////////////
		//
		//  펫도 마찬가지...
		//
		//////////////////////////////////////////////
		if (pPetInfo.Passive == (int)PET_PASSIVE.PET_REVIVAL ||
			pPetInfo.Passive == (int)PET_PASSIVE.GODDAUEL_REVIVAL)
		{
			// A revival pet allows one fall revival, replacing any count set by passive 6.
			_Recovercont = 1;
		}
		else if (pPetInfo.Passive == (int)PET_PASSIVE.PET_MUJUK)
		{
			// PET_MUJUK reads its recovery count from the pet passive table at the pet's level.
			_Recovercont = (int)GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel - 1];
		}
	}
	
	//////////////////////////////////////////////
	//
	//  복구 실행 후 처리
	//
	//////////////////////////////////////////////
	void Recover()
	{
		// Clears the recover flag, which lets gravity and fall checks resume.
		_bRecover = false;
	}

	IEnumerator revival(float duration)
	{
		// Places the pet at a fixed offset and plays its skill animation while the player is
		// brought back.
		petObj.transform.localPosition = new Vector3(-0.114f, 1.439f, 0);
		petObj.GetComponent<Animator>().SetTrigger("Skill");

		_animator.SetTrigger("Revival");

		runSmoke.SetActive(false);

		// iTween moves the player along two points over 2 s. This works because _bRecover pauses
		// this controller's own gravity step.
		Hashtable ht = new Hashtable();
		Vector3[] pPoint = new Vector3[2];
		pPoint[0] = new Vector3(-0.1f, 0.5f, 0);
		pPoint[1] = new Vector3(-0.1f, 1, 0);

		ht.Add("path", pPoint);
		ht.Add("time", 2f);
		ht.Add("easeType", "easeOutQuad");

		iTween.MoveTo(gameObject, ht);

		// A small upward speed and a gravity of 50 soften the fall once movement resumes. Gravity
		// stays at 50 until the next grounded jump.
		_amountToMove.y = 0.5f;
		// Gravity is halved from the usual 100.
		gravity = 50;

		_Shield.SetActive(true);

		// After duration seconds, gravity and fall checks resume; the shield then stays up one
		// more second.
		yield return new WaitForSeconds(duration);
		_bRecover = false;
		
		petObj.transform.localPosition = new Vector3(myTrans.localPosition.x + 0.35f, myTrans.localPosition.y + 0.3f, myTrans.localPosition.z);

		// The shield is a visual cue here; the 3 s armor started by Update is what blocks damage.
		yield return new WaitForSeconds(1.0f);
		_Shield.SetActive(false);
	}

	void Update () 
	{
		// During a big dash, jump and attack input are ignored.
		bool ableKey = false;
		
		if (_bBigDash == true)
		{
			ableKey = false;
		}
		else
		{
			ableKey = true;
		}
		
		//////////////////////////////////////////////
		//
		//  버튼을 눌렀을때 점프
		//
		//////////////////////////////////////////////
		if (Input.GetButtonDown("Jump") == true  && ableKey == true)
		{
			// OnJumping decides whether this is a grounded jump or a double jump.
			OnJumping();
		}
		
		//////////////////////////////////////////////
		//
		//  공격버튼 눌렀을때 사운드 출력
		//
		//////////////////////////////////////////////
		if (Input.GetButtonDown("Fire1") == true && ableKey == true)
		{
			// During a long note, Fire1 does nothing here; OnPressConLongAttack handles it
			// instead.
			if (_ingameUI.bIsLongNote == false)
			{
				eval_audio.PlayOneShot(evalSound[0]);
				_bAbleToAttack = true;
				_longAttack = false;
			}
		}

		// The attack fires in the same frame as Fire1 only if the previous window has fully ended,
		// with _attackTimer at exactly 0.
		if (isAttackInput() == true && ableKey == true) 
		{
			OnAttack();
		}
		
		//////////////////////////////////////////////
		//
		//  스테이지가 플레이 중일 때 떨어져서 죽었는지 판별
		//
		//////////////////////////////////////////////
		if (manager.GameState == eGameState.Play)
		{
			// During a revival, a position below -1 is expected and must not count again.
			if (_bRecover != true)
			{
				// Falling below y = -1 counts as falling out of the stage.
				if (myTrans.position.y < -1.0f)
				{
					if (pPetInfo.Passive == (int)PET_PASSIVE.PET_REVIVAL ||
						pPetInfo.Passive == (int)PET_PASSIVE.GODDAUEL_REVIVAL)
					{
						// Each revival uses up one count from _Recovercont. With the count at 0,
						// the fall is fatal.
						if (_Recovercont > 0)
						{
							_Recovercont -= 1;

							// Freezes gravity and fall checks until the revival coroutine clears
							// it.
							_bRecover = true;						// 캐릭터가 떨어짐으로 인한 복구
							StartCoroutine("hideBoxCollider", 3f);	// 복구되었을때 3초간 무적

							if (GameDefine.bISNonStopMode == true)
							{
								manager.GetNonStopManager().StartCoroutine("saveCollider", 5f);
							}

							StartCoroutine("revival", 2.0f);
							// Health gained comes from the pet passive table at the pet's level.
							// It is not capped.
							health += GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel - 1];
						}
						else
						{
							Die();
						}
					}
					else
					{
						Die();	
					}
				}
			}

			//////////////////////////////////////////////
			//
			//  지속적으로 체력이 닳는 부분 -> 평가중에 체력감소, 논스톱 모드의 기본 체력 감소, 장수풀 모드의 기본 체력감소
			//
			//////////////////////////////////////////////
			_healthTime += Time.deltaTime;
			// Drain happens once per accumulated second and pauses during a dash. The timer keeps
			// counting during a dash, so the drain fires on the first frame after the dash ends.
			if (_healthTime >= 1.0f &&
				_bDash == false)
			{
				_healthTime = 0.0f;
				if (_bIsShowtimeScene == true)
				{
					health -= 5.0f;
				}
				else
				{
					//////////////////////////////////////////////
					//
					//  장수풀
                    //
					//////////////////////////////////////////////
					if (manager.figureInfo.byPassiveA == 7 ||
						pPetInfo.Passive == (int)PET_PASSIVE.PET_STURDINESS)
					{
						// A reduction is added up from the character passive 7 and the sturdiness
						// pet, each as a percent of the normal drain.
						float fSubValue = 0.0f;
						if (manager.figureInfo.byPassiveA == 7)
						{
							fSubValue += (fHP_decrement * GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel - 1] * 0.01f);
						}

						if (pPetInfo.Passive == (int)PET_PASSIVE.PET_STURDINESS)
						{
							fSubValue += (fHP_decrement * GameDefine.dicPassiveInfo[(byte)pPetInfo.Passive].fLevelValue[pPetInfo.nLevel - 1] * 0.01f);
						}

						// With a drain of 0.5 and a passive value of 40: fSubValue = 0.5 * 40 *
						// 0.01 = 0.2, so round(0.3 / 0.1) * 0.1 = 0.3 HP per second.
						health -= (Mathf.Round((fHP_decrement - fSubValue) / 0.1f) * 0.1f);
					}
					else
					{
						// With no reducing passive, the full drain applies.
						health -= fHP_decrement;
					}
				}
			}
			
			//////////////////////////////////////////////
			//
			//  체력 감소
			//
			//////////////////////////////////////////////
			_ingameUI.SetHp(health);

			//////////////////////////////////////////////
			//
			//  체력이 0이 되었을 때의 처리들...
			//
			//////////////////////////////////////////////
			if (health <= 0)
			{
				// A recovery resets health to a flat 35 instead of killing the player; otherwise
				// Die runs again on each frame while health stays at or below 0.
				if (manager.figureInfo.byPassiveA == 6 ||
					pPetInfo.Passive == (int)PET_PASSIVE.PET_MUJUK)
				{
					if (_Recovercont > 0)
					{
						_Recovercont -= 1;
						// This is a fixed amount, not a share of _CharMaxHP.
						health = 35.0f;
					}
					else
					{
						Die();
					}
				}
				else
				{
					Die();
				}
			}
		}

		//////////////////////////////////////////////
		//
		//  공격 타이머 처리 -- 시간이 지나면 공격 판정 해제
		//
		//////////////////////////////////////////////
		if(_longAttack == false)
		{
			// The countdown only runs while a window is open; a held long attack pauses it.
			if (_attackTimer > 0.0f)
			{
				_attackTimer -= Time.deltaTime;
				if (_attackTimer <= 0.0f)
				{
					_attackTimer = 0.0f;
					// In big-character mode, the window always closes here. It counts as a miss
					// unless at least one hit was recorded in _byBigCount.
					if (_bBigCharacter == true)
					{
						_attackCollider.SetPowered(false);
						ResetAttack();

						// A missed big attack resets the combo, costs 3 HP through ResetCount, and
						// then loses 10 more through TakeDamage, unless a TakeDamage guard
						// applies.
						if (_byBigCount < 1)
						{
							ResetCount();
							TakeDamage(_AttackAndMiss, false);
						}

						// Cleared so each window is judged on its own hits.
						_byBigCount = 0;
					}
					else if (_attackCollider.GetPowered() == true)
					{
						_attackCollider.SetPowered(false);
						// A normal window that ends with the collider still powered counts as a
						// whiff. ResetAttack must run before ResetCount, because ResetCount zeroes
						// _attackCount and the wrong animator bool would be cleared.
						if (_bArmor == false)
						{
							ResetAttack();
							ResetCount();
						}
					}
				}
			}
		}

		//////////////////////////////////////////////
		//
		//  캐릭터의 점프 -- 상황에 따른 분류 
		//
		//////////////////////////////////////////////
		if (_playerPhysics.grounded)
		{
			// Zeroed on the ground, then the gravity step below pulls it slightly negative so
			// PlayerPhysics keeps the player pressed to the ground.
			_amountToMove.y = 0;
			runSmoke.SetActive(true);

			if (_jumping == true)
			{
				// Landing clears the hover timers and jump flags, so the next grounded jump starts
				// fresh.
				_jumpTime = 0.0f;
				_jumpDeleayTime = 0.0f;
				
				_jumping = false;
				_isDoubleJump = false;

				_animator.SetBool("Jumping", false);
				_animator.SetBool("JumpAttack", false);
			}

		}
		else if(_jumpAttack == true)
		{
			// Phase 0: the player rises normally for _jumpTime, which is 0.07 s after each jump.
			if (_jumpTime > 0.0f)
			{	
				_jumpTime -= Time.deltaTime;
			}
			else if(_levitationCount == 0)
			{
				// When the rise ends, a hover delay starts and the phase moves to 1.
				_jumpTime = 0.0f;

				// EXTREEME stages hover for 0.2 s; other stages hover for 0.225 s.
				if ((int)GameDefine.nCurStageLevel == GameDefine.eStageLevel.EXTREEME)
				{
					_jumpDeleayTime = 0.2f;
				}
				else
				{
					_jumpDeleayTime = 0.225f;
				}

				_levitationCount++;
			}

			if(_levitationCount == 1)
			{
				// Phase 1 runs in the same frame the delay was set. While it is positive, gravity
				// and movement are skipped, so the player hangs in the air.
				if (_jumpDeleayTime > 0.0f)
				{
					_jumpDeleayTime -= Time.deltaTime;
				}
				else
				{
					// The hover ends and the delay returns to 0. A frame where it dropped below
					// zero also skips movement, because the check below needs exactly 0.
					_jumpAttack = false;
					_jumpDeleayTime = 0.0f;
					_levitationCount = 0;
				}
			}
		}

		//////////////////////////////////////////////
		//
		//  플레이어 점프 처리
		//
		//////////////////////////////////////////////
		if (_bRecover == false && _jumpDeleayTime == 0.0f)
		{
			// Gravity lowers the vertical speed each frame. With gravity 100 and a jump speed of
			// 12, the upward speed is used up in about 0.12 s of falling time.
			_amountToMove.y -= gravity * Time.deltaTime;
			_playerPhysics.Move(_amountToMove * Time.deltaTime, 0);
		}
	}

	void FixedUpdate()
	{
		//////////////////////////////////////////////
		//
		//  보스 죽고난 후 플레이어의 충돌처리 없음으로 변경
		//
		//////////////////////////////////////////////
		if (GameDefine.bBoss == true && GameDefine.bBossDie == true)
		{
			// With the boss dead, the player's collider stays off so nothing else can touch the
			// player.
			_myBoxCollider.enabled = false;
		}
	}
	
	//////////////////////////////////////////////
	//
	//  버튼 입력
	//
	//////////////////////////////////////////////
	bool isAttackInput() 
	{
		bool ret = false;
		// All three must hold: a press was armed, the previous window fully expired to exactly 0,
		// and the player is alive.
		if (_bAbleToAttack == true && _attackTimer == 0.0f && GameDefine.bPlayerDie == false)
		{
			ret = true;
		}
		return ret;
	}

	//////////////////////////////////////////////
	//
	//  공격 타이머 관련
	//
	//////////////////////////////////////////////
	public float GetAttackTimer ()
	{
		// Returns the time elapsed in the current window. With 0.07 left it returns 0.03. When no
		// window is open the timer is 0, so it returns the full 0.1.
		return ATTACK_TIME - _attackTimer;
	}

	//////////////////////////////////////////////
	//
	//  콤보 카운트 증가
	//
	//////////////////////////////////////////////
	public void SetCountPlus()
	{
		// Cycles 0, 1, 2, 3, 0; the step after 3 wraps to 0.
		++_attackCount;
		if (_attackCount > 3)
		{
			_attackCount = 0;
		}

		//////////////////////////////////////////////
		//
		//  평가 관련 주인장 패시브
		//
		//////////////////////////////////////////////
		GameDefine.nComboCount += 1;
		// The skill countdown drops on every hit, whichever passive the character has.
		_nSkillCombo -= 1;
		if (manager.figureInfo.byPassiveA == 14 && _nSkillCombo <= 0)
		{
			// Passive 14: +5 HP each time the countdown reaches 0. For example, with _SkillCont
			// 20, every 20th uninterrupted hit heals.
			health += 5.0f;
			_ingameUI.SetHp(health);
			_ingameUI.ShowSkillEffect(string.Format("+ {0} HP", 5));
			_nSkillCombo = _SkillCont;

			if (_EffectSkill != null)
			{
				_EffectSkill.SetActive(true);
			}
		}
		else if (manager.figureInfo.byPassiveA == 15 && _nSkillCombo <= 0)
		{
			// Passive 15 pays 500 coins through CoinAdd, which may add the showtime coin passive
			// on top.
			CoinAdd(500);

			_ingameUI.ShowSkillEffect(string.Format("+ {0} COIN", 500));
			_nSkillCombo = _SkillCont;
		}

		//////////////////////////////////////////////
		//
		//  최대 콤보 개수 계산하여 콤보 이펙트 뿌리기
		//
		//////////////////////////////////////////////
		if (GameDefine.nComboCount > GameDefine.nMaxComboCount)
		{
			// Keeps the highest combo reached in the run.
			GameDefine.nMaxComboCount = GameDefine.nComboCount;
		}

		// The hit counter is updated before the showtime early return, so ShowTime still shows
		// combos but plays no voice lines.
		_ingameUI._gameHit.SetHit((int)GameDefine.nComboCount);
	
		//////////////////////////////////////////////
		//
		//  보여주기 플레이에서는 소리 끝
		//
		//////////////////////////////////////////////
		if (GameDefine.bShowTime == true)
		{
			// Voice lines are skipped when bShowTime is set.
			return;
		}

		// The combo is at least 1 here, so 100, 200 and so on play CRAZY. Other multiples of 30,
		// such as 30, 60, 90 and 120, play a random line; 300 plays CRAZY.
		if ((int)GameDefine.nComboCount % 100 == 0)
		{
			SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.CRAZY);
		}
		else if ((int)GameDefine.nComboCount % 30 == 0)
		{
			// Random.Range with integers excludes the upper bound, so 0 to 7 pick one of the eight
			// lines with equal chance.
			int nCount = UnityEngine.Random.Range(0, 8);

			if (nCount == 0)
			{
				SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.HITIT);
			}
			else if (nCount == 1)
			{
				SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.WOW);
			}
			else if (nCount == 2)
			{
				SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.YEAH);
			}
			else if (nCount == 3)
			{
				SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.YES_YES_YO);
			}
			else if (nCount == 4)
			{
				SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.YO);
			}
			else if (nCount == 5)
			{
				SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.FV_Yeah);
			}
			else if (nCount == 6)
			{
				SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.PUT_UR_HANS_UP);
			}
			else if (nCount == 7)
			{
				SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.FV_Wow);
			}
		}
	}

	//////////////////////////////////////////////
	//
	//  스킬 콤보 카운트 초기화
	//
	//////////////////////////////////////////////
	public void ResetSkillCombo()
	{
		// Restarts the countdown for the combo reward passives.
		_nSkillCombo = _SkillCont;
	}

	//////////////////////////////////////////////
	//
	//  버튼을 누르고 있는 경우 공격 상태가 확인
	//
	//////////////////////////////////////////////
	public void OnPressConLongAttack ()
	{
		// Powers the collider with no attack timer, so Update leaves it powered until
		// OnReleaseConLongAttack.
		_attackCollider.effect.playNonModeEffect(myTrans.position);			// 공격 사운드 효과 출력
		_longAttack = true;
		_animator.SetBool("LongAttack", _longAttack);
		eval_audio.PlayOneShot (evalSound [0]);								// 평가 사운드 출력
		_attackCollider.SetPowered (true);
	}

	//////////////////////////////////////////////
	//
	//  버튼을 때었을 때 어떻게 처리할지
	//
	//////////////////////////////////////////////
	public void OnReleaseConLongAttack ()
	{
		// Unpowers the collider directly; no timer expiry runs, so releasing a long attack costs
		// no health.
		_longAttack = false;
		_animator.SetBool("LongAttack", false);
		_attackCollider.SetPowered(false);
		_attackCollider.effect.StopNonModeEffect();
	}

	//////////////////////////////////////////////
	//
	//  몬스터에 닿으면 다시 콤보 카운트를 초기화하여야 함
	//
	//////////////////////////////////////////////
	public void ResetCount()
	{
		// A miss: the combo and the skill countdown restart, the attack animation goes back to
		// step 0, and 3 HP is lost.
		GameDefine.nComboCount = 0;
		ResetSkillCombo();

		_attackCount = 0;
		// Fixed penalty per miss, with no defence or armor check.
		health -= 3.0f;
		_ingameUI.SetHp(health);
	}

	////////////////////////////////////////////
	//
    //  플레이어 충돌 처리
	//
    ////////////////////////////////////////////
	void OnTriggerStay(Collider other) 
	{
		//////////////////////////////////////////////
		//
		//  공격 컬라이더가 현재 활성화 중인 경우 동
		//  전 포션,볼트, 폭탄  처리 따로 없음.
		//
		//////////////////////////////////////////////
		if (_attackCollider.GetPowered() == true)
		{
			// While an attack window is powered, every overlap is ignored, including items,
			// enemies touched during a power and incoming bombs.
			return;
		}
	
		// The magnet starts a pull toward the player on any coin item in range. This runs on every
		// physics step the coin stays in the trigger.
		if (_itemMagnet == true && 
			other.CompareTag("Item"))		// 자석아이템으로 동전을 끌어당김
		{
			if (other.GetComponent<Item>().typeItem == Item.TypeItem.Coin)
			{
				other.GetComponent<Item>().StartCoroutine(other.GetComponent<Item>().UseAbsorb(gameObject));
			}
		}

		// Map pieces, the player's own attack collider and untagged objects never count as
		// contacts.
		if ((other.CompareTag("Map") == true ||
			other.CompareTag("AttackCollider") == true ||
			other.CompareTag("Untagged") == true))
		{
			return;
		}
				
		// While big-dashing, dashing or thunderbolting, touching an enemy kills it with a perfect
		// evaluation instead of damaging the player.
		if (_bBigDash == true || 
			_itemThunderBolt == true ||
			_bDash == true)				// 부스터에 닿으면 해당 몬스터를 소멸시킴
		{
			// The evaluation is forced to PERFECT before the enemy handlers run.
			manager.evaluation = EVALUATION.PERFECT;			// 기본평가를 퍼펙트로

			//////////////////////////////////////////////
			//
			//  부스터나 번개에 몬스터가 닳았을 경우
			//
			//////////////////////////////////////////////
			if (other.CompareTag("Enemy") == true)
			{
				//////////////////////////////////////////////
				//
				//    장수풀 보여주기 플레이에는 획득한 점수를 더 붙여줌
				//
				//////////////////////////////////////////////
				SetCountPlus();
				// Each enemy destroyed this way adds 400 score and one combo hit.
				manager.result.score += 400.0f;
				_ingameUI.DrawGainScore(Mathf.FloorToInt(manager.result.score));
				
				if (GameDefine.bBoss == true)
				{
					// In boss stages, the boss handler is used with the piercing count set to 1.
					other.GetComponent<EnemyGroupControl>().byKwanTongCount = 1;
					other.GetComponent<EnemyGroupControl>().OnBossAttackedFromPlayer();
				}
				else
				{
					other.GetComponent<EnemyGroupControl>().OnAttackedFromPlayer();
				}

				GameDefine.CalcStageMissionCondition(MISSION.MISSION_Monster, other.name);
			}
			
			//저장실, 저장소의 톱날과 박스오브젝트에 닿을 때
			if (other.CompareTag("SawBlade") == true || other.CompareTag("Box") == true)
			{
				// Saw blades and boxes are made non-kinematic so physics can move them after the
				// skill hit.
				other.rigidbody.isKinematic = false;
				other.GetComponent<EnemyGroupControl>().OnAttackedFromPlayerSkill(true);
			}
			
			Vector3 effectPos = other.transform.position;
			_attackCollider.effect.playPerfectEffect(effectPos);
		}
		
		// Items only trigger within 0.4 units of the player's centre, even if their collider
		// overlaps sooner, for example from the magnet-enlarged box.
		if (other.CompareTag("Item") && Mathf.Abs(Vector3.Distance(myTrans.position, other.transform.position)) < 0.4f)	// 캐릭터와 충돌한 오브젝트가 아이템이라면
		{
			Item item = other.GetComponent<Item>();
			switch (item.typeItem)
			{
			// Coins add to the coin total through ItemGet, and the HUD shows the new total.
			case Item.TypeItem.Coin:
				playerCoinHit();
				CoinHitEffect.transform.FindChild("Coin_Stars").particleSystem.Play();
				// ItemGet takes the manager by ref.
				other.GetComponent<Item>().ItemGet(0, ref manager);
				_ingameUI.DrawGainGold(Mathf.FloorToInt(GameDefine.nGetGameCoin));
				break;
			case Item.TypeItem.Big:
				playerItemEatSound();
				// Any running big character, big dash or dash is stopped first so the new big dash
				// starts from a known state.
				StopCoroutine();
				StartCoroutine("SetBigDash", 7.5f);
				item.HideObj();
				break;
			case Item.TypeItem.Boom:
				playerItemEatSound();
				EnemyGroupControl enemy = other.GetComponent<EnemyGroupControl>();
				// The bomb item is retagged and detonated through the piercing handler.
				other.tag = "KwanTong";
				enemy.byKwanTongCount = 1;
				enemy.OnAttackedFromPlayerKwanTong();
				playerBombSound();
				break;
			case Item.TypeItem.HealthPotion:
				playerItemEatSound();
				HealthPotionEffect.transform.FindChild("HealthPotion_Stars").particleSystem.Play();
				
				// Passive 27 adds a table percent of the potion. For example, a potion of 20 with
				// a value of 50 gives a 10 bonus, for 30 HP in all.
				if (manager.figureInfo.byPassiveA == 27)
				{
					float fvalue = GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel - 1];
					// The bonus is shown in the HUD below.
					float fsubvalue = item.increaseLife * (fvalue * 0.01f);
					
					health += item.increaseLife + fsubvalue;
					
					_ingameUI.ShowSkillEffect(string.Format(" + {0} BONUS HP", fsubvalue));
				}
				else
				{
					health += item.increaseLife;
				}
				// The potion path is the only one that clamps health to _CharMaxHP.
				if (_CharMaxHP <= health)
				{
					health = _CharMaxHP;
				}
				item.HideObj();
				break;
			case Item.TypeItem.Magnet:
				playerItemEatSound();
				StartCoroutine("SetItemMagnet", 4.0f);
				item.HideObj();
				break;
			case Item.TypeItem.ThunderBolt:
				playerItemEatSound();
				StartCoroutine("SetThunderBolt", 1.5f);
				item.HideObj();
				break;
			case Item.TypeItem.Score:
				playerCoinHit();

				/////////////////////////////////////////////////////////////////
				//
				//  별 아이템 개수 카운트
				//
				/////////////////////////////////////////////////////////////////
				if (item.name.Equals("StarItem") == true || 
					item.name.Equals("obj_common_note") ==true ||
					item.name.Equals("obj_common_star_big") == true)
				{
					// Only these three Score item names count as stars; other Score items only add
					// score.
					_StarCount++;
			
					CoinHitEffect.transform.FindChild("Coin_Stars").particleSystem.Play();
				}

				// Every Score item adds its own scoreAdd and then updates the star mission.
				manager.result.score += item.scoreAdd;
				_ingameUI.DrawGainScore(Mathf.FloorToInt(manager.result.score));
				item.HideObj();
				GameDefine.CalcStageMissionCondition(MISSION.MISSION_Star, null);

				if (manager.figureInfo.byPassiveA == 24)
				{
					_ingameUI.ShowSkillCount(
						string.Format("+ {0} STAR", _StarCount));
					
					// Passive 24: each time the star count reaches the table threshold, 1000 score
					// is added and the count restarts.
					int nCount = (int)(GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel - 1]);
					
					// Equality is checked rather than a greater-or-equal test, so the count resets
					// to 0 exactly on the threshold.
					if (_StarCount == nCount)
					{
						_StarCount = 0;
						manager.result.score += 1000f;
						_ingameUI.DrawGainScore(Mathf.FloorToInt(manager.result.score));
						
						_ingameUI.ShowSkillEffect(
							string.Format("+ {0} SCORE", (int)(1000f)));
					}
				}
				else if (manager.figureInfo.byPassiveA == 25)
				{
					int nCount = (int)(GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel - 1]);
					if (_StarCount == nCount)
					{
						_StarCount = 0;
						// Passive 25 turns a full star count into a 1.5 s thunderbolt instead of
						// score.
						StartCoroutine("SetThunderBolt", 1.5f);
					}
				}
				break;
			case Item.TypeItem.Alphabet:

				//////////////////////////////////////////////
				//
				//  알파벳을 먹었을때 이펙트와 사운드 출력
				//
				//////////////////////////////////////////////
				_EffectAlphabet.transform.FindChild("Flash").particleSystem.Play();
				
				//////////////////////////////////////////////
				//
				//  보여주기 플레이에서 점수를 더 얻는다.
				//
				//////////////////////////////////////////////
				SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.EffectSound_Play_alphabet);
				
				// Alphabet pickups give 20 score while the showtime object exists and 10
				// otherwise, then reveal the letter in the HUD.
				if (GameDefine.goShowTime != null)
				{
					manager.result.score += 20.0f;
				}
				else
				{
					manager.result.score += 10.0f;
				}
			
				_ingameUI.DrawGainScore(Mathf.FloorToInt(manager.result.score));
				_ingameUI.OpenAlphabet(item.name);
				item.HideObj();
				break;
			}
		}
		
		// 플레이어에게 바로 날아오는 폭탄
		if (other.CompareTag("Bomb") == true)
		{
			// A bomb hits as a collision (other = true), so it also triggers the blink, the miss
			// count and a combo break.
			EnemyGroupControl bullet = other.GetComponent<EnemyGroupControl>();
			TakeDamage(bullet.damage, true);
			Vector3 effectPos = other.transform.position;
			_attackCollider.effect.playBombEffect(effectPos);

			// The bomb is pooled or destroyed at once, so it cannot hit again on the next physics
			// step.
			if (GameDefine.bTestPool)
			{
				bullet.PoolObjectHide();
			}
			else
			{
				Destroy(bullet.gameObject);
			}
		}
	}

	//////////////////////////////////////////////
	//
	//  점프, 이펙트 , 착지 등 처리
	//
	//////////////////////////////////////////////
	void playerDamage()
	{
		// Also triggers the camera shake, which TakeDamage has already requested.
		damage_audio.PlayOneShot(damageSound);									// 도트먹는 소리 플레이
		manager.ActiveShake();
	}

	void playerCoinHit()
	{
		coin_audio.PlayOneShot(coinSound);
	}

	void playJumpSound (int index)
	{
		// Index 0 is played for a grounded jump and 1 for a double jump.
		jump_audio.PlayOneShot(jumpSound[index]);
	}

	void PlayLandingSound()
	{
		land_audio.PlayOneShot(landSound);
	}

	void playerBoltSound()
	{
		bolt_audio.PlayOneShot(boltSound);
	}

	void playerBombSound()
	{
		bomb_audio.PlayOneShot(bombSound);
	}

	void playerItemEatSound()
	{
		// Chooses one of the first two eat sounds with equal chance.
		int nCount = UnityEngine.Random.Range(0, 2);
		if (nCount == 0)
		{
			itemEat_audio.PlayOneShot(itemEatSound[0]);
		}
		else
		{
			itemEat_audio.PlayOneShot(itemEatSound[1]);
		}
	}

	void playerBigDashSound()
	{
		bigDash_audio.PlayOneShot(bigDashSound);
	}

	void stopBigDashSound()
	{
		bigDash_audio.Stop();
	}
	
	// 빅캐릭터 모드 사운드
	void playerBigSound()
	{
		big_audio.PlayOneShot(bigSound);
	}
	
	// 대시 모드 사운드
	void playerDashSound()
	{
		dash_audio.PlayOneShot(dashSound);
	}

	//////////////////////////////////////////////
	//
	//  현재 콤보 단계의 공격 모션을 초기화한다.
	//
	//////////////////////////////////////////////
	public void ResetAttack()
	{
		// Clears the animator bool for the current _attackCount only, so it must run before
		// _attackCount changes.
		_sb.Remove(0, _sb.Length);											// 콤보 배열 초기화
		_sb.AppendFormat("{0}{1}", "Attack", _attackCount);
		_animator.SetBool(_sb.ToString(), false);						// 모션 초기화
	}

	//////////////////////////////////////////////
	//
	//  공격 타이머 초기화
	//
	//////////////////////////////////////////////
	public void ResetAttackTimer()
	{
		// Lets isAttackInput accept a new attack right away.
		_attackTimer = 0.0f;
	}

	//////////////////////////////////////////////
	//
	//  롱노트시 공격 타이머 초기화 (현재 무의미함)
	//
	//////////////////////////////////////////////
	public void ResetLongAttackTimer()
	{
	}

	//////////////////////////////////////////////
	//
	//  애니메이션 루트 모션 적용 여부
	//
	//////////////////////////////////////////////
	public void SetApplyRootMotion(bool bApply)
	{
		// Passes the flag straight to the animator's root motion setting.
		_animator.applyRootMotion = bApply;
	}
	
	//////////////////////////////////////////////
	//
	//  코인 획득 시 주인장 패시브에 따른 추가로 얻는
    //  퐁퐁! 코인을 처리
	//
	//////////////////////////////////////////////
	public void CoinAdd(int scoreAdd)
	{
		// Extra coins only apply when bShowTime is set and the character has passive 3. For
		// example, scoreAdd 500 plus a table value of 50 adds 550.
		int addCoin = 0;
		//////////////////////////////////////////////
		//
		//  코인 추가 획득 패시브
		//
		//////////////////////////////////////////////
		if (GameDefine.bShowTime == true)
		{
			// The bonus is read from the passive table at the character level.
			if (manager.figureInfo.byPassiveA == 3)
			{ 
				addCoin = (int)GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel - 1];
				_ingameUI.ShowSkillEffect(string.Format("+ {0} Coin", addCoin));
			}
		}

		//////////////////////////////////////////////
		//
		//  주인장 패시브에 따른 주인장 코인 처리
		//
		//////////////////////////////////////////////
		GameDefine.nGetGameCoin += (scoreAdd + addCoin);
		// The HUD is updated with the new coin total.
		_ingameUI.DrawGainGold(Mathf.FloorToInt(GameDefine.nGetGameCoin));
	}

	//////////////////////////////////////////////
	//
	//  점프 
	//
	//////////////////////////////////////////////
	public void OnJumping()
	{
		//////////////////////////////////////////////
		//
		//  체력이 없는 경우는 처리를 하지 않는다.
		//
		//////////////////////////////////////////////
		if (GameDefine.bPlayerDie == true)
		{
			// A dead player cannot jump.
			return;
		}

		//////////////////////////////////////////////
		//
		//  바닥에 걸려있는 경우
		//
		//////////////////////////////////////////////
		if (_playerPhysics.grounded == true)
		{
			// A grounded jump sets the launch speed to 12, gravity to 100, and a 0.07 s rise
			// before the hover.
			_jumpAttack = true;
			
			// This also restores gravity after a revival had lowered it to 50.
			gravity = 100;
			jumpHeight = 12f;
			// This is phase 0 of the hover sequence in Update.
			_jumpTime = 0.07f;
			playJumpSound(0);
			runSmoke.SetActive(false);

			_jumping = true;
			_isDoubleJump = true;
			
			//jump = 1/2gt^2(자유낙하)
			_playerPhysics.grounded = false;
			// The speed set here is used by Update's gravity step.
			_amountToMove.y = jumpHeight;
			_animator.SetBool("Jumping", true);

			//////////////////////////////////////////////
			//
			//  점프 관련 주인장 패시브
			//
			//////////////////////////////////////////////
			_JumpCount++;
			// Only grounded jumps count toward the jump passives.
			if (manager.figureInfo.byPassiveA == 23)
			{
				_ingameUI.ShowSkillCount(
					string.Format("+ {0} Jump", _JumpCount));
				
				int nCount = (int)(GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel - 1]);
				// Passive 23 heals 5 HP each time the jump count reaches the table threshold.
				if (_JumpCount == nCount)
				{
					_JumpCount = 0;
					health += 5;
					_ingameUI.SetHp(health);
					_ingameUI.ShowSkillEffect(string.Format("+ {0} Hp", 5));

					if (_EffectSkill != null)
					{
						_EffectSkill.SetActive(true);
					}
				}
			}
			else if (manager.figureInfo.byPassiveA == 22)
			{
				_ingameUI.ShowSkillCount(
					string.Format("+ {0} Jump", _JumpCount));
				
				int nCount = (int)(GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel - 1]);
				// Passive 22 raises the shield at the threshold.
				if (_JumpCount == nCount)
				{
					_JumpCount = 0;
					SetShieldActive();
				}
			}
			else if (manager.figureInfo.byPassiveA == 32)
			{
				_ingameUI.ShowSkillCount(
					string.Format("+ {0} Jump", _JumpCount));

				int nCount = (int)(GameDefine.dicPassiveInfo[manager.figureInfo.byPassiveA].fLevelValue[manager.figureInfo.byLevel - 1]);
				if (_JumpCount == nCount)
				{
					_JumpCount = 0;
					// Passive 32 starts a 4 s dash at the threshold, which makes the player
					// invulnerable and speeds up the game.
					_animator.SetTrigger("Fly");
					// Started by string name, so StopCoroutine("SetDash") can end it.
					StartCoroutine("SetDash", 4.0f);

					if (_EffectSkill != null)
					{
						_EffectSkill.SetActive(true);
					}
				}
			}
		}

		//////////////////////////////////////////////
		//
		//  이건 공중에 떠 있는 경우
		//
		//////////////////////////////////////////////
		else if (_isDoubleJump == true)
		{
			// A double jump restarts the hover sequence from phase 0, so the player hovers again
			// after it.
			_jumpAttack = true;
			// Both hover timers restart here.
			_levitationCount = 0;
			_jumpTime = 0.07f;
			_jumpDeleayTime = 0.0f;
			_isDoubleJump = false;

			playJumpSound(1);
			_animator.SetTrigger("DoubleJump");				
			// The double jump uses 80 percent of jumpHeight, which is 9.6 after a normal grounded
			// jump.
			_amountToMove.y = jumpHeight * 0.8f;
		}
	}

	//////////////////////////////////////////////
	//
	//  공격 관련
	//
	//////////////////////////////////////////////
	void OnAttack()
	{
		// Uses up the armed press so holding the button cannot repeat the attack.
		_bAbleToAttack = false;
		_longAttack = false;

		if (_jumping == true)
		{
			_animator.SetBool("Jumping", false);
			_animator.SetTrigger("JumpAttack");	
		}
		else
		{
			// Even combo steps play the left motion and odd steps play the right. For example,
			// step 2 plays "Attack2" on the left.
			if (_attackCount % 2 == 0)
			{
				attack_motion = ATTACK_MOTION.LEFT;
			}
			else
			{
				attack_motion = ATTACK_MOTION.RIGHT;
			}
			_sb.Remove(0, _sb.Length);
			_sb.AppendFormat("{0}{1}", "Attack", _attackCount);
			
			_animator.SetBool(_sb.ToString(), true);						// 공격 모션 실행
		}
		// Opens the 0.1 s window. Update closes it and treats a still-powered collider as a miss.
		_attackTimer = ATTACK_TIME;
		// The collider is powered for the window even during a jump attack.
		_attackCollider.SetPowered (true);
	}

	//////////////////////////////////////////////
	//
	//  보여주기 플레이에 사용하는 버튼 입력 처리
	//
	//////////////////////////////////////////////
	public void OnBtnControllerAttack()
	{
		// Input is blocked while the fire skill effect is showing.
		if (_attackCollider.effect.fxFireSkillEffect.activeInHierarchy == true)
		{
			return;
		}

		eval_audio.PlayOneShot(evalSound[0]);
		_bAbleToAttack = true;
	}

	//////////////////////////////////////////////
	//
	//  일정 시간 동안 몬스터 데미지 무시
	//
	//////////////////////////////////////////////
	IEnumerator hideBoxCollider(float time)
	{
		// Sets the _bArmor flag that TakeDamage checks; the collider itself stays on.
		_bArmor = true;
		yield return new WaitForSeconds(time);
		
		_bArmor = false;
		yield return null;
	}

	//////////////////////////////////////////////
	//
	//  관통 판정 실행
	//
	//////////////////////////////////////////////
	IEnumerator SetKwanTong(float duration)
	{
		// Piercing lasts for the given duration; afterwards the global skill-in-use flag is
		// cleared.
		_bPiercing = true;
		yield return new WaitForSeconds(duration);
		
		_bPiercing = false;
		// Clearing this flag allows another skill to be used.
		GameDefine.bSkillUseComplete = false;
		yield return null;
	}

	//////////////////////////////////////////////
	//
	//  빅대시 실행
	//
	//////////////////////////////////////////////
	IEnumerator SetBigDash(float duration)
	{
		// Update blocks jump and attack input while this flag is set.
		_bBigDash = true;
		_animator.SetTrigger("Big");
		_attackCollider.effect.playDashCharcter(new Vector3(-6.550046f, 0.6666636f, 0.0f));

		Vector3 tempSize = _vBoxSize;
		playerBigDashSound();
		// The player's box is set to a fixed size for the dash; the size saved in Start is
		// restored at the end.
		GetComponent<BoxCollider>().size = new Vector3(1, 1, 0.5f);
		// Each scale phase takes about 0.3 s: t advances by deltaTime / 0.3 per frame.
		float ftime = 0.3f;
		float t = 0.0f;
		
		// 커지는 것
		for (t = 0.0f; t < 1.0f; t += (Time.deltaTime / ftime))
		{
			transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 3.0f, t);
			yield return 0;
		}
		
		// The loop stops just before t reaches 1, so the scale is set exactly to 3.
		if (transform.localScale != Vector3.one * 3.0f)
		{
			transform.localScale = Vector3.one * 3.0f;
		}

		// This wait uses scaled time.
		yield return new WaitForSeconds(duration);
		
		// 작아지는 것
		for (t = 0.0f; t < 1.0f; t += (Time.deltaTime / ftime))
		{
			transform.localScale = Vector3.Lerp(Vector3.one * 3.0f, Vector3.one, t);
			yield return 0;
		}
		
		if (transform.localScale != Vector3.one)
		{
			transform.localScale = Vector3.one;
		}

		// The collider keeps the dash size for another 0.3 s after shrinking.
		yield return new WaitForSeconds(ftime);
		// The box size goes back to its Start value.
		GetComponent<BoxCollider>().size = tempSize;
		_attackCollider.effect.StopDash();
		_bBigDash = false;
		GameDefine.bSkillUseComplete = false;
		StopCoroutine("SetBigDash");
		yield return null;
	}

	IEnumerator EvalRange(float ftime)
	{
		// Sets the manager's evaluation range for ftime seconds, then clears it and frees the
		// skill flag.
		manager.evalRange = 0.01f;
		yield return new WaitForSeconds(ftime);
		manager.evalRange = 0.0f;

		GameDefine.bSkillUseComplete = false;
		yield return null;
		StopCoroutine("EvalRange");
	}

	IEnumerator EvalPlusPoint()
	{
		// Sets the manager's evaluation bonus to 1.3 for 10 seconds, then back to 1.0.
		manager.eval_plus_point = 1.3f;
		yield return new WaitForSeconds(10.0f);
		manager.eval_plus_point = 1.0f;

		GameDefine.bSkillUseComplete = false;
		yield return null;
		StopCoroutine("EvalRange");
	}

	IEnumerator SetDash(float time)
	{
		// Invulnerability and enemy destruction start here; the per-second health drain also
		// stops.
		_bDash = true;
		playerDashSound();
		// Speeds the game up by 30 percent and matches the music pitch. WaitForSeconds uses scaled
		// time, so time 4 lasts about 4 / 1.3 ≈ 3.1 real seconds.
		Time.timeScale = 1.3f;
		Camera.main.GetComponent<AudioSource>().pitch = Time.timeScale;
		StartCoroutine("SetPlusPoint");
		_attackCollider.effect.playDashCharcter(new Vector3(-6.550046f, 0.6666636f, 0.0f));

		// This wait runs at the faster time scale.
		yield return new WaitForSeconds(time);
		// One second of armor covers the return to normal speed.
		StartCoroutine("hideBoxCollider", 1f);
		Time.timeScale = 1.0f;
		Camera.main.GetComponent<AudioSource>().pitch = Time.timeScale;
		_attackCollider.effect.StopDash();
		StopCoroutine("SetPlusPoint");
		// _bDash stays true for one more second after the speed returns to normal.
		yield return new WaitForSeconds(1.0f);
		_bDash = false;
		
		GameDefine.bSkillUseComplete = false;
		StopCoroutine("SetDash");
		yield return null;
	}

	IEnumerator SetPlusPoint()
	{
		// Adds 100 score once when started.
		manager.result.score += 100.0f;
		yield return new WaitForSeconds(0.13f);

		GameDefine.bSkillUseComplete = false;
		yield return null;
		StopCoroutine("SetPlusPoint");
	}

	//////////////////////////////////////////////
	//
	//  BigCharacter
	//
	//////////////////////////////////////////////
	IEnumerator SetBigCharacter(float duration)
	{
		// Attacks judge hits through _byBigCount while this is set, and TakeDamage takes 70
		// percent damage.
		_bBigCharacter = true;
		float ftime = 0.3f;
		float t = 0.0f;
		BoxCollider collider = _attackCollider.collider;
		// The attack collider is enlarged while big; the end of this coroutine and StopCoroutine()
		// both reset it to (1, 1.2, 1).
		collider.size = new Vector3(1, 1.8f, 1);
		playerBigSound();

		_animator.SetTrigger("Big");

		_attackCollider.effect.playBigCharcter(Vector3.zero);
	
		// 커지는 것
		for (t = 0.0f; t < 1.0f; t += (Time.deltaTime / ftime))
		{
			transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 3.0f, t);
			yield return 0;
		}
		
		if (transform.localScale != Vector3.one * 3.0f)
		{
			transform.localScale = Vector3.one * 3.0f;
		}
	
	
		// The big state lasts for duration seconds, plus the 0.3 s grow and shrink phases.
		yield return new WaitForSeconds(duration);
		
		// 작아지는 것
		for (t = 0.0f; t < 1.0f; t += (Time.deltaTime / ftime))
		{
			transform.localScale = Vector3.Lerp(Vector3.one * 3.0f, Vector3.one, t);
			yield return 0;
		}

		if (transform.localScale != Vector3.one)
		{
			transform.localScale = Vector3.one;
		}
		
		// 먼저 리셋시킴
		collider.size = new Vector3(1, 1.2f, 1);
		// 후에 안에 있는 변수를 리셋
		_bBigCharacter = false;
		GameDefine.bSkillUseComplete = false;
		StopCoroutine("SetBigCharacter");
		
		yield return null;
	}

	//////////////////////////////////////////////
	//
	//  아이템 획득
	//
	//////////////////////////////////////////////
	IEnumerator SetItemMagnet(float duration)
	{
		// OnTriggerStay pulls coins toward the player while this flag is set.
		_itemMagnet = true;
		Vector3 tempSize = _vBoxSize;
		// Enlarges the trigger box to catch more coins, then restores the size saved in Start.
		GetComponent<BoxCollider>().size = new Vector3(1, 1, 0.5f);
		
		yield return new WaitForSeconds(duration);

		GetComponent<BoxCollider>().size = tempSize;
		_itemMagnet = false;
		yield return null;
		StopCoroutine("SetItemMagnet");
	}
	
	IEnumerator SetThunderBolt(float duration)
	{
		// While set, TakeDamage ignores hits and OnTriggerStay destroys touched enemies.
		_itemThunderBolt = true;
		manager.ActiveShake();
		playerBoltSound();

		Vector3 tempSize = _vBoxSize;

		_attackCollider.effect.playThunderBoltCharcter(new Vector3(-0.6f,0.72f,0.0f));

		// The box is enlarged the same way as for the magnet and restored after the duration.
		_myBoxCollider.size = new Vector3(1, 1, 0.5f);
		
		yield return new WaitForSeconds(duration);
		_myBoxCollider.size = tempSize;
		_itemThunderBolt = false;
		
		_attackCollider.effect.StopThunderBolt();
		yield return null;
		StopCoroutine("SetThunderBolt");
	}

	//////////////////////////////////////////////
	//
	//  실행 중인 스킬 코루틴 중지
	//
	//////////////////////////////////////////////
	void StopCoroutine()
	{
		// BigCharacter 중지
		if (_bBigCharacter == true)
		{
			// Stopping the coroutine skips its end steps, so the collider size and flag are reset
			// here directly.
			StopCoroutine("SetBigCharacter");
			_attackCollider.collider.size = new Vector3(1, 1.2f, 1);
			_bBigCharacter = false;
		}

		// Big Dash 중지
		if (_bBigDash == true)
		{
			stopBigDashSound();
			// Stops the big-dash sound and coroutine.
			StopCoroutine("SetBigDash");
		}
		
		// Dash 중지
		if (_bDash == true)
		{
			// The time scale and music pitch are restored and the flag cleared, since the
			// coroutine's end steps will not run.
			StopCoroutine("SetDash");
			Time.timeScale = 1.0f;
			Camera.main.GetComponent<AudioSource>().pitch = Time.timeScale;
			_bDash = false;
		}
	}

	//////////////////////////////////////////////
	//
	//  몬스터 충돌시 깜박임 처리
	//
	//////////////////////////////////////////////
	IEnumerator Flicker()										// 무적 모드 처리후 다시 되돌림
	{
		// Gives one second of damage immunity with a blinking tint, then restores the colors.
		int i = 0;
		_bDamageMujuk = true;									// 대미지 무적 완료시 false로 전환
		// The original colors are saved first so they can be restored after the blink.
		Color[] originalColors = new Color[_skinRenderer.Length];			// 원래 색상 보관
		for (i = 0; i < _skinRenderer.Length; ++i)
		{
			originalColors[i] = _skinRenderer[i].material.color;
		}

		// The two tints alternate every 0.05 s.
		Color redColor = new Color32(182, 63, 63, 255);	// 무적모드시 붉은 색상
		Color whiteColor = new Color32(171,171,171,255);		// 무적모드시 화이트 색상

		// Ten cycles of 0.1 s make one second of blinking.
		for (var n=0;n<10;n++)									// 10회 깜박임
		{
			for (i = 0; i < _skinRenderer.Length; ++i)
			{
				_skinRenderer[i].material.color = whiteColor;
			}
			
			yield return new WaitForSeconds(0.05f);
			for (i = 0; i < _skinRenderer.Length; ++i)
			{
				_skinRenderer[i].material.color = redColor;
			}

			yield return new WaitForSeconds(0.05f);
		}

		// Immunity ends before the colors are restored; both happen in the same frame.
		_bDamageMujuk = false;
		for (i = 0; i < _skinRenderer.Length; ++i)
		{
			_skinRenderer[i].material.color = originalColors[i];		// 원래 색상 되돌림
		}
	}

	public void SetShieldActive()
	{
		// Activates the shield if it is not already active; TakeDamage later uses it up to absorb
		// one hit.
		if (_Shield.activeInHierarchy == false)
		{
			_Shield.SetActive(true);
		}
	}
}
