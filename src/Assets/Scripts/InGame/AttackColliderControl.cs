/*
 * Resolves what the player's attack trigger does to whatever it overlaps. While powered,
 * OnTriggerStay picks a result from the other collider's tag and the player's state: boss stage,
 * long attack, big character, KwanTong flags and the passive id in gameManager.figureInfo. It
 * damages the EnemyGroupControl, removes boxes, explodes bombs against the player, heals, or adds
 * coins and score. SetPowered switches the BoxCollider and _powered together. A normal-size short
 * attack switches itself off at a contact reaching the boss or stage branch. Long attacks and the
 * big character stay powered and can hit again on later physics steps.
 */
using UnityEngine;

public class AttackColliderControl : MonoBehaviour
{
	public PlayerController player;
	public GameManager gameManager;
	/// <summary>
	/// The trigger this script powers; SetPowered keeps its enabled state equal to _powered.
	/// </summary>
	public BoxCollider collider;
	/// <summary>
	/// Start overwrites any assigned value with the Effect on the Effect-tagged object.
	/// </summary>
	public Effect effect;
	private Transform ColliderTransform;
	private bool _powered;
	
	public bool GetPowered ()
	{
		return _powered;
	}
	
	void Start ()
	{
		// The hitbox starts unpowered, so nothing registers until another component calls
		// SetPowered(true); gameManager is taken from the main camera only when unassigned.
		GameObject eff = GameObject.FindGameObjectWithTag("Effect");
		effect = eff.GetComponent<Effect>();
		
		SetPowered(false);
		
		if (!gameManager)
		{
			gameManager = (GameManager)Camera.main.GetComponent(typeof(GameManager));
		}
		
		ColliderTransform = transform;
	}
	
	void OnTriggerStay (Collider other)
	{
		// Nothing below runs unless SetPowered(true) was the last call.
		if (!_powered)
		{
			return;
		}
		
		// On a boss stage, contacts are ignored once the boss is dead.
		if (GameDefine.bBoss)
		{
			if (GameDefine.bBossDie)
			{
				return;
			}
		}
		
		// The big character hits every tag except Map and Untagged, so Brick and Item pass too; a
		// normal-size player hits only Enemy, Box, Bomb and SawBlade.
		if (player.GetBigCharacter())
		{
			if (other.CompareTag("Map"))
			{
				return;
			}
			
			if (other.CompareTag("Untagged"))
			{
				return;
			}
		}
		else
		{
			if (other.CompareTag("Enemy") == false &&
			    other.CompareTag("Box") == false &&
			    other.CompareTag("Bomb") == false &&
			    other.CompareTag("SawBlade") == false)
			{
				return;
			}
		}
		
		// Every accepted collider is expected to carry EnemyGroupControl. Its position is read
		// here, before the branches below can hide or destroy it, and is used for the hit effect
		// at the end.
		EnemyGroupControl enemy = (EnemyGroupControl)other.GetComponent(typeof(EnemyGroupControl));
		Vector3 v3Pos = enemy.transform.position;
		
		// Passive 19 turns a SawBlade into a target that is attacked and heals the player; without
		// it SawBlades are ignored. Both cases return before the boss/stage split, leaving the
		// power state, mission count and hit effect untouched.
		if (gameManager.figureInfo.byPassiveA == 19 &&
		    other.CompareTag("SawBlade"))
		{
			enemy.OnAttackedFromPlayer();
			
			// 힐 회복
			float plusHp = GameDefine.dicPassiveInfo[gameManager.figureInfo.byPassiveA].fLevelValue[gameManager.figureInfo.byLevel - 1];
			// The heal comes from the passive's per-level table indexed by byLevel - 1, so level 1
			// reads entry 0.
			player.health += plusHp;
			
			UIManager.Instance.GetUIComponent<UIGame>().SetHp(player.health);
			UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format(" + {0} HP", plusHp));
			return;
		}
		else if (other.CompareTag("SawBlade"))
		{
			return;
		}
		
		if (GameDefine.bBoss)
		{
			// A normal-size short attack is spent by this contact: the hitbox goes off and the
			// player's attack timer resets.
			if (!player._longAttack && !player.GetBigCharacter())
			{
				SetPowered(false);
				player.ResetAttackTimer();
			}
			
			// Boss stage, long attack on an Enemy: the hitbox is re-powered, evaluation is forced
			// to PERFECT and the hit counts.
			if (player._longAttack && other.CompareTag("Enemy"))
			{
				SetPowered(true);
				player.manager.evaluation = EVALUATION.PERFECT;
				player.SetCountPlus();
				
				if (gameManager.figureInfo.byPassiveA == 29)
				{
					// When _nSkillCombo has run down to zero or below, passive 29 turns the hit
					// into a fire skill. It pierces with count 5, resets the combo and starts the
					// player's hideBoxCollider coroutine with 1 second. Otherwise it is a single
					// boss hit.
					if (player._nSkillCombo <= 0)
					{
						effect.playFireSkillEffect();
						
						enemy.byKwanTongCount = 5;
						enemy.OnAttackedFromPlayerKwanTong();
						
						player.ResetSkillCombo();
						player.StartCoroutine("hideBoxCollider", 1f);
					}
					else
					{
						enemy.byKwanTongCount = 1;
						enemy.OnBossAttackedFromPlayer();
					}
				}
				else
				{
					enemy.byKwanTongCount = 1;
					enemy.OnBossAttackedFromPlayer();
				}
				
				GameDefine.CalcStageMissionCondition(MISSION.MISSION_Perfect, null);
				// Coins per perfect note by note level: below 3 gives 1, 3 gives 1.5, 4 and 5 give
				// 2, and 6 and up give 3 plus 0.5 per level above 6. The int cast truncates, so
				// 1.5 pays 1, level 7 (3.5) pays 3 and level 8 pays 4.
				int nNoteLevel = gameManager.GetNoteLevel();
				float noteCoin = 0f;
				if (nNoteLevel < 3)
				{
					noteCoin = 1f;
				}
				else if (nNoteLevel == 3)
				{
					noteCoin = 1.5f;
				}
				else if (nNoteLevel < 6)
				{
					noteCoin = 2f;
				}
				else if (nNoteLevel >= 6)
				{
					noteCoin = 3f + 0.5f * (nNoteLevel - 6);
				}
				player.CoinAdd((int)noteCoin);
				
				// Each perfect hit adds a flat 404 score, plus the passive 20 table value; the UI
				// receives the floored total, not the increment.
				gameManager.result.score += 404f;
				
				if (gameManager.figureInfo.byPassiveA == 20)
				{
					float plusScore = GameDefine.dicPassiveInfo[gameManager.figureInfo.byPassiveA].fLevelValue[gameManager.figureInfo.byLevel - 1];
					gameManager.result.score += plusScore;
					
					UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format(" + {0} SCORE", plusScore));
				}
				
				UIManager.Instance.GetUIComponent<UIGame>().DrawGainScore(Mathf.FloorToInt(gameManager.result.score));
			}
			else if (other.CompareTag("Box"))
			{
				// Boxes are marked dead, then pooled or destroyed after 0.5 seconds depending on
				// GameDefine.bTestPool.
				enemy.SetDie();
				if(GameDefine.bTestPool){
					enemy.PoolObjectHide();
				}else{
					Destroy(enemy.gameObject, 0.5f);
				}
			}
			else if (other.CompareTag("Bomb"))
			{
				// Passive 18 turns a Bomb into a target that heals and shows the skill effect.
				// Otherwise the bomb explodes at the hitbox, the player takes enemy.damage and the
				// bomb is removed at once.
				if (gameManager.figureInfo.byPassiveA == 18)
				{
					if (player._EffectSkill != null)
					{
						player._EffectSkill.SetActive(true);
					}
					
					enemy.OnAttackedFromPlayer();
					player.StartCoroutine("hideBoxCollider", 0.5f);
					
					// 힐 회복
					float plusHp = GameDefine.dicPassiveInfo[gameManager.figureInfo.byPassiveA].fLevelValue[gameManager.figureInfo.byLevel - 1];
					player.health += plusHp;
					
					UIManager.Instance.GetUIComponent<UIGame>().SetHp(player.health);
					UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format(" + {0} HP", plusHp));
				}
				else
				{
					effect.playBombEffect(ColliderTransform.position);
					
					player.TakeDamage(enemy.damage, true);
					
					if(GameDefine.bTestPool){
						enemy.PoolObjectHide();
					}else{
						Destroy(enemy.gameObject);
					}
				}
			}
			else
			{
				// Any other boss-stage contact counts and passes its horizontal distance from the
				// hitbox to AddDefeatNum: an enemy at x 3.5 with the hitbox at 2 passes 1.5.
				player.SetCountPlus();
				
				float xMargin = other.gameObject.transform.position.x - ColliderTransform.position.x;
				gameManager.AddDefeatNum(xMargin);
				
				if (gameManager.figureInfo.byPassiveA == 29)
				{
					if (player._nSkillCombo <= 0)
					{
						effect.playFireSkillEffect();
						
						enemy.byKwanTongCount = 5;
						enemy.OnAttackedFromPlayerKwanTong();
						
						player.ResetSkillCombo();
						player.StartCoroutine("hideBoxCollider", 1f);
					}
					else
					{
						enemy.byKwanTongCount = 1;
						enemy.OnBossAttackedFromPlayer();
					}
				}
				else
				{
					// Passive 26 on a CRITICAL evaluation pierces with a count taken from the
					// level table, truncated to byte. This path runs the mission update and hit
					// effect itself and returns, so the calls at the end don't repeat them.
					if (gameManager.figureInfo.byPassiveA == 26 && player.manager.evaluation == EVALUATION.CRITICAL)
					{
						byte byCount = (byte)GameDefine.dicPassiveInfo[gameManager.figureInfo.byPassiveA].fLevelValue[gameManager.figureInfo.byLevel - 1];
						
						GameDefine.CalcStageMissionCondition(MISSION.MISSION_Monster, other.name);
						effect.playHitEffect(ref gameManager, v3Pos);
						
						enemy.byKwanTongCount = byCount;
						enemy.OnAttackedFromPlayerKwanTong();
						player.StartCoroutine("hideBoxCollider", 1f);
						
						if (player._EffectSkill != null)
						{
							player._EffectSkill.SetActive(true);
						}
						
						return;
					}
					
					enemy.byKwanTongCount = 1;
					enemy.OnBossAttackedFromPlayer();
				}
			}
		}
		else
		{
			// Outside boss stages the same short-attack rule applies.
			if (!player._longAttack && !player.GetBigCharacter())
			{
				SetPowered(false);
				player.ResetAttackTimer();
			}
			
			// byCount drops once per contact that reaches here, before the Enemy checks below read
			// it. An enemy with byCount 2 is set back on the first hit (1 left) and attacked on
			// the second (0 left).
			if (enemy.byCount > 0)
			{
				enemy.byCount--;
			}
			
			// Long attack: the hitbox stays on and evaluation is PERFECT. The Enemy,
			// Brick/SawBlade/Item and Box tests below are separate ifs, each with its own result.
			if (player._longAttack)
			{
				SetPowered(true);
				
				player.manager.evaluation = EVALUATION.PERFECT;
				if (other.CompareTag("Enemy"))
				{
					if (gameManager.figureInfo.byPassiveA == 29)
					{
						if (player._nSkillCombo <= 0)
						{
							effect.playFireSkillEffect();
							
							enemy.byKwanTongCount = 5;
							enemy.OnAttackedFromPlayerKwanTong();
							
							player.ResetSkillCombo();
							player.StartCoroutine("hideBoxCollider", 1f);
						}
						else
						{
							enemy.OnAttackedFromPlayer();
						}
					}
					else
					{
						enemy.OnAttackedFromPlayer();
					}
					
					GameDefine.CalcStageMissionCondition(MISSION.MISSION_Perfect, null);
					int nNoteLevel = gameManager.GetNoteLevel();
					float noteCoin = 0f;
					if (nNoteLevel < 3)
					{
						noteCoin = 1f;
					}
					else if (nNoteLevel == 3)
					{
						noteCoin = 1.5f;
					}
					else if (nNoteLevel < 6)
					{
						noteCoin = 2f;
					}
					else if (nNoteLevel >= 6)
					{
						noteCoin = 3f + 0.5f * (nNoteLevel - 6);
					}
					player.CoinAdd((int)noteCoin);
					
					gameManager.result.score += 404f;
					
					if (gameManager.figureInfo.byPassiveA == 20)
					{
						float plusScore = GameDefine.dicPassiveInfo[gameManager.figureInfo.byPassiveA].fLevelValue[gameManager.figureInfo.byLevel - 1];
						gameManager.result.score += plusScore;
						
						UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format(" + {0} SCORE", plusScore));
					}
					
					UIManager.Instance.GetUIComponent<UIGame>().DrawGainScore(Mathf.FloorToInt(gameManager.result.score));
				}
				
				if (other.CompareTag("Brick") || other.CompareTag("SawBlade") || other.CompareTag("Item"))
				{
					// Clearing isKinematic lets the physics engine move the body, which Unity
					// doesn't do for kinematic rigidbodies.
					enemy.rigidbody.isKinematic = false;
					enemy.OnAttackedFromPlayerSkill(true);
				}
				
				if (other.CompareTag("Box"))
				{
					enemy.SetDie();
					
					Vector3 pos = other.transform.position;
					// Boxes hit by a long attack or the big character are removed at once with a
					// perfect effect, not after the 0.5-second delay used on other paths.
					effect.playBossPerfectEffect(pos);
					if(GameDefine.bTestPool){
						enemy.PoolObjectHide();
					}else{
						Destroy(enemy.gameObject);
					}
				}
			}
			else
			{
				// Big character without a long attack: every contact counts as PERFECT and calls
				// SetBigCount(1), whatever the tag.
				if (player.GetBigCharacter())
				{
					player.manager.evaluation = EVALUATION.PERFECT;
					if (other.CompareTag("Enemy"))
					{
						player.SetCountPlus();
						enemy.OnAttackedFromPlayerSkill(false);
						
						GameDefine.CalcStageMissionCondition(MISSION.MISSION_Perfect, null);
					}
					
					if (other.CompareTag("Brick") || other.CompareTag("SawBlade") || other.CompareTag("Item"))
					{
						enemy.rigidbody.isKinematic = false;
						enemy.OnAttackedFromPlayerSkill(true);
					}
					
					if (other.CompareTag("Box"))
					{
						enemy.SetDie();
						
						Vector3 pos = other.transform.position;
						effect.playBossPerfectEffect(pos);
						if(GameDefine.bTestPool){
							enemy.PoolObjectHide();
						}else{
							Destroy(enemy.gameObject);
						}
					}
					
					player.SetBigCount(1);
				}
				else
				{
					// Both KwanTong modes pierce with count 3. The passive mode is one-shot
					// because its flag is cleared after this contact, while GetBoolKwanTong's
					// state isn't changed here.
					if (player.GetBoolKwanTong())
					{
						if (other.CompareTag("Box"))
						{
							enemy.SetDie();
							if(GameDefine.bTestPool){
								enemy.PoolObjectHide();
							}else{
								Destroy(enemy.gameObject, 0.5f);
							}
						}
						else
						{
							player.SetCountPlus();
							
							enemy.byKwanTongCount = 3;
							enemy.OnAttackedFromPlayerKwanTong();
						}
					}
					else if (player.GetBoolPassiveKwanTong())
					{
						if (other.CompareTag("Box"))
						{
							enemy.SetDie();
							if(GameDefine.bTestPool){
								enemy.PoolObjectHide();
							}else{
								Destroy(enemy.gameObject, 0.5f);
							}
						}
						else
						{
							player.SetCountPlus();
							
							enemy.byKwanTongCount = 3;
							enemy.OnAttackedFromPlayerKwanTong();
						}
						
						player.SetBoolPassiveKwanTong(false);
					}
					else if (other.CompareTag("Enemy"))
					{
						player.SetCountPlus();
						
						float xMargin = v3Pos.x - transform.position.x;
						gameManager.AddDefeatNum(xMargin);
						
						if (gameManager.figureInfo.byPassiveA == 29)
						{
							// Here a non-skill passive 29 hit follows the byCount rule instead of
							// a boss hit.
							if (player._nSkillCombo <= 0)
							{
								effect.playFireSkillEffect();
								
								enemy.byKwanTongCount = 5;
								enemy.OnAttackedFromPlayerKwanTong();
								
								player.ResetSkillCombo();
								player.StartCoroutine("hideBoxCollider", 1f);
							}
							else
							{
								if(enemy.byCount < 1)
								{
									enemy.OnAttackedFromPlayer();
								}
								else
								{
									enemy.Setback();
								}
							}
						}
						else
						{
							if (gameManager.figureInfo.byPassiveA == 26 && player.manager.evaluation == EVALUATION.CRITICAL)
							{
								byte byCount = (byte)GameDefine.dicPassiveInfo[gameManager.figureInfo.byPassiveA].fLevelValue[gameManager.figureInfo.byLevel - 1];
								
								GameDefine.CalcStageMissionCondition(MISSION.MISSION_Monster, other.name);
								effect.playHitEffect(ref gameManager, v3Pos);
								
								enemy.byKwanTongCount = byCount;
								enemy.OnAttackedFromPlayerKwanTong();
								player.StartCoroutine("hideBoxCollider", 1f);
								
								if (player._EffectSkill != null)
								{
									player._EffectSkill.SetActive(true);
								}
								
								return;
							}
							
							if(enemy.byCount < 1)
							{
								enemy.OnAttackedFromPlayer();
							}
							else
							{
								enemy.Setback();
							}
						}
					}
					else if (other.CompareTag("Box"))
					{
						enemy.SetDie();
						if(GameDefine.bTestPool){
							enemy.PoolObjectHide();
						}else{
							Destroy(enemy.gameObject, 0.5f);
						}
					}
					else if (other.CompareTag("Bomb"))
					{
						if (gameManager.figureInfo.byPassiveA == 18)
						{
							if (player._EffectSkill != null)
							{
								player._EffectSkill.SetActive(true);
							}
							
							enemy.OnAttackedFromPlayer();
							
							// 힐 회복
							float plusHp = GameDefine.dicPassiveInfo[gameManager.figureInfo.byPassiveA].fLevelValue[gameManager.figureInfo.byLevel - 1];
							player.health += plusHp;
							
							UIManager.Instance.GetUIComponent<UIGame>().SetHp(player.health);
							UIManager.Instance.GetUIComponent<UIGame>().ShowSkillEffect(string.Format(" + {0} HP", plusHp));
						}
						else
						{
							effect.playBombEffect(ColliderTransform.position);
							
							player.TakeDamage(enemy.damage, true);
							
							if(GameDefine.bTestPool){
								enemy.PoolObjectHide();
							}else{
								Destroy(enemy.gameObject);
							}
						}
					}
				}
			}
		}
		
		// Paths that don't return end here. The Monster mission is counted with the collider's
		// name, and the hit effect plays at the position captured at the top.
		GameDefine.CalcStageMissionCondition(MISSION.MISSION_Monster, other.name);
		effect.playHitEffect(ref gameManager, v3Pos);
	}
	
	/// <summary>
	/// Keeps the trigger's enabled state and _powered in step; a disabled collider also stops
	/// producing trigger callbacks.
	/// </summary>
	public void SetPowered(bool pw)
	{
		collider.enabled = pw;
		_powered = pw;
	}
}
