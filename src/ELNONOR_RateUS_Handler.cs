/*
 * A static relay: showRateUsDialog and ShowShareDialog fire whichever handlers subscribed to the
 * matching static event, and do nothing without subscribers.
 */
using UnityEngine;

public class ELNONOR_RateUS_Handler : MonoBehaviour
{
	public delegate void RateMyApp();
	public delegate void ShareMyApp();
	
	public static event ELNONOR_RateUS_Handler.RateMyApp _myEvent;
	public static event ELNONOR_RateUS_Handler.ShareMyApp _myShareApp;
		
	public static void showRateUsDialog()
	{
		if(_myEvent != null)
		{
			_myEvent();
		}
	}
	
	public static void ShowShareDialog()
	{
		if(_myShareApp != null)
		{
			_myShareApp();
		}
	}
}
