/*
 * Shows a full-screen splash image until more than three seconds have passed since startup or the
 * screen is touched, then starts the skippable ad and switches to the menu's popup page.
 */
using UnityEngine;

public class Splash : MonoBehaviour {
    Texture2D _mBgTexture ;
    Rect _mBgRect;
	void Start () {
        _mBgTexture = Resources.Load<Texture2D>("Splash/splash");
        _mBgRect = new Rect( 0, 0, Screen.width, Screen.height);
	}
	void Update () {
        if (Time.time > 3 || Input.touchCount > 0) {
            InitializeAddHandler.StartSkipFullAdd(InitializeAddHandler.AddPosition.Start, "Menu");
            GameModel._GameScene = GameModel.GameScene.Menu;
            Menu._PageIndex = Menu.PageIndex.Popup;
        }
	}
    void OnGUI() {
        GUI.DrawTexture(_mBgRect, _mBgTexture);
    }
}
