/*
 * A damped spring. Each updateIt adds any force, pulls velocity toward the resting value by
 * springConstant times the gap, scales the velocity by friction, moves the value, and clamps it
 * when limits are set.
 */
using UnityEngine;

public class SpringValue{

	float curValue;
	float restingValue;
	float friction;
	float springConstant;
	float minValue;
	float maxValue;
	float velocity;
	bool hasLimits;
	
	public SpringValue(float _curVal, float _vel, float _restVal, float _friction, float _springConstant) 
	{
	    curValue = _curVal;
	    restingValue = _restVal;
	    friction = _friction;
	    springConstant = _springConstant;
	    velocity = _vel;
	}
	
	public void setLimits(float _min, float _max)
	{
		hasLimits = true;
		
		minValue = _min;
		maxValue = _max;
	}
	
	public void addForce(float _force)
	{		
		velocity += _force;
	}
	
	public float updateIt(float _force = 0) 
	{	
		velocity += _force;
		
		// With value 1, rest 0, constant 0.009, velocity 0 and friction 0.95, the velocity becomes
		// -0.009, then -0.00855, and the value becomes 0.99145.
		velocity += (restingValue - curValue) * springConstant;	
		velocity *= friction;
		curValue += velocity;
		
		if(hasLimits)
		{
			curValue = Mathf.Min(curValue, maxValue);
			curValue = Mathf.Max(curValue, minValue);
		}
		
		return curValue;
	}
}
