using UnityEngine;

/// <summary>
/// A button of the cross promotion: a tap sends its message to the controller's object, with the
/// button sound (the second sound for the buttons that close).
/// </summary>
public class closeButton : MonoBehaviour
{
	public string message;
	public bool closes;
	private bool forced;
	private FlashMovieClip look;

	void Awake()
	{
		look = GetComponent<FlashMovieClip>();
	}

	void OnMouseDown()
	{
		look.gotoAndStop("down");
	}

	void OnMouseUp()
	{
		if (!forced)
			look.gotoAndStop("up");

		GameObject controller = CrossPromotionController.Instance.gameObject;
		controller.SendMessage(closes ? "onPlaySoundBtn2" : "onPlaySoundBtn1");
		controller.SendMessage(message);
	}

	/// <summary>
	/// Holds the button in its highlighted look, or lets it go.
	/// </summary>
	public void force(bool on)
	{
		forced = on;
		look.gotoAndStop(on ? "down" : "up");
	}
}
