/*
 * Uses the same pattern as Gifts: the constructor loads one texture and sizes the rect,
 * setPosition drops it into a random lane at 150x150 scaled, and Update shrinks it through a
 * screen band and then fires the parameterless _mLIFE_EVENT. Drawing needs _mIsCollide to be false
 * as well as the mShowLife switch.
 */
using UnityEngine;

/// <summary>
/// Extra-life pickup; it is drawn only after SetVisibility(true) and hides itself again on reset at
/// the bottom.
/// </summary>
public class Life : MonoBehaviour {
	
	public delegate void LIFEDELEGATE();
	public event LIFEDELEGATE _mLIFE_EVENT;
	public Texture2D _mTexture;
	public Rect _mRect;
	public int _mFrameCounter;
	private int counter;
	public Vector2 _mPos;
	/// <summary>
	/// Static, so every Life instance shares the size of the most recently loaded texture.
	/// </summary>
	public static float w;
	public static float h;
	private bool mIsZoomIn = false;
	private bool mShowLife = false;
	
	public bool _mIsCollide = true;

	private bool mIsZoomOut = true;
	
	public Life(){
		_mTexture = Resources.Load("GamePlay/Life/life") as Texture2D;
		w = Scale.SetX(_mTexture.width);
		h = Scale.SetY(_mTexture.height);
		// The first rect uses the texture's own scaled size; setPosition and the bottom reset
		// change it to 150x150 scaled.
		_mRect = new Rect(0, -Scale.SetY(100), w, h);
	}

	public void setPosition(){
		// Centring is computed with the texture width w before the rect width becomes 150 scaled.
		// For example, lane 1 at 800 pixels with w 100 gives 200 + 50 = 250.
		_mRect.x = GameModel._k_Girl_BlackRect_X_POS[Random.Range(0, 4)] + (GameModel._k_Gap_DIVIDER - w) / 2;
		_mRect.y =  Random.Range(-50, -100);
		_mRect.width = Scale.SetX(150);
		_mRect.height = Scale.SetY(150);
	}

	public void Update(){
		ZoomInZoomOut();
		
		_mLIFE_EVENT();
	}

	public void SetVisibility(bool aVisibility)
	{
		mShowLife = aVisibility;
	}
	
	/// <summary>
	/// Uses the same band and rates as Gifts: 150 to 325 scaled, shrinking by 4 and shifting right
	/// by 2, or 1.5 and 1 under the game slower. The reset below 800 scaled also clears mShowLife.
	/// y is not changed here.
	/// </summary>
	public void ZoomInZoomOut()
	{
		if(GamePlay.mIsGetGameSlower)
		{
			if(_mRect.y >= Scale.SetY(150) && _mRect.y <= Scale.SetY(325))
			{
				_mRect.width -= Scale.SetX(1.5f);
				_mRect.height -= Scale.SetY(1.5f);
				_mRect.x += Scale.SetX(1);

			}
			else if(_mRect.y >= Scale.SetY(800))
			{
				Debug.Log("Reset########");
				mShowLife = false;
				_mRect = new Rect(0, -Scale.SetY(100), Scale.SetX(150), Scale.SetY(150));
			}
			
		}
		else
		{
			if(_mRect.y >= Scale.SetY(150) && _mRect.y <= Scale.SetY(325))
			{
				_mRect.width -= Scale.SetX(4);
				_mRect.height -= Scale.SetY(4);
				_mRect.x += Scale.SetX(2);
			}
			else if(_mRect.y >= Scale.SetY(800))
			{
				Debug.Log("Reset########");
				mShowLife = false;
				_mRect = new Rect(0, -Scale.SetY(100), Scale.SetX(150), Scale.SetY(150));
			}
		}

	}
	
	public void Draw(){
		if(!_mIsCollide && mShowLife)
			GUI.DrawTexture(_mRect, _mTexture);
	}
}
