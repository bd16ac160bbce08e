/*
 * Fades the alpha of a GUITexture's color between bottomValue and topValue on real time,
 * independent of Time.timeScale. Awake first applies an instant hidden or half-alpha state, then
 * may arm an Appear or Disappear fade; with the default settings the texture starts hidden and no
 * fade is armed. Update fetches the GUITexture again on every active frame, steps its alpha and
 * clamps it, ping-ponging between the limits when repeating is set.
 */
using UnityEngine;

//This script needs to be attached to a GameObject

public class FadeGUITexture : MonoBehaviour {
	
	bool fadeActive = false;
	float startTime;
	float t;
	
	public bool startDisappearInstant = true;
    public bool startAppearInstant;
	
	public bool startDisappear = false;
	public bool startAppear = false;
    public float topValue = 0.5f;
	public float fadeTime = 1f;
	
	public bool repeating = false;
	int currentDirection = 1; //1 = fade in / -1 = fade out
	public float bottomValue = 0; 
	
	public float appearDelay = 0;
	public float disappearDelay = 0;
	
	GUITexture tC;
    Color tcolor;

    float lastUpdateTime = 0.0f;
    float realDeltaTime = 0.0f;
	
	void Awake () 
	{
		if(startDisappearInstant)
		{
			DisappearInstant();
		}
        else if (startAppearInstant)
        {
            AppearInstant();
        }
		if(startDisappear)
		{
			Disappear();
		}
        else if (startAppear)
        {
            Appear();
        }
	}

    void RealDeltaTime()
    {
        if (lastUpdateTime != 0)
        {
            realDeltaTime = (Time.realtimeSinceStartup - lastUpdateTime);
        }
        lastUpdateTime = Time.realtimeSinceStartup;
    }

    void Update()
    {

        // Runs only while a fade is armed and its delay has elapsed.
        if (fadeActive && Time.realtimeSinceStartup > startTime)
        {
            RealDeltaTime();
            tC = (GUITexture)transform.gameObject.GetComponent("GUITexture");
            tcolor = tC.color;

            // Same rate rule as the other fades: topValue 0.5 and fadeTime 1 give 0.5 alpha per
            // second, so 0 reaches 0.5 in one second.
            tcolor.a += realDeltaTime / (fadeTime / topValue) * currentDirection;
            // At a limit alpha is clamped; repeating flips direction, otherwise the fade stops.
            if(tcolor.a < bottomValue)
            {
                tcolor.a = bottomValue;
                if (repeating)
                {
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
                    currentDirection *= -1;
                }
                else
                {
                    fadeActive = false;
                }
            }

            tC.color = tcolor;
        }
    }
	
	void Appear () 
	{
		currentDirection = 1;
		fadeActive = true;
        // Clearing lastUpdateTime keeps the first stepped frame from measuring time since an
        // earlier fade.
        lastUpdateTime = 0.0f;
        startTime = Time.realtimeSinceStartup + appearDelay;
	}
	
	void AppearInstant()
	{
        tC = (GUITexture)transform.gameObject.GetComponent("GUITexture");
        tcolor = tC.color;

        tcolor.a = 0.5f;

        tC.color = tcolor;
    }
	
	void Disappear () 
	{
		currentDirection = -1;
		fadeActive = true;
        lastUpdateTime = 0.0f;
        startTime = Time.realtimeSinceStartup + disappearDelay;
	}
	void DisappearInstant()
	{
        tC = (GUITexture)transform.gameObject.GetComponent("GUITexture");
        tcolor = tC.color;

        tcolor.a = 0;

        tC.color = tcolor;
	}
}
