/*
 * Runs the game-over screen: a background, three buttons, the latest server score entry (name,
 * country, score), this round's score and the local best, plus a country flag. Start reads the
 * stored best score, builds the buttons and starts the score request. When
 * GetAllNameScoreAndCountry has parsed the reply it sets _isAllScoreGot, and Update then starts
 * the flag fetch once. That fetch is two requests: the first returns a URL as text, the second
 * downloads the image from it. Update and OnGUI both gate input and drawing on three shared flags:
 * full-frame ad showing, submit popup open, and rate-us popup shown.
 */
using UnityEngine;
using System.Collections;

public class GameOver : MonoBehaviour {

	/// <summary>
	/// These keep "Not Found" and "00" until a reply is parsed, so a failed request leaves these
	/// placeholders on screen.
	/// </summary>
	private string _GlobalName 		= "Not Found";
	private string _GlobalCountry 	= "Not Found";
	private string _GlobalScore 	= "00";
	
	private string _FlagPageUrl = "http://www.flags.example/CountryFlag/Getflag.aspx?country=";
	
	private const int BUTTON_ID_REPLAY 		= 1;
	private const int BUTTON_ID_RATE_US 	= 2;
	private const int BUTTON_ID_SUBMIT 		= 3;
	
	private Texture2D _mBgTexture;
	private Rect _mBgRect;
	
	[SerializeField]
	private GUISkin  _GuiSkin;
	
	/// <summary>
	/// LoadButtons fills this array in the order submit, replay, rate us, from top to bottom.
	/// </summary>
	private GuiButton[] mGameOverButtons = new GuiButton[3];
	private GUIStyle FontScore;
	
	[SerializeField]
	private AudioClip _Sound; 
	
	/// <summary>
	/// Update waits for this before fetching the flag, and GetFlagfromServer clears it when the
	/// country is empty.
	/// </summary>
	private bool _isAllScoreGot;
	private bool _isFlagGet;
	
	/// <summary>
	/// Stays null until the flag image download succeeds.
	/// </summary>
	private Texture2D mFlagThumbnail;
	
	private Rect _RectFlag;
	
	/// <summary>
	/// Set in Start to the larger of the stored best and this round's score.
	/// </summary>
	int _LocalTopScore;
	
	private AddFullFrame _AddFrame;
	private BannerAddImp _BannerAddImp;
	private RateusPopup _mRateusPopup;
	
	private bool isBannerAdShow;
	
	void LoadButtons()
	{
		// Index i takes id buttonId[i], y position yPos[i] and image "GameOver/(i+1)", so both
		// arrays must stay aligned with the three-button array.
		int [] buttonId = new int []{BUTTON_ID_SUBMIT,BUTTON_ID_REPLAY,BUTTON_ID_RATE_US};
		float [] yPos = new float [] {155,267,381};
		
		for ( int i = 0 ;i < mGameOverButtons.Length; i ++ )
		{
			mGameOverButtons[i] = new GuiButton("GameOver/"+(i+1),323, yPos[i] , buttonId[i]);
			mGameOverButtons[i].ButtonPressedEvent += new GuiButton.ButtonPressed (GameOverButtonClickedEvent);
		}
	}
	
	void GameOverButtonClickedEvent (int id)
	{
		switch(id)
		{
		   case BUTTON_ID_SUBMIT :
			// A score of zero makes the submit button do nothing.
			if(GameModel._mScore > 0)
			{
				if(audio.isPlaying)
				{
					audio.Stop();
				}
				// The flag is static on SubmitScore, and while it is set Update and OnGUI here
				// stop handling this screen.
				SubmitScore.isSubmitScorePopupIsOpen = true;
				_BannerAddImp.SetXAndY (false,Screen.width, 80f, false);
				InitializeAddHandler._GoogleBannerTopAd.HideGoogleBanner();
			}
			break;
		   case BUTTON_ID_REPLAY :
			if(audio.isPlaying)
			{
				audio.Stop();
			}
			InitializeAddHandler._GoogleBannerTopAd.HideGoogleBanner();
			_BannerAddImp.SetXAndY (false,Screen.width, 80f, false);
			// The state is set before the scene load, so the gameplay scene starts in the playing
			// state.
			GameModel._GameState = GameModel.GameState.GameStatePlaying;
			Application.LoadLevel ("GamePlay");
			break;
		   case BUTTON_ID_RATE_US :
			if(audio.isPlaying)
			{
				audio.Stop();
			}
			_mRateusPopup.IsRateUsShow = true;
			break;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		audio.clip = _Sound;
		
		FontScore = new GUIStyle();
		// Integer arithmetic scales a 24-point base from a 480-pixel width: a width of 720 gives
		// 24*720/480 = 36, and a width of 500 gives 25 after truncation.
		FontScore.fontSize = 24 * Screen.width / 480;
		// A missing key reads as 0; on a tie the else branch rewrites the same value.
		int localTopScore = PlayerPrefs.GetInt("LocalTopScore");
		if(localTopScore > GameModel._mScore)
		{
			_LocalTopScore = localTopScore;
		}
		else
		{
			_LocalTopScore = GameModel._mScore;
			PlayerPrefs.SetInt("LocalTopScore" , GameModel._mScore);
		}
		
		// The flag is anchored 132 reference units in from the right edge and is 84 units square.
		_RectFlag = new Rect(Screen.width-Scale.SetX(132),Scale.SetY(522),Scale.SetX(84),Scale.SetY(84));
		
		// This must exist before the first Update and OnGUI, which read IsRateUsShow every frame.
		_mRateusPopup = new RateusPopup();
		
		_mBgTexture = Resources.Load<Texture2D>("GameOver/bg");
		_mBgRect = new Rect(0,0,Screen.width,Screen.height);
		LoadButtons();
		// The request is asynchronous, so its result arrives in later frames through
		// WaitForRequest.
		GetScoreData();
		
		_AddFrame = GetComponent<AddFullFrame>();
		_BannerAddImp = GetComponent<BannerAddImp>();
		isBannerAdShow = false;
		
		InitializeAddHandler._GoogleBannerTopAd.ShowGoogleBannerAdd();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(SubmitScore._mIsOkButtonPressed)
		{
			_AddFrame.StopFetchingAdd();
		}
		
		// While a full-frame ad is showing, only Escape is handled, and it stops the ad.
		if(!_AddFrame.isSHowingFrameAdd)
		{
			if(!SubmitScore.isSubmitScorePopupIsOpen && !_mRateusPopup.IsRateUsShow)
			{
				// The flag fetch starts only after the score text has been parsed. _isFlagGet
				// stays set, so it runs once.
				if(_isAllScoreGot && !_isFlagGet)
				{
					_isFlagGet = true;
					GetFlagfromServer();
				}
				
				// Restarting the clip whenever it has ended makes the music loop while sound is
				// enabled and no popup is open.
				if(GameModel._isSoundEnabled && !audio.isPlaying)
				{
					audio.Play();
				}
				
				for ( int i = 0 ;i < mGameOverButtons.Length; i ++ )
				{
					mGameOverButtons[i].HandleInput();
				}
				
				if(Input.GetKeyDown(KeyCode.Escape))
				{
					if(audio.isPlaying)
					{
						audio.Stop();
					}
					InitializeAddHandler._GoogleBannerTopAd.HideGoogleBanner();
					GameModel._GameScene = GameModel.GameScene.Menu;
					Menu._PageIndex = Menu.PageIndex.Menu;
					Application.LoadLevel("Menu");
				}
			}
			else if(_mRateusPopup.IsRateUsShow)
			{
				_mRateusPopup.HandleInput();
				
				if(Input.GetKeyDown(KeyCode.Escape))
				{
					// RateusPopup.HandleInput also closes the popup on Escape; this branch
					// additionally resets the state to GameOver, which the popup's buttons check.
					GameModel._GameState = GameModel.GameState.GameStateGameOver;
					_mRateusPopup.IsRateUsShow = false;
				}
			}
		}
		else
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				_AddFrame.StopFetchingAdd();
			}
		}
	}
	
	void OnGUI()
	{
		// Drawing follows the same gating as Update: with the submit popup open this screen draws
		// nothing, and with the rate-us popup shown only the popup is drawn and the banner is
		// repositioned.
		if(!SubmitScore.isSubmitScorePopupIsOpen && !_mRateusPopup.IsRateUsShow)
		{
			if(!_AddFrame.isSHowingFrameAdd)
			{
				GUI.skin = _GuiSkin;
				
				GUI.DrawTexture(_mBgRect,_mBgTexture);
				
				for ( int i = 0 ;i < mGameOverButtons.Length; i ++ )
				{
					if(mGameOverButtons[i] != null)
					{
						mGameOverButtons[i].OnGui();
					}
				}
				
				// The name is capitalised and cut to 12 characters plus "..", and the country to
				// 16; empty values show "Not Found".
				string name = FirstCharToUpper(_GlobalName);
				name = maxString12(name);
				string score = _GlobalScore;
				string strCountry = maxString16(FirstCharToUpper(_GlobalCountry));
				GUI.Label(new Rect(Scale.SetX(55),Scale.SetY(550),Scale.SetX(200),Scale.SetY(60)),"<color=White>Name : "+name+"</color>",FontScore);
				GUI.Label(new Rect(Scale.SetX(55),Scale.SetY(580),Scale.SetX(200),Scale.SetY(60)),"<color=White>Country : "+strCountry+"</color>",FontScore);
				GUI.Label(new Rect(Scale.SetX(55),Scale.SetY(610),Scale.SetX(200),Scale.SetY(60)),"<color=White>Score : "+score+"</color>",FontScore);
				
				// The label rectangle is sized from the number text alone, and the trailing space
				// widens that measurement.
				string CurrentScore = GetTextFromInt(GameModel._mScore) + " ";
				Vector2 size = FontScore.CalcSize( new GUIContent( CurrentScore));
				float x = Scale.SetX(55);
				float Y = Scale.SetY(716);
				GUI.Label(new Rect(x,Y,size.x,size.y ),"<color=white>New : "+CurrentScore+"</color>",FontScore);
				
				CurrentScore = GetTextFromInt(_LocalTopScore) + " ";
				
				size = FontScore.CalcSize( new GUIContent( CurrentScore));
				x = Scale.SetX(55);
				Y = Scale.SetY(745);
				GUI.Label(new Rect(x ,Y ,size.x , size.y), "<color=white>Best : "+ CurrentScore+"</color>",FontScore);
				
				// mFlagThumbnail is null until the download finishes.
				GUI.DrawTexture(_RectFlag,mFlagThumbnail);
			}
			else
			{
				_BannerAddImp.SetXAndY (false,Screen.width, 80f, false);
			}
		}
		else if(_mRateusPopup.IsRateUsShow)
		{
			_mRateusPopup.OnGui();
			_BannerAddImp.SetXAndY (false,Screen.width, 80f, false);
		}
	}
	
	string GetTextFromInt(int score)
	{
		// Numbers shorter than five characters are padded with leading zeros to five: 7 becomes
		// "00007" and 1234 becomes "01234"; longer numbers are unchanged.
		string ScoreText = string.Empty + score;
		if(ScoreText.Length == 1)
			ScoreText = "0000"+ScoreText;
		else if(ScoreText.Length == 2)
			ScoreText = "000"+ScoreText;
		else if(ScoreText.Length == 3)
			ScoreText = "00"+ScoreText;
		else if(ScoreText.Length == 4)
			ScoreText = "0"+ScoreText;
		return ScoreText;
	}
	
	void GetScoreData()
	{
		WWW www = new WWW(ScoreScene.GetScoreLink());
		StartCoroutine(WaitForRequest(www));
	}
	
	private IEnumerator WaitForRequest(WWW www)
	{
		
		// Yielding the WWW object suspends the coroutine until the request finishes.
		yield return www;
		
		// check for errors
		if (www.error == null)
		{
			string wwwText = www.text;
			Debug.Log("WWW Ok!: " + www.text);
			// Only a successful reply is parsed. On error the placeholders stay and _isAllScoreGot
			// stays false, so no flag is requested.
			GetAllNameScoreAndCountry(wwwText);
		} else {
			Debug.Log("WWW Error: "+ www.error);
		}
		Debug.Log(www.isDone);
		www.Dispose();
	}
	
	void GetFlagfromServer()
	{
		// Since _isFlagGet is already set, clearing _isAllScoreGot here means no retry follows.
		if(string.IsNullOrEmpty(_GlobalCountry))
		{
			_isAllScoreGot = false;
		}
		else
		{
			// '#' and spaces in the country become '_', and appending the current Time.time makes
			// each request URL differ.
			string url = _FlagPageUrl +RemoveSpace(_GlobalCountry) + "&count="+Time.time;
			WWW www = new WWW(url.Trim());
			
			StartCoroutine(WaitForRequestFlagLink(www));
		}
	}
	
	string RemoveSpace(string str)
	{
		string SpaceLess = str.Replace('#' , '_');
		SpaceLess = SpaceLess.Replace(' ' , '_');
		return SpaceLess;
	}
	
	private IEnumerator WaitForRequestFlagLink(WWW www)
	{
		
		yield return www;
		
		// check for errors
		if (www.error == null)
		{
			string wwwText = www.text;
			_isFlagGet = true;
			// The reply body is itself an image URL, fetched by a second request.
			GetFlagTextureFromServer (wwwText);
			
		} else {
			Debug.Log("WWW Error: "+ www.error);
		}
		www.Dispose();
	}
	
	void GetFlagTextureFromServer (string str)
	{
		WWW www = new WWW(str.Trim());
		StartCoroutine(WaitForRequestFlagTexture(www));
	}
	
	private IEnumerator WaitForRequestFlagTexture(WWW www)
	{
		
		yield return www;
		// check for errors
		if (www.error == null)
		{
			mFlagThumbnail = www.texture;
		} else {
			Debug.Log("WWW Error: "+ www.error);
		}
		www.Dispose();
	}
	
	public void GetAllNameScoreAndCountry(string str)
	{
			if(str == null)
			{
				return;
			}
			
			Debug.Log("Score Screen"+ str);
			
			// The parser is a state machine: the name runs until the first '#', the country until
			// the second, and the score until "<br/>", with underscores in the name and country
			// turned into spaces. For example, "bob_s#new_zealand#120<br/>..." gives name "bob s",
			// country "new zealand" and score "120", and anything after the first "<br/>" is
			// ignored.
			char[] charArray = str.ToCharArray();
			
			string _TempString = string.Empty;
			
			bool _isName = true;
			bool _isCountry = false;
			
			
			char delimiterHash = '#';
			for(int i = 0;i < charArray.Length;)
			{
				if(charArray[i] != delimiterHash && _isName)
				{
					if(charArray[i] == '_')
						_TempString += ' ';
					else
						_TempString += charArray[i];
					i++;
				}
				else if(charArray[i] == delimiterHash && _isName)
				{
					_GlobalName = _TempString;
					_TempString = string.Empty;
					_isName = false;
					_isCountry = true;
					
					i++;
				}
				else if(charArray[i] != delimiterHash && _isCountry)
				{
					if(charArray[i] == '_')
						_TempString += ' ';
					else
						_TempString += charArray[i];
					i++;
				}
				else if(charArray[i] == delimiterHash && _isCountry)
				{
					_GlobalCountry = _TempString;
					
					_TempString = string.Empty;
					_isName = false;
					_isCountry = false;	
					
					i++;
				}
				else if(!_isName && !_isCountry && string.CompareOrdinal(str, i, "<br/>", 0, 5) != 0)
				{
					_TempString += charArray[i];
					i++;
				}
				else if(string.CompareOrdinal(str, i, "<br/>", 0, 5) == 0)
				{
					_GlobalScore = _TempString;
					_TempString = string.Empty;
					_isName = true;
					_isCountry = false;
					i+=5;
					break;
				}
			}
			// A score with no <br/> after it is still kept.
			if(!_isName && !_isCountry)
				_GlobalScore = _TempString;
		
		// This is set even when the text holds no '#'. In that case the loop never leaves the name
		// section, the partial text is dropped, and the placeholders remain.
		_isAllScoreGot = true;
	}
	
	string FirstCharToUpper (string input)
    {
		if(!string.IsNullOrEmpty(input))
		{
        	// For example, "bob" becomes "Bob"; the rest of the string is unchanged.
        	return input.Substring(0,1).ToUpper() + input.Substring(1,input.Length - 1);
		}
		else
			return "Not Found";
    }
	
	string ReplaceSpaceAndOtherSymbol(string str)
	{
		// Same mapping as RemoveSpace: '#' and space both become '_'.
		string SpaceLess = str.Replace('#','_');
		return SpaceLess.Replace(' ','_');
	}
	
	/// <summary>
	/// Strings longer than 12 keep 12 characters plus "..". Example: a 20-character name shows 14
	/// characters.
	/// </summary>
	public string maxString12(string str)
	{
		if(str.Length > 12)
		{
			return str.Substring(0,12)+"..";
		}
		return str;
	}
	/// <summary>
	/// Strings longer than 16 keep 16 characters plus "..".
	/// </summary>
	public string maxString16(string str)
	{
		if(str.Length > 16)
		{
			return str.Substring(0,16)+"..";
		}
		return str;
	}
}
