using UnityEngine;

public class PlayAnimationRandom : MonoBehaviour {
	Animator _animator;
	float _delayTime;

	// Use this for initialization
	void Start () {
		_animator = GetComponent<Animator> ();
		// The first Idle trigger fires after ten seconds.
		_delayTime = 10f;
	}
	
	// Update is called once per frame
	void Update () {
		if (_delayTime > 0f) {
			_delayTime -= Time.deltaTime;
		} else {
			_animator.SetTrigger("Idle");
			// Later Idle triggers come every 10 to 20 seconds.
			_delayTime = Random.Range(10f, 20f);
		}
	}
}
