/*
 * Inspector-set arrays pairing character objects with first and second dialogue numbers.
 */
using UnityEngine;
using System.Collections;

public class DialogueNum : MonoBehaviour
{
    public GameObject[] charObject;
    public int[] DialogueNumber;
    public int[] SecondDialogueNumber;
}
