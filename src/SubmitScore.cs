/*A simple Submit Screen that looks like a popup where player gets to key into the field to his/her preference on the Leaderboard*/

using System.Collections;
using UnityEngine;

public interface GoogleCallBack
{
    void closedCallBack();
}

/// <summary>
/// Score-submission popup drawn with immediate-mode GUI while the game is over and
/// isSubmitScorePopupIsOpen is set. Three views share this object: the name and country form, the
/// country picker (_isCountryListShowing) and the result alert (_isAlerShowing). Start lays out
/// rects and starts server requests for the country or flag. Update routes input to whichever view
/// is active, and OnGUI draws it. Name and country persist in PlayerPrefs under "PlayerName" and
/// "Country".
/// </summary>
public class SubmitScore : MonoBehaviour
{
    /// <summary>
    /// Set once a submit request finishes, whether it succeeded or failed, so the alert replaces
    /// the form; only the OK button clears it.
    /// </summary>
    bool _isAlerShowing = false;
    int _ScreenWidth, _ScreenHeight;
    GuiButton mButtonEditName, mButtonEditCountry, mButtonSubmit, mButtonOk;
    private const int BUTTON_ID_EDITNAME = 1;
    private const int BUTTON_ID_EDITCOUNTRY = 2;
    private const int BUTTON_ID_SUBMIT = 3;
    private const int BUTTON_ID_OK = 4;
    /// <summary>
    /// Sentinel meaning no name; submitting is ignored while mPlayerName equals it.
    /// </summary>
    string mPlayerName = "Not Found";
    string mCountryName = "Not Found";
    /// <summary>
    /// OnGUI polls this keyboard every frame and copies its non-empty text into mPlayerName.
    /// </summary>
    TouchScreenKeyboard keyboardName;
    /// <summary>
    /// Comma-separated country names; Start splits them into _CountryList, and each entry becomes
    /// one row of the picker.
    /// </summary>
    [SerializeField]
    TextAsset _TextAsset;
    [SerializeField]
    GUISkin _GuiSkin;
    GUIStyle FontScore, FontLabel;
    Texture2D _TextureBg;
    Texture2D _TexturePopup;
    Texture2D _TextureFlagThumb;
    Texture2D _TextureAlertPopup;
    Texture2D _TextureFlag;
    Rect _RectPopup, _RectFlag, _RectAlertPopup;
    string[] _CountryList;
    string _TextAssetString;
    Texture2D blackTexture;
    bool _isCountryListShowing = false;
    Rect _RectScrollPosition, _RectScrollView;
    Vector2 _ScrollPosition = Vector2.zero;
    /// <summary>
    /// Public static so code outside this instance can open or close the popup; while it is false,
    /// OnGUI draws nothing and Update ignores input.
    /// </summary>
    public static bool isSubmitScorePopupIsOpen = false;
    /// <summary>
    /// OnGUI resets this to false on every frame the popup is drawn; OK sets it true just before
    /// loading the GameOver scene.
    /// </summary>
    public static bool _mIsOkButtonPressed;

    /// <summary>
    /// Base of the flag lookup; the escaped, underscore-joined country name is appended as the
    /// query value.
    /// </summary>
    string _FlagPageUrl = "http://www.leaderboard.example/CountryFlag/Getflag.aspx?country=";
    /// <summary>
    /// ShowingMsg overwrites this with a line-broken default before any alert is shown.
    /// </summary>
    string _AlertMessege = "Unable to establish connection. Please try again!";

    /// <summary>
    /// Screen size is cached once, so later resolution changes do not affect the layout. The order
    /// matters: textures load before the popup rects are sized, _RectPopup is set before the submit
    /// button is placed under it, and the country list is split before it sizes the scroll view.
    /// </summary>
    void Start()
    {
        _ScreenWidth = Screen.width;
        _ScreenHeight = Screen.height;
        LoadTexture();
        _TextureFlag = _TextureFlagThumb;
        FontScore = new GUIStyle();
        // Font sizes scale from a 480-pixel-wide reference using integer division; on a 1080-wide
        // screen, 25*1080/480 gives 56.
        FontScore.fontSize = (25 * _ScreenWidth) / 480;
        FontLabel = new GUIStyle();
        FontLabel.fontSize = (21 * _ScreenWidth) / 480;
        float width, height;
        width = Scale.SetX(_TexturePopup.width);
        height = Scale.SetY(_TexturePopup.height);
        // Centres the popup; a scaled width of 400 on a 480-wide screen puts x at 40.
        _RectPopup = new Rect((_ScreenWidth - width) / 2, (_ScreenHeight - height) / 2, width, height);


        // The alert popup is enlarged to 130% of its scaled texture size before it is centred.
        width = Scale.SetX(_TextureAlertPopup.width) * 130f / 100f;
        height = Scale.SetY(_TextureAlertPopup.height) * 130f / 100f;
        _RectAlertPopup = new Rect((_ScreenWidth - width) / 2, (_ScreenHeight - height) / 2, width, height);

        // Both edit buttons take fixed coordinates, and all four buttons report to ButtonClicked
        // by id.
        mButtonEditName = new GuiButton("SubmitPopup/edit", 15, 284, BUTTON_ID_EDITNAME);
        mButtonEditCountry = new GuiButton("SubmitPopup/edit", 15, 416, BUTTON_ID_EDITCOUNTRY);
        mButtonSubmit = new GuiButton("SubmitPopup/submit", 0, 0, BUTTON_ID_SUBMIT);
        // Submit is centred horizontally and sits 20 scaled units above the popup's bottom edge.
        mButtonSubmit.X = (_ScreenWidth - mButtonSubmit.Width) / 2;
        mButtonSubmit.Y = _RectPopup.y + _RectPopup.height - mButtonSubmit.Height - Scale.SetY(20);
        mButtonOk = new GuiButton("SubmitPopup/ok", 0, 0, BUTTON_ID_OK);
        // OK is enlarged 1.3 times before it is positioned, so its centring and bottom offset use
        // the enlarged size.
        mButtonOk.Width = mButtonOk.Width *1.3f;
        mButtonOk.Height = mButtonOk.Height *1.3f;
        mButtonOk.Y = _RectAlertPopup.y + _RectAlertPopup.height - mButtonOk.Height - Scale.SetY(20);
        mButtonOk.X = (_ScreenWidth - mButtonOk.Width) / 2;
        mButtonOk.ButtonPressedEvent += new GuiButton.ButtonPressed(ButtonClicked);
        mButtonEditName.ButtonPressedEvent += new GuiButton.ButtonPressed(ButtonClicked);
        mButtonEditCountry.ButtonPressedEvent += new GuiButton.ButtonPressed(ButtonClicked);
        mButtonSubmit.ButtonPressedEvent += new GuiButton.ButtonPressed(ButtonClicked);
        // A 1x1 black texture stretched over the screen as a backdrop; Apply uploads the pixel
        // change.
        blackTexture = new Texture2D(1, 1);
        blackTexture.SetPixel(0, 0, Color.black);
        blackTexture.Apply();
        _TextAssetString = _TextAsset.text;
        GetAllCountryList();
        _RectScrollPosition = new Rect(0, 0, _ScreenWidth, _ScreenHeight);
        // The scroll content reserves 60 scaled units per country, the same step OnGUI uses per
        // row; 200 countries need 12000 units.
        _RectScrollView = new Rect(0, 0, _ScreenWidth, _CountryList.Length * Scale.SetY(60));
        //Retriving Stored Player
        if (PlayerPrefs.HasKey("PlayerName"))
        {
            mPlayerName = PlayerPrefs.GetString("PlayerName");
        }
        else
        {
            mPlayerName = "Not Found";
        }
        //Retriving Stored Country
        if (PlayerPrefs.HasKey("Country"))
        {
            // With a stored country, only the flag is fetched. Without one, the country is
            // requested from the server first, and its reply then triggers the flag fetch.
            mCountryName = PlayerPrefs.GetString("Country");
            //Retriving Flag Texture from Server
            GetFlagfromServer();
        }
        else
        {
            mCountryName = "Not Found";
            //Retriving Country from Server
            GetCountryNameFromServer();
        }
        // The flag box sits 120 scaled units in from the popup's right edge; it shows the
        // thumbnail until a downloaded flag is written into _TextureFlag.
        _RectFlag = new Rect(_RectPopup.xMax - Scale.SetX(120), Scale.SetY(350), Scale.SetX(90), Scale.SetY(70));
    }

    void LoadTexture()
    {
        // Paths are relative to a Resources folder; Start reads the popup and alert sizes, so
        // those two textures must exist.
        _TextureBg = Resources.Load("SubmitPopUp/background") as Texture2D;
        _TexturePopup = Resources.Load("SubmitPopUp/popup") as Texture2D;
        _TextureFlagThumb = Resources.Load("ScoreScreen/thumbnail") as Texture2D;
        _TextureAlertPopup = Resources.Load("SubmitPopUp/Alert") as Texture2D;
    }

    void GetAllCountryList()
    {
        // Split keeps empty entries, so a trailing comma in the asset adds a blank row to the
        // picker.
        _CountryList = _TextAssetString.Split(',');
    }

    /// <summary>
    /// One handler for all four buttons, dispatched by the id each GuiButton was constructed with.
    /// </summary>
    void ButtonClicked(int id)
    {
        switch (id)
        {
            case BUTTON_ID_EDITNAME:
                // Ignores the press while a keyboard is still active, so a second one is not
                // opened on top of it.
                if (keyboardName != null && !keyboardName.Equals(string.Empty) && keyboardName.active == true)
                {
                    return;
                }
                // Seeds the keyboard with the saved name rather than the in-memory one; with no
                // saved key, PlayerPrefs returns an empty string.
                mPlayerName = PlayerPrefs.GetString("PlayerName");
                keyboardName = TouchScreenKeyboard.Open(mPlayerName);
                break;

            case BUTTON_ID_EDITCOUNTRY:
                _isCountryListShowing = true;
                break;

            case BUTTON_ID_SUBMIT:
                // Submits only with a real name. Spaces become underscores before escaping, and
                // WaitForRequest handles the reply.
                if (!string.IsNullOrEmpty(mPlayerName) && mPlayerName.CompareTo("Not Found") != 0)
                {
                    // For name "Ann Lee" and country "New Zealand", this appends
                    // &Name=Ann_Lee&Country=New_Zealand&Score= followed by the current score.
                    string _SubmitLink = ScoreScene.GetScoreLink() + "&Name=" + WWW.EscapeURL(mPlayerName.Replace(' ', '_')) + "&Country=" + WWW.EscapeURL(mCountryName.Replace(' ', '_')) + "&Score=" + GameModel._mScore;
                    WWW www = new WWW(_SubmitLink);
                    StartCoroutine(WaitForRequest(www));
                }
                break;

            case BUTTON_ID_OK:
                // Leaves the popup: hides the bottom banner, marks the game over, clears both
                // flags and loads the GameOver scene.
                InitializeAddHandler._GoogleBannerBottomAd.HideGoogleBanner();
                GameModel._GameState = GameModel.GameState.GameStateGameOver;
                _isAlerShowing = false;
                _mIsOkButtonPressed = true;
				isSubmitScorePopupIsOpen = false;
                Application.LoadLevel("GameOver");
                break;
        }
    }
    /// <summary>
    /// Waits for the submit reply and fills the alert text on success or failure, so a failed
    /// request still switches the view to the connection-failure alert.
    /// </summary>
    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;

        // check for errors
        if (www.error == null)
        {
            string scoreData = www.text;
            ShowingMsg(scoreData);
            Debug.Log("WWW Ok!: " + www.text);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
            ShowingMsg(null);
        }
        Debug.Log(www.isDone);
        // Disposed only after its text and error have been read.
        www.Dispose();
        _isAlerShowing = true;
    }

    /// <summary>
    /// Builds the alert text from the server reply and falls back to the connection-failure message
    /// when the reply is null.
    /// </summary>
    void ShowingMsg(string str)
    {
        string _AlertHeading = "Connection failure";
        _AlertMessege = "Unable to establish \n\nconnection. Please try again!";
        if (str != null)
        {
            // Drops the last five characters and splits on '#'; "Ann#Other#120#0" followed by five
            // more characters yields name Ann, country Other, score 120 and rank 0.
            str = str.Remove(str.Length - 5, 5);
            string[] strArr;
            strArr = str.Split('#');
            string mName = strArr[0];
            string mCountry = strArr[1];
            string mScore = strArr[2];
            string mRank = strArr[3];

            Debug.Log("mName"+mName+"mCountry"+mCountry+"mScore"+mScore+"mRank"+mRank);
            // Rank 1 selects the highest-score text. Rank 0 selects the text naming the reply's
            // player and score as the leader. Any other value selects the top-ten text, which uses
            // the local player's name.
            int rank = int.Parse(mRank);
            if (rank == 1)
            {
                _AlertHeading = "Congratulations";
                // A country stored as any of these placeholders is left out of the message.
                if (mCountry == "other" || mCountry == "Not Found" || mCountry == "OTHER" || mCountry == "Other")
                {
                    _AlertMessege = "Hello! \n\n" + maxString12(RemoveSpaceAndOtherSymbol(FirstCharToUpper(mName))) + "! you have highest\n\nscore in the World.";
                }
                else
                {
                    _AlertMessege = "Hello \n\n" + maxString12(RemoveSpaceAndOtherSymbol(FirstCharToUpper(mName))) + "! you made your country\n\n( " + RemoveSpaceAndOtherSymbol(mCountry) + " ) proud since \n\nyou have highest score\n\nin the World.";
                }
            }
            else if (rank == 0)
            {
                _AlertHeading = "Try again";
                if (mCountry == "other" || mCountry == "Not Found" || mCountry == "OTHER" || mCountry == "Other")
                {
                    _AlertMessege = maxString12(RemoveSpaceAndOtherSymbol(FirstCharToUpper(mName))) + " has highest score " + mScore + ".\n\nNow its your turn :)";
                }
                else
                {
                    // With a real country, the message greets the local player by mPlayerName and
                    // names the leader and their country from the reply.
                    _AlertMessege = "Hello! \n\n" + maxString12(RemoveSpaceAndOtherSymbol(FirstCharToUpper(mPlayerName))) + " ,\n\n" + maxString12(RemoveSpaceAndOtherSymbol(FirstCharToUpper(mName))) + " from " + maxString13(RemoveSpaceAndOtherSymbol(mCountry)) + "\n\nhas highest score " + mScore + ".\n\nNow its your turn :)";
                }
            }
            else
            {
                _AlertHeading = "Congratulations";
                _AlertMessege = "Hello! \n\n" + maxString12(RemoveSpaceAndOtherSymbol(FirstCharToUpper(mPlayerName))) + "! You are among\n\nthe top 10 scorers in the \n\nworld :)";
            }
        }
    }

    /// <summary>
    /// Caps the displayed length: "abcdefghijklm" (13 characters) becomes "abcdefghijkl..", and 12
    /// or fewer characters pass through unchanged.
    /// </summary>
    string maxString12(string str)
    {
        if (str.Length > 12)
        {
            return str.Substring(0, 12) + "..";
        }
        return str;
    }

    /// <summary>
    /// Same cap as maxString12, applied to country names at 13 characters.
    /// </summary>
    string maxString13(string str)
    {
        if (str.Length > 13)
        {
            return str.Substring(0, 13) + "..";
        }
        return str;
    }

    /// <summary>
    /// Same cap at 18 characters, used for the form labels.
    /// </summary>
    string maxString18(string str)
    {
        if (str.Length > 18)
        {
            return str.Substring(0, 18) + "..";
        }
        return str;
    }

    /// <summary>
    /// Reverses the underscore encoding used when submitting, turning '_' and '#' into spaces for
    /// display.
    /// </summary>
    string RemoveSpaceAndOtherSymbol(string str)
    {
        str = str.Replace('#', ' ');
        return str.Replace('_', ' ');
    }

    /// <summary>
    /// Upper-cases only the first character; null or empty input returns the "Not Found" sentinel.
    /// </summary>
    string FirstCharToUpper(string input)
    {
        if (!System.String.IsNullOrEmpty(input))
            return input.Substring(0, 1).ToUpper() + input.Substring(1, input.Length - 1);
        else
            return "Not Found";
    }

    /// <summary>
    /// Draws only while the game is over and the popup is open. A black backdrop always comes
    /// first, then either the country picker, or a faded background under the form or the alert.
    /// </summary>
    void OnGUI()
    {
		if (GameModel._GameState == GameModel.GameState.GameStateGameOver && isSubmitScorePopupIsOpen) 
		{
			_mIsOkButtonPressed = false;
			GUI.skin = _GuiSkin;
			GUI.DrawTexture(new Rect(0, 0, _ScreenWidth, _ScreenHeight), blackTexture);
			if (!_isCountryListShowing) 
			{
				Color oldcolor = GUI.color;
				// Only the background and the second black layer use 30% alpha; the colour is
				// restored first so the popup draws opaque.
				GUI.color = new Color (oldcolor.r, oldcolor.g, oldcolor.b, 0.3f);
				GUI.DrawTexture (new Rect (0, 0, _ScreenWidth, _ScreenHeight), _TextureBg);
				GUI.DrawTexture (new Rect (0, 0, _ScreenWidth, _ScreenHeight), blackTexture);
				GUI.color = oldcolor;

				if (!_isAlerShowing) 
				{
					GUI.DrawTexture (_RectPopup, _TexturePopup);
					mButtonEditName.OnGui ();
					mButtonEditCountry.OnGui ();
					mButtonSubmit.OnGui ();
                    // Polls the keyboard each frame. Non-empty text replaces the name, and the
                    // name is saved even when it is unchanged.
                    if (keyboardName != null)
                    {
                        if (!keyboardName.text.Equals(string.Empty))
                        {
                            mPlayerName = keyboardName.text;
                        }
                        PlayerPrefs.SetString("PlayerName", mPlayerName);
                    }
                    
					GUI.DrawTexture (_RectFlag, _TextureFlag);
					// Labels use rich-text colour tags and show at most 18 characters plus "..".
					GUI.Label (new Rect (Scale.SetX (50), Scale.SetY (310), Scale.SetX (400), Scale.SetY (60)), "<color=White>" + maxString18 (mPlayerName) + "</color>", FontScore); 
					GUI.Label (new Rect (Scale.SetX (50), Scale.SetY (440), Scale.SetX (400), Scale.SetY (60)), "<color=White>" + maxString18 (mCountryName) + "</color>", FontScore);
				} 
				else 
				{
					GUI.DrawTexture (_RectAlertPopup, _TextureAlertPopup);
					// The message starts 9% of the screen width and 11% of its height in from the
					// alert's top-left corner.
					GUI.Label (new Rect (_RectAlertPopup.x + (Screen.width * 9) / 100f, _RectAlertPopup.y + (Screen.height * 11) / 100f, Scale.SetX (220), Scale.SetY (80)), "<color=White>" + _AlertMessege + "</color>", FontLabel);
					mButtonOk.OnGui ();
				}
			} 
			else 
			{
				// Rows are 25 scaled units tall but placed every 60, matching the content height
				// set in Start.
				float _Y = 0;
				_ScrollPosition = GUI.BeginScrollView (_RectScrollPosition, _ScrollPosition, _RectScrollView);
				for (int i = 0; i < _CountryList.Length; i++) 
				{
					if (GUI.Button (new Rect (0, _Y, _ScreenWidth, Scale.SetY (25)), "<color=white>" + _CountryList [i] + "</color>", FontScore)) 
					{
						// Picking a country saves it, returns to the form and starts a new flag
						// download.
						mCountryName = _CountryList [i];
						_isCountryListShowing = false;
						//Storing name to PlayerPref
						PlayerPrefs.SetString ("Country", mCountryName);
						//Getting New Flag
						GetFlagfromServer ();
					}
					_Y = _Y + Scale.SetY (60);
				}
				GUI.EndScrollView ();
			}
		}
    }

    /// <summary>
    /// Routes input to the active view only while the popup is open. Escape closes the form and
    /// shows the top banner, leaves the alert for the Menu scene, or closes the picker.
    /// </summary>
    void Update()
    {
		
		if (isSubmitScorePopupIsOpen) 
		{
			if (!_isCountryListShowing) {
				if (!_isAlerShowing) 
				{
					mButtonEditName.HandleInput ();
					mButtonEditCountry.HandleInput ();
					mButtonSubmit.HandleInput ();
					if (Input.GetKeyDown (KeyCode.Escape)) {
						isSubmitScorePopupIsOpen = false;
						InitializeAddHandler._GoogleBannerTopAd.ShowGoogleBannerAdd ();
					}
				} 
				else 
				{
					mButtonOk.HandleInput ();
					if (Input.GetKeyDown (KeyCode.Escape)) {
						InitializeAddHandler._GoogleBannerTopAd.HideGoogleBanner ();
						GameModel._GameScene = GameModel.GameScene.Menu;
						Application.LoadLevel ("Menu");
					}
				}

			} else {
				if (Input.GetKeyDown (KeyCode.Escape)) {
					_isCountryListShowing = false;
				}

				if (Input.touchCount > 0) {
					Touch touch = Input.GetTouch (0);
					switch (touch.phase) {
					case TouchPhase.Began:
						break;
					case TouchPhase.Moved:
						/* Liniar approximation*/
						float timeDeltaFactor = Time.deltaTime / touch.deltaTime;
						if (timeDeltaFactor == 0 || float.IsNaN (timeDeltaFactor) || float.IsInfinity (timeDeltaFactor)) {
							timeDeltaFactor = 1f;
						}
						Vector2 deltaPosition = touch.deltaPosition * timeDeltaFactor;
						// Adds the finger's vertical movement to the scroll offset, so OnGUI's
						// scroll view follows the drag.
						_ScrollPosition.y += deltaPosition.y;
						break;
					case TouchPhase.Ended:
						break;
					default:
						break;
					}
				}
			}

		}
    }

    /// <summary>
    /// The first step of a chain: the flag page returns an image address as text, which is then
    /// fetched and loaded into _TextureFlag.
    /// </summary>
    void GetFlagfromServer()
    {
        string _TempFlagString = _FlagPageUrl + WWW.EscapeURL(RemoveSpace(mCountryName.Trim()));
        WWW www = new WWW(_TempFlagString.Trim());
        StartCoroutine(WaitForRequestFlagLink(www));
    }


    /// <summary>
    /// Turns spaces and '#' into underscores for the query, so "New Zealand" becomes "New_Zealand".
    /// </summary>
    string RemoveSpace(string str)
    {
        str = str.Replace('#', '_');
        return str.Replace(' ', '_');
    }

    /// <summary>
    /// On success the response body is used as the image address; errors are only logged, and the
    /// current flag stays.
    /// </summary>
    IEnumerator WaitForRequestFlagLink(WWW www)
    {
        yield return www;
        // check for errors
        if (www.error == null)
        {
            string _FlagTempTextureString = www.text;
            GetFlagTextureFromServer(_FlagTempTextureString);
            Debug.Log("WWW Ok!: " + www.text);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }

    //Get Flag for the specific Country from Server
    void GetFlagTextureFromServer(string str)
    {
        WWW www = new WWW(str.Trim());
        StartCoroutine(WaitForRequestFlagTexture(www));
    }

    IEnumerator WaitForRequestFlagTexture(WWW www)
    {
        yield return www;
        // check for errors
        if (www.error == null)
        {
            // _TextureFlag refers to the thumbnail texture loaded in Start, so the image is
            // written into that texture object, which is resized to fit.
            www.LoadImageIntoTexture(_TextureFlag);
            Debug.Log("WWW Ok!: " + www.text);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }

    //Getting Country Name now
    void GetCountryNameFromServer()
    {
        // Requests the player's country from the score endpoint, whose raw reply is taken as the
        // country name.
        string link = "http://leaderboard.example/score/TopTenScore.aspx?ScoreModule=1";
        WWW www = new WWW(link);
        StartCoroutine(WaitForCountry(www));
    }
    IEnumerator WaitForCountry(WWW www)
    {
        yield return www;
        // check for errors
        if (www.error == null)
        {
            string scoreData = www.text;
            // The whole reply becomes the country without trimming, and it is saved so that later
            // starts skip this request.
            mCountryName = scoreData;
            //Storing name to PlayerPref
            PlayerPrefs.SetString("Country", mCountryName);
            //Getting Flag from Server
            GetFlagfromServer();
            Debug.Log("WWW Ok!: " + www.text);
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
        }
    }
}
