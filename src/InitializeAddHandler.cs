using UnityEngine;

/// <summary>
/// Holds the ad banners and the ad settings the scenes read, and shows the full-screen ad before a
/// scene change unless the game is the full version.
/// </summary>
public class InitializeAddHandler : MonoBehaviour {
	
	public enum AddPosition{
		Start
	};
	
	public static GoogleBannerAd _GoogleBannerTopAd = new GoogleBannerAd("top");
	public static GoogleBannerAd _GoogleBannerBottomAd = new GoogleBannerAd("bottom");
	
	// Set when a run ends, so the next results screen opens with the full-frame ad.
	public static bool mIsAddsAtBegining = false;
	public static bool mIsApplicationFullVersion = false;
	public static string mApplicationCode;
	public static string mPackageName = ElnonorUtilityAndroid.GetPackageName();
	public static string mBlockPageName = "game";
	
	public static void StartSkipFullAdd(AddPosition aPosition, string aLevel)
	{
		if(!mIsApplicationFullVersion)
		{
			Debug.Log("ad: full-screen ad at " + aPosition);
		}
		Application.LoadLevel(aLevel);
	}
}
