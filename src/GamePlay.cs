/*
 * Runs one round of a catch game: a girl at the bottom of the screen moves to wherever the player
 * taps, while gifts, cutters, a slow-down pickup and an extra-life pickup fall and are tested
 * against her rectangle. Start loads textures, audio players and particle emitters, builds the
 * falling objects and subscribes a handler to each object's event. Update and OnGUI then branch on
 * the static GameModel._GameState (playing, paused, game over). Speeds, score, lives lost and
 * state live in static GameModel fields that the speed ramp, the handlers and the slow-down backup
 * and restore all read and write. Timing uses coroutines started and stopped by name, plus
 * background threads that only sleep and then set flags that Update reads.
 */
using System;
using System.Collections;
using System.Threading;
using UnityEngine;
using Random = UnityEngine.Random;


public class GamePlay : MonoBehaviour
{
	#region Variable Declaration
	/// <summary>
	/// Assigned in the inspector and applied in DrawScoreBar before the score label is drawn.
	/// </summary>
	[SerializeField]
	private GUISkin _GuiSkin;

	private GUIStyle FontScore;

	/// <summary>
	/// Filled in Start from the tags in sounds, by matching index: 0 gift, 1 cutter, 2 slow-down, 3
	/// life, 4 the tap sound, 5 failure.
	/// </summary>
	private AudioPlayer[] _AudioPlayer = new AudioPlayer[ 6 ];

	private Texture2D _mScoreBarTexture;

	private Texture2D _mLifeTexture;
	private Texture2D _mLifeLostTexture;
	private Texture2D _mPauseScreenTexture;
	private Texture2D mTextureHighScore;
	private Texture2D _mTexturePole;

	[SerializeField]
	private AudioClip _Default_BgSound;

	[SerializeField]
	private AudioClip _LifeGet_BgSound;

	private Rect _mScoreBarRect;
	private Rect[] _mRectPole = new Rect[ 2 ];
	/// <summary>
	/// Three life icons in the top bar, each drawn as full or lost according to
	/// GameModel._k_LIFE_COUNTER.
	/// </summary>
	private Rect[] _mRectLife = new Rect[ 3 ];
	private Rect mRectHighScore;

	private AudioPlayer mStartSound;

	private AudioPlayer mMidSound;
	private AudioPlayer mBellSound;
	private AudioPlayer mLastSound;

	private bool mStartAnimation;
	/// <summary>
	/// Keeps the 20-second music loop in startMediaPlayerAfter20Sec going; cleared when Escape
	/// pauses the round.
	/// </summary>
	private bool mSecondPlayerHandler = true;

	private Girl _mGirl;

	private Gifts[] _mGifts = new Gifts[ 8 ];

	private Cutters[] _mCutters = new Cutters[ 5 ];
	private Life _mLife;
	private GameSlower _mGameSlower;

	/// <summary>
	/// Emitters found among the children in Start: 0 bursts when a life is caught, 2 or 3 is picked
	/// at random for a catch burst, and 4 follows mStartAnimation every frame.
	/// </summary>
	private ParticleEmitter[] _Particle;
	private ParticleAnimator _mParticleAnimator;

	private BannerAddImp _BannerAddImp;

	private GuiButton[] _mPauseButtons = new GuiButton[ 3 ];

	private bool mLifeHandler;
	/// <summary>
	/// Hold the GameModel speeds from the moment a slow-down is caught, so that RestoreSpeed can
	/// put them back.
	/// </summary>
	private float mBgSpeed;
	private float mCutterSpeed;
	private float mGiftSpeed;
	private float mLifeSpeed;

	/// <summary>
	/// Counts frames after failure; on the 30th the state becomes game over.
	/// </summary>
	private int _mGameOverCounter;

	private bool _mIsBlinkGameSlower;
	private bool _mIsGameFailed;

	/// <summary>
	/// Seconds since the slow-down was caught, measured against GameModel._k_GAME_SLOWER_DURATION
	/// to start blinking its icon.
	/// </summary>
	private float _mTimerUpForTimeSlower;

	/// <summary>
	/// Frame counter for the blink: the icon toggles on every fourth frame.
	/// </summary>
	private int _mCountTimeSlower;

	private float mTimeLife;
	private int mCurrenttime;
	private int _mParticleDuration;
	private bool _mShowParticles;
	private bool _mGirlGetLife;

	private string[] sounds = new string[] { "Gift", "Cutter", "GameSlower", "Life", "Swap", "GameFailed" };

	private GameOverAnnimation _mGameOverAnimation;
	private AudioSource mAudioSource;

	/// <summary>
	/// Starts at -1 so that the first pre-increment in InitializeGifts picks slot 0. The same holds
	/// for _mNoOfCutters.
	/// </summary>
	private int _mNoOfGifts = -1;

	private int _mNoOfCutters = -1;

	private bool isSomke                  = true;
	public  static bool mIsGetGameSlower  = false;
	private bool isFirst                  = true;
	private bool isEvent                  = true;
	private bool isDown                   = true;
	private bool isUp;
	/// <summary>
	/// Frames spent with the high-score banner at its lowest point; once past 65 it slides back up.
	/// </summary>
	private int mCount;
	/// <summary>
	/// Holds the colour array of emitter 0's animator, edited and written back to colorAnimation.
	/// </summary>
	private Color[] mColor;
	private bool isColor;
	private bool isColor1;
	private bool isColor2;
	private bool isColor3;
	private bool mIsAtTopSpeed;
	private float temp;
	private int cun;

	private float _mTimer;
	private int _Score;
	#endregion

	#region Unity Methods
	/// <summary>
	/// Counts frames while the catch particles show. When the count passes 10 (the eleventh frame)
	/// it resets and stops emitters 2 and 3.
	/// </summary>
	private void ParticleControl()
	{
		if( _mShowParticles )
		{
			_mParticleDuration++;
			if( _mParticleDuration > 10 )
			{
				_mParticleDuration = 0;

				_mShowParticles           = false;
				_Particle[ 2 ].emit = false;
				_Particle[ 3 ].emit = false;
			}
		}
	}

	/// <summary>
	/// Update starts this with a 5 s delay while _mGirlGetLife is set; clearing the flag stops
	/// further starts.
	/// </summary>
	private IEnumerator LifeParticleAnimation( float delay )
	{
		yield return new WaitForSeconds( delay );

		_mGirlGetLife = false;

		StopCoroutine( "LifeParticleAnimation" );
	}

	private void Start()
	{
		audio.clip = _Default_BgSound;

		_mShowParticles    = false;
		_mGirlGetLife      = false;
		_mIsGameFailed     = false;
		mIsAtTopSpeed      = false;
		_mTimerUpForTimeSlower   = 0;

		_mParticleDuration = 0;

		// Static GameModel values survive a scene reload, so they are reset before this round
		// reads them.
		GameModel.ResetControlValue();

		GameModel._GameState = GameModel.GameState.GameStatePlaying;

		LoadScoreBar();

		_Particle           = GetComponentsInChildren<ParticleEmitter>();
		_mParticleAnimator  = _Particle[ 0 ].GetComponent<ParticleAnimator>();
		// The emitter 0 animator's colours start as white and are written back as a whole array.
		mColor              = _mParticleAnimator.colorAnimation;

		mColor[0] = Color.white;
		mColor[1] = Color.white;
		mColor[2] = Color.white;
		mColor[3] = Color.white;
		_mParticleAnimator.colorAnimation = mColor;

		// The thread only sleeps and sets the isColor flags; ParticleColor applies them on the
		// main thread, where Unity objects may be touched.
		var mThread = new Thread( ParticleColorChanger );
		mThread.Start();


		for( int _Index = 0; _Index < _Particle.Length; _Index++ )
		{
			_Particle[ _Index ].emit = true;
		}
		// All emitters start on except 4, which Update then drives from mStartAnimation.
		_Particle[ 4 ].emit = false;

		// sounds and _AudioPlayer both hold six entries. A tag with no object gives a null
		// GameObject, and GetComponent on it then throws.
		for( int _Index = 0; _Index < _AudioPlayer.Length; _Index++ )
		{
			GameObject _GO     = GameObject.FindGameObjectWithTag( sounds[_Index] );
			_AudioPlayer[_Index] = _GO.GetComponent<AudioPlayer>();
		}

		StartCoroutine( startMediaPlayer() );

		var mThread2 = new Thread( particlesFun );
		mThread2.Start();

		StartCoroutine( startMediaPlayerAfter20Sec() );

		GameObject _GoStart = GameObject.FindGameObjectWithTag( "StartSound" );
		mStartSound     = _GoStart.GetComponent<AudioPlayer>();

		GameObject _GoMid = GameObject.FindGameObjectWithTag( "mMidSound" );
		mMidSound         = _GoMid.GetComponent<AudioPlayer>();
		mAudioSource      = _GoMid.GetComponent<AudioSource>();

		GameObject _GoBell = GameObject.FindGameObjectWithTag( "mBellSound" );
		mBellSound         = _GoBell.GetComponent<AudioPlayer>();

		GameObject _GoLast = GameObject.FindGameObjectWithTag( "LastSound" );
		mLastSound         = _GoLast.GetComponent<AudioPlayer>();


		_mTexturePole = Resources.Load<Texture2D>( "GamePlay/pole" );
		// Each pole is half the texture width; the left one sits at x 0 and the right one starts
		// at the screen centre.
		_mRectPole[ 0 ]  = new Rect( 0, 0, Scale.SetX( _mTexturePole.width / 2 ), Scale.SetY( _mTexturePole.height ) );

		mTextureHighScore = Resources.Load( "GamePlay/highScore" ) as Texture2D;
		// The high-score banner starts centred and one banner height above the top edge, hidden
		// until HighScore slides it down.
		mRectHighScore    = new Rect( (Screen.width - Scale.SetX( mTextureHighScore.width )) / 2, -Scale.SetY( mTextureHighScore.height ), Scale.SetX( mTextureHighScore.width ), Scale.SetY( mTextureHighScore.height ) );
		_mRectPole[ 1 ]  = new Rect( Screen.width / 2, 0, Scale.SetX( _mTexturePole.width / 2 ), Scale.SetY( _mTexturePole.height ) );

		_mGirl = new Girl();

		for( int _Index = 0; _Index < _mGifts.Length; _Index++ )
		{
			// Each gift and cutter gets its slot index, which its event passes back so the handler
			// knows which one to move.
			_mGifts[ _Index ] = new Gifts( _Index );
			_mGifts[ _Index ]._mGiftEVENT += Handle_mGiftEVENT;
		}

		for( int _Index = 0; _Index < _mCutters.Length; _Index++ )
		{
			_mCutters[ _Index ] = new Cutters( _Index );
			_mCutters[ _Index ]._mCuttersEVENT += Handle_mCuttersEVENT;
		}

		_mGameSlower                = new GameSlower();
		_mGameSlower._mGAMESLOWER_EVENT += Handle_mGAMESLOWER_EVENT;

		_mLife = new Life();
		_mLife._mLIFE_EVENT += Handle_mLIFE_EVENT;

		_BannerAddImp = GetComponent<BannerAddImp>();

		LoadPauseScreen();

		_mGameOverAnimation = new GameOverAnnimation( "GameOver" );


		if( GameModel._isSoundEnabled )
		{
			mStartSound.PlaySound();
		}
	}

	/// <summary>
	/// This runs as a coroutine, on the main thread that the audio calls need. The 5 s wait lets
	/// the start sound play first.
	/// </summary>
	private IEnumerator startMediaPlayer()
	{
		yield return new WaitForSeconds( 5 );

		if (GameModel._GameState == GameModel.GameState.GameStatePlaying)
		{
			mMidSound.PlaySound();
		}
	}

	/// <summary>
	/// Every 40 s cycle: after 20 s it lowers the mid track to half volume and plays the last
	/// sound, and after another 20 s it restores full volume and stops it. mSecondPlayerHandler is
	/// checked only at the top of the loop.
	/// </summary>
	private IEnumerator startMediaPlayerAfter20Sec()
	{
		while (mSecondPlayerHandler)
		{
			yield return new WaitForSeconds( 20 );
			if( mLastSound != null )
			{
				mAudioSource.volume = 0.5f;

				if (GameModel._GameState == GameModel.GameState.GameStatePlaying)
				{
					mLastSound.PlaySound();
				}
			}
			yield return new WaitForSeconds( 20 );

			if( mLastSound != null )
			{
				mAudioSource.volume = 1.0f;
				if (GameModel._GameState == GameModel.GameState.GameStatePlaying)
				{
					mLastSound.StopSound();
				}
			}
		}
	}

	/// <summary>
	/// Flag timeline from thread start: false until 5 s, true until 30 s, false until 35 s, then
	/// true for good.
	/// </summary>
	private void particlesFun()
	{
		mStartAnimation = false;

		Thread.Sleep(5000);

		mStartAnimation = true;

		Thread.Sleep(25000);

		mStartAnimation = false;

		Thread.Sleep(5000);

		mStartAnimation = true;
	}

	/// <summary>
	/// The sleeps add up, so colour 1 starts at 20 s, colour 2 at 60 s and colour 3 at 120 s.
	/// </summary>
	private void ParticleColorChanger()
	{
		Thread.Sleep( 20000);

		isColor1 = true;
		isColor2 = false;
		isColor3 = false;

		Thread.Sleep( 40000);

		isColor2 = true;
		isColor1 = false;
		isColor3 = false;

		Thread.Sleep( 60000);

		isColor3 = true;
		isColor1 = false;
		isColor2 = false;
	}

	#region Methods

	public void LoadScoreBar()
	{
		FontScore           = new GUIStyle();
		// The font scales against a 480-pixel-wide base: a screen 960 wide gives size 50.
		FontScore.fontSize  = ( 25 * Screen.width ) / 480;

		_mScoreBarTexture    = Resources.Load( "GamePlay/TopBar" ) as Texture2D;

		_mScoreBarRect       = new Rect( 0, 0, Screen.width, Scale.SetY( 40 ) );

		_mLifeTexture        = Resources.Load( "GamePlay/life" ) as Texture2D;
		_mLifeLostTexture    = Resources.Load( "GamePlay/lifep" ) as Texture2D;

		// The first icon sits at scaled x 30; each following icon starts 10 scaled units right of
		// the previous icon's xMax.
		for( int _Index = 0; _Index < _mRectLife.Length; _Index++ )
		{
			if( _Index == 0 )
			{
				_mRectLife[ _Index ] = new Rect( ( Scale.SetX( 30 ) ), ( Scale.SetY( 1f ) ), Scale.SetX( _mLifeTexture.width ), Scale.SetY( _mLifeTexture.height ) );
			}
			else
			{
				_mRectLife[ _Index ] = new Rect( _mRectLife[ _Index - 1 ].xMax + Scale.SetX( 10 ), ( Scale.SetY( 1f ) ), Scale.SetX( _mLifeTexture.width ), Scale.SetY( _mLifeTexture.height ) );
			}
		}
	}

	public void LoadPauseScreen()
	{
		// Base positions for the three pause buttons; the third is then centred horizontally at
		// 55% of the screen height. Button id is index plus 1, matching the cases in
		// HandleButtonPressedEvent.
		float[] _Xs = { 116, 260, 10};
		float[] _Ys = { 294, 294, 533 };

		_mPauseScreenTexture = Resources.Load<Texture2D>( "GamePlay/Pause/bg" );

		for( int _Index = 0; _Index < _mPauseButtons.Length; _Index++ )
		{
			_mPauseButtons[ _Index ] = new GuiButton( "GamePlay/Pause/" + ( _Index + 1 ), _Xs[ _Index ], _Ys[ _Index ], _Index + 1 );
			if( _Index == 2 )
			{
				_mPauseButtons[ _Index ].X = ( Screen.width - _mPauseButtons[ _Index ].Width ) / 2;
				_mPauseButtons[ _Index ].Y = ( Screen.height * 55 ) / 100;
			}
			_mPauseButtons[ _Index ].ButtonPressedEvent += HandleButtonPressedEvent;
		}
	}
	#endregion

	/// <summary>
	/// Id 1 restarts by reloading this scene, id 2 resumes with the music restarted, and id 3 opens
	/// a store page. Ids 1 and 2 hide the banner first.
	/// </summary>
	private void HandleButtonPressedEvent( int id )
	{
		switch( id )
		{
		case 1:
			GameModel._GameState = GameModel.GameState.GameStatePlaying;
			InitializeAddHandler._GoogleBannerTopAd.HideGoogleBanner();
			_BannerAddImp.SetXAndY( false, Screen.width, 80, false );
			Application.LoadLevel( "GamePlay" );
			break;

		case 2:
			InitializeAddHandler._GoogleBannerTopAd.HideGoogleBanner();
			_BannerAddImp.SetXAndY( false, Screen.width, 80, false );

			mMidSound.PlaySound();
			mStartSound.PlaySound();

			GameModel._GameState = GameModel.GameState.GameStatePlaying;
			break;

		case 3:
			Application.OpenURL( "market://details?id=com.example.rhymes_storystore" );
			break;
		}
	}

	private void Update()
	{
		_Particle[ 4 ].emit = mStartAnimation;

		if( GameModel._GameState == GameModel.GameState.GameStatePlaying )
		{
			if( !_mIsGameFailed )
			{
				// Speed ramp: every _k_BG_SPEED_INC_DURATION seconds the background moves 0.001
				// faster until it reaches 0.02, and the other speeds rise by one up to their caps
				// (gift 15, life 12, cutter 15, slow-down 11). The life delay drops by 10 while it
				// is above 10. Once mIsAtTopSpeed is set, none of these rise again.
				if( !mIsAtTopSpeed )
				{
					GameModel.mBG_SPEED_TIMER += Time.deltaTime;
					if( GameModel.mBG_SPEED_TIMER >= GameModel._k_BG_SPEED_INC_DURATION )
					{
						if( GameModel._k_BGMOVEMENT < 0.02f )
						{
							GameModel._k_BGMOVEMENT += 0.001f;
							scroll.ChangeSpeedConst();

						}
						else
						{
							mIsAtTopSpeed = true;
						}
						if( GameModel._k_GIFT_SPEED < 15 )
							GameModel._k_GIFT_SPEED++;
						if( GameModel._k_LIFE_SPEED < 12 )
							GameModel._k_LIFE_SPEED++;
						if( GameModel._k_CUTTER_SPEED < 15 )
							GameModel._k_CUTTER_SPEED++;
						if( GameModel._k_GAMESLOWER_SPEED < 11 )
							GameModel._k_GAMESLOWER_SPEED++;
						if( GameModel._k_LIFE_INI_TIME > 10 )
							GameModel._k_LIFE_INI_TIME -= 10;
						GameModel.mBG_SPEED_TIMER = 0;
					}
				}

				// Coroutines are started by name so that the StopCoroutine string calls inside
				// them refer to the same routines.
				HighScore();
				StartCoroutine( "UpdateGirlFrame", 0.14f );
				StartCoroutine( "InitializeGifts", GameModel._k_GIFT_INI_TIME );
				StartCoroutine( "InitializeCutters", GameModel._k_CUTTER_INI_TIME );
				StartCoroutine( "InitializeGameSlower", GameModel._k_GAMESLOWER_INI_TIME );
				// A life pickup is scheduled only once at least one life is lost; mLifeHandler
				// blocks rescheduling until InitializeLifeHandler clears it.
				if( ( GameModel._k_LIFE_COUNTER > 0 ) && ( !mLifeHandler ) )
				{
					mLifeHandler = true;
					_mLife.SetVisibility( true );
					StartCoroutine( "InitializeLife", GameModel._k_LIFE_INI_TIME );
				}

				// Objects marked collided are parked and skipped here until an Initialize
				// coroutine re-arms them.
				for( int _Index = 0; _Index < _mGifts.Length; _Index++ )
				{
					if( !_mGifts[ _Index ]._mIsCollide )
					{
						_mGifts[ _Index ].Update();
					}
				}

				for( int _Index = 0; _Index < _mCutters.Length; _Index++ )
				{
					if( !_mCutters[ _Index ]._mIsCollide )
					{
						_mCutters[ _Index ].Update();
					}
				}

				if( _mGirl._mIsBlink )
				{
					StartCoroutine( "GirlBlink", 0.1f );
				}

				if( !_mGameSlower._mIsCollide )
				{
					_mGameSlower.Update();
				}

				// In the last 2 s of the slow-down, _mIsBlinkGameSlower flips on every fourth
				// frame, and DrawScoreBar hides the icon while it is set.
				if( mIsGetGameSlower )
				{
					_mTimerUpForTimeSlower += Time.deltaTime;
					if( ( GameModel._k_GAME_SLOWER_DURATION - _mTimerUpForTimeSlower ) <= 2 )
					{
						if( ( _mCountTimeSlower += 1 ) == 4 )
						{
							_mIsBlinkGameSlower = !_mIsBlinkGameSlower;
							_mCountTimeSlower   = 0;
						}
					}
					StartCoroutine( "GameSlowController", GameModel._k_GAME_SLOWER_DURATION );
				}


				if( !_mLife._mIsCollide )
				{
					_mLife.Update();
				}

				ParticleControl();

				if( _mGirlGetLife )
				{
					StartCoroutine( "LifeParticleAnimation", 5f );
				}

				CheckGameFailed();

				// Escape stops every track, ends the 20-second music loop and pauses; the last
				// argument true shows the banner.
				if( Input.GetKeyDown( KeyCode.Escape ) )
				{
					if( audio.isPlaying )
					{
						audio.Stop();
					}
					if (mMidSound.IsAudioPlaying)
					{
						mMidSound.StopSound();
					}
					if (mStartSound.IsAudioPlaying)
					{
						mStartSound.StopSound();
					}
					if (mLastSound.IsAudioPlaying)
					{
						mLastSound.StopSound();
					}
					mSecondPlayerHandler = false;

					GameModel._GameState = GameModel.GameState.GameStatePaused;
					_BannerAddImp.SetXAndY( false, Screen.width, 80, true );
				}

				HandleInput();
			}
			else if( ( _mGameOverCounter += 1 ) == 30 )
			{
				if( audio.isPlaying )
				{
					audio.Stop();
				}

				GameModel._GameState            = GameModel.GameState.GameStateGameOver;
				InitializeAddHandler.mIsAddsAtBegining = true;
				StartCoroutine( "LoadGameOver", 2.0f );
			}
			// Runs on failure frames too, being outside the _mIsGameFailed check.
			ParticleColor();
		}
		else if( GameModel._GameState == GameModel.GameState.GameStatePaused )
		{
			for( int _Index = 0; _Index < _mPauseButtons.Length; _Index++ )
			{
				_mPauseButtons[ _Index ].HandleInput();
			}

			// A second Escape while paused leaves for the Menu scene, hiding the banner first.
			if( Input.GetKeyDown( KeyCode.Escape ) )
			{
				InitializeAddHandler._GoogleBannerTopAd.HideGoogleBanner();
				_BannerAddImp.SetXAndY( false, Screen.width, 80, false );
				Application.LoadLevel( "Menu" );
			}
		}
		else if( GameModel._GameState == GameModel.GameState.GameStateGameOver )
		{
			// Stopped every frame in game over, while the music coroutines are still running.
			mMidSound.StopSound();
			mLastSound.StopSound();
			mStartSound.StopSound();
			_mGameOverAnimation.Update();
		}
	}

	/// <summary>
	/// Draw order while playing: poles, girl, gifts, cutters, slow-down, life, score bar, then the
	/// high-score banner on top. The game-over animation is drawn in every state.
	/// </summary>
	private void OnGUI()
	{
		if( GameModel._GameState == GameModel.GameState.GameStatePlaying )
		{
			for( int _Index = 0; _Index < _mRectPole.Length; _Index++ )
			{
				GUI.DrawTexture( _mRectPole[ _Index ], _mTexturePole );
			}


			_mGirl.Draw();

			for( int _Index = 0; _Index < _mGifts.Length; _Index++ )
			{
				_mGifts[ _Index ].Draw();
			}

			for( int _Index = 0; _Index < _mCutters.Length; _Index++ )
			{
				_mCutters[ _Index ].Draw();
			}

			_mGameSlower.Draw();

			// The top banner is hidden on every GUI pass while playing and shown while paused.
			InitializeAddHandler._GoogleBannerTopAd.HideGoogleBanner();

			_mLife.Draw();
			DrawScoreBar();
			GUI.DrawTexture(mRectHighScore, mTextureHighScore);
		}
		else if( GameModel._GameState == GameModel.GameState.GameStatePaused )
		{
			GUI.DrawTexture( new Rect( 0, 0, Screen.width, Screen.height ), _mPauseScreenTexture );

			for( int _Index = 0; _Index < _mPauseButtons.Length; _Index++ )
			{
				_mPauseButtons[ _Index ].OnGui();
			}
			InitializeAddHandler._GoogleBannerTopAd.ShowGoogleBannerAdd();
		}
		_mGameOverAnimation.Draw();
	}
	#endregion

	/// <summary>
	/// While mLifeHandler is set it adds up the seconds; once more than 5 whole seconds have
	/// passed, it re-arms the life pickup once, which isFirst enforces.
	/// </summary>
	private void iniLife()
	{
		if (mLifeHandler)
		{
			Debug.Log("Call iniLife Method " + mLifeHandler);
			mTimeLife += Time.deltaTime;
			mCurrenttime = (int)mTimeLife;
			Debug.Log("Time " + mCurrenttime);

			if (mCurrenttime > 5 && isFirst)
			{
				isFirst = false;
				_mLife.setPosition();
				_mLife._mIsCollide = false;
				mLifeHandler = false;
			}
		}
	}
	#region Methods
	public void DrawScoreBar()
	{
		GUI.skin = _GuiSkin;
		GUI.DrawTexture( _mScoreBarRect, _mScoreBarTexture );

		// 3 minus the counter gives the number of full icons, and lost icons fill from slot 2
		// downward. With a counter of 1, slots 0 and 1 are full and slot 2 is lost.
		for( int _Index = 0; _Index < 3 - ( GameModel._k_LIFE_COUNTER ); _Index++ )
		{
			GUI.DrawTexture( _mRectLife[ _Index ], _mLifeTexture );
		}

		for( int _Index = 2; _Index >= 3 - ( GameModel._k_LIFE_COUNTER ); _Index-- )
		{
			// If the counter passes 3, the start bound goes below 0, and this break keeps the
			// index from reaching -1.
			if( _Index == -1 )
				break;
			GUI.DrawTexture( _mRectLife[ _Index ], _mLifeLostTexture );
		}

		if( mIsGetGameSlower && !_mIsBlinkGameSlower )
		{
			// While a slow-down is active, its icon is drawn at half size, centred, unless it is
			// in the off phase of the blink.
			GUI.DrawTexture( new Rect( ( Screen.width - ( GameSlower.w / 2 ) ) / 2, Scale.SetX( 7 ), GameSlower.w / 2, GameSlower.h / 2 ), _mGameSlower._mTexture );
		}

		GUI.Label( new Rect(Screen.width - Scale.SetX(200), Scale.SetY(10), Scale.SetX(200), Scale.SetY(40)), "<color=White> Score " + GetTextFromInt(GameModel._mScore) + "</color>", FontScore);
	}

	/// <summary>
	/// Pads to five digits: 42 becomes "00042". Scores of five or more digits are returned as they
	/// are.
	/// </summary>
	public string GetTextFromInt( int score )
	{
		string mScore = string.Empty + score;
		if( mScore.Length == 1 )
			mScore = "0000" + mScore;
		else if( mScore.Length == 2 )
			mScore = "000" + mScore;
		else if( mScore.Length == 3 )
			mScore = "00" + mScore;
		else if( mScore.Length == 4 )
			mScore = "0" + mScore;

		return mScore;
	}
	#endregion

	#region handle event

	/// <summary>
	/// Tests the gift's bottom-centre point against the girl's rectangle. A catch plays a bell for
	/// _mId 5 and the gift sound for any other, converts the point to world space through the Scale
	/// constants for a particle burst, parks the gift below the screen and adds 5 to the score.
	/// </summary>
	private void Handle_mGiftEVENT( int Index )
	{
		float x = _mGifts[ Index ]._mRect.x + ( _mGifts[ Index ]._mRect.width / 2 );
		float y = _mGifts[ Index ]._mRect.y + _mGifts[ Index ]._mRect.height;
		if( _mGirl._mBlackRect.Contains( new Vector2( x, y ) ) )
		{
			if( _mGifts[ Index ]._mId == 5 )
			{
				Debug.Log( "_mGifts :index " + Index );
				mBellSound.PlaySound();
			}
			else
			{
				_AudioPlayer[ 0 ].PlaySound();

			}

			_mShowParticles = true;

			x = -( Scale._k_HORIZONTAL_CONST - ( x * Scale._K_X_INC_POS ) );
			y = Scale._k_VERTICAL_CONST - ( _mGirl._mBlackRect.y * Scale._K_Y_INC_POS );

			int mIndex = Random.Range( 2, 4 );
			_Particle[ mIndex ].transform.position = new Vector3( x, y, -8.75f );
			_Particle[ mIndex ].emit = true;

			_mGifts[ Index ]._mIsCollide        = true;
			_mGifts[ Index ]._mRect.y           = Screen.height;
			_mGifts[ Index ]._mRect.width       = Scale.SetX( 150 );
			_mGifts[ Index ]._mRect.height      = Scale.SetY( 150 );
			GameModel._mScore                  += 5;
		}

		// Otherwise the gift falls by the gift speed; once y reaches the screen bottom it is
		// marked collided, so Update skips it.
		if( y < Screen.height )
		{
			_mGifts[ Index ]._mRect.y += GameModel._k_GIFT_SPEED;
		}
		else if( !_mGifts[ Index ]._mIsCollide )
		{
			_mGifts[ Index ]._mIsCollide = true;
		}
	}

	/// <summary>
	/// Same test as for gifts, but a hit costs a life (the counter goes up), makes the girl blink
	/// and adds no score.
	/// </summary>
	private void Handle_mCuttersEVENT( int Index )
	{
		float x = _mCutters[ Index ]._mRect.x + ( _mCutters[ Index ]._mRect.width / 2 );
		float y = _mCutters[ Index ]._mRect.y + _mCutters[ Index ]._mRect.height;
		if( _mGirl._mBlackRect.Contains( new Vector2( x, y ) ) )
		{
			_AudioPlayer[ 1 ].PlaySound();

			_mShowParticles = true;
			x = -( Scale._k_HORIZONTAL_CONST - ( x * Scale._K_X_INC_POS ) );
			y = Scale._k_VERTICAL_CONST - ( _mGirl._mBlackRect.y * Scale._K_Y_INC_POS );

			_mGirl._mIsBlink                       = true;
			_mCutters[ Index ]._mIsCollide        = true;
			_mCutters[ Index ]._mRect.y           = Screen.height;
			GameModel._k_LIFE_COUNTER++;

		}

		if( y < Screen.height )
		{
			_mCutters[ Index ]._mRect.y += GameModel._k_CUTTER_SPEED;
		}
		else if( !_mCutters[ Index ]._mIsCollide )
		{
			_mCutters[ Index ]._mIsCollide = true;
		}
	}

	/// <summary>
	/// The centre comes from the static GameSlower.w rather than the instance rect.
	/// </summary>
	private void Handle_mGAMESLOWER_EVENT()
	{
		float x = _mGameSlower._mRect.x + ( GameSlower.w / 2 );
		float y = _mGameSlower._mRect.yMax;

		if( _mGirl._mBlackRect.Contains( new Vector2( x, y ) ) )
		{
			_AudioPlayer[ 2 ].PlaySound();

			_mShowParticles = true;
			x         = -( Scale._k_HORIZONTAL_CONST - ( x * Scale._K_X_INC_POS ) );
			y         = Scale._k_VERTICAL_CONST - ( _mGirl._mBlackRect.y * Scale._K_Y_INC_POS );
			int mIndex = Random.Range( 2, 4 );
			_Particle[ mIndex ].transform.position = new Vector3( x, y, -8.75f );
			_Particle[ mIndex ].emit = true;

			// Order matters: the backup must be taken before the fixed slow values overwrite the
			// speeds, or RestoreSpeed would bring back the slow values.
			SetBackupSpeed();
			SetObjectSpeedInTimeSlower();

			mIsGetGameSlower                  = true;
			_mIsBlinkGameSlower              = false;
			// Called after _k_BGMOVEMENT changes so that the background picks up the new speed.
			scroll.ChangeSpeedConst();
			_mGameSlower._mIsCollide          = true;
			_mGameSlower._mRect.y             = Screen.height;
		}

		if( _mGameSlower._mRect.y < Screen.height )
		{
			_mGameSlower._mRect.y += GameModel._k_GAMESLOWER_SPEED;
		}
		else if( !_mGameSlower._mIsCollide )
		{
			_mGameSlower._mIsCollide = true;
		}
	}

	private void SetBackupSpeed()
	{
		mBgSpeed      = GameModel._k_BGMOVEMENT;
		mCutterSpeed  = GameModel._k_CUTTER_SPEED;
		mGiftSpeed    = GameModel._k_GIFT_SPEED;
		mLifeSpeed    = GameModel._k_LIFE_SPEED;
	}

	/// <summary>
	/// Fixed slow speeds; the slow-down pickup's own speed is left alone.
	/// </summary>
	private void SetObjectSpeedInTimeSlower()
	{
		GameModel._k_BGMOVEMENT              = 0.005f;
		GameModel._k_CUTTER_SPEED             = 7f;
		GameModel._k_GIFT_SPEED              = 5f;
		GameModel._k_LIFE_SPEED              = 4f;
	}

	private void RestoreSpeed()
	{
		GameModel._k_BGMOVEMENT          = mBgSpeed;
		GameModel._k_CUTTER_SPEED        = mCutterSpeed;
		GameModel._k_GIFT_SPEED          = mGiftSpeed;
		GameModel._k_LIFE_SPEED          = mLifeSpeed;
	}

	/// <summary>
	/// A catch gives back a life by lowering the counter, plays the life sound and bursts emitters
	/// 0 and 2 or 3. The background music switches to the life clip only if it is already playing.
	/// </summary>
	private void Handle_mLIFE_EVENT()
	{
		float x = _mLife._mRect.x + ( _mLife._mRect.width / 2 );
		float y = _mLife._mRect.y + _mLife._mRect.height;

		if( _mGirl._mBlackRect.Contains( new Vector2( x, y ) ) )
		{
			GameModel._k_LIFE_COUNTER--;
			_AudioPlayer[ 3 ].PlaySound();

			_mShowParticles = true;
			x         = -( Scale._k_HORIZONTAL_CONST - ( x * Scale._K_X_INC_POS ) );
			y         = Scale._k_VERTICAL_CONST - ( _mGirl._mBlackRect.y * Scale._K_Y_INC_POS );
			int mIndex = Random.Range( 2, 4 );
			_Particle[ mIndex ].transform.position = new Vector3( x, y, -8.75f );
			_Particle[ mIndex ].emit = true;

			_mLife._mIsCollide  = true;
			_mLife._mRect.y     = Screen.height;

			_mGirlGetLife      = true;

			_Particle[ 0 ].emit = true;

			if (audio.isPlaying)
			{
				audio.Stop();
				audio.clip = _LifeGet_BgSound;
				audio.Play();
			}
		}

		if( _mLife._mRect.y < Screen.height )
		{
			_mLife._mRect.y += GameModel._k_LIFE_SPEED;
			if( _mLife._mRect.y >= Screen.height )
			{
			}
		}
		else if( !_mLife._mIsCollide )
		{
			_mLife._mIsCollide = true;
		}
	}
	#endregion

	#region Methods

	/// <summary>
	/// Each call waits 0.1 s and toggles the girl's visibility. Once _mTimer passes 0.4 she is
	/// shown again and the blink ends.
	/// </summary>
	private IEnumerator GirlBlink( float delay )
	{
		yield return new WaitForSeconds( delay );
		_mTimer += delay;

		_mGirl._mIsVisible = !_mGirl._mIsVisible;
		if( _mTimer > 0.4f )
		{
			_mGirl._mIsVisible = true;
			_mGirl._mIsBlink  = false;
			_mTimer           = 0;
		}
		StopCoroutine( "GirlBlink" );
	}

	/// <summary>
	/// Failure happens at exactly three lost lives; the background scroll is stopped by setting its
	/// speed to 0.
	/// </summary>
	public void CheckGameFailed()
	{
		if( GameModel._k_LIFE_COUNTER == 3 )
		{
			_mIsGameFailed = true;

			_AudioPlayer[ 5 ].PlaySound();

			GameModel._k_BGMOVEMENT = 0;
			scroll.ChangeSpeedConst();
		}
	}


	/// <summary>
	/// Advances the girl's animation frame and wraps: with 4 textures, frame 3 goes back to 0.
	/// </summary>
	private IEnumerator UpdateGirlFrame( float delay )
	{
		yield return new WaitForSeconds( delay );
		_mGirl._mFrameCounter = ++_mGirl._mFrameCounter % _mGirl._GirlTexture.Length;
		StopCoroutine( "UpdateGirlFrame" );
	}

	/// <summary>
	/// Re-arms gift slots round-robin: with 8 slots the index runs 0 to 7 and then wraps to 0.
	/// </summary>
	private IEnumerator InitializeGifts( float delay )
	{
		yield return new WaitForSeconds( delay );
		_mNoOfGifts             = ( ++_mNoOfGifts ) % _mGifts.Length;
		_mGifts[ _mNoOfGifts ].setPosition();
		_mGifts[ _mNoOfGifts ]._mIsCollide = false;
		StopCoroutine( "InitializeGifts" );
	}

	private IEnumerator InitializeCutters( float delay )
	{
		yield return new WaitForSeconds( delay );
		_mNoOfCutters             = ( ++_mNoOfCutters ) % _mCutters.Length;
		_mCutters[ _mNoOfCutters ].setPosition();
		_mCutters[ _mNoOfCutters ]._mIsCollide = false;
		StopCoroutine( "InitializeCutters" );
	}

	private IEnumerator InitializeGameSlower( float delay )
	{
		yield return new WaitForSeconds( delay );
		_mGameSlower.setPosition();
		_mGameSlower._mIsCollide = false;
		StopCoroutine( "InitializeGameSlower" );
	}

	/// <summary>
	/// Re-arms the life only if still wanted; a thread then clears mLifeHandler so Update can
	/// schedule another once a life is missing.
	/// </summary>
	private IEnumerator InitializeLife( float delay )
	{
		yield return new WaitForSeconds( delay );
		if( mLifeHandler )
		{
			_mLife.setPosition();
			_mLife._mIsCollide = false;
		}

		var mThread = new Thread( InitializeLifeHandler );
		mThread.Start();
		StopCoroutine( "InitializeLife" );
	}

	private void InitializeLifeHandler()
	{
		mLifeHandler = false;
	}

	/// <summary>
	/// After the slow-down duration, speeds come back, and the next slow-down delay is a random
	/// integer from 10 to 12, since the integer Range excludes its upper bound.
	/// </summary>
	private IEnumerator GameSlowController( float delay )
	{
		yield return new WaitForSeconds( delay );
		mIsGetGameSlower                              = false;
		_mIsBlinkGameSlower                          = false;
		_mCountTimeSlower                             = 0;

		RestoreSpeed();

		scroll.ChangeSpeedConst();
		GameModel._k_GAMESLOWER_INI_TIME = Random.Range( 10, 13 );

		StopCoroutine( "GameSlowController" );
	}

	/// <summary>
	/// Only the first touch is read. On release the tap sound plays and the girl moves to the touch
	/// x; y is flipped from bottom-left to GUI top-left coordinates.
	/// </summary>
	private void HandleInput()
	{
		if( Input.touchCount > 0 )
		{
			Touch _mTouch = Input.GetTouch( 0 );
			float _mTouchPositionX = _mTouch.position.x;
			float _mTouchPositionY = Screen.height - ( _mTouch.position.y );
			switch( _mTouch.phase )
			{
			case TouchPhase.Began:
				break;
			case TouchPhase.Moved:
				break;
			case TouchPhase.Ended:

				_AudioPlayer[ 4 ].PlaySound();

				_mGirl.ChangeGirlPosition( _mTouchPositionX );
				break;
			}
		}
	}

	/// <summary>
	/// Resets the score-submit flag before loading the GameOver scene.
	/// </summary>
	private IEnumerator LoadGameOver( float delay )
	{
		yield return new WaitForSeconds( delay );
		SubmitScore._mIsOkButtonPressed = false;

		Application.LoadLevel( "GameOver" );
		_mGameOverCounter = 0;
		StopCoroutine( "LoadGameOver" );
	}

	/// <summary>
	/// Reads the stored best each frame. Only when one exists and the current score beats it, the
	/// banner slides down 8 px per frame to scaled 120, waits 65 frames, then slides up 8 px per
	/// frame.
	/// </summary>
	private void HighScore()
	{
		_Score = PlayerPrefs.GetInt( "LocalTopScore" );

		if( _Score > 0 )
		{
			if( GameModel._mScore > _Score )
			{
				if( isDown )
				{

					mRectHighScore.y += 8;
					if( mRectHighScore.y >= Scale.SetY( 120 ) )
					{
						isDown = false;
						isUp   = true;
					}
				}

				if( isUp )
				{
					mCount++;

					if( mCount > 65 )
					{
						mRectHighScore.y -= 8;
					}
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Applies whichever colour flag ParticleColorChanger has set; only one of them is true at a
	/// time.
	/// </summary>
	private void ParticleColor()
	{
		if( isColor1 )
		{

			mColor = _mParticleAnimator.colorAnimation;
			mColor[0] = Color.cyan;
			mColor[1] = Color.cyan;
			mColor[2] = Color.cyan;
			mColor[3] = Color.cyan;
			_mParticleAnimator.colorAnimation = mColor;
		}
		else if( isColor2 )
		{
			mColor = _mParticleAnimator.colorAnimation;
			mColor[0] = Color.yellow;
			mColor[1] = Color.yellow;
			mColor[2] = Color.yellow;
			mColor[3] = Color.yellow;
			_mParticleAnimator.colorAnimation = mColor;
		}

		else if( isColor3 )
		{
			mColor = _mParticleAnimator.colorAnimation;
			mColor[0] = Color.white;
			mColor[1] = Color.white;
			mColor[2] = Color.white;
			mColor[3] = Color.white;
			_mParticleAnimator.colorAnimation = mColor;
		}
	}
}
