/*
 * A falling slow-down pickup drawn with immediate-mode GUI. The constructor loads its texture and
 * scales the rect, setPosition drops it into a random lane just above the screen, and each Update
 * pulses its size and then raises _mGAMESLOWER_EVENT. It is drawn only while _mIsCollide is false.
 */
using UnityEngine;

public class GameSlower : MonoBehaviour {
	
	public delegate void GAMESLOWERDELEGATE();
	public event GAMESLOWERDELEGATE _mGAMESLOWER_EVENT;
	public Texture2D _mTexture;
	public Rect _mRect;
	public int _mFrameCounter;
	private int counter;
	public Vector2 _mPos;
	public static float w;
	public static float h;
	private bool mIsZoomIn = false;
	
	public bool _mIsCollide = true;

	private bool mIsZoomOut = true;
	
	public GameSlower(){
		_mTexture = Resources.Load("GamePlay/GameSlower/timer") as Texture2D;
		w = Scale.SetX(_mTexture.width);
		h = Scale.SetY(_mTexture.height);
		_mRect = new Rect(0, -Scale.SetY(100), w, h);
	}

	public void setPosition(){
		// Centres the sprite in a random lane from 0 to 3 with x = laneStart + (laneWidth - w)/2.
		// For example, lane 2 on 800 pixels with w 100 gives 400 + 50 = 450.
		_mRect.x = GameModel._k_Girl_BlackRect_X_POS[Random.Range(0, 4)] + (GameModel._k_Gap_DIVIDER - w) / 2;
		_mRect.y =  Random.Range(-50, -100);
	}

	public void Update(){
		ZoomInZoomOut();
		
		_mGAMESLOWER_EVENT();
	}
	
	/// <summary>
	/// Shrinks by 1 pixel per call until the width falls below 3/4 of w, then grows by 1 pixel
	/// until it passes w. The rect's x and y stay fixed, so the pulse is anchored at the top-left
	/// corner.
	/// </summary>
	public void ZoomInZoomOut(){
		if(this.mIsZoomOut)
		{
			_mRect.width = _mRect.width - 1;
			_mRect.height = _mRect.height - 1;
			if(_mRect.width < w*3/4)
			{
				this.mIsZoomOut = false;
				this.mIsZoomIn = true;
			}
		}
		
		if(this.mIsZoomIn)
		{
			_mRect.width = _mRect.width + 1;
			_mRect.height = _mRect.height + 1;
			if(_mRect.width > w)
			{
				this.mIsZoomOut = true;
				this.mIsZoomIn = false;
			}
		}
	}
	
	public void Draw(){
		if(!_mIsCollide)
			GUI.DrawTexture(_mRect, _mTexture);
	}
}
