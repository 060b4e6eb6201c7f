/*
 * Each frame, shows the selected button when the player's selected pet ID equals this picket's
 * object name parsed as an int, and the select button otherwise; the name must be numeric.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UISelectedIndex : MonoBehaviour 
{
	public GameObject selectButton;
	
	public GameObject selectedButton;
	
	private UIPetInfoSet _uiPetinfo;
	
	// Use this for initialization
	void Start () 
	{
		_uiPetinfo = GetComponent<UIPetInfoSet>();
	}
		
	void Update()
	{
		if (GameDefine._playerInfo.PlayerSelectPet == int.Parse(_uiPetinfo.name))
		{
			selectButton.SetActive(false);
			selectedButton.SetActive(true);
		}
		else
		{
			selectButton.SetActive(true);
			selectedButton.SetActive(false);	
		}
		
	}
}
