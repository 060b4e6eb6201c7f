using UnityEngine;

public class camerae : MonoBehaviour {

	public float FuTime;
	public float Speed = 3f;

	// Update is called once per frame
	void Update () {
		// Once FuTime reaches zero, the object moves right at Speed units per second every frame.
		FuTime -= Time.deltaTime;
		if (FuTime <= 0) {
			Move ();
		}
	}

	void Move()
	{
		transform.Translate(Vector3.right*Speed*Time.deltaTime);
	}

}
