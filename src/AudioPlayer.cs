/*
 * Plays an inspector-assigned clip on the attached audio source only when GameModel's sound flag
 * is on, and can stop or query playback.
 */
using UnityEngine;


public class AudioPlayer : MonoBehaviour {
	[SerializeField]
	private AudioClip _Sound ;  
	
	// Use this for initialization
	void Start () {
	}
	
	public void PlaySound () {
		if(GameModel._isSoundEnabled)
		{
			audio.clip = _Sound;                                    
			audio.Play();
		}
	}
	
	public bool IsAudioPlaying
	{
		get{ return audio.isPlaying;}
	}
	
	public void StopSound()
	{
		audio.Stop();
	}
	
	void Update(){
		
	}
}
