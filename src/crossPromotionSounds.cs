using System.Xml.XPath;
using UnityEngine;

public class crossPromotionSounds : MonoBehaviour 
{
	public AudioSource btnSound1;
	public AudioSource btnSound2;
	
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	/// <summary>
	/// Both sources must be assigned before these handlers run.
	/// </summary>
	private void onPlaySoundBtn1()
	{
		btnSound1.Play();
	}
	
	private void onPlaySoundBtn2()
	{
		btnSound2.Play();
	}
}
