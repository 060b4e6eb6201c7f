/*
 * Shows and hides the shop panel with button animations, hiding the world map's 3D character while
 * the shop is open. Initialize adds an AndroidCashManager once and fills five fixed price labels.
 * Cash and coin clicks forward a product ID to UIManager.CashBuyBox along with a cash flag.
 */
using UnityEngine;
using System.Collections;

public class UIShop : UIBase
{
	public UIToggle     CashShopToggle;
	public UIToggle     CoinShopToggle;
	public GameObject   ShopBtn;
	public GameObject   CloseBtn;
	public UILabel[]	CashPrices;
	public override void		Show()
	{
		ShopBtn.GetComponent<Animator>().enabled = true;
		ShopBtn.GetComponent<Animator>().SetTrigger( "Shop_btn_Ani" );
		CloseBtn.GetComponent<Animator>().SetTrigger( "StartAni" );

		NGUITools.SetActive( gameObject, true );

		if( _bInitialized == false )
		{
			Initialize();
		}

		UIWorldMap pWorldMap = UIManager.Instance.GetUIComponent<UIWorldMap>();
		if( pWorldMap.gameObject.activeInHierarchy == true )
			pWorldMap.Hide3DChar();
	}

	public override void		Hide()
	{
		StartCoroutine("Close_Ani");
	}

	/// <summary>
	/// Plays the close animations and waits 0.6 seconds before deactivating, so Hide returns before
	/// the panel is actually gone.
	/// </summary>
	IEnumerator Close_Ani()
	{
		ShopBtn.GetComponent<Animator>().SetTrigger( "Back_btn_Ani" );
		CloseBtn.GetComponent<Animator>().SetTrigger( "BackAni" );

		yield return new WaitForSeconds(0.6f);

		NGUITools.SetActive( gameObject, false );
		ShopBtn.GetComponent<Animator>().enabled = false;

		UIWorldMap pWorldMap = UIManager.Instance.GetUIComponent<UIWorldMap>();
		if( pWorldMap.gameObject.activeInHierarchy == true )
			pWorldMap.Show3DChar();
	}
	public override void		Initialize()
	{
		if(gameObject.GetComponent<AndroidCashManager>() == null)
		{
			gameObject.AddComponent<AndroidCashManager>();
		}
		
		// CashPrices needs at least five labels.
		CashPrices[0].text = "￦3000";
		CashPrices[1].text = "￦5000";		
		CashPrices[2].text = "￦10000";
		CashPrices[3].text = "￦30000";		
		CashPrices[4].text = "￦50000";
	
		_bInitialized = true;
	}
	
	public void					OnClickCash(string strID)
	{
        UIManager.Instance.CashBuyBox( strID, true );
	}

	public void					OnClickCoin(string strID)
	{
        UIManager.Instance.CashBuyBox( strID, false );
	}

	/// <summary>
	/// Sets the two toggles to opposite values so exactly one tab is on.
	/// </summary>
	public void                 SetOpenCashShop( bool bCashshop )
	{
	    CashShopToggle.value = bCashshop;
	    CoinShopToggle.value = !bCashshop;
	}
}
