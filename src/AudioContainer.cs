/*
 * Plays sound effects from the AudioSource components on its own object, each chosen by a fixed
 * index in the array. Every Play method returns without restarting when the chosen source is
 * already playing.
 */
using System;
using UnityEngine;

public class AudioContainer : MonoBehaviour
{
	AudioSource[] audios;

	// Use this for initialization
	void Start()
	{
		this.audios = gameObject.GetComponents<AudioSource>();

		// A stored 'soundOn' value of 1 sets the global listener volume to zero. A missing key
		// reads as 0 and leaves the volume as it is.
		if (PlayerPrefs.GetInt("soundOn", 0) == 1)
		{
			AudioListener.volume = 0;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	public void PlayIceBreak()
	{
		if ( audios[0].isPlaying ) return;
		audios[0].Play();
	}

	public void PlayRubberHit()
	{
		if (audios[2].isPlaying) return;
		audios[2].Play();
	}

	public void PlayWoodBreak()
	{
		int whatOne = UnityEngine.Random.Range(0, 4);
		
		if ( whatOne == 0 )
		{
			if ( audios[1].isPlaying ) return;
			audios[1].Play();
		}
		else
		{
			// Range(0, 4) gives 0 to 3, so values 1 to 3 map to sources 9 to 11. For example,
			// whatOne 2 plays audios[10].
			int index = 8 + whatOne;
			if (audios[index].isPlaying) return;
			audios[index].Play();
		}
	}

	public void PlayIronBreak()
	{
		// Picks one of sources 4 to 7.
		int whatOne = 4 + UnityEngine.Random.Range(0, 4);

		if (audios[whatOne].isPlaying) return;
		audios[whatOne].Play();
	}
}
