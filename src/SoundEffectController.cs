/*
 * Plays clips through a pool of soundPlayers objects, each expected to hold an AudioSource:
 * PlayGunshot checks that musketShot is set, then PlaySound hands it to the first idle source.
 */
using UnityEngine;

[System.Serializable]
public class SoundEffectController : MonoBehaviour {
	
	public GameObject[] soundPlayers;
	
	public AudioClip doorOpening;
	public AudioClip musketShot;
	
	// Use this for initialization
	public virtual void Start ()
	{
		
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		
	}
		
	#region Sound Playing
	void  PlaySound ( AudioClip sound  )
	{
		GameObject freeSoundPlayer = FindFreePlayer();
		if ( freeSoundPlayer == null )
		{
			return;
		}
		(freeSoundPlayer.GetComponent(typeof(AudioSource)) as AudioSource).clip = sound;
		(freeSoundPlayer.GetComponent(typeof(AudioSource)) as AudioSource).Play();
	}
	
	/// <summary>
	/// Scans in array order, so earlier entries are preferred; returns null when every source is
	/// playing, and PlaySound then drops the clip.
	/// </summary>
	GameObject  FindFreePlayer (  )
	{
		for ( int i = 0; i < soundPlayers.Length; i++ )
		{
			if ( !(soundPlayers[i].GetComponent(typeof(AudioSource)) as AudioSource).isPlaying )
			{
				return soundPlayers[i];
			}
		}
		
		return null;
	}
	
	public virtual void PlayGunshot (  )
	{
		if ( musketShot == null )
		{
			Debug.Log("Missing gunshot audio");
		}
		else
		{
			PlaySound(musketShot);
		}
	}
	#endregion
}
