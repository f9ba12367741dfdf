/*
 * The player character, drawn with GUI using seven normal and seven white frames, plus a
 * half-height _mBlackRect that marks the lane she occupies. Two static flags, _mIsToggle and
 * _mIsFlip, encode four poses: ChangeGirlPosition steps them from a touch x, and SetPosition maps
 * the pose to sprite placement and lane. Because the flags and w/h are static, every Girl instance
 * shares one pose.
 */
using UnityEngine;

public class Girl : MonoBehaviour {
	
	public Texture2D[] _GirlTexture = new Texture2D[7];
	private Texture2D[] _mWhiteTexture = new Texture2D[7];
	public Rect _GirlRect;
	public Rect _mBlackRect;
	
	public static float w;
	public static float h;
	
	public static bool _mIsFlip = false;
	public static bool _mIsToggle = false;
	
	public bool _mIsBlink = false;
	public int _mFrameCounter;
	
	public bool _mIsVisible = true;

	public static float _mGirl_Y_Pos = 0;

	public Girl(){
		for(int a=0; a<_GirlTexture.Length; a++) 
		{
			_GirlTexture[a] =  Resources.Load("GamePlay/Girl/"+(a+1)) as Texture2D;
			_mWhiteTexture[a] =  Resources.Load("GamePlay/Girl/White/"+(a+1)) as Texture2D;
		}
		
		w = Scale.SetX(_GirlTexture[0].width);
		h = Scale.SetY(_GirlTexture[0].height);
		
		// The sprite's bottom sits 100 scaled pixels above the screen bottom: y = Screen.height -
		// (h + 100 scaled).
		_mGirl_Y_Pos = Screen.height - (h+Scale.SetY(100));

		_GirlRect = new Rect(Screen.width/2, _mGirl_Y_Pos, w, h);
		// A quarter-screen width minus 25 scaled pixels, and half the sprite's height tall; its x
		// is overwritten by SetPosition.
		_mBlackRect = new Rect(_GirlRect.x,_mGirl_Y_Pos, Screen.width/4 - Scale.SetX(25), h/2);
		
		// Clearing both flags first puts a new Girl in the neither-flag pose, that is, lane 3 at x
		// Screen.width/2.
		ResetController();
		SetPosition();
	}
	
	public void ResetController()
	{
		_mIsBlink = false;
		_mIsVisible = true;
		_mIsFlip = false;
		_mIsToggle = false;
	}
	
	/// <summary>
	/// A touch left of lane 1 moves her one lane left and wraps lane 0 to lane 3. A touch from lane
	/// 3 on moves her one lane right and wraps lane 3 to lane 0. A touch in between goes to lane 1
	/// from lanes 0 or 2, and to lane 2 from lanes 1 or 3. For example, from lane 2 (both flags
	/// set), a left touch flips only _mIsFlip and she lands in lane 1.
	/// </summary>
	public void ChangeGirlPosition(float aX)
	{
		if(aX < GameModel._k_Girl_BlackRect_X_POS[1])
		{
			if(_mIsToggle && _mIsFlip)
			{
				_mIsFlip =! _mIsFlip;
			}
			else if(_mIsToggle && !_mIsFlip)
			{
				_mIsFlip =! _mIsFlip;
				_mIsToggle =! _mIsToggle;
			}
			else if(!_mIsToggle && _mIsFlip)
			{
				_mIsFlip =! _mIsFlip;
			}
			else if(!_mIsToggle && !_mIsFlip)
			{
				_mIsFlip =! _mIsFlip;
				_mIsToggle =! _mIsToggle;
			}
		}
		else if(aX >= GameModel._k_Girl_BlackRect_X_POS[1] && aX < GameModel._k_Girl_BlackRect_X_POS[3])
		{
			if(_mIsToggle && _mIsFlip)
			{
				_mIsFlip =! _mIsFlip;
			}
			else if(_mIsToggle && !_mIsFlip)
			{
				_mIsFlip =! _mIsFlip;
			}
			else if(!_mIsToggle && _mIsFlip)
			{
				_mIsToggle =! _mIsToggle;
				_mIsFlip =! _mIsFlip;
			}
			else if(!_mIsToggle && !_mIsFlip)
			{
				_mIsToggle =! _mIsToggle;
				_mIsFlip =! _mIsFlip;
			}
		}
		else if(aX >= GameModel._k_Girl_BlackRect_X_POS[3])
		{
			if(_mIsToggle && _mIsFlip)
			{
				_mIsToggle =! _mIsToggle;
				_mIsFlip =! _mIsFlip;
			}
			else if(_mIsToggle && !_mIsFlip)
			{
				_mIsFlip =! _mIsFlip;
			}
			else if(!_mIsToggle && _mIsFlip)
			{
				_mIsToggle =! _mIsToggle;
				_mIsFlip =! _mIsFlip;
			}
			else if(!_mIsToggle && !_mIsFlip)
			{
				_mIsFlip =! _mIsFlip;
			}
		}
		SetPosition();
	}
	
	/// <summary>
	/// Poses (T=_mIsToggle, F=_mIsFlip): neither gives x W/2, unmirrored, lane 3; F only gives x
	/// W/2, mirrored, lane 0; T only gives x 0, lane 1; both give x W, mirrored, lane 2. A negative
	/// width makes GUI.DrawTexture draw the sprite mirrored, extending left from x.
	/// </summary>
	public void SetPosition()
	{
		if(_mIsToggle)
			_GirlRect.x = 0;
		else
			_GirlRect.x = Screen.width/2;
		
		if(_mIsToggle && _mIsFlip)
			_GirlRect.x = Screen.width;
		
		if(_mIsFlip)
			_GirlRect.width=-w;
		else
			_GirlRect.width=w;
		
		if(!_mIsToggle && !_mIsFlip)
			_mBlackRect.x=GameModel._k_Girl_BlackRect_X_POS[3];
		else if(!_mIsToggle && _mIsFlip)
			_mBlackRect.x=GameModel._k_Girl_BlackRect_X_POS[0];
		else if(_mIsToggle && !_mIsFlip)
			_mBlackRect.x=GameModel._k_Girl_BlackRect_X_POS[1];
		else if(_mIsToggle && _mIsFlip)
			_mBlackRect.x=GameModel._k_Girl_BlackRect_X_POS[2];
	}
	
	public void Update(){
	}
	
	/// <summary>
	/// When _mIsBlink is false the white frame is drawn; when it is true the normal frame is drawn
	/// only while _mIsVisible is set. _mFrameCounter must stay within 0..6.
	/// </summary>
	public void Draw(){
			
		if(!_mIsBlink)
			GUI.DrawTexture(_GirlRect, _mWhiteTexture[_mFrameCounter]);
		else
		if(_mIsVisible)
			GUI.DrawTexture(_GirlRect, _GirlTexture[_mFrameCounter]);
	}
}
