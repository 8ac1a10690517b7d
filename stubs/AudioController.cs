// Stand-in for the audio kit's AudioController, the behaviour on the audio prefab. There is no sound
// device here, so it keeps what is playing.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	public static AudioController instance;
	public string music;
	public List<string> sounds = new List<string>();

	void Awake()
	{
		instance = this;
	}

	public static void Play(string audioID) { Play(audioID, 1); }

	public static void Play(string audioID, float volume)
	{
		if (instance != null)
			instance.sounds.Add(audioID);
	}

	public static void PlayMusic(string audioID)
	{
		if (instance != null)
			instance.music = audioID;
	}

	public static void StopAll(float fadeOutLength)
	{
		if (instance == null)
			return;
		instance.music = null;
		instance.sounds.Clear();
	}
}
