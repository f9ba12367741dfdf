using UnityEngine;

/// <summary>
/// The full-frame ad of the results screen: up from Start when a run has just ended, unless the game
/// is the full version, until StopFetchingAdd takes it down.
/// </summary>
public class AddFullFrame : MonoBehaviour {
	
	public bool isSHowingFrameAdd = false;
	
	void Start () {
		if(InitializeAddHandler.mIsAddsAtBegining && !InitializeAddHandler.mIsApplicationFullVersion)
		{
			isSHowingFrameAdd = true;
			InitializeAddHandler.mIsAddsAtBegining = false;
			Debug.Log("ad: full-frame ad shown");
		}
	}
	
	public void StopFetchingAdd()
	{
		if(isSHowingFrameAdd)
		{
			Debug.Log("ad: full-frame ad closed");
		}
		isSHowingFrameAdd = false;
	}
}
