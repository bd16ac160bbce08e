/*
 * Fades the alpha of this object's renderer material between bottomValue and topValue on real
 * time, so a fade still runs when Time.timeScale is zero. Appear and Disappear arm a fade that
 * Update steps each frame once its delay has passed, while AppearInstant and DisappearInstant set
 * alpha at once. Every entry point also switches the collider, so it is on only while the object
 * is set to show. Awake applies the instant state first and may then arm an animated fade starting
 * from it.
 */
using UnityEngine;

//This script needs to be attached to a GameObject

public class FadeGUIObject : MonoBehaviour {
	
	bool fadeActive = false;
	float startTime;
	float t;
	
	public bool startDisappearInstant = true;
    public bool startAppearInstant;
	
	public bool startDisappear = false;
    public bool startAppear;
	public float topValue = 0.5f;
	public float fadeTime = 1f;
	
	public bool repeating = false;
	int currentDirection = 1; //1 = fade in / -1 = fade out
	public float bottomValue = 0; 
	
	public float appearDelay = 0;
	public float disappearDelay = 0;

    Material mat;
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
        // A zero lastUpdateTime, as set by Appear and Disappear, means only the timestamp is taken
        // and realDeltaTime keeps its last value.
        if (lastUpdateTime != 0)
        {
            realDeltaTime = (Time.realtimeSinceStartup - lastUpdateTime);
        }
        lastUpdateTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        // Nothing moves until real time passes startTime, which holds the chosen delay.
        if (fadeActive && Time.realtimeSinceStartup > startTime)
        {
            RealDeltaTime();
            mat = renderer.material;
            tcolor = mat.color;

            // Each step is realDeltaTime * topValue / fadeTime, so a full sweep from 0 to topValue
            // takes fadeTime seconds: topValue 0.5 and fadeTime 1 give 0.5 alpha per second.
            tcolor.a += realDeltaTime / (fadeTime / topValue) * currentDirection;
            // Both limits clamp alpha; with repeating the direction flips for a ping-pong,
            // otherwise the fade ends there.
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

            mat.color = tcolor;
        }
    }
	
	void Appear () 
	{
        gameObject.collider.enabled = true;
		currentDirection = 1;
		fadeActive = true;
        lastUpdateTime = 0.0f;
        startTime = Time.realtimeSinceStartup + appearDelay;
	}
    void AppearInstant()
    {
        gameObject.collider.enabled = true;
        mat = gameObject.renderer.material;
        tcolor = mat.color;

        tcolor.a = 0.5f;


        mat.color = tcolor;
    }
	void Disappear () 
	{
        // The collider turns off immediately, not after the fade finishes.
        gameObject.collider.enabled = false;
		currentDirection = -1;
		fadeActive = true;
		lastUpdateTime = 0.0f;
		startTime = Time.realtimeSinceStartup + disappearDelay;
	}
	void DisappearInstant()
	{
        gameObject.collider.enabled = false;
        mat = gameObject.renderer.material;
        tcolor = mat.color;

        tcolor.a = 0;

        

        mat.color = tcolor;
	}
}
