/*
 * Plays its "appear" clip four seconds after start, "press" on touch down and "release" on touch
 * up. After release it waits for that clip to stop, then loads the "mainmenu" level.
 */
using UnityEngine;
using System.Collections;

public class ArrowButton : MonoBehaviour {

	public Touchable btn;
	FlashMovieClip fmc;
	// Use this for initialization
	void Start () {
		fmc = GetComponent<FlashMovieClip>();
		StartCoroutine(DelayedAppear());
		
		btn.OnTouchDown += HandleOnTouchDown;
		btn.OnTouchUp += HandleOnTouchUp;
	}
	
	IEnumerator DelayedAppear () {
		yield return new WaitForSeconds(4f);
		fmc.play("appear");
	}

	void HandleOnTouchUp (Touchable t)
	{
		btn.GetComponent<FlashMovieClip>().play("release");
		StartCoroutine("BackToGame");
	}

	
	void HandleOnTouchDown (Touchable t)
	{
		btn.GetComponent<FlashMovieClip>().play("press");
	}
	
	IEnumerator  BackToGame()
	{
		// Checked once per frame, so the level loads only after the release animation has
		// finished.
		while (btn.GetComponent<FlashMovieClip>().isPlaying)
		{
			yield return null;
		}
		
		Application.LoadLevel ("mainmenu");
	}
	
	
}
