/*
 * A collectible item: collecting a Coin-type item through ItemGet adds its value to a global coin
 * count and removes it. UseAbsorb pulls the item toward a target each frame, then removes it.
 * HideObj parks it off-screen and deactivates or destroys it; Reset prepares it for reuse.
 */
using UnityEngine;
using System.Collections;

public class Item : MonoBehaviour {
	public enum TypeItem{
		Null,
		Coin,
		Big,
		Boom,
		HealthPotion,
		Magnet,
		ThunderBolt,
		Score,
		Alphabet,
	}

	public int			itemID; // 아이템 고유 ID
	public float		scoreAdd;
	public int			increaseLife;
	public int			decreaseLife;
	public float		duration;

	GameManager			gm;			// 게임 매니저 스크립트.
	public TypeItem		typeItem = TypeItem.Null;
	[HideInInspector]
	public bool			useAbsorb;	// 자석 아이템 사용 중?

	// Use this for initialization
	void Start () {
	
	}
	
	public void ItemGet( int nPlusPoint, ref GameManager manager ){
		// Only the first manager passed in is kept.
		if( !gm ) gm = manager;
		if( typeItem == TypeItem.Coin ){
			HitCoin( nPlusPoint );
		}
	}
	
	void HitCoin( int nPlusPoint ){
		// Example: scoreAdd 5 plus nPlusPoint 3 gives 8, doubled to 16 in the "ShowTime" scene.
		float addPoint = scoreAdd + nPlusPoint;
		if(Application.loadedLevelName.Equals("ShowTime"))
			addPoint *= 2;
		
		GameDefine.nGetGameCoin +=  addPoint;

		HideObj();
	}
	
	void HitObstacle(){
	}
	
	void initEffect( GameObject prefab ){

	}

	public IEnumerator UseAbsorb( GameObject targetObj ){
		bool isLoop = true;
		useAbsorb = true;
		while( isLoop ){
			// Covers a fraction of the remaining distance each frame, so motion slows near the
			// target.
			transform.position = Vector3.Lerp( transform.position, targetObj.transform.position,  1 * Time.smoothDeltaTime );
			// Stops once within 0.1 units, clearing useAbsorb before hiding.
			if( Vector3.Distance(transform.position,  targetObj.transform.position) < 0.1f  ){
				isLoop = false;
				useAbsorb = false;
				HideObj();
			}
			yield return 0;
		}
		StopCoroutine("UseAbsorb");
		yield return 0;
	}

	public void HideObj(){
		transform.localPosition = new Vector3(-100,-100,-100);
		if ( GameDefine.bTestPool )
			gameObject.SetActive( false );
		else
			Destroy( this.gameObject );
	}

	public void Reset(){
		transform.position = new Vector3(-100,-100,-100);
		transform.parent = null;

		useAbsorb = false;
	}

}
