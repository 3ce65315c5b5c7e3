/*
 * Base class for objects that TouchManager can hit. OnPressed, OnReleased and OnUpdated raise
 * OnTouchDown, OnTouchUp and OnTouchRepeated; overrides must call base to keep these events.
 * TouchData holds the current touch while pressed.
 */
using UnityEngine;

public class Touchable : MonoBehaviour {

	public delegate void TouchableEventHandler(Touchable t);
	public event TouchableEventHandler OnTouchDown;
	public event TouchableEventHandler OnTouchUp;
	public event TouchableEventHandler OnTouchRepeated;

	public TouchData TouchData{
		get;
		set;
	}

	public virtual void OnPressed(TouchData td){
		if(OnTouchDown != null)
			OnTouchDown(this);
	}

	public virtual void OnReleased(TouchData td){
		if(OnTouchUp != null)
			OnTouchUp(this);
	}

	public virtual void OnUpdated(TouchData td){
		if(OnTouchRepeated != null)
			OnTouchRepeated(this);
	}
}
