/*
 * Runs a feeding scene. Tapping a party food opens the mouths of the animals that like it and
 * spawns a bite, and each bite that reaches an animal plays an eating sound and checks whether all
 * food is gone. When every food reports IsEaten, or the back button is tapped, the scene loads the
 * main menu after half a second. Start must run first, since it wires the touch events, gives each
 * animal a reference back to this scene, and creates the three AudioSources that SearchForSound
 * shares clips across.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimalsScene : SceneBase
{
	[SerializeField]
	private List<EatingCharacterController> _animals = new List<EatingCharacterController>();
	
	[SerializeField]
	private FlashMovieClip _anim;

	[SerializeField]
	private Touchable clownCarTouch;

	[SerializeField]
	private FlashMovieClip clownCarAnim;

	[SerializeField]
	private Camera mycam;

	[SerializeField]
	private Touchable backBtn;	

	/// <summary>
	/// Filled in Start with every PartyFood found in the scene rather than from the inspector, and
	/// IsAllFoodEaten checks only this list.
	/// </summary>
	private List<PartyFood> _foods;

	[SerializeField]
	private GameObject _dragBite;

	/// <summary>
	/// SearchForSound looks up clips here by name substring, and each call needs at least one clip
	/// whose name contains its search text, because matchingClips is indexed either way.
	/// </summary>
	public AudioClip[] soundEfx;
	private AudioSource sfxAudio;
	private AudioSource sfxAudioTwo;
    private AudioSource sfxAudioThree;
	private bool foodIsBeingDragged = false;
	
	private float audioFade = 1.0f;
	private float audioTwoFade = 1.0f;
	private float audioThreeFade = 1.0f;
	
	// Use this for initialization
	void Start ()
    {
        musicPlayerScript.musicFadeUp = 0f;
		print( "  AnimalssScene.Start().." );

		_foods = FindObjectsOfType<PartyFood>().ToList();

		foreach (PartyFood partyFood in _foods)
		{
			partyFood.OnTouchDown += OnFoodPressed;
		}

		foreach (EatingCharacterController animal in _animals)
		{
			animal._scRef = this;
		}
		
		backBtn.OnTouchDown += onBackBtnPressed;
		clownCarTouch.OnTouchDown+= onClownPressed;
		
		// Moves the back button to the top-left corner of the orthographic view and keeps its own
		// z; a camera at (0, 0) with size 5 and aspect 1.5 gives (-7.5, 5).
		Vector3 topRight = mycam.transform.position;
		topRight.z = backBtn.transform.position.z;
		topRight.y += mycam.orthographicSize;
		topRight.x -= mycam.orthographicSize * mycam.aspect;
		backBtn.transform.position =  topRight;
		backBtn.GetComponent<FlashMovieClip>().play( "appear" );
		
		sfxAudio = this.gameObject.AddComponent<AudioSource>();
		sfxAudio.clip = null;
		sfxAudio.volume = 1.0f;
		sfxAudio.loop = false;		
		
		sfxAudioTwo = this.gameObject.AddComponent<AudioSource>();
		sfxAudioTwo.clip = null;
		sfxAudioTwo.volume = 1.0f;
		sfxAudioTwo.loop = false;
		
		sfxAudioThree = this.gameObject.AddComponent<AudioSource>();
		sfxAudioThree.clip = null;
		sfxAudioThree.volume = 1.0f;
		sfxAudioThree.loop = false;		
		
	}
	
	private void onBackBtnPressed( Touchable t )
	{
		print( "onBackBtnPressed()-.." );
		backBtn.GetComponent<FlashMovieClip>().play( "push" );
		StartCoroutine(EndSequence());
	}	

	private void OnFoodPressed(Touchable t)
	{
		print( "OnFoodPressed()-.." );
		PartyFood food = t.GetComponent<PartyFood>();

		List<EatingCharacterController> interestedAnimals =
			_animals.Where( x => x.Likes( food.FoodName ) ).ToList();

		foreach (EatingCharacterController animal in interestedAnimals)
		{
			animal.ShowOpenMouthAnimation();
		}

		// Each press spawns a new bite at the touch's screen coordinates with the prefab's z. The
		// FoodBite gets this touch's TouchData, the animal list and the pressed food, and its
		// OnReachedAnimalPlaced event leads back to OnFoodReachedAnimal.
		GameObject dnd = Instantiate( _dragBite,
						new Vector3( t.TouchData.ScreenPos.x, t.TouchData.ScreenPos.y, _dragBite.transform.position.z ) ,
						Quaternion.identity ) as GameObject;

		FoodBite fb =  dnd.AddComponent<FoodBite>();
		fb.TouchData = t.TouchData;
		fb.OnReachedAnimalPlaced += OnFoodReachedAnimal;
		fb.Animals = _animals;
		fb.SetFood( food );
	}
	
	private void onClownPressed(Touchable t)
	{
		clownCarAnim.play(10);
	}

	/// <summary>
	/// Returns false at the first uneaten food, and an empty _foods list also returns true.
	/// </summary>
	private bool IsAllFoodEaten()
	{
		foreach (PartyFood pf in _foods)
		{
			if (!pf.IsEaten)
			{
				return false;
			}
		}

		print ("all food is eaten!!!");
		return true;
	}

	// Method triggered when food bit was done by the TousedCharacter
	private void OnFoodReachedAnimal(FoodBite foodbite)
	{
		SearchForSound("fx_scene160_eat_bite_", false, 0, true, false, true);
		bool allEaten = IsAllFoodEaten();

		if( allEaten )
		{
			StartCoroutine( EndSequence() );
		}
	}

	IEnumerator EndSequence()
	{
		// Both the back button and the final bite start this coroutine, and it waits half a second
		// before loading the menu.
		yield return new WaitForSeconds (0.5f);
		Application.LoadLevel("mainmenu");
	}
	
	public void SearchForSound( string nameOfSound, bool playDelayed, float delay, bool randomize, bool loop, bool useExtraAudio = false ){
		AudioClip[] matchingClips;
		int numbOfAudio = 0;
		
		for(int i = 0; i<soundEfx.Length; i++){	
			if(soundEfx[i].name.Contains(nameOfSound)){	
				numbOfAudio++;
			}
		}
		matchingClips = new AudioClip[numbOfAudio];
		
		int innerCount = 0;
		for(int i = 0; i<soundEfx.Length; i++){	
			if(soundEfx[i].name.Contains(nameOfSound)){	
				matchingClips[innerCount] = soundEfx[i];
				innerCount++;
			}
		}
		
		// If the second source is busy and useExtraAudio is false, the first source is stopped and
		// takes the clip. Otherwise an idle first source takes it, and a busy one passes it to the
		// second source, or to the third when useExtraAudio is true. For example, a bite sound
		// (useExtraAudio true) that arrives while the first source is playing goes to the third
		// source.
		if( sfxAudioTwo.isPlaying && !(useExtraAudio) ){
			sfxAudio.Stop();
		}
		
		
		if( !(sfxAudio.isPlaying) )
		{
			audioFade = 1f;
			sfxAudio.volume = 1.0f;
			
			if( loop )
				sfxAudio.loop = true;
			else
				sfxAudio.loop = false;
			
			// As in MainMenu, Random.Range excludes innerCount, so any match can be picked.
			if(randomize)
			sfxAudio.clip = matchingClips[UnityEngine.Random.Range(0,innerCount)];
			else
			sfxAudio.clip = matchingClips[0];
			
			if(playDelayed){
	    		sfxAudio.PlayDelayed(delay);
			}else{
				sfxAudio.Play();
			}
		}
		else
		{
			if(!useExtraAudio){
				audioTwoFade = 1f;
				sfxAudioTwo.volume = 1.0f;
				
				if( loop )
					sfxAudioTwo.loop = true;
				else
					sfxAudioTwo.loop = false;
				
				if(randomize)
				sfxAudioTwo.clip = matchingClips[UnityEngine.Random.Range(0,innerCount)];
				else
				sfxAudioTwo.clip = matchingClips[0];
				
				if(playDelayed){
	    			sfxAudioTwo.PlayDelayed(delay);
				}else{
					sfxAudioTwo.Play();
				}
			}else{
				audioThreeFade = 1f;
				sfxAudioThree.volume = 1.0f;
				
				if( loop )
					sfxAudioThree.loop = true;
				else
					sfxAudioThree.loop = false;
				
				if(randomize)
				sfxAudioThree.clip = matchingClips[UnityEngine.Random.Range(0,innerCount)];
				else
				sfxAudioThree.clip = matchingClips[0];
				
				if(playDelayed){
	    			sfxAudioThree.PlayDelayed(delay);
				}else{
					sfxAudioThree.Play();
				}
			}
		}
	}
}
