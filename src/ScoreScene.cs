/*
 * Shows the score screen: the top entry of a remote top-ten list, the player's saved name and best
 * local score, and a scrollable list of every fetched entry. Start loads the art and saved prefs,
 * then starts a download whose text is parsed into the parallel name, country and score arrays.
 * Update then drives a chain of flag downloads, one country at a time, through the _isAllScoreGot,
 * _isFlagGet and mFlagIndex flags. OnGUI and Update act only while GameModel's scene is Score, and
 * isShowScoreList switches both of them between the summary view and the list view.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// This class shows the banzay!!! score screen.
/// </summary>
public class ScoreScene : MonoBehaviour {

    private Texture2D _TextureBlackBg, _MainBg, _TextureThumbnail;
    [SerializeField]
    private GUISkin _guiSKin;
    private Rect _RectFlag;
    private GUIStyle  FontScore;
    private GuiButton _ButtonMore, _ButtonEdit;
    private Color prevColor;
    private string mStrLocalName;
    private int _ScreenWidth, _ScreenHeight, mThumbnailWidth, mThumbnailHeight, mStrLocalScore, _BestScore;
    /// <summary>
    /// _isAllScoreGot is set once parsing ends and cleared when a country slot is empty; _isFlagGet
    /// blocks a new flag request while one is in flight.
    /// </summary>
    private bool _isAllScoreGot, _isFlagGet, isShowScoreList;
    private TouchScreenKeyboard keyboardName;
    private float y;
    private int mCounter;
    /// <summary>
    /// Slots 0 to 9 line up across mFlagThumbnail, yCordinate, mName, mCountry and mScore, one slot
    /// per ranked entry.
    /// </summary>
    Texture2D[] mFlagThumbnail = new Texture2D[10];
    float[] yCordinate = new float[10];
    Vector2 scrollPosition = Vector2.zero;
    string[] mName = new string[10];
    string[] mCountry = new string[10];
    string[] mScore = new string[10];
    string _PlayerName = "Not Found";
    /// <summary>
    /// Static initializers run in textual order, so mGameCode is read from InitializeAddHandler
    /// once, before mScoreLink is built from it.
    /// </summary>
    static string mGameCode = InitializeAddHandler.mBlockPageName;
    static string mScoreLink = "http://www.scores.example/score/TopTenScore.aspx?mode=1&ecount=10&order=desc&Gamecode=" + mGameCode;
    string _FlagPageUrl = "http://www.scores.example/CountryFlag/Getflag.aspx?country=";
    /// <summary>
    /// Index of the entry whose flag is being fetched; it is static, is reset to 0 after each parse
    /// and is advanced only by a successful texture download.
    /// </summary>
    static int mFlagIndex = 0;
    //gives the WWW link.
    public static string GetScoreLink() {
        // Appending the current fixed time makes each request URL differ from earlier ones, for
        // example ending in &junk=12.5.
        return mScoreLink + "&junk=" + Time.fixedTime;
    }
    /// <summary>
    /// get player name and high Score.
    /// </summary>
    void Start() {
        _ScreenWidth = Screen.width;
        _ScreenHeight = Screen.height;
        FontScore = new GUIStyle();
        // Font size scales from 28 at a 480-pixel width, so a 960-pixel-wide screen gives 56.
        FontScore.fontSize = ((28 * _ScreenWidth) / 480);
        _MainBg = Resources.Load("ScoreScreen/bg") as Texture2D;
        _TextureThumbnail = Resources.Load("ScoreScreen/thumbnail") as Texture2D;
        _RectFlag = new Rect(((Screen.width - Scale.SetX(_TextureThumbnail.width)) / 2), Scale.SetY(220), Scale.SetX(84), Scale.SetY(84));
        // This one-pixel black texture is stretched over the whole screen as the backdrop behind
        // the keyboard overlay and the list view.
        _TextureBlackBg = new Texture2D(1, 1);
        _TextureBlackBg.SetPixel(1, 1, Color.black);
        _TextureBlackBg.Apply();
        // Thumbnail size is scaled from a 240 by 400 base layout, so a 60-pixel-wide thumbnail on
        // a 480-pixel-wide screen becomes 120 pixels wide.
        mThumbnailWidth = ((_TextureThumbnail.width * _ScreenWidth) / 240);
        mThumbnailHeight = ((_TextureThumbnail.height * _ScreenHeight) / 400);
        prevColor = Camera.main.backgroundColor;
        float yC = 0;
        // Row tops for the list view: row i starts at i times the thumbnail height plus a scaled
        // gap of 20, so rows never overlap.
        for (int index = 0; index < 10; index++) {
            yCordinate[index] = yC;
            yC += mThumbnailHeight + Scale.SetY(20);
        }
        if (PlayerPrefs.HasKey("PlayerName")) {
            _PlayerName = PlayerPrefs.GetString("PlayerName");
        } else {
            _PlayerName = "Not Found";
        }
        if (PlayerPrefs.HasKey("LocalTopScore")) {
            _BestScore = PlayerPrefs.GetInt("LocalTopScore");
        } else {
            _BestScore = 0;
        }
        // The buttons are built here, before any Update or OnGUI call uses them; the score data
        // arrives later through a coroutine.
        LoadButton();
        GetScoreData();
    }
    #region button
    /// <summary>
    /// loading the buttons at runtime.
    /// </summary>
    void LoadButton() {
        _ButtonMore = new GuiButton("ScoreScreen/more", 0f, 440f, 1);
        _ButtonEdit = new GuiButton("ScoreScreen/edit", 0f, 700f, 1);
        // Both buttons are centered horizontally and share the same X; the edit button keeps the Y
        // given to its constructor.
        _ButtonMore.X = (Screen.width - _ButtonMore.Width) / 2;
        _ButtonMore.Y = Scale.SetY(450);
        _ButtonEdit.X = _ButtonMore.X;
        _ButtonMore.ButtonPressedEvent += new GuiButton.ButtonPressed(ButtonMoreClicked);
        _ButtonEdit.ButtonPressedEvent += new GuiButton.ButtonPressed(ButtonEditClicked);
    }

    /// <summary>
    /// Nothing opens while a keyboard is already active, so repeated taps don't stack keyboards;
    /// otherwise a keyboard opens pre-filled with the saved name.
    /// </summary>
    void ButtonEditClicked(int id) {
        if (keyboardName != null && keyboardName.ToString() != string.Empty && keyboardName.active == true) {
            return;
        }
        _PlayerName = PlayerPrefs.GetString("PlayerName");
        keyboardName = TouchScreenKeyboard.Open(_PlayerName);
    }
    /// <summary>
    /// Button more item click event that handle to show top ten score
    /// </summary>
    /// <param name="id"></param>
    void ButtonMoreClicked(int id) {
        // The list view opens only once the first entry has been parsed.
        if (!string.IsNullOrEmpty(mName[0]))
            isShowScoreList = true;
    }
    #endregion
    /// <summary>
    /// shows all the past score and player name.
    /// </summary>
    void OnGUI() {
        // A depth of -1 draws this GUI in front of OnGUI calls that use a higher depth.
        GUI.depth = -1;
        if (GameModel._GameScene == GameModel.GameScene.Score) {
            if (!isShowScoreList) {
                GUI.skin = _guiSKin;
                Camera.main.backgroundColor = prevColor;
                GUI.DrawTexture(new Rect(0, 0, _ScreenWidth, _ScreenHeight), _MainBg);
                if (!string.IsNullOrEmpty(mName[0])) {
                    _ButtonMore.OnGui();
                }
                _ButtonEdit.OnGui();
                // While a keyboard exists, each frame copies its non-empty text into the player
                // name and saves it, so edits persist as they are typed; clearing the text keeps
                // the previous name.
                if (keyboardName != null) {
                    if (!keyboardName.text.Equals(string.Empty)) {
                        _PlayerName = keyboardName.text;
                    }
                    PlayerPrefs.SetString("PlayerName", _PlayerName);
                }
                GUI.color = Color.white;
                // The top entry is shown only when both its name and score were parsed; the name
                // is capped at 12 characters and the country at 13 before drawing.
                if (!string.IsNullOrEmpty(mName[0]) && !string.IsNullOrEmpty(mScore[0])) {
                    // handle top player data.
                    string playerName = FirstCharToUpper(mName[0]);
                    playerName = maxString12(playerName);
                    string playerScore = mScore[0];
                    string countryName = maxString13(FirstCharToUpper(mCountry[0]));
                    GUI.Label(new Rect(Scale.SetX(70), Scale.SetY(315), Scale.SetX(200), Scale.SetY(60)), "<color=White>     Name : " + playerName + "</color>", FontScore);
                    GUI.Label(new Rect(Scale.SetX(70), Scale.SetY(395), Scale.SetX(200), Scale.SetY(60)), "<color=White>Country : " + countryName + "</color>", FontScore);
                    GUI.Label(new Rect(Scale.SetX(70), Scale.SetY(357), Scale.SetX(200), Scale.SetY(60)), "<color=White>   Score : " + playerScore + "</color>", FontScore);
                    // mFlagThumbnail[0] stays null until the first flag download finishes.
                    GUI.DrawTexture(_RectFlag, mFlagThumbnail[0]);
                } else {
                    GUI.Label(new Rect(Scale.SetX(70), Scale.SetY(295), Scale.SetX(200), Scale.SetY(60)), "<color=White>    Name : Not Found</color>", FontScore);
                    GUI.Label(new Rect(Scale.SetX(70), Scale.SetY(370), Scale.SetX(200), Scale.SetY(60)), "<color=White>Country : Not Found</color>", FontScore);
                    GUI.Label(new Rect(Scale.SetX(70), Scale.SetY(332), Scale.SetX(200), Scale.SetY(60)), "<color=White>   Score : 0</color>", FontScore);
                }
                // handle player data.
                string playerNameLocal = FirstCharToUpper(_PlayerName);
                playerNameLocal = maxString12(playerNameLocal);
                GUI.Label(new Rect(Scale.SetX(70), Scale.SetY(600), Scale.SetX(200), Scale.SetY(60)), "<color=White>  Name : " + playerNameLocal + "</color>", FontScore);
                GUI.Label(new Rect(Scale.SetX(70), Scale.SetY(638), Scale.SetX(200), Scale.SetY(60)), "<color=White>Score : " + _BestScore + "</color>", FontScore);
                // While the on-screen keyboard is visible, the screen is blacked out and the typed
                // text is drawn above it.
                if (TouchScreenKeyboard.visible) {
                    GUI.DrawTexture(new Rect(0, 0, _ScreenWidth, _ScreenHeight), _TextureBlackBg);
                    GUI.Label(new Rect(Scale.SetX(TouchScreenKeyboard.area.x) + Scale.SetX(10), (Scale.SetY(Screen.height / 2) - Scale.SetY(120)), Scale.SetX(200), Scale.SetY(60)), "<color=White>" + keyboardName.text + "</color>", FontScore);
                }
            } else {
                GUI.DrawTexture(new Rect(0, 0, _ScreenWidth, _ScreenHeight), _TextureBlackBg);
                // The scroll content is twice the screen height, and scrollPosition is also
                // changed by touch drags in Update.
                scrollPosition = GUI.BeginScrollView(new Rect(0, 0, _ScreenWidth, _ScreenHeight), scrollPosition, new Rect(0, 0, _ScreenWidth, _ScreenHeight * 2), false, true);
                float y = yCordinate[0];
                // Entries with an empty name are skipped, but the other slots keep their row
                // positions, because every row's top comes from yCordinate.
                for (int index = 0; index < 10; index++) {
                    if (!string.IsNullOrEmpty(mName[index])) {
                        y = yCordinate[index];
                        GUI.DrawTexture(new Rect(Scale.SetX(5), yCordinate[index] + Scale.SetY(0.8f), mThumbnailWidth, mThumbnailHeight), mFlagThumbnail[index]);
                        float x = mThumbnailWidth + (Scale.SetX(30));
                        // Text starts a quarter of the thumbnail height (less a scaled 10) below
                        // the row top; each line then moves down by its measured height plus a
                        // scaled 1, and a separator line ends the entry.
                        float cHeight = (mThumbnailHeight - Scale.SetY(10)) / 4;
                        y += cHeight;
                        Vector2 yOffSet = FontScore.CalcSize(new GUIContent(FirstCharToUpper(mName[index])));
                        GUI.Label(new Rect(x, y, Scale.SetX(200), Scale.SetY(60)), "<color=White>" + FirstCharToUpper(mName[index]) + "</color>", FontScore);
                        y += Scale.SetY(1) + yOffSet.y;
                        yOffSet = FontScore.CalcSize(new GUIContent(FirstCharToUpper(mCountry[index])));
                        GUI.Label(new Rect(x, y, Scale.SetX(200), Scale.SetY(60)), "<color=White>" + FirstCharToUpper(mCountry[index]) + "</color>", FontScore);
                        y += Scale.SetY(1) + yOffSet.y;
                        yOffSet = FontScore.CalcSize(new GUIContent(mScore[index]));
                        GUI.Label(new Rect(x, y, Scale.SetX(200), Scale.SetY(60)), "<color=White>" + mScore[index] + "</color>", FontScore);
                        y += yOffSet.y;
                        GUI.Label(new Rect(0f, y, _ScreenWidth, Scale.SetY(60)), "<color=White>_______________________________________________________________</color>", FontScore);
                    }
                }
                GUI.EndScrollView();
            }
        }
    }
    /// <summary>
    /// This function handle all input events.
    /// </summary>
    void Update() {
        if (GameModel._GameScene == GameModel.GameScene.Score) {
            // handle call to get flag and country thumbnail.
            if (_isAllScoreGot == true && _isFlagGet == false) {
                // The flag is set before the request so that later frames don't start a second
                // one. A successful texture download clears it to fetch the next country, while a
                // failed request leaves it set, which stops the chain.
                _isFlagGet = true;
                GetFlagfromServer();
            }
            if (!isShowScoreList) {
                if (!string.IsNullOrEmpty(mName[0])) {
                    _ButtonMore.HandleInput();
                }
                _ButtonEdit.HandleInput();
                // Escape on the summary view shows the banner ad and returns to the menu; in the
                // list view it only closes the list.
                if (Input.GetKeyDown(KeyCode.Escape)) {
                    InitializeAddHandler._GoogleBannerTopAd.ShowGoogleBannerAdd();
                    GameModel._GameScene = GameModel.GameScene.Menu;
                }
            } else {
                #region touch Up and down
                if (Input.touchCount > 0) {
                    Touch touch = Input.GetTouch(0);
                    Vector2 touchPos = new Vector2(touch.position.x, Screen.height - touch.position.y);
                    switch (touch.phase) {
                        case TouchPhase.Began:
                            break;

                        case TouchPhase.Moved:
                            // The finger movement is scaled by frame time over touch time, and a
                            // zero, NaN or infinite ratio (for example when touch.deltaTime is 0)
                            // falls back to 1. With a frame time of 0.016 s and a touch time of
                            // 0.032 s, a 20-pixel move adds 10 to the scroll.
                            float movingBgDeltaRatio = Time.deltaTime / touch.deltaTime;
                            if (movingBgDeltaRatio == 0 || float.IsNaN(movingBgDeltaRatio) || float.IsInfinity(movingBgDeltaRatio))
                                movingBgDeltaRatio = 1;
                            Vector2 delta = touch.deltaPosition * movingBgDeltaRatio;
                            // Screen y grows upward, so dragging the finger up increases
                            // scrollPosition.y and moves the content up.
                            scrollPosition.y += delta.y;
                            break;
                        case TouchPhase.Stationary:
                            break;

                        case TouchPhase.Canceled:
                            break;

                        case TouchPhase.Ended:
                            break;
                    }
                }
                if (Input.GetKeyDown(KeyCode.Escape)) {
                    isShowScoreList = false;
                }
                #endregion
            }
        }
    }
    void GetScoreData() {
        WWW localScopelink = new WWW(GetScoreLink());
        StartCoroutine(WaitForRequest(localScopelink));
    }
    IEnumerator WaitForRequest(WWW www) {
        // Wait for download to complete
        yield return www;
        // On error nothing is parsed, _isAllScoreGot stays false and no flags are requested.
        if (www.error == null) {
            string text = www.text;
            Debug.Log("WWW Ok! get text from server: " + www.text);
            GetAllNameScoreAndCountry(text);
        } else {
            Debug.Log("WWW Error: in respond in server " + www.error);
        }
    }
    /// <summary>
    /// parse the http string that we got to give name,score,country
    /// </summary>
    /// <param name="str"></param>
    public void GetAllNameScoreAndCountry(string str) {
        // Parses records of the form name#country#score<br/> with a three-state scan over name,
        // country and score. Underscores in names and countries become spaces, while score text is
        // kept as it is. For "john_doe#india#120<br/>" this stores "john doe", "india" and "120"
        // in slot 0.
        if (str == null)
            return;
        Debug.Log("Score Screen" + str);
        char[] array = str.ToCharArray();
        int nameIndex = 0, scoreIndex = 0, countryIndex = 0;
        string name = string.Empty;
        bool isGetname = true, isGetCountry = false;
        char delimiterHash = '#';
        for (int index = 0; index < array.Length; ) {
            if (array[index] != delimiterHash && isGetname) {
                if (array[index] == '_') {
                    name += ' ';
                } else {
                    name += array[index];
                }
                index++;
            } else if (array[index] == delimiterHash && isGetname) {
                mName[nameIndex++] = name;
                name = string.Empty;
                isGetname = false;
                isGetCountry = true;
                index++;
            } else if (array[index] != delimiterHash && isGetCountry) {
                if (array[index] == '_') {
                    name += ' ';
                } else {
                    name += array[index];
                }
                index++;
            } else if (array[index] == delimiterHash && isGetCountry) {
                mCountry[countryIndex++] = name;
                name = string.Empty;
                isGetname = false;
                isGetCountry = false;
                index++;
            } else if (!isGetname && !isGetCountry && string.CompareOrdinal(str, index, "<br/>", 0, 5) != 0) {
                name += array[index];
                index++;
            } else if (string.CompareOrdinal(str, index, "<br/>", 0, 5) == 0) {
                mScore[scoreIndex++] = name;
                name = string.Empty;
                isGetname = true;
                isGetCountry = false;
                index = index + 5;
            }
        }
        // A last score with no <br/> after it is still kept.
        if (!isGetname && !isGetCountry)
            mScore[scoreIndex] = name;
        // Resetting the index and raising _isAllScoreGot lets the next Update start the flag chain
        // at slot 0.
        mFlagIndex = 0;
        _isAllScoreGot = true;
    }
    /// <summary>
    /// Request the flag link for the current country.
    /// </summary>
    private void GetFlagfromServer() {
        // An empty country ends the chain by clearing _isAllScoreGot. Otherwise the country, with
        // spaces and # turned into underscores, is joined with the current time to form the flag
        // page request.
        if (string.IsNullOrEmpty(mCountry[mFlagIndex])) {
            _isAllScoreGot = false;
        } else {
            string flagWWWUrl = _FlagPageUrl + RemoveSpace(mCountry[mFlagIndex]) + "&count=" + Time.time;
            WWW wwwFlagLink = new WWW(flagWWWUrl.Trim());
            StartCoroutine(WaitForRequestFlagLink(wwwFlagLink));
        }
    }
    /// <summary>
    /// Replace spaces and # with underscores
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    string RemoveSpace(string str) {
        string result = str.Replace('#', '_');
        result = result.Replace(' ', '_');
        return result;
    }
    /// <summary>
    /// To Parsing the string we get from server and give WWW url for Flag Texture.
    /// </summary>
    /// <param name="www"></param>
    /// <returns></returns>
    IEnumerator WaitForRequestFlagLink(WWW www) {
        // Wait for download to complete
        yield return www;
        //check for errors
        if (www.error == null) {
            string text = www.text;
            // The flag page's response text is itself used, trimmed, as the address of the flag
            // image.
            GetFlagTextureFromServer(text);
        } else {
            Debug.Log("WWW Error: " + www.error);
        }
        www.Dispose();
    }
    /// <summary>
    ///  To send WWW request to get Flag Texture.
    /// </summary>
    /// <param name="str"></param>
    void GetFlagTextureFromServer(string str) {
        WWW www = new WWW(str.Trim());
        StartCoroutine(WaitForRequestFlagTexture(www));
    }
    /// <summary>
    /// Handle Flag Texture we got from server.
    /// </summary>
    /// <param name="www"></param>
    /// <returns></returns>
    IEnumerator WaitForRequestFlagTexture(WWW www) {
        // Wait for download to complete
        yield return www;
        if (www.error == null) {
            mFlagThumbnail[mFlagIndex] = www.texture;
            // The index stops at 9, the last slot; at that point _isFlagGet stays set, so no
            // further request is made.
            if (mFlagIndex < 9) {
                mFlagIndex++;
                _isFlagGet = false;
            }
        } else {
            Debug.Log("WWW Error: " + www.error);
        }
        www.Dispose();
    }
    /// <summary>
    /// Convert first character to uppercase form string.
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    string FirstCharToUpper(string input) {
        if (!string.IsNullOrEmpty(input)) {
            // Only the first character is uppercased, so "india" becomes "India"; null or empty
            // input yields "Not Found".
            return input.Substring(0, 1).ToUpper() + input.Substring(1, input.Length - 1);
        } else {
            return "Not Found";
        }
    }
    /// <summary>
    /// Replace # and spaces with underscores
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    string ReplaceSpaceAndOtherSymbol(string str) {
        // Gives the same result as RemoveSpace, so "New Zealand" becomes "New_Zealand".
        str = str.Replace('#', '_');
        return str.Replace(' ', '_');
    }
    /// <summary>
    /// shorten a string longer than 12 characters
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public string maxString12(string str) {
        // Keeps 12 characters before the "..", so "Abcdefghijklmn" becomes "Abcdefghijkl..".
        if (str.Length > 12)
            return str.Substring(0, 12) + "..";
        else
            return str;
    }
    /// <summary>
    /// shorten a string longer than 13 characters
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public string maxString13(string str) {
        // Works like maxString12 with a 13-character limit, so a 15-character country keeps 13
        // characters plus "..".
        if (str.Length > 13)
            return str.Substring(0, 13) + "..";
        else
            return str;
    }
}
