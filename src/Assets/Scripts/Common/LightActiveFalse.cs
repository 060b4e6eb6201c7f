/*
 * Adds no behaviour: its only method, Start, has an empty body.
 */
using UnityEngine;

public class LightActiveFalse : MonoBehaviour {
	void Start () {
	}
}
