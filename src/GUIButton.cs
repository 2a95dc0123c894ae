/*
 * Turns a tk2dUIItem click, or a press of the named input button, into SendMessage(functionToCall,
 * paremeters). SendMessage reaches the private loading methods below on the same GameObject. The
 * level scene depends on aspect ratio: width/height of at least 1.4 loads "LevelW", otherwise
 * "Level". For example, 1920x1080 (1.78) loads LevelW and 1024x768 (1.33) loads Level.
 */
using UnityEngine;

public class GUIButton : MonoBehaviour {

	public string functionToCall;
	public string paremeters;
	public string keyAction = string.Empty;

	// Use this for initialization
	void Start () {
		GetComponent<tk2dUIItem>().OnClick += buttonClicked;
	}
	
	// Update is called once per frame
	void Update () {
		// An empty keyAction leaves only clicks active.
		if(keyAction == string.Empty) return;
		
		if(Input.GetButtonDown(keyAction))
		{
			SendMessage(functionToCall, paremeters);
		}
	}
	
	void buttonClicked()
	{
		SendMessage(functionToCall, paremeters);
	}

	//LOADING FUNCTIONS
	
	void toTheMap()
	{
		// A player heading to level 1 with saved "lv" below 1 goes straight into it and skips
		// Select.
		if (Globals.lvToLoad == 1 && PlayerPrefs.GetInt ("lv", 0) < 1 ) 
		{
			LoadLevel("1");
		}
		else
		{
			Application.LoadLevel("Select");	
		}
	}
	
	void toTheMain()
	{
		Application.LoadLevel("Main");
	}
	
	void toEndGame(){
		Application.Quit();
	}
	
	void toCredits(){
		Application.LoadLevel("Credits");
	}

	void ResetLevel(){
		AdmobAd.Instance().ShowInterstitialAd();
		if ((float)Screen.width / (float)Screen.height >= 1.4f) {
			Application.LoadLevel ("LevelW");
		} else {
			Application.LoadLevel ("Level");
		}
	}
	void LoadLevel(string st){
		// int.Parse throws if paremeters is not a whole number.
		Globals.lvToLoad = int.Parse( st ) ;
		if ((float)Screen.width / (float)Screen.height >= 1.4f) {
			Application.LoadLevel ("LevelW");
		} else {
			Application.LoadLevel ("Level");
		}
	}
	void NextLevel(){
		AdmobAd.Instance().ShowInterstitialAd();
		Globals.lvToLoad ++;
		// Moving past level 25 returns to Select instead of loading a level.
		if( Globals.lvToLoad > 25 ){
			Application.LoadLevel("Select");
		} else {
			if ((float)Screen.width / (float)Screen.height >= 1.4f) {
				Application.LoadLevel ("LevelW");
			} else {
				Application.LoadLevel ("Level");
			}
		}
	}
	


}
