/*
 * Plays a title animation on a dimmed screen once the game is over or completed. A loaded image
 * starts just above the screen, slides down to the vertical centre, shrinks, then grows back to
 * full width and stops. Update steps this animation once per call, and Draw renders the overlay
 * and image. Both do work only while GameModel._GameState is game-over or completed.
 */
using UnityEngine;

public class GameOverAnnimation
{
    private Texture2D mTextureName;
    private Rect mRectName;

    private Texture2D mTextureBlack;

    private bool movedown = true;
    private bool mAnnimation = true;

    private float width;
    private bool isSqueezed ;
    public GameOverAnnimation(string s)
    {
        mTextureName = Resources.Load<Texture2D>("GamePlay/" + s);
        // Centred horizontally and placed one image height above the top edge, so the image slides
        // in from off screen.
        mRectName = new Rect((Screen.width - Scale.SetX(mTextureName.width))/2, -Scale.SetY(mTextureName.height),Scale.SetX(mTextureName.width),Scale.SetY(mTextureName.height));
        width = Scale.SetX(mTextureName.width);


        // A 1x1 black pixel at half alpha, stretched over the whole screen in Draw to dim it.
        mTextureBlack = new Texture2D(1, 1);
        Color c = new Color(0, 0, 0,0.5f);
        mTextureBlack.SetPixel(0, 0, c);
        mTextureBlack.Apply();
    }

    public void Update()
    {
        if (GameModel._GameState == GameModel.GameState.GameStateGameOver || GameModel._GameState == GameModel.GameState.GameStateCompleted)
        {
            if (mAnnimation)
            {
                if (movedown)
                {
                    // Moves down 20 scaled units per call until the top reaches the centred
                    // position, so it can overshoot by up to one step.
                    if (mRectName.y < (Screen.height - Scale.SetY(mTextureName.height))/2)
                    {
                            mRectName.y += Scale.SetY(20);
                
                    }
                    else
                    {
                        movedown = false;
                    }
                }

                if (!movedown)
                {
                    if (!isSqueezed)
                    {
                        // Only x is re-centred, so the top edge stays fixed while the image
                        // narrows and shortens.
                        mRectName.width -=Scale.SetX(5);
                        mRectName.height -= Scale.SetY(5);
                        mRectName.x = (Screen.width - mRectName.width)/2;
                        // The threshold adds an unscaled 100 to half the width. For example, a
                        // 400-wide image shrinks until it is narrower than 300.
                        if (mRectName.width < width/2 +100)
                        {
                            isSqueezed = true;
                        }
                    }

                    if (isSqueezed)
                    {

                        mRectName.width += Scale.SetX(5);
                        mRectName.height += Scale.SetY(5);
                        mRectName.x = (Screen.width - mRectName.width) / 2;
                        // Growth stops once the width passes the original, and mAnnimation stays
                        // false so the image keeps that size.
                        if (mRectName.width > width)
                        {
                            mAnnimation = false;
                        }
                    }

                }
                
            }
           
        }

    }

    public void Draw()
    {
        if (GameModel._GameState == GameModel.GameState.GameStateGameOver || GameModel._GameState == GameModel.GameState.GameStateCompleted)
        {
            // The overlay is drawn first so the image appears on top of it.
            GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),mTextureBlack);
            GUI.DrawTexture(mRectName,mTextureName);
        }
    }
}
