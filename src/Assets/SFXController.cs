using UnityEngine;

public class SFXController : MonoBehaviour {
	
	/// <summary>
	/// Clip paths come from member names, so renaming a member means renaming its asset. SoundCount
	/// must stay last because it sizes the clip array.
	/// </summary>
	public enum eSoundType
	{	
		//Interaction Count : 	33 
		//스캐치하기			Flip					
		Flip,					
		//버튼					Push					
		Push,
		//시작					Start				
		Start,
		//계속하기 스토리		ClickNext			
		ClickNext,
		//메뉴 팝업/닫기		MenuClose			
		MenuClose,
		//슬라이드				ScrollTick			
		ScrollTick,
		//대기실 대결 게이지	Battle01			
		Battle01,			
		//대기실 대결 게이지	Battle02  			
		Battle02,
		//대기실 앨범오픈		LB_System_Chst_c	
		LB_System_Chst_c,	
		//대기실 앨범클로즈		LB_System_Chst_o	
		LB_System_Chst_o,	
		//배틀 승리				Finish_Great		
		Finish_Great,
		//배틀 패배				GameOver			
		GameOver,			

		//음성 : Count					
		//I_BE_BACK				
		I_BE_BACK,			

		//FV_Wow
		FV_Wow,	
		//FV_Yeah
		FV_Yeah,			
		//CRAZY					
		CRAZY,				
		//HITIT				
		HITIT,				
		//WOW					
		WOW,				
		//YEAH					
		YEAH,				
		//YES_YES_YO			
		YES_YES_YO,			
		//YO					
		YO,					
		//PUT_UR_HANS_UP		
		PUT_UR_HANS_UP,			
		/// FV_Fever				
		FV_Fever,			
		/// SWAG					
		SWAG,				
		/// TIME_WARP			
		TIME_WARP,			

        /// Short_Dry             
        Short_Dry,          
        /// Pigure_Select         
        Pigure_Select,       
        /// ALL_COMBO             
        ALL_COMBO,          
        /// PERFECT_CLEAR         
        PERFECT_CLEAR,      

        /// VOICE_BOSS_No         
        VOICE_BOSS_No,      
        //EffectSound_play_alphabet
        EffectSound_Play_alphabet,
        //Level Up Result
        EffectSound_result_LevelUp,
        //Level UP
        UpgradeLevelUp,

        LB_BGMLoop,

        LB_BGMLoop2,

		SoundCount
	};
	
	public	AudioClip[]	bgmClip;
	


	private	static	SFXController	_instance = null;
	
	public	static	SFXController Instance
	{
		get
		{
			if( _instance == null )
			{
				
				
				// Found by object name on first use. Without an object named "SFXController"
				// carrying this component, this throws.
				_instance	=	GameObject.Find( "SFXController" ).GetComponent< SFXController >();
			}
			
			return	_instance;
		}
	}
	
  public AudioSource        _bgmAudio;
	public	AudioSource		_interactionAudio;
	public	AudioSource		_bulbAudio;
	public	AudioSource		_trainMovingAudio;
	public	AudioSource		_dogBarkAudio;
	public	AudioSource		_carAudio;
	
	public	AudioClip[]		_arrClip;

	// 여닫이 문열리는 소리
	public	AudioSource		_door_audio;

	void Awake()
	{
		int		nAudioClip	=	(int)eSoundType.SoundCount;
		string		strClipName	=	string.Empty;
		
		_arrClip		=	new AudioClip[nAudioClip];
	
		for( int ii = 0; ii < nAudioClip; ii++ )
		{
			// Enum order picks the folder: LB_BGMLoop and everything after it load from SFX/BGM,
			// earlier members from SFX/Interaction.
			if( ii < (int)eSoundType.LB_BGMLoop )
			{
				strClipName	=	string.Format( "SFX/Interaction/{0}", (eSoundType) ii );
			}
			else if( ii >= (int)eSoundType.LB_BGMLoop )
			{
				strClipName	=	string.Format( "SFX/BGM/{0}", (eSoundType) ii );
			}
			
			// A missing asset leaves a null in its slot; nothing fails until it is played.
			_arrClip[ii]		=	Resources.Load( strClipName ) as AudioClip;
			
		}
		
		_interactionAudio.volume	=	1.0f;
	}

	// BGM Play

	public	void PlayBGM( eSoundType eBGM )
	{  
		// Calling Play after assigning the clip restarts the BGM from the beginning, even when the
		// same clip is requested again.
		_bgmAudio.clip = _arrClip[(int)eBGM]; 
    _bgmAudio.Play();
	}

	public	void StopBGM()
	{
		// Rewinds so the next Play starts from zero. This also silences the train, car and dog
		// loops.
		_bgmAudio.time = 0.0f; 
		_bgmAudio.Stop(); 
		_trainMovingAudio.Stop();
		_carAudio.Stop();
        _dogBarkAudio.Stop();
	}


	// 인터랙션 Sound Play 

	public	void PlayInteractionSound( eSoundType eInteraction )
	{
		// PlayOneShot lets overlapping interaction sounds layer on one source.
		_interactionAudio.PlayOneShot( _arrClip[(int)eInteraction] );
	}
	
	// 죽전등 Sound Play 

	public	void PlayBulbSound( eSoundType eBulb )
	{


		// A request is dropped while the previous bulb sound is still audible, so rapid calls do
		// not stack.
		if( !_bulbAudio.isPlaying )
		{
			_bulbAudio.PlayOneShot( _arrClip[(int)eBulb] );
		}
        
	}

	// 여닫이 문 Sound Play 
	
	public	void PlayOpencloseSound( eSoundType openclose )
	{


		if( !_door_audio.isPlaying )
		{
			_door_audio.PlayOneShot( _arrClip[(int)openclose] );
		}
        
	}
}
