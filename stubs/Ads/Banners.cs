// Plain stand-ins for the ad network's banner views: they keep whether they are shown and print
// each change; no ad is fetched.
using UnityEngine;

/// <summary>A banner at the top or bottom of the screen.</summary>
public class GoogleBannerAd
{
	readonly string mPosition;
	bool mIsShown;

	public GoogleBannerAd(string aPosition)
	{
		mPosition = aPosition;
	}

	public void ShowGoogleBannerAdd()
	{
		if (!mIsShown)
			Debug.Log("ad: " + mPosition + " banner shown");
		mIsShown = true;
	}

	public void HideGoogleBanner()
	{
		if (mIsShown)
			Debug.Log("ad: " + mPosition + " banner hidden");
		mIsShown = false;
	}
}

/// <summary>The scene's own banner view, placed and shown by SetXAndY.</summary>
public class BannerAddImp : MonoBehaviour
{
	string mState;

	public void SetXAndY(bool aIsTop, float aWidth, float aHeight, bool aIsShown)
	{
		string state = "ad: scene banner " + (aIsShown ? "shown" : "hidden") + (aIsTop ? " at top, " : " at bottom, ") + aWidth + "x" + aHeight;
		if (state != mState)
			Debug.Log(state);
		mState = state;
	}
}
