/*
 * A falling gift pickup with one texture per id, where id 0 loads resource 1. setPosition drops it
 * into a random lane at 150x150 scaled, and Update shrinks it through a band of the screen and
 * then fires _mGiftEVENT with its id, so one handler can serve many gifts. It is drawn only while
 * _mIsCollide is false.
 */
using UnityEngine;

public class Gifts : MonoBehaviour {
	
	public delegate void GiftDelegate(int aId);
	public event GiftDelegate _mGiftEVENT;
	Texture2D _mTexture;
	public  Rect _mRect;
	public int _mId;
	public Vector2 _mPos;
	/// <summary>
	/// Static, so each new Gifts overwrites w and h, and lane centring in setPosition uses the
	/// last-loaded texture's width.
	/// </summary>
	public static float w;
	public static float h;
	private bool mIsZoomIn = false;
	
	public bool _mIsCollide = true;

	private bool mIsZoomOut = true;
	public Gifts(int aId){
		_mId = aId;
		_mTexture = Resources.Load<Texture2D>("GamePlay/Gifts/"+(aId+1));
		w = Scale.SetX(_mTexture.width);
		h = Scale.SetY(_mTexture.height);
		_mRect = new Rect(0, -Scale.SetY(100), Scale.SetX(150), Scale.SetY(150));
	}

	public void setPosition(){
		_mRect.x = GameModel._k_Girl_BlackRect_X_POS[Random.Range(0, 4)] + (GameModel._k_Gap_DIVIDER - w) / 2;
		_mRect.y =  Random.Range(-50, -100);
		_mRect.width = Scale.SetX(150);
		_mRect.height = Scale.SetY(150);
	}

	public void Update(){
		ZoomInZoomOut();
		
		_mGiftEVENT(_mId);
	}
	
	/// <summary>
	/// While y lies between 150 and 325 scaled, the normal rate shrinks the rect by 4 and moves it
	/// right by 2 each call, which keeps its horizontal centre. With the game slower active the
	/// rates are 1.5 and 1. From 800 scaled down, the rect snaps back to x 0 above the screen at
	/// 150x150. y itself is never changed here.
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
				_mRect = new Rect(0, -Scale.SetY(100), Scale.SetX(150), Scale.SetY(150));
			}
		}
	}
	
	public void Draw(){
		if(!_mIsCollide)
			GUI.DrawTexture(_mRect, _mTexture);
	}
}
