using UnityEngine;

/// <summary>
/// The parental gate: once requested, holding its button for three seconds grants the unlock.
/// </summary>
public class unlockScreen : MonoBehaviour
{
	public float holdSeconds = 3f;
	private bool requested;
	private float pressedTime = -1f;

	public void requestUnlock()
	{
		requested = true;
	}

	void OnMouseDown()
	{
		pressedTime = Time.time;
	}

	void OnMouseDrag()
	{
		if (pressedTime < 0 || Time.time - pressedTime < holdSeconds)
			return;

		pressedTime = -1f;

		// The gate grants only while it is open.
		CrossPromotionController.eCurrentPage page = CrossPromotionController.Instance.currentPage;
		if (!requested || (page != CrossPromotionController.eCurrentPage.unlockParents && page != CrossPromotionController.eCurrentPage.unlockMoreApps))
			return;

		requested = false;
		CrossPromotionController.Instance.gameObject.SendMessage("onRequestedUnlockGranted");
	}

	void OnMouseUp()
	{
		pressedTime = -1f;
	}
}
