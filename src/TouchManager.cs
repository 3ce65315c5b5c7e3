/*
 * Turns mouse or touch input into touch sessions on Touchable objects. While active, each new
 * press casts a camera ray. Every Touchable hit gets a new or reused TouchData and then OnPressed
 * or OnUpdated; with ignoreObjectsBehind only the nearest hit counts. Touches whose input point is
 * up get OnReleased and have their TouchData cleared. The remaining touches get fresh positions
 * each frame.
 */
using UnityEngine;
using System.Collections.Generic;

using utils.extensionmethods;

public class TouchManager : MonoBehaviour {
	
	[SerializeField]
	bool ignoreObjectsBehind;
	
	[SerializeField]
	Camera _overrideMainCamera;
	
	[SerializeField]
	bool _isActive = true;
	public bool IsActive{
		get{
			return _isActive;
		}
		set{
			_isActive = value;
		}
	}

	List<TouchData> _touches = new List<TouchData>();

	void Update () {
		if(IsActive)
			CheckTouchInput();
	}

	void CheckTouchInput () {
		int pts = Utils.GetNumInputPoints();
		for(int i = 0;i < pts ;i++){

			Utils.UtilTouch ut = Utils.GetTouch(i);

			if(Utils.GetInputPointDown(i)){
				
				Vector2 pos = Utils.GetInputPoint(i);
				
				Ray ray = (_overrideMainCamera == null)?Camera.mainCamera.ScreenPointToRay(pos):_overrideMainCamera.ScreenPointToRay(pos);
				
				RaycastHit[] hits = Physics.RaycastAll(ray);

				if(ignoreObjectsBehind)
				{
					// Sorted nearest first, then cut down to that one hit.
					hits = hits.OrderByDistance();
					if(hits.Length > 0)
						hits = new RaycastHit[]{hits[0]};
				}

				foreach(RaycastHit hit in hits){
					Touchable touchable = hit.collider.gameObject.GetComponent<Touchable>();

					if(touchable != null){
						TouchData touch;
						bool firstTime = false;
						if(touchable.TouchData == null)
						{
							touch = new TouchData();
							firstTime = true;

							touchable.TouchData = touch;
							touch.Touchable = touchable;
						}
						else{
							touch = touchable.TouchData;
						}

						touch.Id = ut.fingerId;

						touch.UtilTouch = ut;

						Vector3 sp = ToScreenCoord(ut.GetPoint());

						// Uses the touchable's own z, so moving it to ScreenPos keeps its depth.
						touch.ScreenPos = new Vector3(sp.x,sp.y, touchable.transform.position.z);

						if(!firstTime)
						{
							touchable.OnUpdated(touch);
						}else{
							touchable.OnPressed(touch);
							// A touchable hit again is already listed, so only a new press is added.
							_touches.Add(touch);
						}

					}
				}
			}
		}

		for(int i = 0;i < _touches.Count ;i++){

			if(_touches[i].UtilTouch.GetUp()){
				EndTouch(_touches[i]);
				_touches.Remove(_touches[i]);
				// Steps back so the element that shifted into the removed slot is not skipped.
				i--;
			}
		}
		
		
		LoopExistingTouches();
	}

	void EndTouch(TouchData td){
		td.Touchable.OnReleased(td);
		// Clearing the touchable's TouchData makes its next hit count as a new press.
		td.Touchable.TouchData = null;
	}

	void LoopExistingTouches(){
		for(int i = 0;i < _touches.Count ;i++){
			var tp = _touches[i].UtilTouch.GetPoint();
			var sp = ToScreenCoord(tp);

			_touches[i].ScreenPos = new Vector3(sp.x,sp.y,_touches[i].Touchable.transform.position.z);

		}
	}

	Vector3 ToScreenCoord(Vector2 vector)
	{
		// The plane through (x, y, 0) with normal (0, 0, -1) is world z = 0, so this returns where
		// the camera ray through the screen point meets that plane.
		Plane scrnPlane = new Plane(new Vector3(0,0,-1), vector);
		Ray ray  = (_overrideMainCamera==null)?Camera.mainCamera.ScreenPointToRay(vector):_overrideMainCamera.ScreenPointToRay(vector);
		float dist;
		scrnPlane.Raycast(ray,out dist);

		Vector3 pnt = ray.origin + ray.direction * dist;

		return pnt;
	}
}

public class TouchData{
	public int Id{
		get;
		set;
	}

	public Utils.UtilTouch UtilTouch{
		get;
		set;
	}

	public Vector3 ScreenPos{
		get;
		set;
	}

	public Touchable Touchable{
		get;
		set;
	}
}
