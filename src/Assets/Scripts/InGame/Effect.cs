/*
 * Plays scene-assigned effect objects at a position by turning them off and back on, which
 * restarts them. One-shot effects are recorded with a hide time that Update checks each frame. The
 * non-stop mode, dash and thunderbolt effects are not recorded, so they stay on until their Stop
 * method turns them off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Effect : MonoBehaviour
{
	public GameObject fxPetSkillEffect;
	public GameObject fxFeverEffect;
	public GameObject fxFireSkillEffect;
	public GameObject fxBombEffect;
	public GameObject fxBossPerfectEffect;
	public GameObject fxMissEffect;
	public GameObject fxNonModeEffect;
	public GameObject fxPerfectEffect;
	public GameObject fxDashEffect;
	public GameObject fxBigEffect;
	public GameObject fxThunderBoltEffect;
	public float _fShowTime = 1f;

	/// <summary>
	/// Maps each running one-shot effect to the Time.time at which Update hides it. Replaying an
	/// effect overwrites its entry, which restarts its timer.
	/// </summary>
	private Dictionary<GameObject, float> _dicHideTime = new Dictionary<GameObject, float>();

	void Update()
	{
		// Iterates over a copy of the keys because removing entries from the dictionary while
		// enumerating it directly would throw.
		foreach (GameObject fx in new List<GameObject>(_dicHideTime.Keys))
		{
			if (Time.time >= _dicHideTime[fx])
			{
				fx.SetActive(false);
				_dicHideTime.Remove(fx);
			}
		}
	}

	// Restarts the effect at pos; a one-shot one turns itself off after _fShowTime.
	private void Show(GameObject fx, Vector3 pos, bool bOneShot)
	{
		fx.transform.position = pos;
		// Turning the effect off first makes an effect that is already showing start over.
		fx.SetActive(false);
		fx.SetActive(true);

		if (bOneShot)
		{
			_dicHideTime[fx] = Time.time + _fShowTime;
		}
	}

	public void playPetSkillEffect(Vector3 pos)
	{
		Show(fxPetSkillEffect, pos, true);
	}

	public void playFeverEffect(Vector3 pos)
	{
		Show(fxFeverEffect, pos, true);
	}

	public void playFireSkillEffect()
	{
		// The fire skill and miss effects replay where they already stand instead of at a given
		// spot.
		Show(fxFireSkillEffect, fxFireSkillEffect.transform.position, true);
	}

	public void playBombEffect(Vector3 pos)
	{
		Show(fxBombEffect, pos, true);
	}

	// the player's judgement effects: panjungFX[0] for PERFECT/CRITICAL, [1] for the rest
	public void playHitEffect(ref GameManager gameManager, Vector3 pos)
	{
		EVALUATION eval = gameManager.evaluation;
		// The effect object comes from the player's panjungFX array, not from this component's
		// fields.
		Show(gameManager.playerController.panjungFX[(eval == EVALUATION.PERFECT || eval == EVALUATION.CRITICAL) ? 0 : 1], pos, true);
	}

	public void playBossPerfectEffect(Vector3 pos)
	{
		Show(fxBossPerfectEffect, pos, true);
	}

	public void playMiss()
	{
		Show(fxMissEffect, fxMissEffect.transform.position, true);
	}

	public void playNonModeEffect(Vector3 pos)
	{
		Show(fxNonModeEffect, pos, false);
	}

	public void StopNonModeEffect()
	{
		fxNonModeEffect.SetActive(false);
	}

	public void playPerfectEffect(Vector3 pos)
	{
		Show(fxPerfectEffect, pos, true);
	}

	public void playDashCharcter(Vector3 pos)
	{
		Show(fxDashEffect, pos, false);
	}

	public void StopDash()
	{
		fxDashEffect.SetActive(false);
	}

	public void playBigCharcter(Vector3 pos)
	{
		Show(fxBigEffect, pos, true);
	}

	public void playThunderBoltCharcter(Vector3 pos)
	{
		Show(fxThunderBoltEffect, pos, false);
	}

	public void StopThunderBolt()
	{
		fxThunderBoltEffect.SetActive(false);
	}
}
