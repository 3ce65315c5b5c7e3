using UnityEngine;

/// <summary>
/// The kill dialog: shows the config's kill text; a tap on it hides it and lets the game go on.
/// </summary>
public class killMenu : MonoBehaviour
{
	public TextMesh killText;

	public void openKillDialog(string text)
	{
		killText.text = text;
		gameObject.SetActive(true);
		print("Kill dialog: " + text);
	}

	void OnMouseUp()
	{
		gameObject.SetActive(false);
		CrossPromotionController.Instance.gameObject.SendMessage("onKillDialogClose");
	}
}
