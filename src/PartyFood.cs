/*
 * A touchable food whose enum value gives its name. Each press shows the next frame of its clip;
 * on the last frame it disables its collider and is marked eaten.
 */
using UnityEngine;

public class PartyFood : Touchable {

	public enum FoodTypes{
		CARROT,
		STEAK,
		BANANA,
		BREAD,
		FISH,
		BLUEBERRIES,
		HAY,
		NUTS
	}

	[SerializeField]
	FoodTypes _type;
	public string FoodName{
		get{
			return _type.ToString();
		}
	}

	public bool IsEaten{
		get;
		set;
	}

	FoodBite _foodBite;
	public FoodBite FoodBite{
		get{
			return _foodBite;
		}
		set{
			_foodBite = value;
		}
	}

	FlashMovieClip _anim;

	int _currentFrame;

	void Start(){
		_anim = GetComponent<FlashMovieClip>();
	}

	public override void OnPressed(TouchData td){
		base.OnPressed(td);
		_currentFrame++;
		if(_currentFrame < _anim.numFrames){
			_anim.gotoAndStop(_currentFrame);
		}

		//Last frame
		if(_currentFrame == _anim.numFrames-1){
			collider.enabled = false;
			IsEaten = true;
		}
	}
}
