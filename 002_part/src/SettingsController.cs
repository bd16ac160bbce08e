/*
 * Runs the settings screen: music and sound on/off toggles, a resolution picker and two volume
 * sliders, all stored in PlayerPrefs. Each on-screen element is a Transform in interactives whose
 * look is changed by setting its material's texture offset from an entry in images. Awake reads
 * the slider geometry, restores the saved state and finds the shared LoadToBlack object. Update
 * then dispatches presses by collider name through ControlBegan and, while a slider flag is set,
 * follows the mouse along that slider until the button is released.
 */
using UnityEngine;

/// <summary>
/// One named region of a texture atlas; only offset is read here, to pick which image an element
/// shows.
/// </summary>
[System.Serializable]
public class SettingAtlasEntry{
	public string name;
	public Vector2 tiling;
	public Vector2 offset;
}

public class SettingsController : MonoBehaviour {

	bool inputBusy = false;
	Vector3 firstPos;
	Vector3 secondPos;
	public Transform menu;
	public LoadToBlack ltb;
	public GameObject LTBPrefab;
	public Transform loadToBlack;
	public Transform[] interactives;
	public SettingAtlasEntry[] images;
	/// <summary>
	/// Only the length is used: res_id runs from 0 to heights.Length, and heights.Length itself
	/// means fullscreen.
	/// </summary>
	int[] heights = {512, 600, 640, 720, 800, 864, 960, 1024};

	float minMusicPos = 0, maxMusicPos = 0;
	float minSoundPos = 0, maxSoundPos = 0;
	/// <summary>
	/// musicPos and musicScale are the full-width centre and width of the music fill bar; both
	/// sliders are laid out from them.
	/// </summary>
	float musicScale, musicPos, soundScale, soundPos;
	AudioSource musicObj;
	int res_id;
	float musicVol;
	float soundVol;

	bool draggingMusicVol = false;
	bool draggingSoundVol = false;

	void Awake(){
		draggingMusicVol = false;
		draggingSoundVol = false;

		// Track ends are its centre minus and plus half its width; a track at x 0 with width 4
		// gives -2 and 2, the range drags are clamped to.
		minMusicPos = interactives[11].position.x - interactives[11].localScale.x * 0.5f;
		maxMusicPos = interactives[11].position.x + interactives[11].localScale.x * 0.5f;

		// Must be read before SetMusicSlider below shrinks interactives[8], or the stored full
		// width and centre would already be scaled down.
		musicPos = interactives [8].position.x;
		musicScale = interactives [8].localScale.x;

		// Each toggle pair shows the offsets at 9 and 10 when its setting is 1 and those at 8 and
		// 11 otherwise, the same choice ControlBegan makes on a press.
		bool tempMusic = PlayerPrefs.GetInt("Music") == 1;
		if(tempMusic){
			interactives[0].renderer.material.mainTextureOffset = images[9].offset;
			interactives[1].renderer.material.mainTextureOffset = images[10].offset;
		}else{
			interactives[0].renderer.material.mainTextureOffset = images[8].offset;
			interactives[1].renderer.material.mainTextureOffset = images[11].offset;
		}

		bool tempSound = PlayerPrefs.GetInt("Sound") == 1;
		if(tempSound){
			interactives[2].renderer.material.mainTextureOffset = images[9].offset;
			interactives[3].renderer.material.mainTextureOffset = images[10].offset;
		}else{
			interactives[2].renderer.material.mainTextureOffset = images[8].offset;
			interactives[3].renderer.material.mainTextureOffset = images[11].offset;
		}

		GameObject temp = GameObject.Find("LoadToBlack");
		if(temp == null){
			loadToBlack = (Instantiate(LTBPrefab, Vector3.zero, Quaternion.identity) as GameObject).transform;
		}else{
			loadToBlack = temp.transform;
		}
		ltb = loadToBlack.gameObject.GetComponent<LoadToBlack>();

		setRes ();



		// Slider restore writes musicObj.volume, so it runs only when an AudioSource is found; a
		// missing MusicVol or SoundVol key reads as 0 and draws an empty bar.
		musicObj = loadToBlack.GetComponent<AudioSource>();
		if(musicObj != null){
			SetMusicSlider(musicVol = PlayerPrefs.GetFloat("MusicVol"));
			SetSoundSlider(soundVol = PlayerPrefs.GetFloat("SoundVol"));
		}else{
			Debug.LogError("AudioSource is null");
		}
	}

	/// <summary>
	/// In fullscreen res_id becomes heights.Length, shown with images[14]; in a window it is the
	/// saved Res index (0 when none is saved) and selects images[res_id].
	/// </summary>
	public void setRes(){
		if(Screen.fullScreen){
			res_id = heights.Length;
			interactives[6].renderer.material.mainTextureOffset = images[14].offset;
		}else{
			res_id = PlayerPrefs.GetInt ("Res");
			interactives[6].renderer.material.mainTextureOffset = images[res_id].offset;
		}

	}

	
	// Update is called once per frame
	void Update () {
		if(inputBusy == false){
			if (Input.GetMouseButtonDown(0)){
				inputBusy = true;
				firstPos = Input.mousePosition;
				ControlBegan();
			}
			
			//touches[] is the array which contains all the touches each has a state property we are interested in.
			int fingerCount = Input.touchCount;
			
			if (inputBusy == false && fingerCount == 1){
				Touch touch = Input.touches[0];
				
				if (touch.phase == TouchPhase.Began){
					inputBusy = true;
					firstPos = touch.position;
					ControlBegan();
				}
			}
		}else{
			if (Input.GetMouseButtonUp(0)){
				inputBusy = false;
				secondPos = Input.mousePosition;
				ControlEnded();
			}
			
			//touches[] is the array which contains all the touches each has a state property we are interested in.
			int fingerCount = Input.touchCount;
			
			if (fingerCount == 1){
				Touch touch = Input.touches[0];
				
				if (touch.phase == TouchPhase.Ended){
					inputBusy = false;
					secondPos = touch.position;
					ControlEnded();
				}
			}
		}



		// Releasing the button saves the volume, plays the clip at index 6 and ends the drag; the
		// return skips the rest of Update for that frame.
		if(draggingMusicVol == true){
			if(!Input.GetMouseButton(0)){
				PlayerPrefs.SetFloat("MusicVol", musicVol);
				ltb.PlayOneShot(ltb.oneShots[6]);
				draggingMusicVol = false;
				return;
			}
			
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, 100.0f)){
				// Only rays landing on the slider collider move it, so pointing off it keeps the
				// last value. On the -2 to 2 track, a hit at x 1 gives InverseLerp 0.75.
				if(hit.collider.name == "MusicSlider"){
					float xPos = hit.point.x;
					
					xPos = Mathf.Clamp(xPos, minMusicPos, maxMusicPos);
					float percent = Mathf.InverseLerp(minMusicPos, maxMusicPos, xPos);
					SetMusicSlider(percent);
					musicVol = percent;
				}
			}
		}
		
		
		if(draggingSoundVol == true){
			if(!Input.GetMouseButton(0)){
				PlayerPrefs.SetFloat("SoundVol", soundVol);
				ltb.PlayOneShot(ltb.oneShots[6]);
				draggingSoundVol = false;
				return;
			}
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit, 100.0f)){
				if(hit.collider.name == "SoundSlider"){
					float xPos = hit.point.x;
					xPos = Mathf.Clamp(xPos, minMusicPos, maxMusicPos);
					float percent = Mathf.InverseLerp(minMusicPos, maxMusicPos, xPos);
					SetSoundSlider(percent);
				}
			}
		}
	}

	/// <summary>
	/// Shrinks the fill bar while keeping its left edge fixed, then puts the handle at its right
	/// end. With width 4 centred at 0 and vol 0.75: width 3, centre 0 - (4 - 3) * 0.5 = -0.5, so
	/// the bar spans -2 to 1 and interactives[7] sits at 1. The volume is also written to
	/// PlayerPrefs on every call.
	/// </summary>
	void SetMusicSlider(float vol){
		musicObj.volume = vol;
		PlayerPrefs.SetFloat("MusicVol", vol);
		interactives[8].localScale = new Vector3(
			musicScale * vol,
			interactives[8].localScale.y,
			interactives[8].localScale.z);
		interactives[8].position = new Vector3(
			musicPos - (musicScale -  interactives[8].localScale.x) * 0.5f,
			interactives[8].position.y,
			interactives[8].position.z);
		
		interactives[7].position = interactives[8].position + new Vector3(interactives[8].localScale.x * 0.5f, 0.0f, 0.0f);
	}
	
	/// <summary>
	/// Lays out interactives[10] and its handle interactives[9] the same way, from the music bar's
	/// stored width and centre, and records soundVol; no AudioSource volume is set here.
	/// </summary>
	void SetSoundSlider(float vol){
		soundVol = vol;
		PlayerPrefs.SetFloat("SoundVol", vol);
		
		interactives[10].localScale = new Vector3(
			musicScale * vol,
			interactives[10].localScale.y,
			interactives[10].localScale.z);
		interactives[10].position = new Vector3(
			musicPos - (musicScale -  interactives[10].localScale.x) * 0.5f,
			interactives[10].position.y,
			interactives[10].position.z);
		
		interactives[9].position = interactives[10].position + new Vector3(interactives[10].localScale.x * 0.5f, 0.0f, 0.0f);
	}
	
	void ControlBegan()
	{
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(firstPos.x, firstPos.y, 0));
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 100.0f)){ //arbitrary distance, since camera should never be that far from plane
			print (hit.collider.name);
			switch(hit.collider.name){
			case "BackButton":
				ltb.PlayOneShot(ltb.oneShots[0]);
				StartCoroutine(ltb.LoadScene("Title"));
				break;
			case "MusicOn":
				
				PlayerPrefs.SetInt("Music", 1);
				ltb.PlayOneShot(ltb.oneShots[0]);
				interactives[0].renderer.material.mainTextureOffset = images[9].offset;
				interactives[1].renderer.material.mainTextureOffset = images[10].offset;
				ltb.Restart();
				break;
			case "MusicOff":
				
				PlayerPrefs.SetInt("Music", 0);
				ltb.PlayOneShot(ltb.oneShots[0]);
				interactives[0].renderer.material.mainTextureOffset = images[8].offset;
				interactives[1].renderer.material.mainTextureOffset = images[11].offset;
				ltb.Restart();
				break;
			case "SoundOn":
				
				PlayerPrefs.SetInt("Sound", 1);
				ltb.PlayOneShot(ltb.oneShots[0]);
				interactives[2].renderer.material.mainTextureOffset = images[9].offset;
				interactives[3].renderer.material.mainTextureOffset = images[10].offset;
				break;
			case "SoundOff":
				
				PlayerPrefs.SetInt("Sound", 0);
				ltb.PlayOneShot(ltb.oneShots[0]);
				interactives[2].renderer.material.mainTextureOffset = images[8].offset;
				interactives[3].renderer.material.mainTextureOffset = images[11].offset;
				break;
			case "ResUp":
				ltb.PlayOneShot(ltb.oneShots[0]);
				// ResUp stops at heights.Length; with 8 heights, 7 steps to 8 and shows
				// images[14]. ResDn stops at 0, and from 8 shows images[7].
				if(res_id < heights.Length){
					res_id++;
					if(res_id == heights.Length){
						interactives[6].renderer.material.mainTextureOffset = images[14].offset;
					}else{
						interactives[6].renderer.material.mainTextureOffset = images[res_id].offset;
					}
				}
				break;
			case "ResDn":
				ltb.PlayOneShot(ltb.oneShots[0]);
				if(res_id > 0){
					res_id--;
					interactives[6].renderer.material.mainTextureOffset = images[res_id].offset;
				}
				break;
			case "ApplyRes":
				ltb.PlayOneShot(ltb.oneShots[0]);

				print("in ApplyRes res_id = " + res_id);
				print ("in ApplyRes heights.Length = " + heights.Length);
				// Fullscreen saves the flag and switches only if not already fullscreen; a
				// windowed choice also saves Res and passes the index to SetWindowRes.
				if(res_id == heights.Length){ //Using fullscreen
					PlayerPrefs.SetInt("useFullScreen", 1);
					PlayerPrefs.Save();
					if(!Screen.fullScreen){
						ltb.SetFullScreen();
					}
				}else{
					PlayerPrefs.SetInt("useFullScreen", 0);
					PlayerPrefs.SetInt("Res", res_id);
					PlayerPrefs.Save();
					ltb.SetWindowRes(res_id);
				}
				ltb.setBySettings = true;
				break;
			case "MusicSlider":
				ltb.PlayOneShot(ltb.oneShots[5]);
				draggingMusicVol = true;
				break;
			case "SoundSlider":
				ltb.PlayOneShot(ltb.oneShots[5]);
				draggingSoundVol = true;
				break;
			default:
				
				break;
			}
		}
		
	}

	void ControlEnded(){
		draggingMusicVol = true;
		draggingSoundVol = true;
	}
}
