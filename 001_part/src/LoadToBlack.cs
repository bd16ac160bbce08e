/*
 * Persistent controller that loads scenes asynchronously under a saved platform prefix, plays
 * looping music and one-shot sounds according to saved settings, and keeps window and fullscreen
 * resolution in step with the player's toggles. Awake keeps both this object and the OneShot
 * object across scene loads; Start caches the OneShot audio source and reads the Music setting,
 * and Update then restarts the music whenever it has stopped. Outside the editor it mutes the
 * music while another window has focus. On quit it starts loading a scene named Quit unless
 * already there, in which case it calls Application.Quit.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;

public class LoadToBlack : MonoBehaviour 
{
    [DllImport("user32.dll")]
    private static extern System.IntPtr GetForegroundWindow();

    [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
    public static extern System.IntPtr GetActiveWindow();
    
	string platform = "";
	public float fadeOutTime = 0.5f;
    public float fadeInTime = 0.5f;
    float currentFade = 0.0f;

    GUITexture guiElement;
	
	public AudioClip music;
    public AudioClip[] tracks;
    public Texture2D[] leftPanel;
    public Texture2D[] rightPanel;
    public AudioSource audio2;
    public bool initialized = false;
    public bool isFullscreen = false;
    public bool tempMute = false;
    public bool setBySettings = false;

    public Resolution desktop;

    string currentScene = "";

    public bool musicOn = false;

    public AudioClip[] oneShots;


    /// <summary>
    /// Window heights indexed by the saved Res setting; valid ids are 0 to 7.
    /// </summary>
    static int[] heights = { 512, 600, 640, 720, 800, 864, 960, 1024 };

    void FixedUpdate ()
    {
        if (!Application.isEditor)
        {
            // Compares the Win32 foreground window with this thread's active window; a mismatch
            // means another application has focus, so the music source is muted.
            if (GetForegroundWindow() != GetActiveWindow())
            {
                audio.mute = true;
            }
            else if (GetActiveWindow() == GetForegroundWindow())
            {
                audio.mute = false;
            }
        }
	}

    public void SetFullScreen()
    {
        
        
        // Records fullscreen as the saved mode, then switches to the size held in desktop.
        PlayerPrefs.SetInt("useFullScreen", 1);
        
        
        
        //Need to use set res for proper aspect ratio images
        //because windows resolutions don't cut it anymore
        Screen.SetResolution(desktop.width, desktop.height, true);
    }


    //our window is 4:3 ratio to support older CRTs
    public void SetWindowRes(int res_id)
    {
        // -1 means reuse the Res index saved in PlayerPrefs.
        if (res_id == -1)
        {
            res_id = PlayerPrefs.GetInt("Res");
        }

        print("ltb.SetWindowRes(" + res_id + ")");
        // Width is floor(height * 0.75): id 3 gives a 540 x 720 window.
        Screen.SetResolution(Mathf.FloorToInt(heights[res_id] * .75f), heights[res_id], false);


        PlayerPrefs.SetInt("useFullScreen", 0);
    }

    /// <summary>
    /// Updates video settings and keeps the music playing when enabled
    /// </summary>
    void Update ()
    {
        if (initialized)
        {
            // When setBySettings is set, one frame of detection is skipped and the flag cleared,
            // so a mode switch just made through settings is not handled here as a player toggle.
            if (!setBySettings)
            {
                // Catches a fullscreen toggle made outside settings, applies the matching
                // resolution and updates isFullscreen so each toggle is handled once.
                if (Screen.fullScreen && !isFullscreen)
                {
                    SetFullScreen();
                    isFullscreen = true;
                }
                //alt enter screen detect re-window
                else if (!Screen.fullScreen && isFullscreen)
                {
                    SetWindowRes(-1);
                    isFullscreen = false;
                }
            }
            else
                setBySettings = false;
        }

        if (musicOn)
        {
            if(music != null)
            {
                // Restarts the looping track whenever the source is not playing, including after
                // Restart has stopped it.
                if (!audio.isPlaying)
                {
                    audio.clip = music;
                    audio.loop = true;
                    audio.Play();
                }
            }
        }
        // timeScale is forced back to 1 on every frame.
        Time.timeScale = 1.0f;
    }

	public void OnApplicationQuit()
	{
        //loads the quit so that you can set your level wide audio options to 0
        if (currentScene != "Quit")
        {
            // LoadScene has to run as a coroutine because it yields on the async load.
            StartCoroutine(LoadScene("Quit"));
        }
        else
        {
            Application.Quit();
        }
	}
	
	public IEnumerator LoadScene(string sceneName)
	{
        print("LoadScene("+sceneName+"); called\nFading in");
        print("Fading in completed");
        
        if (string.IsNullOrEmpty(platform))
            GetPlatform();
            

		string newLevel = sceneName;
		// Each platform tag is removed by dropping a fixed number of leading characters: "pc_Menu"
		// becomes "Menu".
		if (newLevel.ToLower().Contains("pc"))
		{
			newLevel = newLevel.Substring(3);
		}
		if (newLevel.ToLower().Contains("iphone"))
		{
			newLevel = newLevel.Substring(10);
		}
		if (newLevel.ToLower().Contains("ipad"))
		{
			newLevel = newLevel.Substring(5);
		}
        print("starting async load");
		// The scene actually loaded is the saved Platform prefix joined to the stripped name, so
		// prefix "PC" and "Menu" load "PCMenu".
		AsyncOperation async = Application.LoadLevelAsync(platform + newLevel);
        yield return async;
        // currentScene keeps the unprefixed name, which OnApplicationQuit compares with "Quit".
        currentScene = newLevel;
        print("async load finished\nstarting fade out");
        print("fade out completed");
        
        Time.timeScale = 1.0f;

    }
	
	IEnumerator FadeOut()
	{
        Color guiColor = guiElement.color;
        float time = 0.0f;
        float a = 0.0f;
        while (time < fadeOutTime)
        {
            time += Time.deltaTime;
            a = Mathf.InverseLerp(0.0f, fadeOutTime, time);
            guiElement.color = new Color(guiColor.r, guiColor.g, guiColor.b, a);

            yield return 1;
        }
	
	
	

        Time.timeScale = 1.0f;
    }
	
	IEnumerator FadeIn()
	{
		
        
        Color guiColor = guiElement.color;
        float time = 0.0f;
        float a = 0.0f;
        while (time < fadeInTime)
        {
            time += Time.deltaTime;
            a = Mathf.InverseLerp(fadeInTime, 0.0f, time);
            guiElement.color = new Color(guiColor.r, guiColor.g, guiColor.b, a);

            yield return 1;
        }
		
		
        Time.timeScale = 1.0f;
    }
	
	
	public void GetPlatform()
	{
        platform = PlayerPrefs.GetString("Platform",string.Empty);
	}
	
	public void PlayOneShot(AudioClip snd)
	{
        // Sound must be saved as exactly 1 for anything to play; SoundVol sets the one-shot volume
        // on each call.
        bool snd_on = PlayerPrefs.GetInt("Sound") == 1;

        if (snd_on)
        {
            float snd_vol = PlayerPrefs.GetFloat("SoundVol");
            // Looks up OneShot again if no source is cached.
            if (audio2 == null)
                audio2 = GameObject.Find("OneShot").audio;

            audio2.volume = snd_vol;
            audio2.PlayOneShot(snd);

        }
    }

	public void Start()
	{
        // Caches the OneShot audio source that PlayOneShot plays through.
        audio2 = GameObject.Find("OneShot").audio;
        musicOn = PlayerPrefs.GetInt("Music") == 1;
        name = "LoadToBlack";
		currentFade = fadeInTime;
		guiElement = GetComponent<GUITexture>();
        Time.timeScale = 1.0f;
    }
	
	public void Restart()
	{
        if (audio.isPlaying)
        {
            audio.Stop();
        }
        // Rereads Music so Update restarts the stopped track on the next frame only if music is
        // still enabled.
        musicOn = PlayerPrefs.GetInt("Music") == 1;
        name = "LoadToBlack";
        currentFade = fadeInTime;
        guiElement = GetComponent<GUITexture>();
        Time.timeScale = 1.0f;
    }

	void Awake () 
	{
		DontDestroyOnLoad(this);
        // Also keeps the OneShot object, whose audio source plays the one-shots, across scene
        // loads.
        DontDestroyOnLoad(GameObject.Find("OneShot"));
        Time.timeScale = 1.0f;
    }
	
}
