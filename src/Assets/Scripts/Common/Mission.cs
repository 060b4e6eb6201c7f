/*
 * Holds a public missionNum byte array and has no behaviour of its own.
 */
using UnityEngine;

public class Mission : MonoBehaviour
{
	public byte[] missionNum;
}
