// Stand-in for the cutscene timeline's sequencer: while it plays, its running time advances with game
// time and its events (a time, a target object and a message, set by the scene) are sent as the time
// passes them; it stops at its duration.
using System.Collections.Generic;
using UnityEngine;

public class USSequencer : MonoBehaviour
{
	public float Duration = 10;
	public float RunningTime;
	public bool IsPlaying;
	readonly List<Event> events = new List<Event>();

	class Event
	{
		public float time;
		public GameObject target;
		public string message;
	}

	public void AddEvent(float time, GameObject target, string message)
	{
		events.Add(new Event { time = time, target = target, message = message });
	}

	public void Play()
	{
		IsPlaying = true;
	}

	void Update()
	{
		if (!IsPlaying)
			return;
		float from = RunningTime;
		RunningTime = Mathf.Min(RunningTime + Time.deltaTime, Duration);
		foreach (Event e in events.ToArray())
			if (e.time > from && e.time <= RunningTime)
				e.target.SendMessage(e.message);
		if (RunningTime >= Duration)
			IsPlaying = false;
	}
}
