/*
 * A short-lived piercing hitbox that Start destroys after skillTime seconds. Until then, each
 * physics step it overlaps an Enemy-tagged collider adds a count, applies a KwanTong hit, plays a
 * perfect effect and updates the Monster mission.
 */
using UnityEngine;

public class KwanTongColliderControl : MonoBehaviour
{
	public PlayerController player;
	public BoxCollider collider;
	public ParticleSystem fx_skill;
	public SKILL skillEnum;
	private Effect effect;
	public float skillTime = 2f;
	
	void Start ()
	{
		effect = GameObject.FindGameObjectWithTag("Effect").GetComponent<Effect>();
		
		Destroy(gameObject, skillTime);
	}
	
	void OnTriggerStay (Collider other)
	{
		if (!other.CompareTag("Enemy"))
		{
			return;
		}

		player.SetCountPlus();
		EnemyGroupControl enemy = (EnemyGroupControl)other.GetComponent(typeof(EnemyGroupControl));
		enemy.OnAttackedFromPlayerKwanTong();
		effect.playPerfectEffect(enemy.transform.position);
		GameDefine.CalcStageMissionCondition(MISSION.MISSION_Monster, other.name);
	}
}
