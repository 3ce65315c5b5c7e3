/*
 * Drags a food piece with the touch point, tilting it with a spring as it moves. While dragging,
 * it picks which interested animal will eat it. SetFood shows the food's frame, opens the mouths
 * of animals that like it and starts dragging; Animals must be set before it. Each frame the bite
 * targets the closest liking animal within range, otherwise the last target or a random one. On
 * release it feeds that animal at once if close enough, or tweens to its mouth first.
 * OnTargetReached starts the eating, idles the others, raises OnReachedAnimalPlaced and parks the
 * bite far off-screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FoodBite : MonoBehaviour {

	FlashMovieClip _anim;

	public delegate void FoodBiteEventHandler(FoodBite foodBite);
	public event FoodBiteEventHandler OnReachedAnimalPlaced;
	
	bool _isDragging;
	
	//Follow Motion variables
	SpringValue rotSpring;
	Vector3 prevPos;
	
	EatingCharacterController _prevRecipient;
	EatingCharacterController _recipient;

	PartyFood _food;
	public PartyFood Food{
		get{
			return _food;
		}
	}

	TouchData _touchData;
	public TouchData TouchData
	{
		get{
			return _touchData;
		}
		set{
			// Release is hooked only on the first assignment, so later assignments do not add
			// duplicate handlers.
			if(_touchData == null)
				value.Touchable.OnTouchUp += Release;

			_touchData = value;
		}
	}

	public List<EatingCharacterController> Animals{
		get;
		set;
	}

	/// <summary>
	/// Compared with 2D distances, so z is ignored.
	/// </summary>
	float maxDistanceToAnimal = 100;

	void Start () {
		// Rotation spring: starts at 0 with velocity 0.2, rests at 0, friction 0.95, spring
		// constant 0.009.
		rotSpring = new SpringValue(0,0.2f,0,0.95f,0.009f);
	}

	public void SetFood(PartyFood food){
		_food = food;
		GetComponent<FlashMovieClip>().gotoAndStop(food.FoodName);

		//Turn on the mouth animation for all the interested characters
		var interestedCharacters = Animals.Where(x=>x.Likes(food.FoodName)).ToList();
		foreach(var character in interestedCharacters){
			character.ShowOpenMouthAnimation();
		}

		_isDragging = true;
	}

	void Update () {
		if(_isDragging && TouchData != null){
			prevPos = transform.position;
			transform.position = TouchData.ScreenPos;

			//==FOLLOW MOTION
			float dist = Vector3.Distance(prevPos,transform.position);
			// Moving right makes the distance negative, so the tilt leans against the motion. A
			// 50-unit move right gives -50, which feeds a force of -0.5 into the spring.
			if(prevPos.x < transform.position.x)dist *= -1;

			float force = 0.01f * dist;
			float rotVal = rotSpring.updateIt(force);

			transform.localRotation = Quaternion.Euler(0,0,rotVal);

			SetAnimalRecipient();
		}
	}

	void SetAnimalRecipient(){
		EatingCharacterController closestAnimal = GetClosestAnimal();

		if(closestAnimal != null)
		{
			_recipient = closestAnimal;
		}
		else if(_recipient == null){
			_recipient = GetRandomRecipient();
		}

		// When the target changes, the old one goes back to its wants-food look.
		if(_prevRecipient != _recipient){
			if(_prevRecipient != null){
				_prevRecipient.ShowWantsFood();
			}
			_prevRecipient = _recipient;
		}

		_recipient.ShowExtraOpenMouthAnimation();
	}

	EatingCharacterController GetRandomRecipient(){
		var interestedAnimals = Animals.Where(x=>x.Likes(_food.FoodName)).ToList();

		return interestedAnimals[Random.Range(0,interestedAnimals.Count)];
	}

	EatingCharacterController GetClosestAnimal(){
		var interestedAnimals = Animals.Where(x=>x.Likes(_food.FoodName)).ToList();

		EatingCharacterController ret = interestedAnimals[0];

		// Starts high so the first animal always replaces it; the nearest is returned only when
		// within maxDistanceToAnimal.
		float minDist = 10000;
		foreach(EatingCharacterController ani in interestedAnimals){
			float dist = Vector2.Distance(ani.MouthTarget.transform.position,transform.position);
			if(dist < minDist){
				ret = ani;
				minDist = dist;
			}
		}


		if(minDist < maxDistanceToAnimal){
			return ret;
		}
		return null;
	}

	public void Release(Touchable t){
		_isDragging = false;

		if(_recipient == null){
			_recipient = GetRandomRecipient();
		}

		// Unhooked so a later touch on the same touchable does not release this bite again.
		TouchData.Touchable.OnTouchUp -= Release;

		float dist = Vector2.Distance(_recipient.MouthTarget.position,transform.position);

		if(dist < maxDistanceToAnimal){
			OnTargetReached();
		}
		else{
			// iTween calls OnTargetReached by name on this GameObject after 0.3 seconds.
			iTween.MoveTo(this.gameObject,iTween.Hash("position",_recipient.MouthTarget.position, "time",0.3f,"oncomplete","OnTargetReached"));
		}
	}

	void OnTargetReached(){

		_recipient.PlayEatingAnimation();

		var interestedButNotEaten = Animals.Where(x=>x.Likes(Food.FoodName) && !x.IsEating).ToList();
		foreach(var ani in interestedButNotEaten){
			ani.DoIdle();
		}

		if(OnReachedAnimalPlaced != null)
		{
			OnReachedAnimalPlaced(this);
		}


		// The bite is moved out of view rather than destroyed.
		transform.position = new Vector3(-10000,-10000,0);
	}

}
