/*
 * Holds star sprites and an index as public fields, without behaviour.
 */
using UnityEngine;

public class UIStageStar : MonoBehaviour
{
	public UISprite[] starSprite;
	public int nIndex;
}
