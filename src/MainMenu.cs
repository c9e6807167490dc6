using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class MainMenu : MonoBehaviour
{
	public Toggle musicToggleUI;
	public Toggle soundToggleUI;
	public SimpleAudioManager audioManager;
    
    public void Start()
	{		
		
		if (audioManager)			//if Audio Manager defined
		{
			// Prepare runs first so the toggles below read each player's enabled state after
			// preparation.
			audioManager.Prepare();					//Prepare Music and Sound players

			if (musicToggleUI) musicToggleUI.isOn = audioManager.musicPlayer.enabled;		//setup music toggle according to music source state	
			if (soundToggleUI) soundToggleUI.isOn = audioManager.soundPlayer.enabled;		//setup sound toggle according to sound source state	
		}
	}
	
	//load level #levelid
	public void LoadLevel(int _levelId)
	{
		// Time.timeScale is kept across scene loads, so a level opened from a paused match would
		// otherwise start frozen.
		Time.timeScale = 1;				//unpause
		Application.LoadLevel(_levelId);//load level with #_levelId
	}
}
