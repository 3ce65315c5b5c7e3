/*
 * Drives one animal's clip through idle, open-mouth, eating and trick animations, with
 * IsWaitingForFood and IsEating choosing what comes next. Start must run first, because it caches
 * the FlashMovieClip and hooks the end of "resive" to OnEatingDone, which returns the animal to
 * idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EatingCharacterController : Touchable {

	private FlashMovieClip _character;

	[SerializeField]
	private Transform _mouthTarget;

	public Transform MouthTarget {
		get {
			return _mouthTarget;
		}
	}
	
	/// <summary>
	/// Set by AnimalsScene.Start, and OnPressed plays its sound through it, so it must be set
	/// before any tap.
	/// </summary>
	public AnimalsScene _scRef;
	
	[SerializeField]
	private string _soundName;
	
	[SerializeField]
	private List<PartyFood> _likesToEat = new List<PartyFood>();

	void Start ()
	{
		_character = gameObject.GetComponent<FlashMovieClip>();

		_character.addAnimationFinishCallback( "resive", OnEatingDone );

		DoIdle();
	}

	public bool IsEating { get; set; }
	public bool IsWaitingForFood  { get; set; }

	public void PlayEatingAnimation()
	{
		IsWaitingForFood = false;
		_character.play( "resive" );
		IsEating = true;
	}

	private void OnEatingDone( TubeEvent te )
	{
		IsEating = false;
		DoIdle();
	}

	public void ShowOpenMouthAnimation()
	{
		if(IsEating)
		{
			return;
		}

		_character.play( "ReadyToEat" );
		IsWaitingForFood = true;
	}

	/// <summary>
	/// While the animal is waiting for food, the return to idle goes through the EatToIdle
	/// coroutine; otherwise the idle loop starts at once.
	/// </summary>
	public void DoIdle()
	{
		if(IsWaitingForFood)
		{
			StartCoroutine( BackToIdleFromWantsFood() );
		}else{
			_character.play( "idle", true );	
			IsWaitingForFood = false;
		}
	}

	private IEnumerator BackToIdleFromWantsFood()
	{
		if(!IsWaitingForFood)
		{
			yield break;
		}
		
		_character.play( "EatToIdle" );

		while (_character.isPlaying)
		{
			yield return null;
		}

		_character.play( "idle", true );
	}
	
	/// <summary>
	/// Matching is by FoodName only, so any PartyFood with the same name counts.
	/// </summary>
	public bool Likes(string foodName)
	{
		foreach (PartyFood c in _likesToEat)
		{
			if (c.FoodName == foodName)
			{
				return true;
			}
		}

		return false;
	}

	public void ShowExtraOpenMouthAnimation()
	{
		_character.gotoAndStop( "EatMe" );
	}

	/// <summary>
	/// Steps back one frame from the "EatMe" label that ShowExtraOpenMouthAnimation stops on, and
	/// leaves any other frame alone.
	/// </summary>
	public void ShowWantsFood()
	{
		if (_character.currentFrameLabel == "EatMe")
		{
			_character.gotoAndStop( _character.curFrame - 1 );
		}
	}
	
	public override void OnPressed(TouchData td)
	{
	MonoBehaviour.print("  play sound, _soundName: " + _soundName);
	base.OnPressed(td);
	
	
		_character.play( "Trick" );
		_character.playQueued( "idle", true );
		
		_scRef.SearchForSound(_soundName+string.Empty, false, 0, false, false);
	}
}
