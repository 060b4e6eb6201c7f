using UnityEngine;

public class UIStageItem : MonoBehaviour
{
	public GameObject _Disable_Stage;
	public GameObject _Enable_Stage;
	public GameObject[] _Stage_Star;

	public int			_nStageID;

	void Awake()
	{
		string sStageName = this.name;
		// The number comes from the sixth character on and is 1-based. A name ending in "12" gives
		// _nStageID 11.
		_nStageID = int.Parse( sStageName.Substring( 5 ) ) -1;

		SetDisableStage();
	}

	// 지도에 보이는 Stage 단계 설정.
	void StageSetting()
	{
		// Entries are strings, and an empty string means no record for that stage.
		string sStarCount = (string)GameDefine._playerInfo._StageNum[_nStageID];

		// 비활성화 처리.
		SetDisableStage();

		// 1. 기록이 비어있는 경우
		if(sStarCount.Equals(System.String.Empty) == true)
		{
			// 1.1 첫스테이지 인 경우
			if(_nStageID == 0)
				SetEnableStage( 0 , GameDefine.eStageLevel.NOMAL);
			else
			{
				// 1.2 전 스테이지에 기록이 있는지 확인.
				string sPrevStarCount = (string)GameDefine._playerInfo._StageNum[_nStageID-1];

				// 1.2.1 기록이 비어있으면 비활성화 처리.
				if(sPrevStarCount.Equals(System.String.Empty) == true)
					SetDisableStage();
				// 1.2.2 기록이 있으면 활성화 처리.
				else
					SetEnableStage( 0 , GameDefine.eStageLevel.NOMAL);
			}
		}
		// 2. 기록이 있는 상태
		else
		{
			// 별 데이터를 가져옴.
			StageInfoData sStageInfoData = GameDefine.GetStageData( _nStageID );
			// EXHard 가 클리어 되었는지 확인.
			if( sStageInfoData.EXHardStarCont != 0 )
				SetEnableStage( sStageInfoData.EXHardStarCont, GameDefine.eStageLevel.EXTREEME);
			// Hard 가 클리어 되었는 지 확인.
			else if( sStageInfoData.HardStarCont != 0 )
				SetEnableStage( sStageInfoData.HardStarCont, GameDefine.eStageLevel.HARD);
			// Normal 이 클리어 되었는지 확인.
			else
				SetEnableStage( sStageInfoData.NomalStarCont, GameDefine.eStageLevel.NOMAL);
		}
	}

	// 단계에 맞게 Star On/Off
	void SetDisableStage()
	{
		collider.enabled = false;
		_Disable_Stage.SetActive( true );
		_Enable_Stage.SetActive( false );
		// _Stage_Star must hold at least three objects.
		for( int i = 0; i < 3; i++ )
		{
			_Stage_Star[i].SetActive( false );
		}
	}

	void SetEnableStage( int nStarNum, int nStageLevel )
	{
		_Disable_Stage.SetActive( false );
		_Enable_Stage.SetActive( true );
		collider.enabled = true;

		if( nStarNum == 0)
		{
			for( int i = 0; i < 3; i++ )
			{
				_Stage_Star[i].SetActive( false );
			}
			return;
		}

		string sStarKey = string.Empty;
		// The star sprite reflects the hardest difficulty that has a nonzero star count.
		if( nStageLevel == GameDefine.eStageLevel.NOMAL )
			sStarKey = "hon_w_20";
		else if( nStageLevel == GameDefine.eStageLevel.HARD )
			sStarKey = "hon_w_22";
		else
			sStarKey = "hon_w_04";

		// nStarNum must not exceed the _Stage_Star length. Stars past it stay off from
		// SetDisableStage.
		for( int i =0; i < nStarNum; i++ )
		{
			_Stage_Star[i].GetComponent< UISprite >().spriteName = sStarKey;
			_Stage_Star[i].SetActive( true );
		}
	}
}
