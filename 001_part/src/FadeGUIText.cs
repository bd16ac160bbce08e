/*
 * Fades a GUIText's material alpha with the same real-time stepping as the other fade scripts, but
 * without touching colliders. Start looks up the GUIText first, since every alpha method reads its
 * material, then shows the text at alpha 1 or hides it at 0 according to startDisappear. Appear
 * and Disappear arm a delayed fade that Update advances and clamps between bottomValue and
 * topValue.
 */
using UnityEngine;

//This script needs to be attached to a GameObject

public class FadeGUIText : MonoBehaviour {
	
	public bool repeating = false;
	
	bool fadeActive = false;
	float startTime;
	float t;
	
	public bool startDisappear = true;
	public float topValue = 1f;
	public float fadeTime = 1f;
	
	int currentDirection = 1; //1 = fade in / -1 = fade out
	public float bottomValue = 0; 
	
	public float appearDelay = 0;
	public float disappearDelay = 0;
	
	Color tcolor;
    Font font;
    GUIText text;
    Material mat;

    float lastUpdateTime = 0.0f;
    float realDeltaTime = 0.0f;
	
	void Start () 
	{
        // If no GUIText is attached the lookup yields null and the next line throws.
        text = (GUIText)transform.gameObject.GetComponent("GUIText");
        font = text.font;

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
        if (lastUpdateTime != 0)
        {
            realDeltaTime = (Time.realtimeSinceStartup - lastUpdateTime);
        }
        lastUpdateTime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        // startTime carries the delay, so the fade waits until real time passes it.
        if (fadeActive && Time.realtimeSinceStartup > startTime)
        {
            RealDeltaTime();
            mat = text.material;
            tcolor = mat.color;

            // With topValue 1 and fadeTime 1 alpha moves 1 per second, so going from 0 to 1 takes
            // one second.
            tcolor.a += realDeltaTime / (fadeTime / topValue) * currentDirection;

            // Reaching either limit clamps alpha; repeating reverses direction, otherwise the fade
            // stops.
            if (tcolor.a < bottomValue)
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
            // Alpha is written to this text's own material, so other texts with the font keep theirs.
            mat.color = tcolor;
        }
    }
	
	void Appear () 
	{
		currentDirection = 1;
		fadeActive = true;
        // Resetting lastUpdateTime makes the first stepped frame record a timestamp instead of
        // measuring from an earlier fade.
        lastUpdateTime = 0.0f;
        startTime = Time.realtimeSinceStartup + appearDelay;
	}
	
	void AppearInstant()
	{
        mat = text.material;
        tcolor = mat.color;

        // Sets alpha straight to 1, which matches the default topValue.
        tcolor.a = 1;

        mat.color = tcolor;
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
        mat = text.material;
        tcolor = mat.color;

        tcolor.a = 0;

        mat.color = tcolor;
	}
}
