/*
 * Slides this object sideways in local x while a steer value is set, and eases its z roll back
 * toward zero while steer is zero. RightButtonDown and LeftButtonDown store the button's value
 * with opposite signs, and Update applies it every frame.
 */
using UnityEngine;

public class HeroFlyingScript : MonoBehaviour {

	private bool istilt;
	private bool isButtonPressed;
	private float steer ;
	private bool isControl;
	private bool isRight;
	private float curZVal;

	public float steerVal;
	public float turnFactor;

	// Use this for initialization
	void Start () 
	{
		steer = 0;
		curZVal = 0;
		istilt = false;
		
	}

	public void RightButtonDown(float val)
	{
		steer = val;
	}

	public void LeftButtonDown(float val)
	{
		steer = -val;
	}
	// Update is called once per frame
	void Update () 
	{
		// With no steer, curZVal moves toward 0 at 20 degrees per second; for example, 15 drops by
		// about 0.33 per frame at 60 fps. Values within 0.1 of zero snap to 0 first, so a step
		// cannot overshoot past zero and flip the sign.
		if (steer == 0) 

		{
			isButtonPressed = false;
			if ((curZVal < 0.1f)	 && (curZVal > 0)) 
			{
				curZVal = 0;
			}
			if ((curZVal > -0.1f)	 && (curZVal < 0)) 
			{
				curZVal = 0;
			}
			
			if (curZVal > 0) 
			{
				curZVal -= Time.deltaTime * 20;
			} else if (curZVal < 0) 
			{
				curZVal += Time.deltaTime * 20;
			}
				
			transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, curZVal);
		}

		if (steer != 0) 
		{
			isButtonPressed = true;
		}
		
		if (isButtonPressed) 
		{
			// Sideways speed is steer times turnFactor in units per second: steer 1 with
			// turnFactor 5 moves 5 units per second at any frame rate.
			transform.localPosition = new Vector3 (transform.localPosition.x + Time.deltaTime * steer * turnFactor, transform.localPosition.y, transform.localPosition.z);
		}

   	}

	public void SetSpeed(float speedVal)
	{

	}

	public void SetTilt()
	{
		istilt = true;
	}
}
