/*
 * Shows a rate-us popup over a black full-screen backdrop, with a blinking star and two buttons.
 * One button opens the store page for InitializeAddHandler.mPackageName and the other opens an
 * email draft; both store the "rate" preference and close the popup. The owner calls HandleInput
 * each frame and OnGui from its OnGUI, and both do nothing unless IsRateUsShow is true.
 */
using UnityEngine;
using System;

public class RateusPopup : MonoBehaviour {
	
	Texture2D _TexturePopup;
	Texture2D [] _TextureStar = new Texture2D [2];
	Texture2D _BlackBg;
	
	GuiButton _ButtonLike;
	GuiButton _ButtonSuggestion;
	
	Rect _RectPopup;
	Rect _RectStar;
	
	int _StarIndex;
	
	int _ScreenWidth;
	int _ScreenHeight;
	
	string ProductName;
	
	bool _isRateUsPopupShow;
	/// <summary>
	/// GameOver reads this every frame, and the two buttons and Escape set it false to close the
	/// popup.
	/// </summary>
	public bool IsRateUsShow {
		get{return _isRateUsPopupShow;}
		set{_isRateUsPopupShow = value;}
	}
	
	public RateusPopup()
	{
		// The screen size is captured once, at construction.
		_ScreenWidth = Screen.width;
		_ScreenHeight = Screen.height;
		
		_TexturePopup = Resources.Load("rateus/bg" ,typeof (Texture2D))as Texture2D;
		
		for (int i = 0; i < 2; ++i ) {
			_TextureStar[i] = Resources.Load("rateus/star"+(i+1) ,typeof (Texture2D)) as Texture2D;
		}
		
		_BlackBg = new Texture2D (1, 1);
		_BlackBg.SetPixel(1,1,Color.black);
	    _BlackBg.Apply();
		
		float Width = _ScreenWidth;
		float Height = _ScreenHeight;
		
		// Because Width and Height equal the screen size, x and y are 0, so the popup image fills
		// the screen.
		float x = (_ScreenWidth - Width) / 2;
		float y = (_ScreenHeight - Height) / 2;
		
		_RectPopup = new Rect (x , y , Width , Height);
		
		
		
		// The star takes the first star texture's size, scaled from the 480x800 layout, and is
		// placed at reference point (91, 223); both star images are drawn in this rectangle.
		Width = Scale.SetX(_TextureStar[0].width);
		Height =Scale.SetY(_TextureStar[0].height);
		
		x = Scale.SetX(91);
		y = Scale.SetY(223);
		
		_RectStar = new Rect (x , y , Width , Height);
		
		// Both buttons use id 1, but each has its own handler, so the id is never read.
		_ButtonLike = new GuiButton("rateus/1",100f,615,1);
		_ButtonSuggestion = new GuiButton("rateus/2",100f,701,1);
		
		_ButtonLike.ButtonPressedEvent += new GuiButton.ButtonPressed (ButtonLikeCliked);
		_ButtonSuggestion.ButtonPressedEvent += new GuiButton.ButtonPressed (ButtonSuggestionClick);
	}
	
	void ButtonLikeCliked(int id)
	{
		// The bottom banner is hidden only when the popup was opened from gameplay or game over.
		if(GameModel._GameState == GameModel.GameState.GameStateGameOver || GameModel._GameState == GameModel.GameState.GameStatePlaying)
		{
			InitializeAddHandler._GoogleBannerBottomAd.HideGoogleBanner();
		}
		PlayerPrefs.SetInt("rate", 1000);
	    string url = "market://details?id="+InitializeAddHandler.mPackageName;
		
		Application.OpenURL (url);
		IsRateUsShow = false;
	}
	
	void ButtonSuggestionClick(int id)
	{
		
		
		if(GameModel._GameState == GameModel.GameState.GameStateGameOver || GameModel._GameState == GameModel.GameState.GameStatePlaying)
		{
			InitializeAddHandler._GoogleBannerBottomAd.HideGoogleBanner();
		}
		PlayerPrefs.SetInt("rate", 1000);
		SendEmail();
		IsRateUsShow = false;
	}
	
	void SendEmail ()
	{
		string email = "support@feedback.example";
		string subject = "Feedback for "+GameModel.PROJECT_NAME;
		
		subject +=" (A) ";
		string mySubject = MyEscapeURL(subject);
		string body = MyEscapeURL("");
		Application.OpenURL("mailto:" + email + "?subject=" + mySubject + "&body=" + body);
	}
	string MyEscapeURL (string url)
	{
	    // EscapeURL encodes spaces as '+', so replacing '+' with "%20" makes spaces in the mailto
	    // subject arrive as %20.
	    return WWW.EscapeURL(url).Replace("+","%20");
	}
	
	
	int updatecount = 0;
	public void HandleInput()
	{
		if(_isRateUsPopupShow)
		{
			// This counts HandleInput calls, and every 15th call switches the star between its two
			// images, which makes it blink.
			updatecount++;
			
			if(updatecount >= 15)
			{
				updatecount = 0;
				
				if(_StarIndex == 0)
				{
					_StarIndex = 1;
				}
				else
				{
					_StarIndex = 0;
				}
			}
			
			_ButtonLike.HandleInput();
			_ButtonSuggestion.HandleInput();
			
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				IsRateUsShow = false;
			}
		}
	}
	
	public void OnGui()
	{
		if(_isRateUsPopupShow)
		{
			GUI.DrawTexture(new Rect(0,0,_ScreenWidth , _ScreenHeight),_BlackBg);
			GUI.DrawTexture(_RectPopup , _TexturePopup);
			GUI.DrawTexture(_RectStar , _TextureStar[_StarIndex]);
			_ButtonSuggestion.OnGui();
			_ButtonLike.OnGui();
		}
	}
}
