/*
 * Drives the main menu screen with Unity's immediate-mode GUI. Start loads textures, lays out
 * rectangles and creates buttons. After that, each frame Update reads input and OnGUI draws, and
 * both branch on the same state: the shared GameModel scene, the static page index (menu, about or
 * sound popup), and the help and rate-us flags. A change made in Update therefore shows in the
 * next draw. Button presses arrive as integer ids through events handled by two switch methods,
 * which change pages, load levels, open external pages or start a sharing coroutine.
 */
using System.Collections;
using UnityEngine;

public class Menu : MonoBehaviour {
    #region public members
    /// <summary>
    /// The page value selects which branch Update and OnGUI run while the scene is the menu.
    /// </summary>
    public enum PageIndex {
        Menu = 0,
        About,
        Popup
    }
    /// <summary>
    /// Static, so its value is shared by every Menu instance and kept across level loads; Start
    /// does not reset it, so a page set earlier is still in effect when the scene starts.
    /// </summary>
    public static Menu.PageIndex _PageIndex;
    #endregion
    #region private Members
    private RateusPopup _mRateusPopup;
    private BannerAddImp _BannerAddImp;
    /// <summary>
    /// Menu button ids are their array index plus one, so these constants must match the order of
    /// the textures "Menu/1" to "Menu/7" and the position arrays in LoadButtons.
    /// </summary>
    private const int BUTTON_ID_PLAY = 1;
    private const int BUTTON_ID_STORE = 3;
    private const int BUTTON_ID_SCORE = 2;
    private const int BUTTON_ID_HELP = 5;
    private const int BUTTON_ID_LIKE = 6;
    private const int BUTTON_ID_ABOUT = 4;
    private const int BUTTON_ID_RATE_US = 8;
    private const int BUTTON_ID_SHARE = 7;
    /// <summary>
    /// The popup yes and no buttons use ids 9 and 10, outside the 1 to 7 range given to the menu
    /// buttons.
    /// </summary>
    private const int BUTTON_ID_OK = 9;
    private const int BUTTON_ID_NO = 10;
    [SerializeField]
    private AudioClip _Sound;
    /// <summary>
    /// Starts at 1 and is replaced by the stored "rate" preference when one exists; ShowRateUsPopup
    /// advances it.
    /// </summary>
    private int _mRateusCount = 1;
    private Texture2D _mBgTexture, _mAboutTexture, blackTexture, _TexturePopup;
    private Texture2D _mHelpTexture;
    private Rect mRectGanesha, _mBgRect, _RectPopup;
    /// <summary>
    /// Stays set while ShareScreenshot runs, so further share presses are ignored until the
    /// coroutine ends.
    /// </summary>
    private bool mIsProcessing;
    private bool _mIsHelpScreenShow;
    private Texture2D[] mTextureGanesha = new Texture2D[6];
    private GuiButton[] mMenuButtons = new GuiButton[7];
    private GuiButton mButtonSoundOk, mButtonSoundNo;
    private string mAdsId;
    private bool _mIsTopAdShow;
    /// <summary>
    /// mFrameCount counts Update calls since the last animation step; GaneshaCount is the index of
    /// the image drawn, kept in 0 to 5.
    /// </summary>
    int mFrameCount, GaneshaCount;
    #endregion

    #region Menu button logic

    /// <summary>
    /// Loads all the button which are used in the menu scene
    /// that includes all main menu button, about button and play button.
    /// </summary>
    void LoadButtons() {

        // Created at position zero and moved below, because placing a button needs its own width
        // and height.
        mButtonSoundOk = new GuiButton("Menu/Popup/yes", 0f, 0f, BUTTON_ID_OK);
        mButtonSoundNo = new GuiButton("Menu/Popup/no", 0f, 0f, BUTTON_ID_NO);

        // Yes sits 40 scaled units in from the popup's left edge and no sits 40 in from its right,
        // both 30 scaled units above the bottom; this needs _RectPopup, which Start computes
        // before calling here.
        mButtonSoundOk.X = _RectPopup.x + Scale.SetX(40f);
        mButtonSoundOk.Y = _RectPopup.yMax - mButtonSoundOk.Height - Scale.SetY(30f);

        mButtonSoundNo.X = _RectPopup.xMax - mButtonSoundNo.Width - Scale.SetX(40f);
        mButtonSoundNo.Y = _RectPopup.yMax - mButtonSoundNo.Height - Scale.SetY(30f);

        mButtonSoundOk.ButtonPressedEvent += new GuiButton.ButtonPressed(ButtonClicked);
        mButtonSoundNo.ButtonPressedEvent += new GuiButton.ButtonPressed(ButtonClicked);

        // Entry i gives the position of button i, whose texture is "Menu/(i+1)" and whose id is
        // i+1; these numbers are passed unscaled.
        int[] _mButtonLocationX = { 293, 296, 294, 0, 97, 185, 275 };
        int[] _mButtonLocationY = { 378, 465, 554, 715, 715, 715, 715 };

        for (int i = 0; i < mMenuButtons.Length; i++) {
            mMenuButtons[i] = new GuiButton("Menu/" + (i + 1), _mButtonLocationX[i], _mButtonLocationY[i], i + 1);
            mMenuButtons[i].ButtonPressedEvent += new GuiButton.ButtonPressed(MenuButtonClickedEvent);

        }
        InitializeAddHandler._GoogleBannerTopAd.ShowGoogleBannerAdd();
    }

    /// <summary>
    /// fires events of popup ok and no buttons.
    /// </summary>
    /// <param name="id"></param>
    void ButtonClicked(int id) {
        switch (id) {
            // Both answers set the sound flag, return to the menu page and then advance the
            // rate-us counter, so the rate-us popup may open right after the choice.
            case BUTTON_ID_OK:
                GameModel._isSoundEnabled = true;
                _PageIndex = PageIndex.Menu;
                ShowRateUsPopup();
                break;

            case BUTTON_ID_NO:
                GameModel._isSoundEnabled = false;
                _PageIndex = PageIndex.Menu;
                ShowRateUsPopup();
                break;

        } //id Switch cond
    }
    /// <summary>
    /// fires events of main menu buttons press event.
    /// </summary>
    /// <param name="id"></param>
    void MenuButtonClickedEvent(int id) {
        switch (id) {
            case BUTTON_ID_PLAY:
                // Music stops before leaving the menu view; Update restarts it only when the plain
                // menu is showing again with sound enabled.
                if (audio.isPlaying) {
                    audio.Stop();
                }
                InitializeAddHandler._GoogleBannerTopAd.HideGoogleBanner();
                Application.LoadLevel("GamePlay");
                break;

            case BUTTON_ID_STORE:
                Application.OpenURL("http://store.example/UC.ASPX?type=2");
                break;

            case BUTTON_ID_SCORE:
                if (audio.isPlaying) {
                    audio.Stop();
                }
                // Only the shared scene changes here; Update and OnGUI then skip all menu work,
                // and Update stops the audio on every frame while the scene is not Menu.
                GameModel._GameScene = GameModel.GameScene.Score;
                InitializeAddHandler._GoogleBannerTopAd.HideGoogleBanner();
                break;

            case BUTTON_ID_ABOUT:
                
                if (audio.isPlaying) {
                    audio.Stop();
                }
                _PageIndex = PageIndex.About;
                InitializeAddHandler._GoogleBannerTopAd.HideGoogleBanner();
                break;

            case BUTTON_ID_LIKE:
                Application.OpenURL("https://www.facebook.com/pages/Example-Games-Studio/100000000000000");
                break;
            case BUTTON_ID_RATE_US:
                if (audio.isPlaying) {
                    audio.Stop();
                }
                _mRateusPopup.IsRateUsShow = true;
                InitializeAddHandler._GoogleBannerTopAd.HideGoogleBanner();
                break;

            case BUTTON_ID_HELP:
                InitializeAddHandler._GoogleBannerTopAd.HideGoogleBanner();
                _mIsHelpScreenShow = true;
                if (audio.isPlaying) {
                    audio.Stop();
                }
                break;

            case BUTTON_ID_SHARE:
                // The flag blocks a second coroutine while one runs; starting it by name needs the
                // string to match the method name exactly.
                if (!mIsProcessing) {
                    StartCoroutine("ShareScreenshot");
                }
                break;
        } // id Switch cond
    }
    /// <summary>
    /// Shows the rate us popup on menu scene.
    /// </summary>
    public void ShowRateUsPopup() {
        // Worked: with no stored key the count is 1, fails the first test, and becomes 2 without a
        // popup. The next call moves 2 to 3 and shows it, and each later call shows it again until
        // the call that stores 1000. After that neither branch runs.
        if (PlayerPrefs.HasKey("rate")) {
            _mRateusCount = PlayerPrefs.GetInt("rate");
        }
        if (_mRateusCount > 1 && _mRateusCount < 1000) {
            _mRateusCount++;
            PlayerPrefs.SetInt("rate", _mRateusCount);
            _mRateusPopup.IsRateUsShow = true;
        } else if (_mRateusCount != 1000) {
            _mRateusCount++;
            PlayerPrefs.SetInt("rate", _mRateusCount);
        }
    }
    #endregion

    // Use this for initialization
    void Start() {
        // The stored value defaults to "0"; only "3" switches the ad handler to its full-version
        // settings.
        mAdsId = PlayerPrefs.GetString("AdsId", "0");
        if (mAdsId == "3") {
            InitializeAddHandler.mApplicationCode = "full";
            InitializeAddHandler.mIsApplicationFullVersion = true;
        }
        _mIsHelpScreenShow = false;
        _mRateusPopup = new RateusPopup();       
        _mHelpTexture = Resources.Load("Menu/Help") as Texture2D;
        _mAboutTexture = Resources.Load<Texture2D>("Menu/About-A");
        _TexturePopup = Resources.Load("Menu/Popup/bg") as Texture2D;
        // The popup texture is scaled and centered on screen; LoadButtons places the yes and no
        // buttons from this rectangle, so it must be computed first.
        float _mtextWidth = Scale.SetX(_TexturePopup.width);
        float _mtextHeight = Scale.SetY(_TexturePopup.height);
        _mBgRect = new Rect(0f, 0f, Screen.width, Screen.height);
        _RectPopup = new Rect((Screen.width - _mtextWidth) / 2f, (Screen.height - _mtextHeight) / 2f,
                              _mtextWidth, _mtextHeight);
        // One black pixel, stretched over the screen at half alpha, dims the menu behind the sound
        // popup.
        blackTexture = new Texture2D(1, 1);
        blackTexture.SetPixel(0, 0, Color.black);
        blackTexture.Apply();
        LoadButtons();
        LoadGaneshaFrame();
        // Looked up on the same GameObject and called every frame, as is the audio property, which
        // needs an AudioSource on this object.
        _BannerAddImp = GetComponent<BannerAddImp>();
        audio.clip = _Sound;

        _mIsTopAdShow = false;
    }

    // Update is called once per frame
    void Update() {
        // Update and OnGUI test the same nested conditions in the same order, so a new page or
        // overlay needs a branch in both.
        if (GameModel._GameScene == GameModel.GameScene.Menu) {
            if (_PageIndex == PageIndex.Menu) {
                // Within the menu page the rate-us popup takes priority over help, and help over
                // the buttons; only the innermost case handles menu buttons and the animation.
                if (!_mRateusPopup.IsRateUsShow) {
                    if (!_mIsHelpScreenShow) {
                        if (GameModel._isSoundEnabled && !audio.isPlaying) {
                            audio.Play();
                        }
                        for (int i = 0; i < mMenuButtons.Length; i++) {
                            mMenuButtons[i].HandleInput();
                        }
                        UpdateGaneshaFrame();
                       

                        // Back on the plain menu leaves for the "Promotion" level, after stopping
                        // the music and hiding the banner.
                        if (Input.GetKeyDown(KeyCode.Escape)) {
                            audio.Stop();
                            InitializeAddHandler._GoogleBannerTopAd.HideGoogleBanner();
                            Application.LoadLevel("Promotion");
                        }
                    } else {
                        if (Input.GetKeyDown(KeyCode.Escape)) {
                            InitializeAddHandler._GoogleBannerTopAd.ShowGoogleBannerAdd();
                            _mIsHelpScreenShow = false;
                        }
                    }

                } else {
                    // The popup handles its own input while shown; Back closes it and keeps the
                    // scene at Menu.
                    _mRateusPopup.HandleInput();

                    if (Input.GetKeyDown(KeyCode.Escape)) {
                        GameModel._GameScene = GameModel.GameScene.Menu;
                        _mRateusPopup.IsRateUsShow = false;
                    }
                }
            } else if ( _PageIndex == PageIndex.Popup) {
                mButtonSoundOk.HandleInput();
                mButtonSoundNo.HandleInput();
                // Back here leaves the sound setting unchanged but still advances the rate-us
                // counter, as a yes or no answer does.
                if (Input.GetKeyDown(KeyCode.Escape)) {
                    ShowRateUsPopup();
                    _PageIndex = PageIndex.Menu; 
                }

            } else if (_PageIndex == PageIndex.About)  // For about Page
            {
                if (Input.GetKeyDown(KeyCode.Escape)) {
                    InitializeAddHandler._GoogleBannerTopAd.ShowGoogleBannerAdd();
                    _PageIndex = PageIndex.Menu;
                }
             }
        } else {
            // Runs on every frame while another scene state is active, keeping the music off and
            // passing false flags to the banner.
            if (audio.isPlaying) {
                audio.Stop();
            }
            _BannerAddImp.SetXAndY(false, Screen.width, 80f, false);
        }
    }
    void OnGUI() {
        if (GameModel._GameScene == GameModel.GameScene.Menu) {
            switch (_PageIndex) {
                case PageIndex.Menu:
                    if (!_mRateusPopup.IsRateUsShow) {
                        if (!_mIsHelpScreenShow) {
                            if (!_mIsTopAdShow) {
                                _mIsTopAdShow = true;
                            }
                           
                            // Draws the animation image chosen by UpdateGaneshaFrame, then the
                            // buttons on top of it.
                            GUI.DrawTexture(mRectGanesha, mTextureGanesha[GaneshaCount]);
                            for (int i = 0; i < mMenuButtons.Length; i++) {
                                mMenuButtons[i].OnGui();
                            }
                            _BannerAddImp.SetXAndY(true, Screen.width, 80f, true);
                        } else {
                            GUI.DrawTexture(_mBgRect, _mHelpTexture);
                            _BannerAddImp.SetXAndY(true, Screen.width, 80f, true);
                        }

                    } else {
                        _mRateusPopup.OnGui();
                    }
                    break;

                case PageIndex.About:
                    GUI.DrawTexture(_mBgRect, _mAboutTexture);
                    _BannerAddImp.SetXAndY(false, Screen.width, 80f, false);
                    break;
                case PageIndex.Popup:
                    // The menu buttons are drawn but get no input on this page, so they stay still
                    // behind the dimming layer and the popup.
                    for (int i = 0; i < mMenuButtons.Length; i++) {
                        mMenuButtons[i].OnGui();
                    }
                    // The GUI color is saved and restored, so the half alpha applies only to the
                    // dimming texture.
                    Color _bColor = GUI.color;
                    GUI.color = new Color(_bColor.r, _bColor.g, _bColor.b, 0.5f);
                    GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackTexture);
                    GUI.color = _bColor;
                    GUI.DrawTexture(_RectPopup, _TexturePopup);
                    mButtonSoundOk.OnGui();
                    mButtonSoundNo.OnGui();
                    break;
            } // switch cond
        }
    }
    #region Utility Menu Animation
    /// <summary>
    /// loads ganesha per frame texture.
    /// </summary>
    void LoadGaneshaFrame() {
        for (int i = 0; i < mTextureGanesha.Length; i++) {
            mTextureGanesha[i] = Resources.Load("Menu/Ganesha/" + (i + 1)) as Texture2D;
        }
        // The rectangle takes its size from the first image, so all six images are drawn at that
        // size.
        mRectGanesha = new Rect(Scale.SetX(2f), Scale.SetY(321f),
                                Scale.SetX(mTextureGanesha[0].width), Scale.SetY(mTextureGanesha[0].height));
    }
    /// <summary>
    /// Updates ganesha frame.
    /// </summary>
    void UpdateGaneshaFrame() {
        // Worked: each image stays for 12 Update calls, since the counter passes 11 on the
        // twelfth. After index 5 it wraps to 0, so a full cycle takes 72 calls.
        mFrameCount++;
        if (mFrameCount > 11) {
            GaneshaCount++;
            mFrameCount = 0;
            if (GaneshaCount > 5) {
                GaneshaCount = 0;
            }
        }
    }
    #endregion

    #region Sharing Process
    /// <summary>
    /// starts the sharing process.
    /// </summary>
    /// <returns></returns>
    public IEnumerator ShareScreenshot() {
        string subject = "Game for You";
        string body = "Hi! sharing you awesome game " + ElnonorUtilityAndroid.GetGameName() + ". https://play.google.com/store/apps/details?id=" + ElnonorUtilityAndroid.GetPackageName();
        mIsProcessing = true;
        // The intent is sent only after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();
        // In the editor no intent is built, so the coroutine only sets and clears the flag.
        if (!Application.isEditor) {
            // Builds an Android send intent of type plain text with a title, the subject and the
            // body, then starts it from the current Unity activity.
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), "Share Via");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }
        // Cleared only after the intent call returns, which lets the share button work again.
        mIsProcessing = false;
    }
    #endregion
}
