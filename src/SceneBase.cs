/*
 * On Awake, hides and deactivates an object named "mc_mcFieldguide" if one exists; StartScene and
 * TearDownScene are empty hooks for subclasses.
 */
using UnityEngine;

public class SceneBase : MonoBehaviour {

	protected void Awake(){
		GameObject foIs =  GameObject.Find("mc_mcFieldguide");
		if(foIs != null){
			foIs.GetComponent<FlashMovieClip>().visible = false;
			foIs.SetActive(false);
		}
	}

	public virtual void StartScene(){

	}

	public virtual void TearDownScene(){

	}

}
