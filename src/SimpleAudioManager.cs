using UnityEngine;

[System.Serializable]
public class SimpleAudioManager : MonoBehaviour
{
	public AudioSource musicPlayer;		//Music player (looped main music, win/lose music)
	public AudioSource soundPlayer;		//Sound player (one shot sounds)
	
	public AudioClip musicMain;
	public AudioClip musicWin;
	public AudioClip musicLose;
	public AudioClip drawCard;
	public AudioClip fail;
	public AudioClip take;
	public AudioClip turn;
	public AudioClip special;
	
	//Prepare Music and Sound players and start main music
	public void Prepare()
	{
		if (!musicPlayer) musicPlayer = gameObject.AddComponent<AudioSource>();		//add Music player if it's not defined
		if (!soundPlayer) soundPlayer = gameObject.AddComponent<AudioSource>();		//add Sound player if it's not defined
		PlayMusic(musicMain);														//play main music
	}
	
	//play sound once
	public void PlaySound(AudioClip _clip)
	{
		soundPlayer.PlayOneShot(_clip);
	}
	
	//play looped music
	public void PlayMusic(AudioClip _clip)
	{
		musicPlayer.clip = _clip;
		musicPlayer.loop = true;
		musicPlayer.Play();
	}
	
	//play music once
	public void PlayMusicOnce(AudioClip _clip)
	{
		musicPlayer.clip = _clip;
		musicPlayer.loop = false;
		musicPlayer.Play();
	}
}
