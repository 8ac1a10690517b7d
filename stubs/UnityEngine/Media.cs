// Stand-in for the Unity engine (UnityEngine): animation, particles, materials and textures kept as
// plain state with nothing drawn, and WWW as a real HTTP GET.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length = 1;
		/// <summary>Sent to the animation's own object when the clip ends, as an animation event is.</summary>
		public string endMessage;
	}

	public class Animation : Behaviour
	{
		public AnimationClip[] clips = new AnimationClip[0];
		AnimationClip playing;
		double endTime;

		public bool Play() { return clips.Length > 0 && Play(clips[0].name); }

		public bool Play(string animation)
		{
			AnimationClip clip = Array.Find(clips, c => c.name == animation);
			if (clip == null)
				return false;
			playing = clip;
			endTime = Time.now + clip.length;
			return true;
		}

		public void CrossFade(string animation) { Play(animation); }
		public bool IsPlaying(string name) { return playing != null && playing.name == name; }

		void Update()
		{
			if (playing == null || Time.now < endTime)
				return;
			AnimationClip ended = playing;
			playing = null;
			if (ended.endMessage != null)
				gameObject.SendMessage(ended.endMessage);
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool isPlaying;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Texture : Object { }

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;
	}

	/// <summary>A real HTTP GET; a coroutine that yields it resumes once it is done.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<HttpResponseMessage> request;
		string body, failure;

		public WWW(string url)
		{
			try
			{
				request = client.GetAsync(url);
			}
			catch (Exception e)
			{
				request = Task.FromException<HttpResponseMessage>(e);
			}
		}

		public string text { get { Finish(); return body; } }
		public string error { get { Finish(); return failure; } }

		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }

		/// <summary>Waits for the reply, so that a run is the same each time.</summary>
		internal bool Finish()
		{
			if (body != null)
				return true;
			try
			{
				HttpResponseMessage response = request.Result;
				body = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode)
					failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				body = "";
				failure = e.GetBaseException().Message;
			}
			return true;
		}
	}
}
