/*
 * Fills the widgets of one ranking row from values passed in by its caller. Each widget is
 * optional, and an unassigned one is skipped, so a row prefab may leave any of them out.
 */
using UnityEngine;

/// <summary>
/// Rankingのアイテム一つ一つに関するUI部品を管理するクラス
/// RankViewUIはこのクラスを複数管理する
/// </summary>
public class UIRankItem : MonoBehaviour {
	/// <summary>
	/// ランキングアイテムのサムネイル
	/// </summary>
	public UITexture _thumbNailTexture;
	
	/// <summary>
	/// ランキングアイテムのフィギア
	/// </summary>
	public UISprite _figureSprite;
	
	/// <summary>
	/// ランク
	/// </summary>
	public UILabel _rankLabel;
	
	/// <summary>
	/// ユーザ名
	/// </summary>
	public UILabel _nameLabel;
	
	/// <summary>
	/// ランキングスコア
	/// </summary>
	public UILabel _scoreLabel;
	
	public void SetRankItem(Texture thumbNail, string szFigure, string szUserName, int nRank, int nRankScore)
	{
		if (_thumbNailTexture != null)
			_thumbNailTexture.mainTexture = thumbNail;
		
		if (_figureSprite != null)
			_figureSprite.spriteName = szFigure;
		
		if (_nameLabel != null)
			_nameLabel.text = szUserName;
		
		if (_rankLabel != null)
			_rankLabel.text = nRank.ToString();
		
		// The trailing "0" in the format forces at least one digit and the commas add group
		// separators, so 1234567 shows as "1,234,567" and 0 shows as "0".
		if (_scoreLabel != null)
			_scoreLabel.text = nRankScore.ToString("###,###0");
	}
	
	
	private void OnBtnGift(UIPelnevanButton sender){
		
	}
}
