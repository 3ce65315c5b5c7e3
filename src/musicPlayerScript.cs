/*
 * Plays music and ambience across scene loads. Awake adds a looping ambience source and a music
 * source, keeps this object alive through level loads, and starts musicMixer. The mixer loops
 * forever, switching clips from the static flags musicAorb and musicCord: intro, or peek with
 * ambience, then C once when musicCord turns on, and D when it turns off again. Clip changes reset
 * the static fade counters, and Update ramps the volume from them.
 */
using UnityEngine;
using System.Collections;

public class musicPlayerScript : MonoBehaviour {
	
	public AudioClip musicIntro;
	public AudioClip musicPeek;
	public AudioClip musicC;
	public AudioClip musicD;
	public AudioClip ambience;
	
	AudioSource ambienceAudio;
	AudioSource musicAudio;
	
	/// <summary>
	/// Static so other scripts can switch the music; the mixer checks them every frame.
	/// </summary>
	public static bool musicCord = false;
	public static bool musicAorb = true;
	
	/// <summary>
	/// Fade progress from 0 to 1; setting it to 0 starts a 0.2-second ramp in Update.
	/// </summary>
	public static float musicFadeDown = 1;
	public static float musicFadeUp = 1;
	
	void Awake(){
		print("MusicPlayerPrefab awakened!!");
		ambienceAudio = gameObject.AddComponent<AudioSource>();
		ambienceAudio.clip = ambience;
		ambienceAudio.volume = 0.2f;
		ambienceAudio.loop = true;
		
		if(musicAudio == null) {
			musicAudio = gameObject.AddComponent<AudioSource>();
			musicAudio.volume = 0.2f;
			musicAudio.loop = true;
			musicAudio.playOnAwake = true;
			
			GameObject.DontDestroyOnLoad(this);
			StartCoroutine(musicMixer());
		}
	}
	// Use this for initialization
	void Start () {
		
	}
	
	IEnumerator musicMixer(){
		

		bool loadedIntro = false;
		bool loadedPeek = false;
		bool loadedC = false;
		
		while(true){
			
			
		
			// The loaded flags stop each branch from restarting every frame. Intro and peek clear
			// each other's flag, so toggling musicAorb switches back and forth.
			if(musicAorb && !loadedIntro && !(musicAudio.clip == musicIntro))
			{
				musicFadeDown = 0;
				
				
				// The wait matches the 0.2-second fade-out, so the clip changes once the volume
				// has reached zero.
				yield return new WaitForSeconds(0.2f);
				musicAudio.clip = musicIntro;
				musicAudio.loop = true;
				musicAudio.Play();
				musicFadeUp = 0;
				loadedPeek = false;
				loadedIntro = true;
				
			}
			
			
			if(!musicAorb && !loadedPeek)
			{
				ambienceAudio.Play();
				musicFadeDown = 0;
				yield return new WaitForSeconds(0.2f);
				musicAudio.clip = musicPeek;
				musicAudio.loop = true;
				musicAudio.Play();
				musicFadeUp = 0;
				loadedIntro = false;
				loadedPeek = true;
			}
			
			
			
			if(musicCord && !loadedC)
			{
				
				
				Debug.Log("playingmusicC");
				musicAudio.clip = musicC;
				musicAudio.Play();
				// C plays once without looping and without a fade-out before the switch.
				musicAudio.loop = false;
				musicFadeUp = 0;
				yield return new WaitForSeconds(0.2f);
				
				ambienceAudio.Stop();
					
				loadedC = true;
			}
			
			// D follows only after C has played and musicCord has turned off.
			if(!musicCord && loadedC)
			{
				
				Debug.Log("playingmusicD");
				musicFadeDown = 0;
				yield return new WaitForSeconds(0.2f);
				musicAudio.clip = musicD;
				musicAudio.loop = true;
				musicAudio.Play();
				musicFadeUp = 0;
				loadedC = false;
			}
			
			yield return 0;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		if(musicFadeUp < 1)
		{
			// At 60 fps each frame adds about 0.083, so the ramp finishes in about 12 frames.
			musicFadeUp += (Time.deltaTime/0.2f);
			// Fade-in peaks at 0.79, where the fade-out starts.
			musicAudio.volume = Mathf.Lerp(0,0.79f,musicFadeUp);
			
			if(!musicAudio.isPlaying)
				musicAudio.Play();
				
		}
		
		if(musicFadeDown < 1)
		{
			// Runs after the fade-in, so when both are active this volume wins for the frame.
			musicFadeDown += (Time.deltaTime/0.2f);
			musicAudio.volume = Mathf.Lerp(0.79f,0,musicFadeDown);
		}
		
		// Forces silence every frame while cross-promotion is sleeping, overriding both fades.
		if(CrossPromotionController.Instance != null && CrossPromotionController.Instance.IsSleeping)
		{
			musicAudio.volume =0;
		}
	}
}
