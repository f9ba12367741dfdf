/*
 * Scrolls the renderer's main texture vertically each frame by a static step copied from
 * GameModel._k_BGMOVEMENT, pulling the accumulated offset back by 2 once it reaches 2.
 */
using UnityEngine;

public class scroll : MonoBehaviour {
	
	public static float _mSpeedConst = 0.05f;
	
	public float _mBgSpeed;
	private Vector2 offset;
	
	void Start(){
		offset = new Vector2(0.0f, 0.0f);
		ChangeSpeedConst();
	}
	
	public static void ChangeSpeedConst(){
		_mSpeedConst = GameModel._k_BGMOVEMENT;
		Debug.Log("Speed Changed : "+_mSpeedConst);
	}
	
	void Update () {
		_mBgSpeed = _mBgSpeed + _mSpeedConst;
		offset.y = _mBgSpeed;
		renderer.material.mainTextureOffset = offset;
		
		if(offset.y >= 2.0f)
			_mBgSpeed -= 2.0f;
	}
	
}
