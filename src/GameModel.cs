/*
 * Holds global tuning values and game state in static fields that other classes read and write.
 * Lanes, pickup speeds and times, score, the background step, the state enums and the sound switch
 * all live here, while the MonoBehaviour itself does nothing each frame. ResetControlValue
 * restores the per-run values between runs.
 */
using UnityEngine;

public class GameModel : MonoBehaviour {
	public static string PROJECT_NAME = "Ganesha Temple Climb";
	
	public enum GameState{
		GameStateStanding, 
		GameStatePlaying, 
		GameStatePaused, 
		GameStateCompleted, 
		GameStateGameOver, 
		GameStateLevelFailed
	};
	
	public enum GameScene{
		/// <summary>
		/// Menu is 1, so About, Score and Scene are 2, 3 and 4.
		/// </summary>
		Menu = 1, About, Score, Scene
		
	};
	
	//Control Values
	public static float[] _k_Girl_BlackRect_X_POS = {0, Screen.width/4, Screen.width/2, 3*Screen.width/4};
	/// <summary>
	/// Lane width: Screen.width is an int, so the division is integer. On an 800-pixel screen, for
	/// example, the lanes start at 0, 200, 400 and 600 and are 200 wide. These values are computed
	/// once, when the class is initialized.
	/// </summary>
	public static float _k_Gap_DIVIDER = Screen.width/4;
	public static float _k_BGMOVEMENT =0.01f;
	public static float _k_GIFT_INI_TIME = 1;
	public static float _k_LIFE_INI_TIME = 10;
	public static float _k_CUTTER_INI_TIME = 2;
	public static float _k_GAMESLOWER_INI_TIME = 80;
	public static float _k_GIFT_SPEED = 10;
	public static float _k_LIFE_SPEED = 9;
	public static float _k_CUTTER_SPEED = 12;
	public static float _k_GAMESLOWER_SPEED = 10;
	//Life to Find
	public static int _k_LIFE_COUNTER = 0;
	public static int _mScore = 0;
	public static float _k_GAME_SLOWER_DURATION = 8;
	public static float _k_BG_SPEED_INC_DURATION = 30;
	public static float mBG_SPEED_TIMER = 0;	
	
	
	public static GameModel.GameState _GameState = GameState.GameStateStanding;
	public static GameModel.GameScene _GameScene = GameScene.Menu;
	
	/// <summary>
	/// Off by default; AudioPlayer.PlaySound checks it before every play.
	/// </summary>
	public static bool	_isSoundEnabled = false; //Audio Sound
	
	
	/// <summary>
	/// Several values here differ from the initializers above: life spawn time becomes 30 (it
	/// starts at 10) and the slower speed becomes 8 (it starts at 10). Gift and cutter spawn times
	/// and the duration fields are not touched.
	/// </summary>
	public static void ResetControlValue()
	{
		_k_LIFE_COUNTER = 0;
		_mScore = 0;
		
		//SPEED
		_k_BGMOVEMENT = 0.01f;
		mBG_SPEED_TIMER = 0;
		
		//gifts, Life, Cutter, and Slower
		_k_GIFT_SPEED = 10;
		_k_LIFE_SPEED = 9;
		_k_CUTTER_SPEED = 12;
		_k_GAMESLOWER_SPEED = 8;
		
		//TIME
		_k_LIFE_INI_TIME = 30;
		_k_GAMESLOWER_INI_TIME = 80;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
}
