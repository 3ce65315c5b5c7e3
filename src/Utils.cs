using UnityEngine;

/// <summary>
/// Mouse input in the editor, touch input elsewhere, behind one interface.
/// </summary>
public class Utils : MonoBehaviour {
	
	static bool REMOTETESTING = false;
	
	public class UtilTouch
	{
		public Touch myTouch;
		public int fingerId;
	
		public bool GetUp()
		{
			bool foundTouch = false;
			
			// In the editor the mouse stands in for a single touch.
			if(Utils.REMOTETESTING == false && Application.isEditor)
			{
				return Input.GetMouseButtonUp(0);
			}else{
				foreach(Touch at in Input.touches)
				{
					if(at.fingerId == fingerId)
					{
						myTouch = at;
						foundTouch = true;
						break;
					}
				}
	
				// A finger no longer listed counts as lifted.
				if(foundTouch == false)
				{
					return true;
				}else{
					return myTouch.phase == TouchPhase.Ended;
				}
			}
		}
		
		public Vector2 GetPoint()
		{
			
			if(Utils.REMOTETESTING == false && Application.isEditor)
			{
				return Input.mousePosition;			
			}else{
				
				foreach(Touch at in Input.touches)
				{
					if(at.fingerId == fingerId)
					{
						myTouch = at;
						break;
					}
				}
				
				// If the finger is gone, the last known position is returned.
				return myTouch.position;
			}
		}
	}
	
	/// <summary>
	/// Editor mouse input reuses this one instance for every press.
	/// </summary>
	static UtilTouch mouseTouch = new UtilTouch();
	
	void Start () {
		
	}
	
	void Update () {
	
	}
	
	public static int GetNumInputPoints()
	{
		if(Utils.REMOTETESTING == false && Application.isEditor)
		{
			// Only a press frame counts, so mouse drags rely on TouchManager tracking the touch.
			return (Input.GetMouseButtonDown(0)) ? 1 : 0;
		}else
		{
			return Input.touches.Length;
		}
			
	}
	
	public static Vector2 GetInputPoint(int id)
	{
		if(Utils.REMOTETESTING == false && Application.isEditor)
		{
			return Input.mousePosition;
		}else
		{
			return Input.touches[id].position;
		}
	}
	
	public static bool GetInputPointDown(int id)
	{
		if(Utils.REMOTETESTING == false && Application.isEditor)
		{
			return Input.GetMouseButtonDown(0);
		}else
		{
			return Input.touches[id].phase == TouchPhase.Began;
		}
	}
	
	public static UtilTouch GetTouch(int id)
	{		
		if(Utils.REMOTETESTING == false && Application.isEditor)
		{
			return mouseTouch;
		}else
		{
			UtilTouch ut = new UtilTouch();
			ut.myTouch = Input.touches[id];
			ut.fingerId = Input.touches[id].fingerId;
			return ut;
		}
	}
	
	
	public static bool GetInputPointUp(int id)
	{
		if(Utils.REMOTETESTING == false && Application.isEditor)
		{
			return Input.GetMouseButtonUp(0);
		}else
		{			
			if(Input.touches.Length == 0)
			{
				return true;
			}
			
			return Input.touches[id].phase == TouchPhase.Ended;
		}
	}
	
	//This is a tiny little function to get a more natural distribution of random numbers
	//More or less it just averages the results by adding them together and dividing by the num of numbers
	//the higher the _degree of randomness is, the more the results will be closer to the middle of the range
	public static float niceRanRange(float _min, float _max, int _degree)
	{
		float sum = 0;
		
		for(int i = 0; i < _degree; i++)
		{
			sum += UnityEngine.Random.Range(_min, _max);
		}
		
		// Example: averaging two draws in 0..10 makes 5 likelier than 0 or 10; _degree 0 divides
		// by zero.
		return sum/_degree;
	}
}
