using UnityEngine;
using System.Collections;

// The player runs on flat ground at the height it was spawned at.
public class PlayerPhysics : MonoBehaviour
{
	private float _fGroundY;

	public bool grounded { get; set; }

	public float GroundY
	{
		get { return _fGroundY; }
	}

	void Awake()
	{
		_fGroundY = transform.position.y;
	}

	public void Move(Vector2 amount, int dir)
	{
		Vector3 pos = transform.position;
		pos.x += amount.x;
		pos.y += amount.y;

		grounded = pos.y <= _fGroundY;
		if (grounded)
		{
			pos.y = _fGroundY;
		}
		transform.position = pos;
	}
}
