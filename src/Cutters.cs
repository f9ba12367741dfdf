/*
 * Holds one IMGUI sprite that picks one of three texture variations and cycles three animation
 * frames. setPosition places it in one of four columns above the screen top, and Update advances
 * frames and reports the id through the event.
 */
using System;
using UnityEngine;


public class Cutters : MonoBehaviour
{

    public delegate void CuttersDelegate(int Index);
    public event CuttersDelegate _mCuttersEVENT;

    public Rect _mRect;

    public int _mFrameCounter;
    public int _mId;
    public int _mActiveTextureId;

    public Vector2 _mPos;

    /// <summary>
    /// Shared by every instance; each constructor overwrites them from its first texture's scaled
    /// size.
    /// </summary>
    public static float w;
    public static float h;

    private int i;
    private Texture2D[,] _mTexture = new Texture2D[3,3]; //for 3xvariation And 3x Frames        
    public bool _mIsCollide = true;
  
    public Cutters(int aId)
    {
        _mId = aId;

        for(int index = 0; index < _mTexture.GetLength(0); index++)
            for (int index2 = 0; index2 < _mTexture.GetLength(1); index2++)
                _mTexture[index, index2] = Resources.Load<Texture2D>("GamePlay/Cutters/" + (index + 1) + "/" + (index2 + 1));

        w = Scale.SetX(_mTexture[0, 0].width);
        h = Scale.SetY(_mTexture[0, 0].height);
        _mRect = new Rect(0, -Scale.SetY(100), w, h);
    }


    public void setPosition()
    {
        // Centres the sprite in the gap after one of four column x positions, because Range(0, 4)
        // yields 0 to 3.
        _mRect.x = GameModel._k_Girl_BlackRect_X_POS[UnityEngine.Random.Range(0, 4)] + ((GameModel._k_Gap_DIVIDER - w) / 2);
        _mRect.y = UnityEngine.Random.Range(-50, -100);

        _mActiveTextureId = UnityEngine.Random.Range(0, _mTexture.GetLength(0));
    }

    public void Update()
    {   
        
        // The frame advances on every second Update, so each frame shows for two calls.
        if(++i == 2){ UpdateFrame();
                       i = 0;
                   }
        // Raised on every call without a null check, so a handler must be subscribed before Update
        // runs.
        _mCuttersEVENT(_mId);

    }

    private void UpdateFrame()
    {
          if((_mFrameCounter = _mFrameCounter + 1) > 2) { _mFrameCounter = 0;  }

    }

    public void Draw()
    {
        // Drawn only while _mIsCollide is false, and it starts true.
        if (!_mIsCollide) GUI.DrawTexture(_mRect, _mTexture[_mActiveTextureId, _mFrameCounter]);
    }
}
