/*
 * A touch button drawn with immediate-mode GUI and sized from its normal texture through Scale. It
 * raises ButtonPressedEvent with its id when a touch that began inside it is released inside it.
 * HandleInput tracks the first touch each frame and OnGui draws the button. The last touch
 * position is kept between frames, so a touch that disappears without a seen Ended phase is still
 * judged by where it was last. A nonzero ButtonState swaps the idle and held appearances.
 */
using UnityEngine;

public class GuiButton{
	
	private Texture2D _ButtonNormal;
	private Texture2D _ButtonPressed;
	private int _ButtonState;
	private Rect _RectButton;
	private bool _isPressed;
	/// <summary>
	/// Last touch position in GUI coordinates (y measured from the top), used by the no-touch
	/// release check.
	/// </summary>
	private Vector2 position = new Vector2();
	
	public GuiButton(){}
	
	// Delegation and events
	public delegate void ButtonPressed(int id);
	public event ButtonPressed ButtonPressedEvent;
	
	public GuiButton(Texture2D normal, Texture2D Pressed, int buttonId)
	{
		_ButtonNormal = normal;
		_ButtonPressed = Pressed;
		ButtonId = buttonId;
		// Position starts at 0,0 until X/Y or RectButton is set, and the size is the scaled
		// texture size.
		_RectButton = new Rect(0, 0, Scale.SetX(_ButtonNormal.width), Scale.SetY(_ButtonNormal.height));
	}
	
	public GuiButton(Texture2D normal, Texture2D pressed, float x, float y, int buttonId)
	{
		_ButtonNormal = normal;
		_ButtonPressed = pressed;
		ButtonId = buttonId;
		// x and y go through Scale.SetX/SetY like the texture size, so callers pass unscaled
		// values.
		_RectButton = new Rect(Scale.SetX(x), Scale.SetY(y), Scale.SetX(_ButtonNormal.width), Scale.SetY(_ButtonNormal.height));
	}
	
	public GuiButton(string normal, string pressed, float x, float y, int buttonId)
	{
		_ButtonNormal = Resources.Load(normal, typeof(Texture2D)) as Texture2D;
		_ButtonPressed = Resources.Load(pressed, typeof(Texture2D)) as Texture2D;
		ButtonId = buttonId;
		_RectButton = new Rect(Scale.SetX(x), Scale.SetY(y), Scale.SetX(_ButtonNormal.width), Scale.SetY(_ButtonNormal.height));
	}
	
	public GuiButton(Texture2D normal, Texture2D pressed, Rect rect, int buttonId)
	{
	}
	
	public GuiButton(Texture2D normal, Texture2D pressed, float x, float y, float width, float height, int buttonId)
	{
	}
	
	/// <summary>
	/// Only the normal texture and id are kept here; the rect is empty, so the button is neither
	/// hit nor drawn with any size until the rect is set through the properties.
	/// </summary>
	public GuiButton(Texture2D normal, int buttonId)
	{
		_ButtonNormal = normal;
		ButtonId = buttonId;
		_RectButton = new Rect(0, 0, 0, 0);
	}
	
	/// <summary>
	/// With no pressed texture, OnGui shows the pressed look by drawing the normal texture at half
	/// alpha.
	/// </summary>
	public GuiButton(string normal, float x, float y, int buttonId)
	{
		_ButtonNormal = Resources.Load(normal, typeof(Texture2D)) as Texture2D;
		_ButtonPressed = null;
		ButtonId = buttonId;
		
		float width = 0;
		float height = Scale.SetY(_ButtonNormal.height);
		width = Scale.SetX(_ButtonNormal.width);
		_RectButton = new Rect(Scale.SetX(x), Scale.SetY(y), width, height);
	}
	
	public GuiButton(Texture2D normal, float x, float y, int buttonId)
	{
		_ButtonNormal = normal;
		ButtonId = buttonId;
		_RectButton = new Rect(0, 0, 0, 0);
	}
	
	/// <summary>
	/// The rect is used exactly as given, without scaling.
	/// </summary>
	public GuiButton(Texture2D normal, Rect rect, int buttonId)
	{
		_ButtonNormal = normal;
		ButtonId = buttonId;
		_RectButton = rect;
	}
	
	public GuiButton(Texture2D normal, float x, float y, float width, float height, int buttonId)
	{
		_ButtonNormal = normal;
		ButtonId = buttonId;
		_RectButton = new Rect(0, 0, 0, 0);
	}
	
	// propertyes
	public int ButtonId
	{
		get;
		private set;
	}
	
	public int ButtonState
	{
		get
		{
			return _ButtonState;
		}
		set
		{
			_ButtonState = value;
		}
	}
	
	public float Left
	{
		get
		{
			return _RectButton.x;
		}
	}
	
	/// <summary>
	/// Derived from the rect: for example, x 100 and width 50 give Right 150.
	/// </summary>
	public float Right
	{
		get
		{
			return (_RectButton.x + _RectButton.width);
		}
	}
	
	public float Top
	{
		get
		{
			return _RectButton.y;
		}
	}
	
	public float Bottom
	{
		get
		{
			return (_RectButton.y + _RectButton.height);
		}
	}
	
	public float X
	{
		get
		{
			return _RectButton.x;
		}
		set
		{
			_RectButton.x = value;
		}
	}
	
	public float Y
	{
		get
		{
			return _RectButton.y;
		}
		set
		{
			_RectButton.y = value;
		}
	}
	
	public float Width
	{
		get
		{
			return _RectButton.width;
		}
		set
		{
			_RectButton.width = value;
		}
	}
	public float Height
	{
		get
		{
			return _RectButton.height;
		}
		set
		{
			_RectButton.height = value;
		}
	}
	
	public Vector2 Center
	{
		get
		{
			return _RectButton.center;
		}
	}
	
	public Rect RectButton
	{
		get
		{
			return _RectButton;
		}
		set
		{
			_RectButton = value;
		}
	}
	
	/// <summary>
	/// With state 0, the normal texture is drawn when untouched, and the pressed texture when held,
	/// or the normal one at half alpha if there is none. A nonzero state reverses which look goes
	/// with held and untouched. GUI.color is restored after the translucent draw so later GUI calls
	/// are not tinted.
	/// </summary>
	public void OnGui()
	{
		if(_ButtonState == 0)
		{
			if (!_isPressed)
			{
				GUI.DrawTexture(_RectButton, _ButtonNormal);
			}
			else
			{
				if(_ButtonPressed != null)
				{
					GUI.DrawTexture(_RectButton, _ButtonPressed);
				}
				else
				{
					Color c = GUI.color;
					GUI.color = new Color(c.r, c.g, c.b, .5f);
					GUI.DrawTexture(_RectButton, _ButtonNormal);
					GUI.color = c;
				}
			}
		}
		else
		{
			//pressed
			if (_isPressed)
			{
				GUI.DrawTexture(_RectButton, _ButtonNormal);
			}
			else
			{
				if(_ButtonPressed != null)
				{
					GUI.DrawTexture(_RectButton, _ButtonPressed);
				}
				else
				{
					Color c = GUI.color;
					GUI.color = new Color(c.r, c.g, c.b, .5f);
					GUI.DrawTexture(_RectButton, _ButtonNormal);
					GUI.color = c;
				}
			}
		}
	}
	
	public void HandleInput()
	{
		if (Input.touchCount > 0)
		{
			// Only the first touch is read; other fingers are ignored.
			Touch touch = Input.GetTouch(0);
			
			//Fixed y for compensate for unity GUI
			position = new Vector2(touch.position.x, Screen.height - touch.position.y);
			
			// Only Began and Ended are handled. Moved and Stationary keep _isPressed, so dragging
			// out and back in still fires if the touch is released inside.
			switch(touch.phase)
			{
			case TouchPhase.Began:
				if (_RectButton.Contains(position))
				{
					_isPressed = true;
				}
				
				break;
				
			case TouchPhase.Ended:
				
				if(_isPressed)
				{
					// Releasing outside the rect, or with no subscriber, just clears the press.
					if (_RectButton.Contains(position) && ButtonPressedEvent != null)
					{
						ButtonPressedEvent(ButtonId);
					}
					_isPressed = false;
				}
				
				break;
			}
			
		}
		else
		{
			// Covers touches dropping to zero while still pressed: the last stored position
			// decides whether the press fires.
			if(_isPressed)
			{
				if (_RectButton.Contains(position) && ButtonPressedEvent != null)
				{
					ButtonPressedEvent(ButtonId);
				}
				_isPressed = false;
			}
		}
	}
}
