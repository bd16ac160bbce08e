/*
 * Fades the MeshRenderer material alpha of this object on real time and shows or hides a separate
 * border object's renderer along with it. Start sets the instant state from startDisappear, so
 * border must be assigned by then. A fade can bounce between bottomValue and topValue a set number
 * of times: repeatTimes -1 bounces forever, and a positive count is used up one per bounce.
 * Appear, Disappear and the instant methods switch the border, while AppearWithRepeat leaves it as
 * it is.
 */
using UnityEngine;

//This script needs to be attached to a GameObject

public class FadeTransform : MonoBehaviour {
	
	public bool repeating = false;
	
	bool fadeActive = false;
	float startTime;
	float t;
	/// <summary>
	/// -1 means unlimited bounces; a positive value is decremented at each limit reached while
	/// repeating.
	/// </summary>
	public int repeatTimes = -1;
    public GameObject border;
	
	public bool startDisappear = true;
	public float topValue = 0.5f;
	public float fadeTime = 1f;
	
	int currentDirection = 1; //1 = fade in / -1 = fade out
	public float bottomValue = 0; 
	
	public float appearDelay = 0;
	public float disappearDelay = 0;
	
    MeshRenderer mr;
	Color tcolor;

    float lastUpdateTime = 0.0f;
    float realDeltaTime = 0.0f;

	void Start () 
	{
		
		if(startDisappear)
		{
			DisappearInstant();	
		}
		else
		{
			AppearInstant();
		}
	}
	
	void RealDeltaTime()
	{
		if(lastUpdateTime != 0)
		{
			realDeltaTime = (Time.realtimeSinceStartup - lastUpdateTime);
		}
		lastUpdateTime = Time.realtimeSinceStartup;
	}
	
	void Update()
	{
		if(fadeActive && Time.realtimeSinceStartup > startTime)
		{
            RealDeltaTime();
            mr = (MeshRenderer)transform.gameObject.GetComponent("MeshRenderer");
            tcolor = mr.material.color;

            // With topValue 0.5 and fadeTime 1 alpha changes by 0.5 per second, so one sweep takes
            // fadeTime seconds.
            tcolor.a += realDeltaTime / (fadeTime / topValue) * currentDirection;
            if (tcolor.a < bottomValue)
            {
                tcolor.a = bottomValue;
                // Each bounce uses up one repeat; when the count reaches 0 repeating turns off, so
                // the next limit reached ends the fade.
                if (repeating)
                {
                    if (repeatTimes == -1)
                    {
                        repeating = true;
                    }
                    else
                    {
                        repeatTimes = repeatTimes - 1;
                        if (repeatTimes == 0)
                        { repeating = false; }
                    }
                    currentDirection *= -1;
                }
                else
                {
                    fadeActive = false;


                }
            }
            if (tcolor.a > topValue)
            {
                tcolor.a = topValue;
                if (repeating)
                {
                    if (repeatTimes == -1)
                    {
                        repeating = true;
                    }
                    else
                    {
                        repeatTimes = repeatTimes - 1;
                        if (repeatTimes == 0)
                        { repeating = false; }
                    }
                    currentDirection *= -1;
                }
                else
                {
                    fadeActive = false;

                }
            }

            mr.material.color = tcolor;
		}
	}
	
	void Appear () 
	{
        border.renderer.enabled = true;
		currentDirection = 1;
		fadeActive = true;
        lastUpdateTime = 0.0f;
        startTime = Time.realtimeSinceStartup + appearDelay;
	}
	
	/// <summary>
	/// Example with repeatNumber 2: rise to topValue (count 1, reverse), fall to bottomValue (count
	/// 0, repeating off, reverse), rise to topValue again and stop, ending visible.
	/// </summary>
	void AppearWithRepeat (int repeatNumber) 
	{
		repeating = true;
		repeatTimes = repeatNumber;
		currentDirection = 1;
		fadeActive = true;
        lastUpdateTime = 0.0f;
        startTime = Time.realtimeSinceStartup + appearDelay;
	}
	
	public void AppearInstant()
	{
        border.renderer.enabled = true;
        mr = (MeshRenderer)transform.gameObject.GetComponent("MeshRenderer");
        tcolor = mr.material.color;

        // Instant show uses full alpha 1 rather than topValue.
        tcolor.a = 1;
		
        mr.material.color = tcolor;

    }
	
	void Disappear () 
	{
        // The border hides at once while the mesh fades out over fadeTime.
        border.renderer.enabled = false;
		currentDirection = -1;
		fadeActive = true;
        lastUpdateTime = 0.0f;
        startTime = Time.realtimeSinceStartup + disappearDelay;
	}
	public void DisappearInstant()
	{
        border.renderer.enabled = false;
        mr = (MeshRenderer)transform.gameObject.GetComponent("MeshRenderer");
        tcolor = mr.material.color;

        tcolor.a = 0;

        mr.material.color = tcolor;
	}
}
