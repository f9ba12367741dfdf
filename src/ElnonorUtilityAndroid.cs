/*
 * Static helpers that reach the Android side through Unity's Java bridge: they look up the current
 * Unity activity, ask its package manager whether a package is installed, read the app's own
 * package name and label, and send a plain-text share intent. GetUnityActivity caches the activity
 * in a static field after the first successful lookup, while GetGameName and the share coroutine
 * look it up afresh. Sharing runs as a coroutine on a caller-supplied MonoBehaviour, and
 * ShareApUrl starts nothing while the static busy flag from an earlier share is still set.
 */
using UnityEngine;
using System.Collections;

public class ElnonorUtilityAndroid {
	
	/// <summary>
	/// Stays null after a failed lookup, so the next call tries again.
	/// </summary>
	static AndroidJavaObject m_unityActivity = null;
	private static bool mIsProcessing=false;

	
	private static AndroidJavaObject GetUnityActivity()
	{
		if (m_unityActivity == null)
		{
			//Get the Java object representing this Activity.			
			try
			{
				AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");  
				m_unityActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			}
			    
			catch(AndroidJavaException e)
			{
				Debug.Log("AndroidJavaException : "+e.Message);
				m_unityActivity = null;
			}
		}
		return m_unityActivity;
	}
	
	public static bool IsPackageInstalled(string aPackageName)
	{
		AndroidJavaObject unityActivity = GetUnityActivity();
        if (unityActivity != null) 
		{
			AndroidJavaObject packageManager = unityActivity.Call<AndroidJavaObject>("getPackageManager");
			// GET_ACTIVITIES is read from the Java PackageManager class and passed as the flags
			// argument of getPackageInfo.
			int countGetActivities = (new AndroidJavaClass("android.content.pm.PackageManager")).GetStatic<int>("GET_ACTIVITIES");
			try
			{
				// getPackageInfo throws for an unknown package, and the bare catch turns that into
				// false; only a normal return matters here, and its result is discarded.
				packageManager.Call<AndroidJavaObject>("getPackageInfo",new object[2] {aPackageName, countGetActivities});
				return true;
			}
			catch
			{
				return false;
			}
        }
        // Also false when no activity could be obtained.
        return false;
	}
	
	public static string GetPackageName()
	{
		// Returned unchanged when there is no activity or the Java call throws.
		string activityPkName = "Not Set";
		AndroidJavaObject unityActivity = GetUnityActivity();
		if (unityActivity != null) 
		{
			try
			{
				activityPkName = unityActivity.Call<string>("getPackageName");
				
			}
			catch(AndroidJavaException UE)
			{
				Debug.Log("AndroidJavaException : "+UE.Message);
			}
		}
		
		return activityPkName;
	}
	
	public static string GetGameName()
	{
		// The two failure values differ: "Not found" when there is no activity, and an empty
		// string when any Java call below throws.
		string gameName = "Not found";
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		if (currentActivity != null) 
		{
			try
			{
				string activityPkName = GetPackageName();
				AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
				// Reads the package's PackageInfo with flags 0, takes its applicationInfo field,
				// and asks the package manager for the label, which is a CharSequence turned into
				// a string with toString.
				AndroidJavaObject packageInfoObj = packageManager.Call<AndroidJavaObject>("getPackageInfo",new object[2] {activityPkName, 0});
				AndroidJavaObject applicationInfoObj = packageInfoObj.Get<AndroidJavaObject>("applicationInfo");
				AndroidJavaObject appNameObj = packageManager.Call<AndroidJavaObject>("getApplicationLabel", new object[] {applicationInfoObj});
				gameName = appNameObj.Call<string>("toString");
			}
			catch(AndroidJavaException UE)
			{
				Debug.Log("AndroidJavaException : "+UE.Message);
				gameName = string.Empty;
			}
		}
		
		return gameName;
	}
	
	public static void ShareApUrl(MonoBehaviour aMonoBehavior)
	{
		if(!mIsProcessing)
		{
			aMonoBehavior.StartCoroutine(ShareAppUrlHandler());
		}
	}
	
	public static IEnumerator ShareAppUrlHandler()
	{
		string subject = "Game for You";
		
		// Both strings are built before the busy flag is set and before the first yield, so the
		// name lookups run synchronously when the coroutine is started.
		string body = "Hi! sharing you awesome game "+GetGameName()+". https://play.google.com/store/apps/details?id="+GetPackageName();
		
		mIsProcessing = true;
		yield return new WaitForEndOfFrame();
        // In the editor no intent is sent, and the coroutine only clears the busy flag.
        if (!Application.isEditor)
        {
			AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
			 AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
			// setAction, setType and putExtra return the Intent itself, which is why they are
			// called as Call<AndroidJavaObject> and the results are ignored.
			intentObject.Call<AndroidJavaObject>("setAction",intentClass.GetStatic<string>("ACTION_SEND"));
			intentObject.Call<AndroidJavaObject>("setType", "text/plain");
			intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_TITLE"),"Share Via"); 
			intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_SUBJECT"),subject); 
			intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_TEXT"),body);
			AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
			AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity"); 
			currentActivity.Call("startActivity",intentObject); 				
		}
		
		// This line is reached only if every call above succeeds; an exception ends the coroutine
		// with the flag still true.
		mIsProcessing = false;
	}
	
}
