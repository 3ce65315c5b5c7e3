/*
 * Makes an object draggable only vertically, between topPos.y and topPos.y minus bottomPos.y, and
 * flings it on release with an iTween move. The top comes from the position at Awake, bottomPos
 * from setBottomPos, and reset returns to the top.
 */
using System.Xml.XPath;
using UnityEngine;


public class dragButton : MonoBehaviour
{
	private Vector3 offset;
	private Vector3 topPos;
	private Vector3 bottomPos;
	private float swiped;
	private Vector3 oldPos;
	private float letGoSpeed;
	private Camera cam;
	
	void Awake()
	{
		topPos = transform.position;
	}
	
	void Start()
	{
		GameObject cameraObj = GameObject.Find("CrossPromotionCamera");
		cam = cameraObj.GetComponent("Camera") as Camera;
	}
	
	void  Update ()
    {
		
    }
	
	private void OnMouseDrag()
	{
		
		Vector3 newPos = cam.ScreenToWorldPoint(GetMouseScreenPoint() + offset);
		swiped = 0;
		// Outside the allowed band the move is dropped and the grab offset recomputed, so dragging
		// resumes from the current place.
		if(newPos.y > topPos.y && newPos.y < (topPos.y - bottomPos.y))
		{
			float swipe = newPos.y - this.transform.position.y;
			// Only a step over 40 units between drag calls counts as a swipe; slower drags release
			// with no fling.
			if(swipe > 40 || swipe < -40 )
			{
				swiped = swipe;
			}
			transform.position = newPos;
		}else
		{
			OnMouseDown();
		}
	}
	
	private void OnMouseDown()
	{
		offset = cam.WorldToScreenPoint(transform.position) - GetMouseScreenPoint(); 
	}
	
	void OnMouseUp()
	{
		if(swiped != 0)
		{
			iTween.StopByName("MoveBy");
			// Example: a last step of 50 gives a 350 move; from y 100 with an upper limit of 300
			// it is clamped to 200.
			float newMove = swiped * 7;
			if(newMove > 0)
			{
				if(this.transform.position.y + newMove > topPos.y - bottomPos.y)
				{
					print("BiGgGer!");
					newMove = (topPos.y - bottomPos.y) - this.transform.position.y;
				}
			}else
			{
				if(this.transform.position.y + newMove < topPos.y )
				{
					print("SmallLLer!");
					newMove = (topPos.y) - this.transform.position.y;
				}
			}
			
			iTween.MoveBy(this.gameObject, iTween.Hash("y", newMove, "time", .5f, "easetype", "easeOutSine"));
		}
	}
	
	Vector3 GetMouseScreenPoint()
    {
		// Keeps the object's own screen x and depth and takes only the mouse y, so dragging never
		// moves it sideways.
		Vector3 mousePoint = cam.WorldToScreenPoint(transform.position);
		Vector3 scrMousePoint = Input.mousePosition;
		scrMousePoint.z = mousePoint.z;
		scrMousePoint.x = mousePoint.x;
		return scrMousePoint;
    }
	
	public void setBottomPos(Vector3 _bottomPos)
	{
		bottomPos = _bottomPos;
	}
	public void reset()
	{
		this.transform.position = topPos;
	}
}
