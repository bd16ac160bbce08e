/*
 * Shows an unlock code once every puzzle is done. On start and on each release,
 * CheckPlayerProgress counts how many of 30 progress keys in PlayerPrefs read "completed". If all
 * do, or isCheating is 1, webGet downloads a page and shows a nine-character slice of it.
 * Otherwise the texts report how many puzzles are done. The count is kept in
 * puzzleCompleteCounter, so CheckPlayerProgress must run before that field is shown.
 */
using UnityEngine;
using System.Collections;

public class ButtonGetCode : MonoBehaviour {
	
	public GUIText codeTitle;
	public GUIText codeText;

	string url = "http://www.google.com/finance?client=ob&q=INDEXDJX:DJI";
	string webPage;
	
	/// <summary>
	/// Holds a valid value only after CheckPlayerProgress has run; Start and ControlEnded read it
	/// right after that call.
	/// </summary>
	private int puzzleCompleteCounter;
	
	void Start () {
		if(CheckPlayerProgress()){	// all puzzles completed fully
			StartCoroutine(webGet());
		}else{ 								// not all completed...
			codeTitle.text = "All puzzles not complete.";
			codeText.text = ""+puzzleCompleteCounter+" of 30 puzzles completed.";
		}
	}
	
	void ControlEnded(ControlsRegister _cr)
	{
		if(CheckPlayerProgress()){	// all puzzles completed fully
			StartCoroutine(webGet());
		}else{ 								// not all completed...
			codeTitle.text = "All puzzles not complete.";
			codeText.text = ""+puzzleCompleteCounter+" of 30 puzzles completed.";
		}
	}
	
	bool CheckPlayerProgress(){
		int puzzlesComplete = 0;
		
		// There are three prefixes (Asi, Car, Med), each with F1–F5 and M1–M5, for 30 keys in all.
		// A missing key reads as an empty string, so it simply does not count.
		if(PlayerPrefs.GetString("AsiF1").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("AsiF2").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("AsiF3").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("AsiF4").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("AsiF5").Equals("completed"))
			puzzlesComplete++;	
		if(PlayerPrefs.GetString("AsiM1").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("AsiM2").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("AsiM3").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("AsiM4").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("AsiM5").Equals("completed"))
			puzzlesComplete++;
		
		if(PlayerPrefs.GetString("CarF1").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("CarF2").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("CarF3").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("CarF4").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("CarF5").Equals("completed"))
			puzzlesComplete++;	
		if(PlayerPrefs.GetString("CarM1").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("CarM2").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("CarM3").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("CarM4").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("CarM5").Equals("completed"))
			puzzlesComplete++;
			
		
		if(PlayerPrefs.GetString("MedF1").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("MedF2").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("MedF3").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("MedF4").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("MedF5").Equals("completed"))
			puzzlesComplete++;	
		if(PlayerPrefs.GetString("MedM1").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("MedM2").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("MedM3").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("MedM4").Equals("completed"))
			puzzlesComplete++;
		if(PlayerPrefs.GetString("MedM5").Equals("completed"))
			puzzlesComplete++;
		// Stored before the cheat check, so the real count is kept even when cheating makes the
		// result true.
		puzzleCompleteCounter = puzzlesComplete;
	
		// With cheating on, the result is true even if, say, only 12 of 30 are counted.
		if(puzzlesComplete==30 || PlayerPrefs.GetInt("isCheating")==1){	// if all puzzles completed or player cheats
			return true;
		}else{
			return false;
		}
	}
	
	 /// <summary>
	 /// Fetches the page, then takes the 9 characters that start 14 characters after the marker
	 /// text. The placeholder text stays up until the download finishes; a failed request or a page
	 /// without the marker shows that no code is available.
	 /// </summary>
	 IEnumerator webGet() {
       	codeTitle.text = "Your code is:";
		codeText.text = "waiting on web";
		WWW page = new WWW (url);
        yield return page;
        webPage = page.text;
        
        int index = webPage.IndexOf("ref_983582_l");
        // The slice below takes 9 characters starting 14 after the marker. With the marker at
        // index 100, characters 114 to 122 are taken, so the page must be at least 123 characters
        // long or the request counts as failed.
        if(page.error != null || index < 0 || webPage.Length < index+23){
            codeText.text = "code not available";
            yield break;
        }
        string final = webPage.Substring(index+14,9);
        
        print(final);
        
        codeTitle.text = "Your code is:";
		codeText.text = final;
    }
	
	
}
