/*
 * Maps positions and sizes from a 480x800 reference layout to the current screen by proportion.
 * For example, SetX(91) on a 720-wide screen gives 91*100/480 = 18.96 percent, then 720*18.96/100
 * = 136.5.
 */
using UnityEngine;

public class Scale : MonoBehaviour {
	
	public static float _k_HORIZONTAL_CONST		= 2.4f;
	public static float _k_VERTICAL_CONST       = 4.0f;
    public static float _K_X_INC_POS          	= 4.8f / Screen.width; 
    public static float _K_Y_INC_POS            = 8.0f / Screen.height;
 
	 public static float SetX (float x)
	{
		float ValueX = x * 100 / 480;
		float resultX = (Screen.width * ValueX) / 100;
		return resultX;
	}
	
	public static float SetY (float y)
	{
		float valueY = y * 100 / 800;
		float resultY = (Screen.height * valueY) / 100;
		return resultY;
	}
	
	public static Vector2 SetHeightAndWidth(float w, float h)
	{
		Vector2 v2;
		// When width equals height, both are scaled by the horizontal factor, so a square stays
		// square.
		if(w == h){
			v2.y = SetX(h);
		} else { 
			v2.y = SetY(h);
		}
			
		v2.x = SetX(w);
		return v2;
	}
	
}
