using UnityEngine;

public class AudienceIdle : MonoBehaviour {

	// Use this for initialization
	
	FlashMovieClip fmc;
	
	void Start () {
	
		fmc = GetComponent<FlashMovieClip>();

	}
	
	// Update is called once per frame
	void Update () {
	
		// About a 0.3% chance per frame to replay an idle clip that has stopped.
		if(!fmc.isPlaying && Random.Range(0, 1000) < 3)
		{
			fmc.play(0);
		}
	
	}
}
